/*
 * Drives a two-tab report window: weighing records filtered by date range and optional fields, and
 * lab test records filtered by date range only. Each tab runs the same cycle. A report button
 * stores the count of matching rows. A fill method derives the page count from that count and the
 * page-size combo. A Skip/Take query then streams one page into a list that becomes the grid's
 * ItemsSource. Each tab keeps its own page index, count, page total and page list in fields, and
 * the paging buttons only move the index and call the fill method again. Printing reruns the query
 * with Take set to int.MaxValue and hands the rows to a Stimulsoft template, while single-document
 * print, edit and details act on the row the selection handler last stored in selectedReport.
 */
using LibCoreStandard.ObjHelper;
using LibCoreStandard.Share;
using Microsoft.Extensions.DependencyInjection;
using Mohsen.PersianDateControls;
using PersianDate.Standard;
using SharedProjectWeighbridge;
using Stimulsoft.Report;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WeighbrideLib.Helper;
using WeighbrideLib.Interface;
using WeighbrideLib.Model;
using WeighbridgeWpf.Windows.TwoWay;

namespace WeighbridgeWpf.Windows.General
{
    public partial class ReportWindow : Window
    {
        private readonly IReportService reportService;
        private readonly IWeightService weightService;
        private readonly IExamineService examineService;
        /// <summary>
        /// Filter for the weighing tab. ValidateFilters copies the dialog's combo values into it,
        /// and btnRemoveAllFilters swaps in a fresh instance. btnReport_Click writes the dates here
        /// for the count query, while the page and print queries copy the dates straight from the
        /// pickers.
        /// </summary>
        private FilterDbReportBase filterReport = new();
        /// <summary>
        /// Holds only the rows of the current weighing page; it is cleared before each fetch and
        /// refilled by GetPaginatedReport.
        /// </summary>
        private List<WeighbridgeRowReport> reportPaginatedList = new();
        /// <summary>
        /// Zero-based page number; the page query skips _pageSize * _pageIndex rows.
        /// </summary>
        private int _pageIndex = 0;
        /// <summary>
        /// Kept as double so _totalCount / _pageSize divides in floating point and Math.Ceiling can
        /// round up: 23 rows at 10 per page give 2.3, then 3 pages, where integer division would
        /// give 2.
        /// </summary>
        private double _totalCount = 0;
        private double _totalpage = 0;
        /// <summary>
        /// Row the single-document actions work on; it starts as an empty object and is only
        /// reassigned with a ?? new() fallback, so it is never null.
        /// </summary>
        private WeighbridgeRowReport selectedReport = new();
        /// <summary>
        /// The initial value is replaced from cmbPaginationSize every time FillReportDatagrid runs.
        /// </summary>
        private int _pageSize = 5;
        /// <summary>
        /// Used only for the exam count query; the exam page and print queries build their own
        /// ReportExamFilter from the exam date pickers.
        /// </summary>
        private ReportExamFilterBase examFilter = new();
        /// <summary>
        /// Exam-tab counterparts of the weighing paging fields, kept separate so each tab pages on
        /// its own.
        /// </summary>
        private int _examPageIndex = 0;
        private double _examTotalCount = 0;
        private double _examTotalpage = 0;
        private List<IExamReport> examReportPaginatedList = new();
        private int _examPageSize = 5;

        /// <summary>
        /// Services are stored for the query, edit and print handlers; weightService is only passed
        /// on to the edit window.
        /// </summary>
        public ReportWindow(IReportService reportService, IWeightService weightService, IExamineService examineService)
        {
            InitializeComponent();
            this.reportService = reportService;
            this.weightService = weightService;
            this.examineService = examineService;
            DataContext = filterReport;
            dhFilter.Visibility = Visibility.Visible;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The default range on both tabs is three calendar days: two days back through today.
            dpStart.SelectedDate = dpStartExam.SelectedDate = Mohsen.PersianDate.Today.AddDays(-2);
            dpEnd.SelectedDate = dpEndExam.SelectedDate = Mohsen.PersianDate.Today;
            // The async void call is not awaited, so FillPaginationComboboxes runs as soon as
            // btnReport_Click yields at its first incomplete await, before FillReportDatagrid
            // reads the page-size combo.
            btnReport_Click(null, null);
            FillPaginationComboboxes();
        }

        #region StandardButton

