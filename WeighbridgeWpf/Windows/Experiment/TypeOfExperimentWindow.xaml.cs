/*
 * Manages the catalogue of test types in a grid with row-level edit and delete buttons.
 * FillExperimentTypeDatagrid streams every type from examineService into experimentTypeList. It
 * runs on load and whenever TORNETRASettings raises updateTypeOfExperimentDatagrid. Add, edit and
 * delete open modal dialogs on the same examineService, and their showMessage events feed this
 * window's snackbars. The row buttons act on selectedExperimentType, which only the grid's
 * selection handler sets.
 */
using LibCoreStandard.ObjHelper;
using SharedProjectWeighbridge;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WeighbrideLib.Helper;
using WeighbrideLib.Interface;
using WeighbrideLib.Model;

namespace WeighbridgeWpf.Windows.Experiment
{
    /// <summary>
    /// Interaction logic for TypeOfExperimentWindow.xaml
    /// </summary>
    public partial class TypeOfExperimentWindow : Window
    {
        private readonly IExamineService examineService;

        public TypeOfExperimentWindow(IExamineService examineService)
        {
            InitializeComponent();
            this.examineService = examineService;
            // A static event holds a delegate to this window until it closes, so raising
            // updateTypeOfExperimentDatagrid anywhere reloads this grid.
            TORNETRASettings.updateTypeOfExperimentDatagrid += FillExperimentTypeDatagrid;
            Closed += (s, e) => TORNETRASettings.updateTypeOfExperimentDatagrid -= FillExperimentTypeDatagrid;
        }

        /// <summary>
        /// The grid's item source; with AutoGenerateColumns on, each ExamFormeReport property
        /// becomes a column.
        /// </summary>
        ObservableCollection<ExamFormeReport> experimentTypeList = new();
        /// <summary>
        /// Starts as a fresh ExamFormeReport so edit and delete never dereference null before a row
        /// is picked.
        /// </summary>
        ExamFormeReport selectedExperimentType = new();

        #region Events
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            FillExperimentTypeDatagrid(null, EventArgs.Empty);
        }

        /// <summary>
        /// An empty selection keeps the last stored type. A non-ExamFormeReport item falls back to
        /// a new empty one.
        /// </summary>
        private void dgTypeOfExperiment_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            if (dgTypeOfExperiment.SelectedItems.Count > 0)
                selectedExperimentType = dgTypeOfExperiment.SelectedItem as ExamFormeReport ?? new ExamFormeReport();
        }

        private void gridHeader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        private void btnAddNewTypeOfExperiment_Click(object sender, RoutedEventArgs e)
        {
            // Add mode: the false flag, a new ExamFormeBase and an Id of 0.
            AddEditTypeOfExperimentWindow addEditTypeOfExperimentWindow = new(examineService, false, new ExamFormeBase(), 0);
            addEditTypeOfExperimentWindow.showMessage += ShowSnackbarMessage;
            addEditTypeOfExperimentWindow.ShowDialog();
        }

        private void btnEditTypeOfExperiment_Click(object sender, RoutedEventArgs e)
        {
            // Edit mode: passes the selected row object itself together with its Id.
            AddEditTypeOfExperimentWindow addEditTypeOfExperimentWindow = new(examineService, true, selectedExperimentType, selectedExperimentType.Id);
            addEditTypeOfExperimentWindow.showMessage += ShowSnackbarMessage;
            addEditTypeOfExperimentWindow.ShowDialog();
        }

        private void btnDeleteTypeOfExperiment_Click(object sender, RoutedEventArgs e)
        {
            // The true flag marks a test-type deletion, unlike the test deletion in
            // ExperimentWindow.
            DeleteExperimentWindow deleteExperimentWindow = new(examineService, true, selectedExperimentType.Id);
            deleteExperimentWindow.showMessage += ShowSnackbarMessage;
            deleteExperimentWindow.ShowDialog();
        }
        #endregion Events

        #region Methodes

        /// <summary>
        /// Clears the list, detaches the grid and adds each non-null type as it arrives. Rows added
        /// before an exception remain. TornetraException shows as a warning and any other exception
        /// as an error.
        /// </summary>
        private async void FillExperimentTypeDatagrid(object sender, EventArgs e)
        {
            experimentTypeList.Clear();
            dgTypeOfExperiment.ItemsSource = null;
            try
            {
                await foreach (var experimentType in examineService.GetExperimentsTypesList())
                {
                    if (experimentType is not null)
                    {
                        experimentTypeList.Add(experimentType);
                        // Reattaches the same collection on each item; if nothing arrives the grid
                        // keeps a null source.
                        dgTypeOfExperiment.ItemsSource = experimentTypeList;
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
        /// sender's ToString() is the text, and a null sender is ignored. Unknown types go to the
        /// info snackbar. Messages show for 3 seconds without an action button, and duplicates are
        /// never merged.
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

        #region Events
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion Events
    }
}
