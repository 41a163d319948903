/*
 * Records a truck's full weighing against an existing document. The constructor sets a new
 * SubmitLoadingFill as DataContext with the document id, the fixed sender from settings and the
 * live scale reading, then shows net weight as full weight minus the empty weight passed in.
 * Submit checks the role and inputs, inserts the record through IWeightService, starts printing
 * the unloading receipt, raises OnUpdateCartables and closes. Printing reloads the stored document
 * through IReportService and feeds it to a Stimulsoft report.
 */
using LibCoreStandard.ObjHelper;
using LibCoreStandard.Share;
using SharedProjectWeighbridge;
using Stimulsoft.Report;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WeighbrideLib.Helper;
using WeighbrideLib.Interface;
using WeighbrideLib.Model;
using Brushes = System.Windows.Media.Brushes;
using Point = System.Windows.Point;

namespace WeighbridgeWpf.Windows
{
    /// <summary>
    /// Interaction logic for AddFullLoadingWindow.xaml
    /// </summary>
    public partial class AddFullLoadingWindow : Window
    {
        private readonly IWeightService weightService;
        private readonly IReportService reportService;
        /// <summary>
        /// Taken from the caller and used only for the net-weight display; it is not written to
        /// fullLoading.
        /// </summary>
        private readonly int emptyWeight;
        /// <summary>
        /// Created at field initialisation so it exists before the constructor binds it and sets
        /// its Id.
        /// </summary>
        SubmitLoadingFill fullLoading = new SubmitLoadingFill();
        public AddFullLoadingWindow(IWeightService weightService, IReportService reportService, Guid documentId, int emptyWeight)
        {
            InitializeComponent();
            this.weightService = weightService;
            this.reportService = reportService;
            this.emptyWeight = emptyWeight;
            DataContext = fullLoading;
            fullLoading.Id = documentId;
            FillComboboxes();
            fullLoading.SenderName = TORNETRASettings.appSettings.ConstantSenderReceiver;
            fullLoading.FullWeight = TORNETRASettings.DigitalWeight;
            // Run once here because TextChanged may not fire for the initial value.
            CalculatePureWeight();

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private async void btnSubmitFullLoading_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Admin, Deputy and Submit roles pass; Expert, Report and any other role are
                // refused before anything is sent.
                if (!ValidateUserRole())
                {
                    TORNETRASettings.OnShowMessage("شما به این بخش دسترسی ندارید!", MessageTypeEnum.Warning);
                    return;
                }
                
                btnSubmitFullLoading.IsEnabled = false;
                if (!ValidateInputs())
                {
                    btnSubmitFullLoading.IsEnabled = true;
                    return;
                }
               
                // The sender is set to the configured constant again just before insert, so the
                // stored record always carries that value.
                fullLoading.SenderName=TORNETRASettings.appSettings.ConstantSenderReceiver;
                await weightService.InsertFullLoading(fullLoading);
                TORNETRASettings.OnShowMessage("ثبت بارگیری پر با موفقیت انجام شد" , MessageTypeEnum.Success);

                //print remitance
                PrintLoginRemittance();
                TORNETRASettings.OnUpdateCartables(fullLoading.Id);
                
                Close();
            }
            catch (LibCoreStandard.ObjHelper.TornetraException error)
            {
                TORNETRASettings.OnShowMessage(error.Message, MessageTypeEnum.Warning);
                btnSubmitFullLoading.IsEnabled = true;
                return;
            }
            catch (Exception ex)
            {
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Error);
                btnSubmitFullLoading.IsEnabled = true;
                return;
            }
        }

        private bool ValidateInputs()
        {
            // Both values must parse as whole numbers: "32000" passes, while "32,000", "32000.5"
            // or an empty box fail.
            if (!int.TryParse(txtFullWeight.Text, out _))
            {
                TORNETRASettings.OnShowMessage("لطفا وزن خالی را به درستی وارد کنید", MessageTypeEnum.Warning);
                return false;
            }
            if (!int.TryParse(txtMoney.Text, out _))
            {
                TORNETRASettings.OnShowMessage("لطفا مبلغ باسکول را به درستی وارد کنید", MessageTypeEnum.Warning);
                return false;
            }
            return true;
        }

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
            }

            return false;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void FillComboboxes()
        {
            // The three combos are editable, so the lists only offer choices; any typed text goes
            // to the bound property.
            cmbProductName.ItemsSource = TORNETRASettings.productList;
            cmbReciever.ItemsSource=TORNETRASettings.senderRecieverList;
            cmbStore.ItemsSource = TORNETRASettings.storeList;
        }

        #region Edit Full Weight

        private void btnEditEmptyWeight_Click(object sender, RoutedEventArgs e)
        {
            txtFullWeight.IsEnabled=true;
            btnEditEmptyWeight.Visibility=Visibility.Collapsed;
            btnCancelEditEmptyWeight.Visibility=Visibility.Visible;
        }

        private void btnCancelEditEmptyWeight_Click(object sender, RoutedEventArgs e)
        {
            txtFullWeight.Text= TORNETRASettings.DigitalWeight.ToString();
            txtFullWeight.IsEnabled=false;
            btnCancelEditEmptyWeight.Visibility=Visibility.Collapsed;
            btnEditEmptyWeight.Visibility=Visibility.Visible;
        }

        #endregion


        /// <summary>
        /// The text box binds FullWeight with UpdateSourceTrigger=PropertyChanged, so every
        /// keystroke reaches the model and the net weight is recomputed.
        /// </summary>
        private void txtFullWeight_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalculatePureWeight();
        }

        /// <summary>
        /// Reads fullLoading.FullWeight, not the text box. For example, full 32000 and empty 12000
        /// show 20000; a full weight below the empty one shows a negative number as is.
        /// </summary>
        private void CalculatePureWeight()
        {
            var pureWeight = fullLoading.FullWeight - emptyWeight;
            txtPureWeight.Text=pureWeight.ToString();
        }

        private async void PrintLoginRemittance()
        {
            try
            {
                // With the PrintRemittance setting off, nothing is fetched or shown.
                if (TORNETRASettings.appSettings.PrintRemittance is false)
                {
                    return;
                }
                
                // The record is read back after the insert, so the receipt shows the stored
                // values, such as net weight and entry and exit times.
                var document = await GetDocumentById();

                // GetDocumentById has already shown the error, so a null here just ends printing.
                if (document is null) return;
        
                // Property names are the report's field names and must match the
                // LoginRemittance.mrt template. The expert-opinion field gets the approved label
                // only when ExportExamTokFrejectNnotset is true; any other value gives the
                // not-approved label.
                StimulReportModel model = new StimulReportModel
                {
                    دو_رقم_اول_پلاک_جلو = document.P1,
                    حرف_پلاک_جلو = document.P2,
                    سه_رقم_سوم_پلاک_جلو = document.P3,
                    دو_رقم_آخر_پلاک_جلو = document.P4,

                    دو_رقم_اول_پلاک_عقب = document.P1B,
                    حرف_پلاک_عقب = document.P2B,
                    سه_رقم_سوم_پلاک_عقب = document.P3B,
                    دو_رقم_آخر_پلاک_عقب = document.P4B,

                    فرستنده = document.SenderName,
                    گیرنده = document.ReceiverName,
                    نام_محصول = document.ProdouctName,
                    انبار = document.Store,
                    نام_راننده = document.NameDriver,
                    مبلغ_باسکول = document.Mony,
                    شماره_حواله = document.RemittanceNumber,
                    وزن_خالص = document.NetWeight,
                    کدملی = document.NationalCodeDriver,
                    وزن_خالص_بارنامه = document.NetWeightRemittance,
                    وزن_پر = document.FullWeight,
                    وزن_خالی = document.EmptyWeight,
                    زمان_ورود = document.LoginDateFa,
                    زمان_خروج = document.LogOutDateFa,
                    نوع_سند = document.TranslateTypeDoc,
                    مدت_زمان_انجام = document.DurationLoginLogOut,
                    شماره_سند = document.DucomentNumber,
                    اختلاف_تناژ_بارنامه = document.DifNetWeight,
                    توضیحات = document.Discripton,
                    نظر_کارشناس = document.ExportExamTokFrejectNnotset is true ? "تایید" : "عدم تایید",
                    توضیح_کارشناس = document.ExportDis,
                    شماره_ترانزیت = document.TransitNumber,
                    شماره_موبایل=document.MobileNumber
                };

                StiReport stireport = new StiReport();
                // Limits how deeply Stimulsoft walks nested properties of registered business
                // objects to one level.
                Stimulsoft.Report.StiOptions.Dictionary.BusinessObjects.MaxLevel = 1;
                // Relative path, resolved against the process's current directory.
                stireport.Load("Report\\LoginRemittance.mrt");
                // The names given to RegData are the data-source names the template uses, so they
                // must stay in step with the .mrt file.
                stireport.RegData("قبض تخلیه", model);
                stireport.RegData("تاریخ روز", new { تاریخ_روز = PersianDate.Standard.ConvertDate.ToFa(DateTime.Now, "B") });
                stireport.Show();
            }
            catch (Exception ex)
            {
                // Any print failure shows a generic message and is logged; the full loading is
                // already saved at this point.
                TORNETRASettings.OnShowMessage("خطا در پرینت قبض", MessageTypeEnum.Error);
                LogSvave.WriteLog("AddFullLoadingWindow/PrintLoginRemittance", ex);
            }
        }

        /// <summary>
        /// Returns null after showing the error, so callers only need to check for null.
        /// </summary>
        private async Task<WeighbridgeRowReport> GetDocumentById()
        {
            try
            {
                return await reportService.GetDocumentById(fullLoading.Id);
            }
            catch (TornetraException error)
            {
                TORNETRASettings.OnShowMessage(error.Message, MessageTypeEnum.Warning);
                return null;
            }
            catch (Exception ex)
            {
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Error);
                return null;
            }
        }

        
    }
}