        private void btnMaximize_Click(object sender, RoutedEventArgs e)
        {
            if (WindowState == WindowState.Normal)
            {
                WindowState = WindowState.Maximized;
            }
            else
            {
                WindowState = WindowState.Normal;
            }
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion StandardButton

        private void FillPaginationComboboxes()
        {
            // The keys are unused. Both combos use SelectedValuePath Value, so SelectedValue is
            // the text "10", "20" or "30", which the fill methods parse with Convert.ToInt32.
            Dictionary<int, string> itemList = new Dictionary<int, string>();
            itemList.Add(0, "10");
            itemList.Add(1, "20");
            itemList.Add(2, "30");

            cmbPaginationSize.ItemsSource = itemList;
            cmbExamPaginationSize.ItemsSource = itemList;
        }
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != sender) return;
            // Requeries the exam report whenever this event fires while the exam tab is selected,
            // so switching to that tab reloads it for the current exam dates.
            if (examReportTabItem.IsSelected)
            {
                btnReportExam_Click(null, null);

            }
        }

        #region normalReport

        private async void btnReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _pageIndex = 0;
                
                // Hides the grid and shows the spinner while the count query runs; every exit path
                // below reverses this.
                dgReport.Visibility = Visibility.Collapsed;
                pbReportDatagrid.Visibility = Visibility.Visible;
                // Clears the list and the ItemsSource up front so an empty or failed query leaves
                // no stale rows on screen.
                reportPaginatedList.Clear();
                dgReport.ItemsSource = null;

                // The end is pushed to midnight of the following day so records from anywhere in
                // the chosen end day fall inside the range; the same start and end day gives a
                // 24-hour window.
                filterReport.StartDate = dpStart.SelectedDate.ToDateTime().Date;
                filterReport.EndDate = dpEnd.SelectedDate.ToDateTime().Date.AddHours(24);
                _totalCount = await reportService.GetReportCount(filterReport);

