/*
 * Confirms and performs the deletion of either one test or one test type, chosen by the
 * isExperimentType flag set at construction. On confirmation it checks the user's role, then calls
 * the matching delete on the examine service with the stored id. It then raises the matching
 * grid-refresh event in TORNETRASettings and closes. Success and failure are reported through the
 * showMessage event.
 */
using System;
using LibCoreStandard.ObjHelper;
using System.Windows;
using WeighbrideLib.Helper;
using WeighbrideLib.Interface;
using WeighbrideLib.Model;
using System.Windows.Controls;

namespace WeighbridgeWpf.Windows.Experiment
{
    /// <summary>
    /// Interaction logic for DeleteExperimentWindow.xaml
    /// </summary>
    public partial class DeleteExperimentWindow : Window
    {
        private readonly IExamineService examineService;
        /// <summary>
        /// When true, id names a test type; when false, it names a recorded test.
        /// </summary>
        private readonly bool isExperimentType;
        private readonly int id;

        public event EventHandler<MessageTypeEnum> showMessage;

        public DeleteExperimentWindow(IExamineService examineService, bool isExperimentType, int id)
        {
            InitializeComponent();
            this.examineService = examineService;
            this.isExperimentType = isExperimentType;
            this.id = id;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The role check sits outside the try block, so a refused user gets only the warning and
        /// the window stays open.
        /// </summary>
        private async void btnSubmitDelete_Click(object sender, RoutedEventArgs e)
        {
            if (!ValidateUserRole())
            {
                showMessage?.Invoke("شما به این بخش دسترسی ندارید", MessageTypeEnum.Warning);
                return;
            }
            try
            {
                // Each branch raises only the refresh event for the grid it affected, so the other
                // grid is not reloaded.
                if (isExperimentType)
                {
                    await examineService.DeleteTypeOfExperiment(id);
                    showMessage?.Invoke("عملیات حذف نوع آزمایش با موفقیت انجام شد", MessageTypeEnum.Success);

                    TORNETRASettings.OnUpdateTypeOfExperimentDatagrid();
                }
                else
                {
                    await examineService.DeleteExperiment(id);
                    showMessage?.Invoke("عملیات حذف آزمایش با موفقیت انجام شد", MessageTypeEnum.Success);

                    TORNETRASettings.OnUpdateExperimentDatagrid();
                }
                // The window closes only after a successful delete. If the service throws, the
                // exception's message is shown and the window stays open.
                this.Close();
            }
            catch (TornetraException ex)
            {
                showMessage?.Invoke(ex.Message, MessageTypeEnum.Warning);
            }
            catch (Exception ex)
            {
                showMessage?.Invoke(ex.Message, MessageTypeEnum.Error);
            }
        }
        /// <summary>
        /// Deletion is allowed for the Admin, Deputy and Expert roles. Submit,
        /// Report and any unlisted role are refused.
        /// </summary>
        private bool ValidateUserRole()
        {
            switch (TORNETRASettings.LoggedInUserRole)
            {
                case SharedProjectWeighbridge.UserRole.Admin:
                    return true;
                case SharedProjectWeighbridge.UserRole.Deputy:
                    return true;
                case SharedProjectWeighbridge.UserRole.Submit:
                    return false;
                case SharedProjectWeighbridge.UserRole.Expert:
                    return true;
                case SharedProjectWeighbridge.UserRole.Report:
                    return false;
                default:
                    return false;
            }
        }
    }
}
