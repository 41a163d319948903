/*
 * Records or edits one two-way weighing and prints its receipt. The constructor builds a
 * WeighbridgeRowBase model and sets it as the DataContext, so the bound text boxes and combo boxes
 * write straight into it. In edit mode it loads the given report row and shows the date and time
 * pickers. On submit, the window checks the user's role and the inputs, copies the plates into the
 * model, and then either sends an edit built from the model and pickers or inserts the model and
 * prints the stored document. Global values such as the current user, settings, lists and scale
 * weight come from TORNETRASettings, and errors are shown in the two snackbars.
 */
using LibCoreStandard.ObjHelper;
using LibCoreStandard.Share;
using MaterialDesignColors;
using MaterialDesignThemes.Wpf;
using Mohsen.PersianDateControls;
using Newtonsoft.Json;
using PersianDate.Standard;
using SharedProjectWeighbridge;
using Stimulsoft.Report;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using WeighbrideLib.Helper;
using WeighbrideLib.Interface;
using WeighbrideLib.Model;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;

namespace WeighbridgeWpf.Windows.TwoWay
{
    /// <summary>
    /// Interaction logic for AddTwowayWindow.xaml
    /// </summary>
    public partial class AddTwowayWindow : Window
    {
        /// <summary>
        /// Model behind every binding in the XAML. In edit mode it is replaced by the passed report
        /// row before DataContext is set, so the form opens showing that row's values.
        /// </summary>
        WeighbridgeRowBase WeighbridgeRowBase = new WeighbridgeRowBase();
        private readonly IWeightService weightService;
        private readonly IReportService reportService;
        private readonly bool isEdit;
        /// <summary>
        /// Id of the document to overwrite; only the edit branch of submit reads it.
        /// </summary>
        private readonly Guid documentId;
        /// <summary>
        /// Set only in edit mode and sent back unchanged as TypeDocument; in insert mode it keeps
        /// the enum's default.
        /// </summary>
        private readonly WeighType documentType;

