/*
 * Records a truck's empty weight and weighbridge fee against a document whose full weight was
 * already recorded, shows the net weight and prints the receipt. The constructor seeds the empty
 * weight from the live scale reading and computes the net weight from the full weight passed in,
 * and text changes recompute it. Submitting checks the user's role and validates the two numeric
 * fields. It then stores the record through the weight service, starts printing, refreshes the
 * cartables for the document and closes. Printing fetches the stored document through the report
 * service and fills a Stimulsoft report with it.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using LibCoreStandard.ObjHelper;
using LibCoreStandard.Share;
using SharedProjectWeighbridge;
using WeighbrideLib.Helper;
using WeighbrideLib.Interface;
using WeighbrideLib.Model;

namespace WeighbridgeWpf.Windows.Unloading
{
    public partial class AddEmptyUnloadingWindow : Window
    {
        private readonly IWeightService weightService;
        private readonly IReportService reportService;
        /// <summary>
        /// Bound as the DataContext; its Id is the existing document's id, not a newly created one.
        /// </summary>
        private SubmitUnLoadingEmpty emptyUnloading = new();
        /// <summary>
        /// Full weight recorded earlier for this document, the base that the net weight is measured
        /// from.
        /// </summary>
        private readonly int fullWeight;

        public AddEmptyUnloadingWindow(IWeightService weightService, IReportService reportService, Guid documentId,int fullWeight)
        {
            InitializeComponent();
            // Set before the DataContext is assigned, so bound controls first show the current
            // scale reading.
            emptyUnloading.EmptyWeight = TORNETRASettings.DigitalWeight;
            DataContext = emptyUnloading;
            emptyUnloading.Id = documentId;
            this.weightService = weightService;
            this.reportService = reportService;
            this.fullWeight = fullWeight;
            // Computes the net weight once at construction; for example, full 32000 and a scale
            // reading of 12000 gives 20000.
            CalculatePureWeight();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private async void btnSubmitEmptyUnLoading_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The role check runs before the button is disabled, so a refused user leaves the
                // button usable.
                if (!ValidateUserRole())
                {
                    TORNETRASettings.OnShowMessage("شما به این بخش دسترسی ندارید!", MessageTypeEnum.Error);
                    return;
                }
                // Disabled while the insert is awaited so a second click cannot submit again;
                // every failure path below re-enables it.
                btnSubmitEmptyUnLoading.IsEnabled = false;
                if (!ValidateInputs())
                {
                    btnSubmitEmptyUnLoading.IsEnabled = true;
                    return;
                }
                await weightService.InsertEmptyUnloading(emptyUnloading);
                TORNETRASettings.OnShowMessage("ثبت تخلیه خالی با موفقیت انجام شد", MessageTypeEnum.Success);
                // PrintLogoutRemittance is async void and is not awaited, so the cartables are
                // refreshed and the window closes while the document is still being fetched for
                // printing.
                PrintLogoutRemittance();
                // Passes the same document id so listeners can refresh that document.
                TORNETRASettings.OnUpdateCartables(emptyUnloading.Id);
                Close();
            }
            catch (TornetraException ex)
            {
                // Application errors are shown as errors and any other exception as a warning;
                // both keep the window open for another attempt.
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Error);
                btnSubmitEmptyUnLoading.IsEnabled = true;
                return;
            }
            catch (Exception ex)
            {
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Warning);
                btnSubmitEmptyUnLoading.IsEnabled = true;
                return;
            }
        }

        /// <summary>
        /// Both fields must parse as int, so empty text, decimals or values beyond int range fail.
        /// The parsed numbers are discarded because only success matters, and only the first
        /// failing field's message is shown.
        /// </summary>
        private bool ValidateInputs()
        {
            if (!int.TryParse(txtEmptyWeight.Text, out int result))
            {
                TORNETRASettings.OnShowMessage("لطفا وزن خالی را به درستی وارد کنید", MessageTypeEnum.Error);
                return false;
            }
            if (!int.TryParse(txtMoney.Text, out result))
            {
                TORNETRASettings.OnShowMessage("لطفا مبلغ را به درستی وارد کنید", MessageTypeEnum.Error);
                return false;
            }
            return true;
        }

        private void btnEditEmptyWeight_Click(object sender, RoutedEventArgs e)
        {
            txtEmptyWeight.IsEnabled = true;
            btnEditEmptyWeight.Visibility = Visibility.Hidden;
            btnCancelEditEmptyWeight.Visibility = Visibility.Visible;
        }
        private void btnCancelEditEmptyWeight_Click(object sender, RoutedEventArgs e)
        {
            // Restores the scale reading as it is now, which may differ from the value seeded at
            // construction.
            txtEmptyWeight.Text = TORNETRASettings.DigitalWeight.ToString();
            txtEmptyWeight.IsEnabled = false;
            btnCancelEditEmptyWeight.Visibility = Visibility.Hidden;
            btnEditEmptyWeight.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Reads the model's EmptyWeight rather than the text box, and the result goes negative
        /// when the empty weight exceeds the full weight.
        /// </summary>
        private void CalculatePureWeight()
        {
            txtPureWeight.Text = (fullWeight - emptyUnloading.EmptyWeight).ToString();
        }

        private void txtEmptyWeight_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalculatePureWeight();
        }
        /// <summary>
        /// Does nothing when receipt printing is off in settings or the document cannot be loaded.
        /// All errors are caught and logged here, since an exception escaping an async void method
        /// would not reach the caller.
        /// </summary>
        private async void PrintLogoutRemittance()
        {
            try
            {
                if (!TORNETRASettings.appSettings.PrintRemittance)
                {
                    return;
                }
                var doc = await GetDocumentById();
                if(doc == null)
                {
                    return;
                }
                // Maps the stored document field by field onto the report model; the approval
                // field gets the first text only when the flag is true, and false or null give the
                // second.
                var ds = new StimulReportModel
                {
                    اختلاف_تناژ_بارنامه = doc.DifNetWeight,
                    انبار = doc.Store,
                    زمان_خروج = doc.LogOutDateFa,
                    زمان_ورود = doc.LoginDateFa,
                    توضیح_کارشناس = doc.ExportDis,
                    توضیحات = doc.Discripton,
                    شماره_ترانزیت = doc.TransitNumber,
                    شماره_حواله = doc.RemittanceNumber,
                    شماره_سند = doc.DucomentNumber,
                    فرستنده = doc.SenderName,
                    دو_رقم_اول_پلاک_جلو = doc.P1,
                    حرف_پلاک_جلو = doc.P2,
                    سه_رقم_سوم_پلاک_جلو = doc.P3,
                    دو_رقم_آخر_پلاک_جلو = doc.P4,
                    دو_رقم_اول_پلاک_عقب = doc.P1B,
                    حرف_پلاک_عقب = doc.P2B,
                    سه_رقم_سوم_پلاک_عقب = doc.P3B,
                    دو_رقم_آخر_پلاک_عقب = doc.P4B,
                    مبلغ_باسکول = doc.Mony,
                    مدت_زمان_انجام = doc.DurationLoginLogOut,
                    نام_راننده = doc.NameDriver,
                    نام_محصول = doc.ProdouctName,
                    نظر_کارشناس = doc.ExportExamTokFrejectNnotset == true ? "تایید" : "عدم تایید",
                    نوع_سند = doc.TranslateTypeDoc,
                    وزن_خالص = doc.NetWeight,
                    وزن_خالص_بارنامه = doc.NetWeightRemittance,
                    وزن_خالی = doc.EmptyWeight,
                    وزن_پر = doc.FullWeight,
                    کدملی = doc.NationalCodeDriver,
                    گیرنده = doc.ReceiverName,
                    شماره_موبایل = doc.MobileNumber
                };

                Stimulsoft.Report.StiReport rpt = new Stimulsoft.Report.StiReport();
                // Limits business-object nesting to one level, set before the template is loaded
                // and data is registered.
                Stimulsoft.Report.StiOptions.Dictionary.BusinessObjects.MaxLevel = 1;
                // The path is relative, so it resolves against the process's current directory.
                rpt.Load("Report\\LogOutRemittance.mrt");
                // Registers the model under a named data source, then a second object carrying
                // today's date converted with PersianDate.
                rpt.RegData("قبض بارگیری", ds);
                rpt.RegData("تاریخ روز", new { تاریخ_روز = PersianDate.Standard.ConvertDate.ToFa(DateTime.Now, "B") });
                rpt.Show();
            }
            catch (Exception ex)
            {
                TORNETRASettings.OnShowMessage("خطا در پرینت قبض ورود", MessageTypeEnum.Warning);
                LogSvave.WriteLog("AddEmptyUnloadinWindow/PrintLogoutRemittance", ex);
            }
        }
        /// <summary>
        /// Shows the error and returns null on any failure, so the caller simply skips printing.
        /// </summary>
        private async Task<WeighbridgeRowReport> GetDocumentById()
        {
            try
            {
                return await reportService.GetDocumentById(emptyUnloading.Id);
            }
            catch (TornetraException ex)
            {
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Error);
                return null;
            }
            catch (Exception ex)
            {
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Warning);
                return null;
            }
        }
        /// <summary>
        /// Only Admin, Deputy and Submit may submit; Expert, Report and any other role are
        /// refused.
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
                    return false;
                case UserRole.Report:
                    return false;
                default:
                    return false;
            }
        }
    }
}
