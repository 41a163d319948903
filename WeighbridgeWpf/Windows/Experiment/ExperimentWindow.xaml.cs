/*
 * Lists the lab tests of one weighing document, records the expert's verdict for it, and prints
 * the tests as a Stimulsoft report. FillExperimentDatagrid streams tests from examineService into
 * experimentList, which feeds both the grid and the printout. It reruns whenever TORNETRASettings
 * raises updateExperimentDatagrid. The add and delete dialogs share the same examineService, and
 * their showMessage events feed this window's snackbars. The verdict goes in and out through the
 * three radio buttons: true, false or null.
 */
using LibCoreStandard.ObjHelper;
using PersianDate.Standard;
using SharedProjectWeighbridge;
using Stimulsoft.Report;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using WeighbrideLib.Helper;
using WeighbrideLib.Interface;
using WeighbrideLib.Model;

namespace WeighbridgeWpf.Windows.Experiment
{
    /// <summary>
    /// Interaction logic for ExperimentWindow.xaml
    /// </summary>
    public partial class ExperimentWindow : Window
    {
        private readonly IExamineService examineService;
        private readonly ExportOpinion expertOpinion;
        /// <summary>
        /// Keys both the test query and the IdWeigh of any opinion this window submits.
        /// </summary>
        private readonly Guid documentId;

        /// <summary>
        /// expertOpinion may be null; Window_Loaded then leaves the verdict controls empty.
        /// </summary>
        public ExperimentWindow(IExamineService examineService, ExportOpinion expertOpinion, Guid documentId)
        {
            InitializeComponent();
            this.examineService = examineService;
            this.expertOpinion = expertOpinion;
            this.documentId = documentId;
            // A static event keeps a delegate to this window until it closes, so any code raising
            // updateExperimentDatagrid reloads this grid.
            TORNETRASettings.updateExperimentDatagrid += FillExperimentDatagrid;
            Closed += (s, e) => TORNETRASettings.updateExperimentDatagrid -= FillExperimentDatagrid;
        }

        /// <summary>
        /// Holds the rows shown in the grid and is the only data btnPrintReport_Click prints.
        /// </summary>
        ObservableCollection<IExamReport> experimentList = new();
        /// <summary>
        /// Starts as a fresh ExamReport so reading selectedExperiment.Id never hits null before the
        /// user picks a row.
        /// </summary>
        IExamReport selectedExperiment = new ExamReport();

        #region Events
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // FillExperimentDatagrid is async void and returns at its first await, so the opinion
            // fields below are filled while rows are still arriving.
            FillExperimentDatagrid(null, EventArgs.Empty);
            if (expertOpinion != null)
            {
                txtDescription.Text = expertOpinion.ExportDis;

                // The nullable verdict maps to the radio buttons as true to rbPass, false to
                // rbNotPass and null to rbUnset.
                if (expertOpinion.ExportExamTokFrejectNnotset.HasValue)
                {
                    if (expertOpinion.ExportExamTokFrejectNnotset.GetValueOrDefault())
                        rbPass.IsChecked = true;
                    else
                        rbNotPass.IsChecked = true;
                }
                else
                {
                    rbUnset.IsChecked = true;
                }
            }
        }

