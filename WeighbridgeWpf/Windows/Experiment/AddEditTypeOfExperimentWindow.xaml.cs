/*
 * Adds a test type or edits an existing one, depending on the isEdit flag given by the caller. The
 * name and unit text boxes are bound to the experimentType object, which is the DataContext.
 * Submitting checks the role, then the inputs. It then calls either AddTypeOfExperiment or
 * EditTypeOfExperiment with the stored id, raises the type-grid refresh and closes. Results and
 * errors are reported through the showMessage event.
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
    /// Interaction logic for AddEditTypeOfExperimentWindow.xaml
    /// </summary>
    public partial class AddEditTypeOfExperimentWindow : Window
    {
        private readonly IExamineService examineService;
        private readonly bool isEdit;
        /// <summary>
        /// Used only when editing, as the key passed to EditTypeOfExperiment.
        /// </summary>
        private readonly int id;
        private SharedProjectWeighbridge.ExamFormeBase experimentType = new SharedProjectWeighbridge.ExamFormeBase();

        public event EventHandler<MessageTypeEnum> showMessage;

        public AddEditTypeOfExperimentWindow(IExamineService examineService, bool isEdit, SharedProjectWeighbridge.ExamFormeBase experimentType, int id)
        {
            InitializeComponent();
            this.examineService = examineService;
            this.isEdit = isEdit;
            this.id = id;

            // For a new type, the object passed in is ignored and the freshly created one is used
            // instead.
            if (isEdit)
            {
                this.experimentType = experimentType;
                txtMinValue.Text = experimentType.MinValue.ToString();
                txtMaxValue.Text = experimentType.MaxValue.ToString();
            }
            // The bindings use UpdateSourceTrigger=PropertyChanged, so NameExam and Unit are
            // already up to date when submit is clicked.
            this.DataContext = this.experimentType;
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
                experimentType.MinValue = float.Parse(txtMinValue.Text);
                experimentType.MaxValue = float.Parse(txtMaxValue.Text);

                if (!isEdit)
                {
                    await examineService.AddTypeOfExperiment(experimentType);
                    showMessage?.Invoke("ثبت نوع آزمایش با موفقیت انجام شد", MessageTypeEnum.Success);
                }
                else
                {
                    await examineService.EditTypeOfExperiment(experimentType, id);
                    showMessage?.Invoke("ویرایش نوع آزمایش با موفقیت انجام شد", MessageTypeEnum.Success);
                }

                // The refresh and close happen only after a successful save. If the service
                // throws, the window stays open with the user's entries.
                TORNETRASettings.OnUpdateTypeOfExperimentDatagrid();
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
        /// The checks run in the order unit, name, then minimum and maximum, and stop at the first
        /// failure. IsNullOrEmpty lets a name or unit made only of spaces through.
        /// </summary>
        private bool ValidateInputs()
        {
            if (string.IsNullOrEmpty(experimentType.Unit))
            {
                showMessage?.Invoke("واحد نمیتواند خالی باشد", MessageTypeEnum.Warning);
                return false;
            }
            else if (string.IsNullOrEmpty(experimentType.NameExam))
            {
                showMessage?.Invoke("نام نوع آزمایش نمیتواند خالی باشد", MessageTypeEnum.Warning);
                return false;
            }
            else if (!float.TryParse(txtMinValue.Text, out _) || !float.TryParse(txtMaxValue.Text, out _))
            {
                showMessage?.Invoke("لطفا مقادیر حداقل و حداکثر را با فرمت درست وارد کنید", MessageTypeEnum.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same rule as the other test windows: only Admin, Deputy and Expert are allowed.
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
