/*
 * Deletes one weighing document through the injected weight service once the signed-in user's role
 * passes a check, then reports the result and asks the work lists to refresh. The constructor
 * stores the service and document id, and the submit handler uses both. The dialog closes only
 * after a delete that did not throw. A denial or failure is shown as a message and leaves the
 * dialog open, so the user can retry or cancel.
 */
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls.Primitives;
using WeighbrideLib.Interface;
using System.Windows.Media.TextFormatting;
using WeighbrideLib.Helper;
using WeighbrideLib.Model;
using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Printing;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using Microsoft.Extensions.DependencyInjection;
using LibCoreStandard.ObjHelper;
using SharedProjectWeighbridge;
using PersianDate.Standard;
using System.Runtime.CompilerServices;
using WeighbridgeWpf.Windows.Unloading;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using WeighbridgeWpf.Helper;

namespace WeighbridgeWpf.Windows.General
{
    /// <summary>
    /// Interaction logic for DeleteDocumentWindow.xaml
    /// </summary>
    public partial class DeleteDocumentWindow : Window
    {
        private readonly IWeightService weightService;
        private readonly Guid  documentId;

        public DeleteDocumentWindow(IWeightService weightService, Guid documentId)
        {
            InitializeComponent();
            this.weightService = weightService;
            this.documentId = documentId;

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// As an async void event handler, any exception it lets escape would go to the dispatcher,
        /// so both catches turn every failure into a message.
        /// </summary>
        private async void btnSubmitDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The role check runs before any service call, so a denied user never reaches
                // DeleteDocument.
                if (!ValidateUserRole())
                {
                    
                    TORNETRASettings.OnShowMessage("شما به این بخش دسترسی ندارید", MessageTypeEnum.Warning);
                    return;
                }
                await weightService.DeleteDocument(documentId);
                TORNETRASettings.OnShowMessage("حذف سند با موفقیت انجام شد", MessageTypeEnum.Success);
                // This is reached only after the awaited delete returns without throwing. It
                // passes Guid.Empty, not the deleted id.
                TORNETRASettings.OnUpdateCartables(Guid.Empty);
                this.Close();
            }
            catch (TornetraException ex)
            {
                // TornetraException messages are shown as warnings. This catch must stay ahead of
                // the general one, which shows every other exception as an error.
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Warning);
            }
            catch (Exception ex)
            {
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Error);
               
            }
        }


        /// <summary>
        /// Only Admin, Deputy and Submit may delete. Expert, Report and any other value,
        /// including a role added later, fall through to false.
        /// </summary>
        private bool ValidateUserRole()
        {
            switch (TORNETRASettings.LoggedInUserRole)
            {
                case UserRole.Admin:
                    return true;
                case UserRole.Deputy:
                    return true;
                case UserRole.Submit:
                    return true;
                case UserRole.Expert:
                    return false; // Expert is not allowed to delete
                case UserRole.Report:
                    return false; // Report is not allowed to delete
                default:
                    return false;
            }
        }



    }
}