        private void gridHeader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        /// <summary>
        /// Clears the old rows and detaches the grid, then adds each non-null test as it streams
        /// in. Rows added before an exception stay listed. TornetraException shows as a warning and
        /// any other exception as an error.
        /// </summary>
        private async void FillExperimentDatagrid(object sender, EventArgs e)
        {
            if (experimentList is not null)
                experimentList.Clear();
            dgExperiment.ItemsSource = null;
            try
            {
                // Streams tests as they arrive, so the grid fills row by row rather than after the
                // whole query.
                await foreach (var experiment in examineService.GetExprimentsByDocumentId(documentId))
                {
                    if (experiment is not null)
                    {
                        experimentList.Add(experiment);
                        // The first non-null item reattaches the collection; later passes assign
                        // the same reference again. If no item arrives, ItemsSource stays null.
                        dgExperiment.ItemsSource = experimentList;
                    }
                }
            }
            catch (TornetraException ex)
            {
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Warning);
            }
            catch (Exception ex)
            {
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Error);
            }
        }

        /// <summary>
        /// An empty selection keeps the previously stored row. A selected item that isn't an
        /// IExamReport falls back to a new ExamReport.
        /// </summary>
        private void dgExperiment_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            if (dgExperiment.SelectedItems.Count > 0)
                selectedExperiment = dgExperiment.SelectedItem as IExamReport ?? new ExamReport();
        }

        private void btnAddNewExperiment_Click(object sender, RoutedEventArgs e)
        {
            // Modal; the dialog's messages appear in this window's snackbars.
            AddEditExperminetWindow addEditExperminetWindow = new(examineService, documentId);
            addEditExperminetWindow.showMessage += ShowSnackbarMessage;
            addEditExperminetWindow.ShowDialog();
        }
        private void btnDeleteExperiment_Click(object sender, RoutedEventArgs e)
        {
            // The false flag marks a test deletion; TypeOfExperimentWindow passes true for test
            // types. The Id is that of the row last stored by dgExperiment_SelectedCellsChanged.
            DeleteExperimentWindow deleteExperimentWindow = new(examineService, false, selectedExperiment.Id);
            deleteExperimentWindow.showMessage += ShowSnackbarMessage;
            deleteExperimentWindow.ShowDialog();
        }

        /// <summary>
        /// Disables the button while submitting, and every exit path re-enables it: role denial,
        /// success and both catch blocks.
        /// </summary>
        private async void btnSubmitExpertOpinion_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnSubmitExpertOpinion.IsEnabled = false;
                if (!ValidateUserRole())
                {
                    ShowSnackbarMessage("شما به این بخش دسترسی ندارید", MessageTypeEnum.Warning);
                    btnSubmitExpertOpinion.IsEnabled = true;
                    return;
                }
                // With rbUnset checked the verdict is null. Otherwise it is rbPass.IsChecked, so
                // with rbNotPass checked false is sent.
                await examineService.UpdateExpertOpinion(new ExportOpinion()
                {
                    IdWeigh = documentId,
                    ExportDis = txtDescription.Text,
                    ExportExamTokFrejectNnotset = rbUnset.IsChecked.GetValueOrDefault() ? null : rbPass.IsChecked
                });

                ShowSnackbarMessage("نظر کارشناس با موفقیت ارسال شد", MessageTypeEnum.Success);
                // Raises the shared cartable update with Guid.Empty after a successful submit.
                TORNETRASettings.OnUpdateCartables(Guid.Empty);
                btnSubmitExpertOpinion.IsEnabled = true;
            }
            catch (TornetraException ex)
            {
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Warning);
                btnSubmitExpertOpinion.IsEnabled = true;
            }
            catch (Exception ex)
            {
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Error);
                btnSubmitExpertOpinion.IsEnabled = true;
            }
        }

        private void btnPrintReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnPrintReport.IsEnabled = false;
                // An empty list shows an info message and stops before any report is built.
                if (!experimentList.Any())
                {
                    ShowSnackbarMessage("داده ای برای پرینت وجود ندارد", MessageTypeEnum.Information);
                    btnPrintReport.IsEnabled = true;
                    return;
                }
                // The Persian property names are the field names the report template binds to. The
                // projection is deferred until something enumerates list.
                var list = experimentList.Select(i => new StimulExamReportModel()
                {
                    زمان_آزمایش = i.DateFa,
                    مقدار_آزمایش = i.ValueExame,
                    نام_آزمایش = i.NameExame,
                    نام_کاربر_ثبت_کننده = i.NameUserSubmit,
                    وضعیت_آزمایش = EnumTranslator.TransExamineType(i.NormalVaue)
                });


                StiReport report = new();
                // A global static Stimulsoft option, so the one-level business-object depth also
                // holds for any report loaded later.
                StiOptions.Dictionary.BusinessObjects.MaxLevel = 1;
                // A relative path, resolved against the process's working directory; a missing
                // template throws into the catch below.
                report.Load("Report\\ExamReport.mrt");
                // The names "گزارش" and "تاریخ روز" must match the data source names in
                // ExamReport.mrt.
                report.RegData("گزارش", list);
                report.RegData("تاریخ روز", new { تاریخ_روز = ConvertDate.ToFa(DateTime.Now, "B") });
                report.Show();
                btnPrintReport.IsEnabled = true;
            }
            catch (Exception ex)
            {
                // The user gets a fixed message, while the full exception goes to the log under
                // this method's name.
                ShowSnackbarMessage("خطا در پرینت گزارش", MessageTypeEnum.Error);
                LibCoreStandard.Share.LogSvave.WriteLog("ExperimentWindow/btnPrintReport_Click", ex);
                btnPrintReport.IsEnabled = true;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion Events

        #region Methodes
        /// <summary>
        /// Only Admin, Deputy and Expert may submit a verdict; Submit, Report and any
        /// other role are refused.
        /// </summary>
        private bool ValidateUserRole()
        {
            return TORNETRASettings.LoggedInUserRole switch
            {
                UserRole.Admin => true,
                UserRole.Deputy => true,
                UserRole.Submit => false,
                UserRole.Expert => true,
                UserRole.Report => false,
                _ => false,
            };
        }

        /// <summary>
        /// sender carries the message text through ToString(), and a null message is ignored.
        /// Unknown types fall to the info snackbar. Each Enqueue passes no action button, promote
        /// false, neverConsiderToBeDuplicate true and a 3-second duration, so identical messages
        /// all show.
        /// </summary>
        private void ShowSnackbarMessage(object sender, MessageTypeEnum messageType)
        {
            if (sender is null)
                return;

            #region show message

            switch (messageType)
            {
                case MessageTypeEnum.Success:
                    snackBarSuccess.MessageQueue?.Enqueue(
                        sender.ToString(),
                        null, null, null, false, true, TimeSpan.FromSeconds(3));
                    break;
                case MessageTypeEnum.Error:
                    snackBarError.MessageQueue?.Enqueue(
                        sender.ToString(),
                        null, null, null, false, true, TimeSpan.FromSeconds(3));
                    break;
                case MessageTypeEnum.Warning:
                    snackBarWarning.MessageQueue?.Enqueue(
                        sender.ToString(),
                        null, null, null, false, true, TimeSpan.FromSeconds(3));
                    break;
                case MessageTypeEnum.Information:
                    snackBarInfo.MessageQueue?.Enqueue(
                        sender.ToString(),
                        null, null, null, false, true, TimeSpan.FromSeconds(3));
                    break;
                default:
                    snackBarInfo.MessageQueue?.Enqueue(
                        sender.ToString(),
                        null, null, null, false, true, TimeSpan.FromSeconds(3));
                    break;
            }

            #endregion show message
        }
        #endregion Methodes
    }
}