                // With no matches the method returns before the filter and paging controls are
                // enabled, so they keep their previous IsEnabled state.
                if (this._totalCount == 0)
                {
                    ShowSnackbarMessage("داده ای برای نمایش یافت نشد", MessageTypeEnum.Information);
                    pbReportDatagrid.Visibility = Visibility.Collapsed;
                    dgReport.Visibility = Visibility.Visible;
                    return;
                }
                // Not awaited: it runs until its own fetch awaits, so the spinner is hidden below
                // before the page rows arrive, and the grid fills when FillReportDatagrid sets
                // ItemsSource.
                FillReportDatagrid();
                // The filter, remove and print buttons sit in stpFilterButtons, which starts
                // disabled, so they become usable only after a non-empty count.
                stpFilterButtons.IsEnabled = true;
                gridPagination.IsEnabled = true;
                pbReportDatagrid.Visibility = Visibility.Collapsed;
                dgReport.Visibility = Visibility.Visible;

            }
            catch (TornetraException ex)
            {
                // TornetraException messages go to the warning snackbar as they are, and any other
                // exception's message goes to the error snackbar; both paths restore the grid and
                // hide the spinner.
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Warning);

                pbReportDatagrid.Visibility = Visibility.Collapsed;
                dgReport.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Error);
                pbReportDatagrid.Visibility = Visibility.Collapsed;
                dgReport.Visibility = Visibility.Visible;
            }
        }



        #region Datagrid

        private void dgReport_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            if (dgReport.SelectedItems.Count > 0)
            {
                // Falls back to a fresh empty row when the selected item is not a
                // WeighbridgeRowReport.
                selectedReport = dgReport.SelectedItem as WeighbridgeRowReport ?? new();
            }
        }

        #endregion Datagrid

        #region Header

        private void gridHeader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The window uses WindowStyle None, so this header grid is its drag handle.
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        #endregion Header

        #region ReportFilter

        private void btnAddMoreFilter_Click(object sender, RoutedEventArgs e)
        {
            // Combo sources are reassigned on every open, so the dialog picks up the current
            // contents of the shared TORNETRASettings lists each time.
            FillFilterComboboxes();
            MaterialDesignThemes.Wpf.DialogHostEx.ShowDialog(dhFilter, null);
        }

        private void btnSubmitFilter_Click(object sender, RoutedEventArgs e)
        {
            // Copies the dialog values into filterReport before the page index is reset, so the
            // count and the first page both use the new filter.
            ValidateFilters();
            _pageIndex = 0;
            dgReport.ItemsSource = null;
            reportPaginatedList.Clear();
            // Closes the dialog before the requery so the spinner and grid are visible.
            dhFilter.IsOpen = false;
            btnReport_Click(null, null);
        }

        private void btnRemoveAllFilters_Click(object sender, RoutedEventArgs e)
        {
            // A fresh filter drops the document type and all text fields; the date range is not
            // part of it and is read again from the pickers.
            filterReport = new FilterDbReportBase();

            // Blanks the combo texts too, because ValidateFilters reads them again on the next
            // submit and would otherwise restore the old values.
            cmbTypeOfDocument.Text = cmbTypeOfCar.Text = cmbProduct.Text = cmbStore.Text = cmbSender.Text = cmbProduct.Text = cmbReciever.Text = string.Empty;
            txtPlate.PlateText = string.Empty;
            _pageIndex = 0;
            dgReport.ItemsSource = null;
            reportPaginatedList.Clear();
            btnReport_Click(null, null);
        }

        #endregion ReportFilter

        #region CRUD

        private void btnPrintDocument_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Maps the selected row onto the Stimulsoft model. The expert-opinion field gets
                // the first literal only when ExportExamTokFrejectNnotset is true.
                StimulReportModel reportModel = new()
                {
                    اختلاف_تناژ_بارنامه = selectedReport.DifNetWeight,
                    انبار = selectedReport.Store,
                    زمان_خروج = selectedReport.LogOutDateFa,
                    زمان_ورود = selectedReport.LoginDateFa,
                    توضیح_کارشناس = selectedReport.ExportDis,
                    توضیحات = selectedReport.Discripton,
                    شماره_ترانزیت = selectedReport.TransitNumber,
                    شماره_حواله = selectedReport.RemittanceNumber,
                    شماره_سند = selectedReport.DucomentNumber,
                    نظر_کارشناس = selectedReport.ExportExamTokFrejectNnotset == true ? "تایید" : "عدم تایید",
                    فرستنده = selectedReport.SenderName,
                    دو_رقم_اول_پلاک_جلو = selectedReport.P1,
                    حرف_پلاک_جلو = selectedReport.P2,
                    سه_رقم_سوم_پلاک_جلو = selectedReport.P3,
                    دو_رقم_آخر_پلاک_جلو = selectedReport.P4,
                    دو_رقم_اول_پلاک_عقب = selectedReport.P1B,
                    حرف_پلاک_عقب = selectedReport.P2B,
                    سه_رقم_سوم_پلاک_عقب = selectedReport.P3B,
                    دو_رقم_آخر_پلاک_عقب = selectedReport.P4B,
                    مبلغ_باسکول = selectedReport.Mony,
                    مدت_زمان_انجام = selectedReport.DurationLoginLogOut,
                    نام_راننده = selectedReport.NameDriver,
                    نام_محصول = selectedReport.ProdouctName,
                    نوع_سند = selectedReport.TranslateTypeDoc,
                    وزن_خالص = selectedReport.NetWeight,
                    وزن_خالص_بارنامه = selectedReport.NetWeightRemittance,
                    وزن_خالی = selectedReport.EmptyWeight,
                    وزن_پر = selectedReport.FullWeight,
                    کدملی = selectedReport.NationalCodeDriver,
                    گیرنده = selectedReport.ReceiverName,
                    شماره_موبایل = selectedReport.MobileNumber,
                    نوع_خودرو = selectedReport.TypeCargoVehicle
                };
                StiReport report = new StiReport();
                // Set before any RegData call; it limits how many nested property levels
                // Stimulsoft reads from registered business objects to one.
                StiOptions.Dictionary.BusinessObjects.MaxLevel = 1;

                // Each of the three WeighType cases loads its own template, from a path relative
                // to the process working directory, and registers the model under its own
                // data-source name. Other WeighType values load no template.
                switch (selectedReport.TypeDocument)
                {
                    case WeighType.Loading:

                        report.Load("Report\\LoginRemittance.mrt");
                        report.RegData("قبض تخلیه", reportModel);
                        break;

                    case WeighType.UnLoading:

                        report.Load("Report\\LogOutRemittance.mrt");
                        report.RegData("قبض بارگیری", reportModel);
                        break;

                    case WeighType.TowWay:

                        report.Load("Report\\TwowayRemittance.mrt");
                        report.RegData("قبض دوطرفه", reportModel);

                        break;
                }
                // The print date is registered for every document type as a separate data source
                // holding one property.
                report.RegData("تاریخ روز", new { تاریخ_روز = PersianDate.Standard.ConvertDate.ToFa(DateTime.Now, "B") });
                report.Show();
            }
            catch (Exception ex)
            {
                // Any failure shows a fixed message and logs the exception under this handler's
                // name.
                ShowSnackbarMessage("خطا در پرینت سند", MessageTypeEnum.Error);
                LogSvave.WriteLog("ReportWindow/btnPrintDocument_Click", ex);
            }
        }

        private void btnEditDocument_Click(object sender, RoutedEventArgs e)
        {
            // Opens the edit window modally with both services, the selected row and its Id; the
            // call blocks until that window closes.
            new AddTwowayWindow(weightService, reportService, true, selectedReport, selectedReport.Id).ShowDialog();
        }

        private void btnShowDocumentGallery_Click(object sender, RoutedEventArgs e)
        {
            new PhotoGalleryWindow(weightService, selectedReport.Id).ShowDialog();
        }

        private void btnShowExperiments_Click(object sender, RoutedEventArgs e)
        {
            new Experiment.ExperimentWindow(examineService, new ExportOpinion
            {
                ExportDis = selectedReport.ExportDis,
                ExportExamTokFrejectNnotset = selectedReport.ExportExamTokFrejectNnotset
            }, selectedReport.Id).ShowDialog();
        }

        private void btnShowDetails_Click(object sender, RoutedEventArgs e)
        {
            // Copies a subset of the selected row's fields into a DetailsModel and opens the
            // details window modally.
            new DetailsWindow(new DetailsModel()
            {
                PlateNumberBack = selectedReport.PlateNumberBack,
                DocumentNumber = selectedReport.DucomentNumber,
                MobileNumber = selectedReport.MobileNumber,
                Description = selectedReport.Discripton,
                DriverName = selectedReport.NameDriver,
                DriverNationalCode = selectedReport.NationalCodeDriver,
                RemittanceNumber = selectedReport.RemittanceNumber,
                TransitNumber = selectedReport.TransitNumber,
                TypeOfVehicle = selectedReport.TypeCargoVehicle,
            }, false).ShowDialog();
        }

        private void cmbPaginationSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips when no page has been loaded yet, for example when the combo gets its first
            // selection before any report has returned rows.
            if (!reportPaginatedList.Any())
            {
                return;
            }
            // Goes back to page 0 because the old index may lie past the new last page: with 25
            // rows, index 2 at 30 per page would skip 60 rows, while only index 0 exists.
            _pageIndex = 0;
            FillReportDatagrid();
        }

        #endregion CRUD

        private async void btnPrintReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The button stays disabled while the full query and report build run, so it
                // cannot start a second print meanwhile.
                btnPrintReport.IsEnabled = false;
                // Uses the same filter as the page query but with Skip 0 and Take int.MaxValue, so
                // every matching row arrives in one stream.
                var reports = reportService.GetReport(new FilterDbReport
                {
                    StartDate = dpStart.SelectedDate.ToDateTime().Date,
                    EndDate = dpEnd.SelectedDate.ToDateTime().Date.AddHours(24),
                    PlateNumber = filterReport.PlateNumber,
                    ProdouctName = filterReport.ProdouctName,
                    ReceiverName = filterReport.ReceiverName,
                    SenderName = filterReport.SenderName,
                    TypeDocument = filterReport.TypeDocument,
                    Skip = 0,
                    Take = int.MaxValue,
                    Store = filterReport.Store,
                    TypeCargoVehicle = filterReport.TypeCargoVehicle,
                });
                List<WeighbridgeRowReport> WeightReport = new();
                // Drops null items from the stream, as GetPaginatedReport does.
                await foreach (var item in reports)
                {
                    if (item is not null)
                        WeightReport.Add(item);
                }

                if (!WeightReport.Any())
                {
                    ShowSnackbarMessage("داده ای برای نمایش پرینت در این تاریخ موجود نیست", MessageTypeEnum.Information);
                    btnPrintReport.IsEnabled = true;
                    return;
                }

                // Select is lazy: the projection runs only when something enumerates
                // WeightReportConv, not at this line.
                var WeightReportConv = WeightReport.Select(i => new StimulReportModel
                {
                    اختلاف_تناژ_بارنامه = i.DifNetWeight,
                    انبار = i.Store,
                    زمان_خروج = i.LogOutDateFa,
                    زمان_ورود = i.LoginDateFa,
                    توضیح_کارشناس = i.ExportDis,
                    توضیحات = i.Discripton,
                    شماره_ترانزیت = i.TransitNumber,
                    شماره_حواله = i.RemittanceNumber,
                    شماره_سند = i.DucomentNumber,
                    نظر_کارشناس = i.ExportExamTokFrejectNnotset == true ? "تایید" : "عدم تایید",
                    فرستنده = i.SenderName,
                    دو_رقم_اول_پلاک_جلو = i.P1,
                    حرف_پلاک_جلو = i.P2,
                    سه_رقم_سوم_پلاک_جلو = i.P3,
                    دو_رقم_آخر_پلاک_جلو = i.P4,
                    دو_رقم_اول_پلاک_عقب = i.P1B,
                    حرف_پلاک_عقب = i.P2B,
                    سه_رقم_سوم_پلاک_عقب = i.P3B,
                    دو_رقم_آخر_پلاک_عقب = i.P4B,
                    مبلغ_باسکول = i.Mony,
                    مدت_زمان_انجام = i.DurationLoginLogOut,
                    نام_راننده = i.NameDriver,
                    نام_محصول = i.ProdouctName,
                    نوع_سند = i.TranslateTypeDoc,
                    وزن_خالص = i.NetWeight,
                    وزن_خالص_بارنامه = i.NetWeightRemittance,
                    وزن_خالی = i.EmptyWeight,
                    وزن_پر = i.FullWeight,
                    کدملی = i.NationalCodeDriver,
                    گیرنده = i.ReceiverName,
                    شماره_موبایل = i.MobileNumber,
                    نوع_خودرو = i.TypeCargoVehicle
                });
                StiReport report = new StiReport();
                StiOptions.Dictionary.BusinessObjects.MaxLevel = 1;

                report.Load("Report\\AllReport.mrt");
                report.RegData("گزارش", WeightReportConv);
                // The period labels use the picker values, not the extended EndDate, so the end
                // label shows the chosen day rather than the day after.
                report.RegData("تاریخ", new { تاریخ_شروع = PersianDate.Standard.ConvertDate.ToFa(dpStart.SelectedDate.ToDateTime(), "B"), تاریخ_پایان = PersianDate.Standard.ConvertDate.ToFa(dpEnd.SelectedDate.ToDateTime(), "B") });
                report.Show();
                btnPrintReport.IsEnabled = true;
            }
            catch (TornetraException ex)
            {
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Warning);
                btnPrintReport.IsEnabled = true;
            }
            catch (Exception ex)
            {
                ShowSnackbarMessage("خطا در پرینت گزارش", MessageTypeEnum.Error);
                LogSvave.WriteLog("ReportWindow/btnPrintReport_Click", ex);
                btnPrintReport.IsEnabled = true;
            }
        }

        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            // Stays in range because FillReportDatagrid turns Next and Last off on the last page
            // and Previous and First off on page 0.
            _pageIndex++;
            FillReportDatagrid();
        }

        private void btnPreviousPage_Click(object sender, RoutedEventArgs e)
        {
            _pageIndex--;
            FillReportDatagrid();
        }

        private void btnFirstPage_Click(object sender, RoutedEventArgs e)
        {
            _pageIndex = 0;
            FillReportDatagrid();
        }

        private void btnLastPage_Click(object sender, RoutedEventArgs e)
        {
            // Last index is page count minus one: 23 rows at 10 per page give 3 pages and index 2,
            // which fetches Skip 20, Take 10 and returns rows 21 to 23.
            _pageIndex = Convert.ToInt32(_totalpage - 1);
            FillReportDatagrid();
        }

        private async Task GetPaginatedReport()
        {
            try
            {
                // Rebuilds the query on each call from the pickers and filterReport, with Skip and
                // Take taken from the current page: index 1 at 20 per page asks for rows 21 to 40.
                var reports = reportService.GetReport(new FilterDbReport
                {
                    StartDate = dpStart.SelectedDate.ToDateTime().Date,
                    EndDate = dpEnd.SelectedDate.ToDateTime().Date.AddHours(24),
                    PlateNumber = filterReport.PlateNumber,
                    ProdouctName = filterReport.ProdouctName,
                    ReceiverName = filterReport.ReceiverName,
                    SenderName = filterReport.SenderName,
                    TypeDocument = filterReport.TypeDocument,
                    Skip = _pageSize * _pageIndex,
                    Take = _pageSize,
                    Store = filterReport.Store,
                    TypeCargoVehicle = filterReport.TypeCargoVehicle,
                });
                // Rows are appended, so the caller must clear reportPaginatedList first or pages
                // would pile up.
                await foreach (var item in reports)
                {
                    if (item is not null)
                        reportPaginatedList.Add(item);
                }
            }
            catch (TornetraException ex)
            {
                // Errors are shown here and not rethrown, so FillReportDatagrid carries on with
                // whatever rows arrived before the failure.
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Warning);
            }

            catch (Exception ex)
            {
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Error);
            }
        }

        /// <summary>
        /// Recomputes the page count, fetches the current page, then sets the paging buttons and
        /// labels; it is async void, so callers do not wait for it.
        /// </summary>
        private async void FillReportDatagrid()
        {
            // SelectedValue is the page-size text such as "20", parsed to an int.
            _pageSize = Convert.ToInt32(cmbPaginationSize.SelectedValue);
            _totalpage = Math.Ceiling(_totalCount / _pageSize);
            // Keeps at least one page so the last-page test below still works when the count is
            // zero.
            if (_totalpage == 0)
            {
                _totalpage = 1;
            }
            // reportPaginatedList is a plain List that raises no change events, and assigning the
            // same instance again would not count as a property change. Setting ItemsSource to
            // null here and back after the fetch makes the grid redraw.
            dgReport.ItemsSource = null;
            reportPaginatedList.Clear();
            await GetPaginatedReport();

            // All four buttons first follow whether there are any rows, then the two checks below
            // narrow them by position; with a count of zero all four end up disabled.
            if (_totalCount == 0)
            {
                btnLastPage.IsEnabled = false;
                btnNextPage.IsEnabled = false;
                btnPreviousPage.IsEnabled = false;
                btnFirstPage.IsEnabled = false;
            }
            else
            {
                btnLastPage.IsEnabled = true;
                btnNextPage.IsEnabled = true;
                btnPreviousPage.IsEnabled = true;
                btnFirstPage.IsEnabled = true;
            }

            if (_pageIndex == 0)
            {
                btnPreviousPage.IsEnabled = false;
                btnFirstPage.IsEnabled = false;
            }
            // _totalpage is a whole number from Math.Ceiling, so the exact comparison with the int
            // index holds on the last page.
            if (_pageIndex + 1 == _totalpage)
            {
                btnLastPage.IsEnabled = false;
                btnNextPage.IsEnabled = false;
            }
            else
            {
                btnLastPage.IsEnabled = true;
                btnNextPage.IsEnabled = true;
            }
            lblTotalCount.Text = _totalCount.ToString();
            // Shows the page's one-based row range: index 2, size 10 and 3 rows gives "21 - 23".
            lblPageNumberInfo.Text = $"{_pageIndex * _pageSize + 1} - {_pageIndex * _pageSize + reportPaginatedList.Count()}";

            dgReport.ItemsSource = reportPaginatedList;
        }

        private void FillFilterComboboxes()
        {
            cmbProduct.ItemsSource = TORNETRASettings.productList;
            // The sender and receiver combos share one source list from TORNETRASettings.
            cmbReciever.ItemsSource = TORNETRASettings.senderRecieverList;
            cmbStore.ItemsSource = TORNETRASettings.storeList;
            cmbSender.ItemsSource = TORNETRASettings.senderRecieverList;
            cmbTypeOfCar.ItemsSource = TORNETRASettings.carTypeList;
            // These keys are the values ValidateFilters switches on; with SelectedValuePath Key,
            // the selection comes back as a boxed int.
            Dictionary<int, string> itemList = new Dictionary<int, string>();
            itemList.Add((int)WeighType.All, "همه");
            itemList.Add((int)WeighType.Loading, "بارگیری");
            itemList.Add((int)WeighType.UnLoading, "تخلیه");
            itemList.Add((int)WeighType.TowWay, "دوطرفه");
            cmbTypeOfDocument.ItemsSource = itemList;
        }

        private void ValidateFilters()
        {
            // Matches the boxed int keys set in FillFilterComboboxes. With no selection
            // SelectedValue is null, no case matches and TypeDocument keeps its previous value.
            switch (cmbTypeOfDocument.SelectedValue)
            {
                case (int)WeighType.Loading:
                    filterReport.TypeDocument = WeighType.Loading;
                    break;

                case (int)WeighType.UnLoading:
                    filterReport.TypeDocument = WeighType.UnLoading;
                    break;

                case (int)WeighType.TowWay:
                    filterReport.TypeDocument = WeighType.TowWay;
                    break;

                // Key 254 maps to WeighType.All.
                case (int)WeighType.All:
                    filterReport.TypeDocument = WeighType.All;
                    break;
            }
            // The combos are editable, so Text carries whatever was typed even if it is not in the
            // list; empty text is copied as an empty string.
            filterReport.Store = cmbStore.Text;
            filterReport.SenderName = cmbSender.Text;
            filterReport.ReceiverName = cmbReciever.Text;
            filterReport.ProdouctName = cmbProduct.Text;
            filterReport.TypeCargoVehicle = cmbTypeOfCar.Text;
            filterReport.PlateNumber = ControlPlate.ControlPleat(txtPlate.PlateText) ? txtPlate.PlateText : null;
        }

        #endregion normalReport

        #region ExamReport

        /// <summary>
        /// Exam counterpart of btnReport_Click without the spinner toggling; only the date range
        /// filters these rows.
        /// </summary>
        private async void btnReportExam_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _examPageIndex = 0;
                
                examReportPaginatedList.Clear();
                dgExamReport.ItemsSource = null;

                // Same end-of-day extension as the weighing tab: the range ends at midnight after
                // the chosen end day.
                examFilter.StartDate = dpStartExam.SelectedDate.ToDateTime().Date;
                examFilter.EndDate = dpEndExam.SelectedDate.ToDateTime().Date.AddHours(24);

                _examTotalCount = await examineService.GetExamReportCount(examFilter);

                // On zero rows the print button and paging grid keep their previous enabled state,
                // and the grid stays empty because it was cleared above.
                if (this._examTotalCount == 0)
                {
                    ShowSnackbarMessage("داده ای برای نمایش یافت نشد", MessageTypeEnum.Information);
                    return;
                }

                // Not awaited, so the print button and paging are enabled while the page fetch is
                // still running.
                FillExamReportDatagrid();
                btnPrintExamReport.IsEnabled = true;
                gridExamPagination.IsEnabled = true;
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
        /// Applies the same paging arithmetic and button rules as FillReportDatagrid, using the
        /// exam fields and controls.
        /// </summary>
        private async void FillExamReportDatagrid()
        {
            _examPageSize = Convert.ToInt32(cmbExamPaginationSize.SelectedValue);
            // Double division again: 7 exam rows at 10 per page give 0.7, rounded up to 1 page.
            _examTotalpage = Math.Ceiling(_examTotalCount / _examPageSize);
            if (_examTotalpage == 0)
            {
                _examTotalpage = 1;
            }
            // Set to null and reassigned after the fetch for the same reason as in
            // FillReportDatagrid.
            dgExamReport.ItemsSource = null;
            examReportPaginatedList.Clear();
            await GetExamPaginatedReport();

            if (_examTotalCount == 0)
            {
                btnExamLastPage.IsEnabled = false;
                btnExamNextPage.IsEnabled = false;
                btnExamPreviousPage.IsEnabled = false;
                btnExamFirstPage.IsEnabled = false;
            }
            else
            {
                btnExamLastPage.IsEnabled = true;
                btnExamNextPage.IsEnabled = true;
                btnExamPreviousPage.IsEnabled = true;
                btnExamFirstPage.IsEnabled = true;
            }

            if (_examPageIndex == 0)
            {
                btnExamPreviousPage.IsEnabled = false;
                btnExamFirstPage.IsEnabled = false;
            }
            if (_examPageIndex + 1 == _examTotalpage)
            {
                btnExamLastPage.IsEnabled = false;
                btnExamNextPage.IsEnabled = false;
            }
            else
            {
                btnExamLastPage.IsEnabled = true;
                btnExamNextPage.IsEnabled = true;
            }
            lblExamTotalCount.Text = _examTotalCount.ToString();
            // For example, index 0, size 10 and 7 rows gives "1 - 7".
            lblExamPageNumberInfo.Text = $"{_examPageIndex * _examPageSize + 1} - {_examPageIndex * _examPageSize + examReportPaginatedList.Count()}";

            dgExamReport.ItemsSource = examReportPaginatedList;
        }

        private async Task GetExamPaginatedReport()
        {
            try
            {
                // Built from the exam pickers on every call, not from examFilter.
                var examReports = examineService.GetExperimentReport(new ReportExamFilter
                {
                    StartDate = dpStartExam.SelectedDate.ToDateTime().Date,
                    EndDate = dpEndExam.SelectedDate.ToDateTime().Date.AddHours(24),
                    Skip = _examPageSize * _examPageIndex,
                    Take = _examPageSize,
                });
                // Appends, which is why FillExamReportDatagrid clears examReportPaginatedList
                // before each call.
                await foreach (var item in examReports)
                {
                    if (item is not null)
                        examReportPaginatedList.Add(item);
                }
            }
            catch (TornetraException ex)
            {
                // Errors are shown and not rethrown, as in GetPaginatedReport.
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Warning);
            }

            catch (Exception ex)
            {
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Error);
            }
        }

        private void cmbExamPaginationSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same guard as the weighing combo: with no page loaded there is nothing to refresh.
            if (!examReportPaginatedList.Any())
            {
                return;
            }
            // Resets the index because the old one may be past the new last page.
            _examPageIndex = 0;
            FillExamReportDatagrid();
        }

        private void dpExamReport_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
        }

        private async void btnPrintExamReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                 btnPrintExamReport.IsEnabled = false;
                // Skip 0 and Take int.MaxValue pull every exam row in the date range for printing.
                var examReports = examineService.GetExperimentReport(new ReportExamFilter
                {
                    StartDate = dpStartExam.SelectedDate.ToDateTime().Date,
                    EndDate = dpEndExam.SelectedDate.ToDateTime().Date.AddHours(24),
                    Skip = 0,
                    Take = int.MaxValue
                });
                List<IExamReport> examReportList = new();
                await foreach (var item in examReports)
                {
                    if (item is not null)
                        examReportList.Add(item);
                }

                if (!examReportList.Any())
                {
                    ShowSnackbarMessage("داده ای برای پرینت یافت نشد", MessageTypeEnum.Information);
                    btnPrintExamReport.IsEnabled = true;
                    return;
                }

                // The status field is the text EnumTranslator.TransExamineType returns for each
                // row's NormalVaue; this Select is lazy as well.
                var examReportListConv = examReportList.Select(i => new StimulExamReportModel
                {
                    زمان_آزمایش = i.DateFa,
                    مقدار_آزمایش = i.ValueExame,
                    نام_آزمایش = i.NameExame,
                    نام_کاربر_ثبت_کننده = i.NameUserSubmit,
                    وضعیت_آزمایش = EnumTranslator.TransExamineType(i.NormalVaue),
                });
                StiReport report = new StiReport();
                // Set before RegData, as in the other print paths.
                StiOptions.Dictionary.BusinessObjects.MaxLevel = 1;

                report.Load("Report\\ExamReport.mrt");
                report.RegData("گزارش", examReportListConv);
                report.RegData("تاریخ", new { تاریخ_شروع = PersianDate.Standard.ConvertDate.ToFa(dpStartExam.SelectedDate.ToDateTime(), "B"), تاریخ_پایان = PersianDate.Standard.ConvertDate.ToFa(dpEndExam.SelectedDate.ToDateTime(), "B") });
                report.Show();
                btnPrintExamReport.IsEnabled = true;
            }
            catch (TornetraException ex)
            {
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Warning);
                btnPrintExamReport.IsEnabled = true;
            }
            catch (Exception ex)
            {
                ShowSnackbarMessage("خطا در پرینت گزارش", MessageTypeEnum.Error);
                LogSvave.WriteLog("ReportWindow/btnPrintExamReport_Click", ex);
                btnPrintExamReport.IsEnabled = true;

            }

        }

        private void btnExamFirstPage_Click(object sender, RoutedEventArgs e)
        {
            _examPageIndex = 0;
            FillExamReportDatagrid();
        }

        private void btnExamPreviousPage_Click(object sender, RoutedEventArgs e)
        {
            // Stays in range because FillExamReportDatagrid disables Previous and First on page 0.
            _examPageIndex--;
            FillExamReportDatagrid();
        }

        private void btnExamNextPage_Click(object sender, RoutedEventArgs e)
        {
            _examPageIndex++;
            FillExamReportDatagrid();
        }

        private void btnExamLastPage_Click(object sender, RoutedEventArgs e)
        {
            // Same last-index arithmetic as btnLastPage_Click: page count minus one.
            _examPageIndex = Convert.ToInt32(_examTotalpage - 1);
            FillExamReportDatagrid();
        }

        #endregion ExamReport

        /// <summary>
        /// Takes the message as an object: null is ignored and anything else is enqueued after an
        /// as-string cast. Each message type has its own snackbar and queue, and unknown types fall
        /// back to the information snackbar.
        /// </summary>
        private void ShowSnackbarMessage(object sender, MessageTypeEnum messageType)
        {
            if (sender is null)
            {
                return;
            }

            switch (messageType)
            {
                case MessageTypeEnum.Error:
                    snackBarError.MessageQueue?.Enqueue(sender as string);
                    break;

                case MessageTypeEnum.Warning:
                    snackBarWarning.MessageQueue?.Enqueue(sender as string);

                    break;

                case MessageTypeEnum.Information:
                    snackBarInfo.MessageQueue?.Enqueue(sender as string);

                    break;

                default:
                    snackBarInfo.MessageQueue?.Enqueue(sender as string);

                    break;
            }
        }
    }
}