        public AddTwowayWindow(IWeightService weightService, IReportService reportService, bool isEdit, WeighbridgeRowReport WeighbridgeRowReport, Guid documentId)
        {
            InitializeComponent();
            this.weightService = weightService;
            this.reportService = reportService;
            this.isEdit = isEdit;
            this.documentId = documentId;

            // check is edit mode
            if (isEdit)
            {
                this.WeighbridgeRowBase = WeighbridgeRowReport;
                // The plate controls are not data-bound, so plates are copied in by hand here and
                // read back by hand on submit.
                txtFrontPlate.PlateText = WeighbridgeRowBase.PlateNumber;
                txtBackPlate.PlateText = WeighbridgeRowBase.PlateNumberBack;
                // Keeps only the text before the first space of the stored Persian date string; a
                // value with no space is used whole, and a null value throws here.
                dpStart.Text = WeighbridgeRowReport.LoginDateFa.Split(" ")[0];
                dpEnd.Text = WeighbridgeRowReport.LogOutDateFa.Split(" ")[0];
                tpStart.SelectedTime = WeighbridgeRowReport.LoginDate;
                tpEnd.SelectedTime = WeighbridgeRowReport.LogOutDate;
                this.documentType = WeighbridgeRowReport.TypeDocument;
                ShowDateTimeInputs();
            }

            // A new record takes TORNETRASettings.DigitalWeight as its full weight, while an
            // edited one keeps its stored weight. It is set before DataContext so the bound box
            // shows it on first render.
            if (!isEdit)
                WeighbridgeRowBase.FullWeight = TORNETRASettings.DigitalWeight;

            DataContext = WeighbridgeRowBase;

            FillComboboxes();
            // switch visibility of plate back
            if (!TORNETRASettings.appSettings.IsBackPlateRequired)
                stpBackPlate.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Only new records get an automatic document number; in edit mode the stored number is
        /// kept.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
         
                // The handler is async void, so this call returns at its first await and the
                // number arrives later, possibly after ReadPlateManualy has run.
                btnSuggestDocumentNumber_Click(sender, e);
                await ReadPlateManualy();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Order: role check, disable the button, input check, copy the plates, then save. Every
        /// early exit and every caught exception re-enables the button, while success closes the
        /// window.
        /// </summary>
        private async void btnSubmitTwowayloading_Click(object sender, RoutedEventArgs e)
        {

            try
            {

                // Editing needs a stricter role than inserting; see the two ValidateUserRole
                // methods.
                bool checkUser;

                if (isEdit)
                    checkUser = ValidateUserRoleForEdit();
                
                else
                    checkUser = ValidateUserRoleForInsert();
                

                if (!checkUser)
                {
                    ShowSnackbarMessage("شما به این بخش دسترسی ندارید!", MessageTypeEnum.Error);
                    return;
                }

                btnSubmitTwowayloading.IsEnabled = false;

                if (!ValidateInputs())
                {
                    btnSubmitTwowayloading.IsEnabled = true;
                    return;
                }

                WeighbridgeRowBase.FkIdUser = TORNETRASettings.LoggedInUserId;

                WeighbridgeRowBase.PlateNumber = txtFrontPlate.PlateText;

                // When the back plate is optional its panel is hidden, and the front plate is
                // stored as both plates so PlateNumberBack is never left empty.
                if (TORNETRASettings.appSettings.IsBackPlateRequired)
                    WeighbridgeRowBase.PlateNumberBack = txtBackPlate.PlateText;
                else
                    WeighbridgeRowBase.PlateNumberBack = txtFrontPlate.PlateText;

                if (isEdit)
                {
                    // Builds a WeighbridgeRowEdit field by field from the model; only the four
                    // date and time values come from the pickers and not from the bindings.
                    await weightService.EditDocument(

                    new WeighbridgeRowEdit
                    {
                        NameDriver = WeighbridgeRowBase.NameDriver,
                        Discripton = WeighbridgeRowBase.Discripton,
                        DucomentNumber = WeighbridgeRowBase.DucomentNumber,
                        EmptyWeight = WeighbridgeRowBase.EmptyWeight,
                        FkIdUser = WeighbridgeRowBase.FkIdUser,
                        FullWeight = WeighbridgeRowBase.FullWeight,
                        LoginDate = (dpStart.SelectedDate.ToDateTime() + tpStart.SelectedTime?.TimeOfDay) ?? dpStart.SelectedDate.ToDateTime(),
                        LogOutDate = (dpEnd.SelectedDate.ToDateTime() + tpEnd.SelectedTime?.TimeOfDay) ?? dpEnd.SelectedDate.ToDateTime(),
                        MobileNumber = WeighbridgeRowBase.MobileNumber,
                        NationalCodeDriver = WeighbridgeRowBase.NationalCodeDriver,
                        Mony = WeighbridgeRowBase.Mony,
                        NetWeightRemittance = WeighbridgeRowBase.NetWeightRemittance,
                        PlateNumber = WeighbridgeRowBase.PlateNumber,
                        PlateNumberBack = WeighbridgeRowBase.PlateNumberBack,
                        ProdouctName = WeighbridgeRowBase.ProdouctName,
                        ReceiverName = WeighbridgeRowBase.ReceiverName,
                        RemittanceNumber = WeighbridgeRowBase.RemittanceNumber,
                        SenderName = WeighbridgeRowBase.SenderName,
                        Store = WeighbridgeRowBase.Store,
                        TransitNumber = WeighbridgeRowBase.TransitNumber,
                        TypeCargoVehicle = WeighbridgeRowBase.TypeCargoVehicle,
                        TypeDocument = documentType
                    }, documentId);
                    TORNETRASettings.OnShowMessage("ویرایش سند با موفقیت انجام شد", MessageTypeEnum.Success);
                    // Guid.Empty is passed after an edit, while an insert passes the new id.
                    TORNETRASettings.OnUpdateCartables(Guid.Empty);
                }
                else
                {
                    var insertedId = await weightService.InsertTwowayLoading(WeighbridgeRowBase);
                    TORNETRASettings.OnShowMessage("ثبت دوطرفه با موفقیت انجام شد", MessageTypeEnum.Success);
                    // PrintTwowayRemittance is async void and catches its own errors, so this line
                    // returns at its first await and the window closes without waiting for the
                    // receipt.
                    PrintTwowayRemittance(insertedId);
                    TORNETRASettings.OnUpdateCartables(insertedId);
                }
                Close();
            }
            catch (TornetraException ex)
            {
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Error);
                btnSubmitTwowayloading.IsEnabled = true;
            }
            catch (Exception ex)
            {
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Error);
                btnSubmitTwowayloading.IsEnabled = true;
            }
        }
        /// <summary>
        /// Checks run in order and stop at the first failure: both weights must parse as int (so
        /// empty text or "12.5" fails), then the back plate only when it is required, then the
        /// front plate.
        /// </summary>
        private bool ValidateInputs()
        {

            if (!int.TryParse(txtFullWeight.Text, out _) || !int.TryParse(txtEmptyWeight.Text, out _))
            {
                ShowSnackbarMessage("لطفا وزن پر و خالی را به درستی وارد کنید", MessageTypeEnum.Error);
                return false;
            }

            if (!ControlPlate.ControlPleat(txtBackPlate.PlateText) && TORNETRASettings.appSettings.IsBackPlateRequired)
            {
                ShowSnackbarMessage("لطفا شماره پلاک عقب را به درستی وارد کنید", MessageTypeEnum.Error);
                return false;
            }
            if (!ControlPlate.ControlPleat(txtFrontPlate.PlateText))
            {
                ShowSnackbarMessage("لطفا شماره پلاک جلو را به درستی وارد کنید", MessageTypeEnum.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Insert is allowed for Admin, Deputy and Submit; any other or unlisted role is refused.
        /// </summary>
        private bool ValidateUserRoleForInsert()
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
                    return false;
                case UserRole.Report:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Edit is allowed only for Admin and Deputy; Submit can insert but not edit.
        /// </summary>
        private bool ValidateUserRoleForEdit()
        {
            switch (TORNETRASettings.LoggedInUserRole)
            {
                case UserRole.Admin:
                    return true;
                case UserRole.Deputy:
                    return true;
                case UserRole.Submit:
                    return false;
                case UserRole.Expert:
                    return false;
                case UserRole.Report:
                    return false;
                default:
                    return false;

            }
        }

        /// <summary>
        /// Sender and receiver share one list. The combo boxes are editable, so values not in these
        /// lists are also accepted through the bound Text.
        /// </summary>
        private void FillComboboxes()
        {
            cmbProductName.ItemsSource = TORNETRASettings.productList;
            cmbReciever.ItemsSource = TORNETRASettings.senderRecieverList;
            cmbStore.ItemsSource = TORNETRASettings.storeList;
            cmbSender.ItemsSource = TORNETRASettings.senderRecieverList;
            cmbTypeOfVehicle.ItemsSource = TORNETRASettings.carTypeList;
        }

        /// <summary>
        /// Looks up the last stored data for the front plate only. On a hit it fills driver name,
        /// national code, back plate, transit number and vehicle type, and leaves every other field
        /// as typed.
        /// </summary>
        private async void btnRetrieveData_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnRetrieveData.IsEnabled = false;
                var result = await weightService.GetPlateLastData(txtFrontPlate.PlateText);
                if (result is null)
                {
                    // A miss is reported through TORNETRASettings.OnShowMessage as a warning, not
                    // through this window's snackbars.
                    TORNETRASettings.OnShowMessage("داده ای مربوط به شماره پلاک وارد شده یافت نشد",MessageTypeEnum.Warning);
                    btnRetrieveData.IsEnabled = true;
                    return;
                }

                // Setting Text on bound boxes pushes the values into WeighbridgeRowBase through
                // the two-way bindings.
                txtDriverName.Text = result.NameDriver;
                txtNationalCode.Text = result.NationalCodeDriver;
                txtBackPlate.PlateText = result.PlateNumberBack;
                txtTransitNumber.Text = result.TransitNumber;
                cmbTypeOfVehicle.Text = result.TypeCargoVehicle;
                btnRetrieveData.IsEnabled = true;
            }
            catch (TornetraException ex)
            {
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Error);
                btnRetrieveData.IsEnabled = true;
            }
            catch (Exception ex)
            {
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Error);
                btnRetrieveData.IsEnabled = true;
            }
        }

        /// <summary>
        /// Unlocks the full-weight box, which starts disabled with the scale value, and swaps this
        /// button for its cancel button.
        /// </summary>
        private void btnEditEmptyWeight_Click(object sender, RoutedEventArgs e)
        {
            txtFullWeight.IsEnabled = true;
            btnEditEmptyWeight.Visibility = Visibility.Collapsed;
            btnCancelEditEmptyWeight.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Restores TORNETRASettings.DigitalWeight into the full-weight box, which also updates the
        /// model through the binding, then locks the box again and swaps the buttons back.
        /// </summary>
        private void btnCancelEditEmptyWeight_Click(object sender, RoutedEventArgs e)
        {
            txtFullWeight!.Text = TORNETRASettings.DigitalWeight.ToString();
            txtFullWeight.IsEnabled = false;
            btnCancelEditEmptyWeight.Visibility = Visibility.Collapsed;
            btnEditEmptyWeight.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Asks the service for a unique number and writes it to both the text box and the model;
        /// on failure the field keeps its previous value.
        /// </summary>
        private async void btnSuggestDocumentNumber_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnSuggestDocumentNumber.IsEnabled = false;
                var result = await weightService.GenerateUniqueDocumentNumber();
                txtDocumentNumber!.Text = result.ToString();
                WeighbridgeRowBase.DucomentNumber = result;
                btnSuggestDocumentNumber.IsEnabled = true;
            }
            catch (TornetraException ex)
            {
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Error);
                btnSuggestDocumentNumber.IsEnabled = true;
            }
            catch (Exception ex)
            {
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Error);
                btnSuggestDocumentNumber.IsEnabled = true;
            }
        }

        /// <summary>
        /// Both weight boxes use this handler. It computes net weight from the model values and not
        /// from the box text, e.g. FullWeight 30000 and EmptyWeight 12000 display 18000.
        /// </summary>
        private void txtEmptyWeight_TextChanged(object sender, TextChangedEventArgs e)
        {
            txtPureWeight.Text = (WeighbridgeRowBase.FullWeight - WeighbridgeRowBase.EmptyWeight).ToString();
        }

        private async Task ReadPlateManualy()
        {
        }

        /// <summary>
        /// Runs only when PrintRemittance is enabled. It reloads the saved document by id so the
        /// receipt shows the stored record, and it returns without printing if that lookup fails.
        /// </summary>
        private async void PrintTwowayRemittance(Guid documentId)
        {
            try
            {
                if (!TORNETRASettings.appSettings.PrintRemittance) return;
                var document = await GetDocumentById(documentId);
                if (document is null) return;


                StimulReportModel model = new StimulReportModel
                {

                    وزن_پر = document.FullWeight,
                    وزن_خالی = document.EmptyWeight,
                    گیرنده = document.ReceiverName,
                    فرستنده = document.SenderName,
                    انبار = document.Store,
                    شماره_موبایل = document.MobileNumber,
                    کدملی = document.NationalCodeDriver,
                    نام_راننده = document.NameDriver,
                    نام_محصول = document.ProdouctName,
                    شماره_سند = document.DucomentNumber,
                    توضیحات = document.Discripton,
                    زمان_ورود = document.LoginDateFa,
                    زمان_خروج = document.LogOutDateFa,
                    مدت_زمان_انجام = document.DurationLoginLogOut,
                    شماره_حواله = document.RemittanceNumber,
                    وزن_خالص_بارنامه = document.NetWeightRemittance,
                    اختلاف_تناژ_بارنامه = document.DifNetWeight,
                    شماره_ترانزیت = document.TransitNumber,
                    مبلغ_باسکول = document.Mony,
                    وزن_خالص = document.NetWeight,
                    دو_رقم_اول_پلاک_جلو = document.P1,
                    حرف_پلاک_جلو = document.P2,
                    سه_رقم_سوم_پلاک_جلو = document.P3,
                    دو_رقم_آخر_پلاک_جلو = document.P4,
                    دو_رقم_اول_پلاک_عقب = document.P1B,
                    حرف_پلاک_عقب = document.P2B,
                    سه_رقم_سوم_پلاک_عقب = document.P3B,
                    دو_رقم_آخر_پلاک_عقب = document.P4B,

                    توضیح_کارشناس = document.ExportDis,
                    نظر_کارشناس = document.ExportExamTokFrejectNnotset == true ? "تایید" : "عدم تایید",
                    نوع_سند = document.TranslateTypeDoc
                };

                StiReport report = new StiReport();
                // This is a static Stimulsoft option, so the limit of one business-object level
                // applies to every report the process loads afterwards.
                StiOptions.Dictionary.BusinessObjects.MaxLevel = 1;
                // Relative path, resolved against the process's current directory at run time.
                report.Load(@"Report\TwowayRemittance.mrt");
                // The names given to RegData must match the data source names used inside the .mrt
                // template, or those fields print empty.
                report.RegData("قبض دوطرفه", model);
                report.RegData("تاریخ روز", new
                {
                    تاریخ_روز = DateTime.Now.ToFa("B")
                });

                // Opens the report in a viewer window instead of sending it straight to a printer.
                report.Show();
            }
            catch (Exception ex)
            {
                // Any failure while loading or showing the report gives a generic Error snackbar,
                // and the exception is written to the log with LogSvave.
                TORNETRASettings.OnShowMessage("خطا در پرینت قبض دو طرفه", MessageTypeEnum.Error);
                LogSvave.WriteLog("AddTwowayWindow/PrintTwowayRemmitance", ex);
            }
        }

        /// <summary>
        /// Turns any failure into null after showing it in the main window's snackbar, as this
        /// window may already be closed, so callers only need a null check.
        /// </summary>
        private async Task<WeighbridgeRowReport?> GetDocumentById(Guid documentId)
        {
            try
            {
                return await reportService.GetDocumentById(documentId);
            }
            catch (TornetraException ex)
            {
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Error);
                return null;
            }
            catch (Exception ex)
            {
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Error);
                return null;
            }
        }

        /// <summary>
        /// A null message is ignored. Error goes to the red snackBarError and Warning to the orange
        /// snackBarWarning; Success and any other type are dropped. Each
        /// message is not promoted, is never treated as a duplicate, so repeated identical messages
        /// all appear, and stays for 3 seconds.
        /// </summary>
        private void ShowSnackbarMessage(object? sender, MessageTypeEnum messageType)
        {
            if (sender is null) return;
            switch (messageType)
            {
                case MessageTypeEnum.Error:
                    snackBarError.MessageQueue?.Enqueue(sender, null, null, null, false, true, TimeSpan.FromSeconds(3));
                    break;
                case MessageTypeEnum.Warning:
                    snackBarWarning.MessageQueue?.Enqueue(sender, null, null, null, false, true, TimeSpan.FromSeconds(3));
                    break;
                default:
                    break;
            }
        }

        #region view initilizers

        /// <summary>
        /// Called only in edit mode; in insert mode the date and time pickers and their labels stay
        /// collapsed, and submit never reads them.
        /// </summary>
        private void ShowDateTimeInputs()
        {
            lblLoginDate.Visibility = Visibility.Visible;
            lblLoginTime.Visibility = Visibility.Visible;
            lblLogoutDate.Visibility = Visibility.Visible;
            lblLogoutTime.Visibility = Visibility.Visible;
            dpStart.Visibility = Visibility.Visible;
            dpEnd.Visibility = Visibility.Visible;
            tpStart.Visibility = Visibility.Visible;
            tpEnd.Visibility = Visibility.Visible;
        }
        #endregion

    }

}
