/*
 * Records a lab test against one weighing document. The document id is fixed in the constructor,
 * and the test type is chosen from a combo box loaded from the examine service. Submitting checks
 * the user's role, then the inputs, then fills in the user and type ids and saves the record. It
 * then asks other screens to refresh their test grid and closes. Messages go to the caller through
 * the showMessage event, except load errors, which go through TORNETRASettings.OnShowMessage.
 */
using LibCoreStandard.ObjHelper;
using System;
using System.Collections.Generic;
using System.Windows;
using WeighbrideLib.Helper;
using WeighbrideLib.Interface;
using WeighbrideLib.Model;

namespace WeighbridgeWpf.Windows.Experiment
{
    /// <summary>
    /// Interaction logic for AddEditExperminetWindow.xaml
    /// </summary>
    public partial class AddEditExperminetWindow : Window
    {
        private readonly IExamineService examineService;
        /// <summary>
        /// The record under construction. It is also the window's DataContext.
        /// </summary>
        private SharedProjectWeighbridge.ExamBase experiment = new SharedProjectWeighbridge.ExamBase();

        /// <summary>
        /// Raised with a message and its severity. Nothing is shown unless the caller subscribes.
        /// </summary>
        public event EventHandler<MessageTypeEnum> showMessage;

        public AddEditExperminetWindow(IExamineService examineService, Guid documentId)
        {
            InitializeComponent();
            this.examineService = examineService;
            experiment.FkIdWeigh = documentId;
            // FillTypeOfExperimentCombobox is async void and is not awaited, so the constructor
            // returns before the list is loaded.
            FillTypeOfExperimentCombobox();
            this.DataContext = experiment;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private async void btnSubmitExperiment_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!ValidateUserRole())
                {
                    showMessage?.Invoke("شما به این بخش دسترسی ندارید", MessageTypeEnum.Warning);
                    return;
                }
                if (!ValidateInputs()) return;

                experiment.FkIdUser = TORNETRASettings.LoggedInUserId;
                experiment.ValueExame = float.Parse(txtValue.Text);
                // The unboxing cast works because SelectedValuePath is Key, and the dictionary's
                // keys are ints. ValidateInputs has already made sure an item is selected.
                experiment.FkIdExamFrome = (int)cmbTypeOfExperiment.SelectedValue;
                await examineService.AddExperiment(experiment);

                showMessage?.Invoke("ثبت آزمایش با موفقیت انجام شد", MessageTypeEnum.Success);

                // This runs only after the save succeeds. On any exception the window stays open,
                // so the user can retry.
                TORNETRASettings.OnUpdateExperimentDatagrid();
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
        /// The value is checked before the type, so only the first problem is reported.
        /// float.TryParse uses the current culture's number format.
        /// </summary>
        private bool ValidateInputs()
        {
            if (!float.TryParse(txtValue.Text, out _))
            {
                showMessage?.Invoke("لطفا مقدار را با فرمت درست وارد کنید", MessageTypeEnum.Warning);
                return false;
            }
            else if (cmbTypeOfExperiment.SelectedItem == null)
            {
                showMessage?.Invoke("نوع آزمایش نمیتواند خالی باشد", MessageTypeEnum.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the Admin, Deputy and Expert roles may submit. Any other or unknown role is
        /// refused.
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
        private async void FillTypeOfExperimentCombobox()
        {
            Dictionary<int, string> experimentTypes = new Dictionary<int, string>();
            try
            {
                // Items are streamed one by one from the service, and null items are skipped.
                // Dictionary.Add throws on a repeated Id. In that case the catch reports it and
                // ItemsSource keeps its previous value.
                await foreach (var item in examineService.GetExperimentsTypesList())
                {
                    if (item != null)
                        experimentTypes.Add(item.Id, item.NameExam);
                }
                cmbTypeOfExperiment.ItemsSource = experimentTypes;

            }
            catch (TornetraException ex)
            {
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Warning);
            }
            catch (Exception ex)
            {
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Error);
            }
        }

        private void btnAddTypeOfExpriment_Click(object sender, RoutedEventArgs e)
        {
            TypeOfExperimentWindow window = new TypeOfExperimentWindow(examineService);
            // ShowDialog blocks until the type window closes, so the reload below picks up any
            // type added there.
            window.ShowDialog();
            FillTypeOfExperimentCombobox();
        }
    }
}
