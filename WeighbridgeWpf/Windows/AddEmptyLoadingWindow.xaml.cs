/*
 * Records or edits a truck's empty weighing. The constructor fills a SubmitLoadingEmpty model,
 * sets it as DataContext with the live scale reading as EmptyWeight, and hides the back-plate row
 * when the settings don't require a back plate. On load in new mode, the window asks the service
 * for a document number and reads plates from the optional ANPR cameras. Submit checks the role
 * and inputs, copies the plates from the plate controls into the model, then inserts or edits
 * through IWeightService and raises OnUpdateCartables with the record id.
 */
using SharedProjectWeighbridge;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WeighbrideLib.Helper;
using WeighbrideLib.Interface;
using WeighbrideLib.Model;
using WpfControlLibraryLPR_WELNOFEN;
using WpfControlLibraryLPR_WELNOFEN.ClassHellper;

namespace WeighbridgeWpf.Windows
{
    /// <summary>
    /// Interaction logic for AddEmptyLoadingWindow.xaml
    /// </summary>
    public partial class AddEmptyLoadingWindow : Window
    {
        private readonly IWeightService weightService;
        /// <summary>
        /// True only when built through the three-argument constructor; it chooses EditEmptyLoading
        /// over InsertEmptyLoading and skips the document-number suggestion and plate reading on
        /// load.
        /// </summary>
        private readonly bool isEdit;
        /// <summary>
        /// Used only in edit mode, as the key passed to EditEmptyLoading and OnUpdateCartables.
        /// </summary>
        private readonly Guid loadId;
        SubmitLoadingEmpty emptyLoading;
        /// <summary>
        /// New-record constructor; anpr1 and anpr2 are the front and back ANPR cameras and may be null,
        /// in which case the plates are typed by hand.
        /// </summary>
        public AddEmptyLoadingWindow(IWeightService weightService, SubmitLoadingEmpty emptyLoading, Guid loadId, UserControl_WPF_WELNOFEN_ANPR anpr1, UserControl_WPF_WELNOFEN_ANPR anpr2)
        {
            InitializeComponent();
            this.weightService = weightService;
            isEdit = false;
            this.emptyLoading = emptyLoading;
            this.loadId = loadId;
            this.emptyLoading.EmptyWeight = TORNETRASettings.DigitalWeight;
            DataContext = this.emptyLoading;
            _anpr1 = anpr1;
            _anpr2 = anpr2;
            if (TORNETRASettings.appSettings.IsBackPlateRequired==false)
            {
                stpBackPlate.Visibility=Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Edit constructor: the plate controls are filled from the stored record, but EmptyWeight
        /// is still replaced with the current scale reading. The cameras stay null.
        /// </summary>
        public AddEmptyLoadingWindow(IWeightService weightService, SubmitLoadingEmpty emptyLoading, Guid loadId)
        {
            InitializeComponent();
            this.weightService = weightService;
            isEdit = true;
            this.emptyLoading = emptyLoading;
            this.loadId = loadId;
            this.emptyLoading.EmptyWeight = TORNETRASettings.DigitalWeight;
            DataContext = this.emptyLoading;
            txtFrontPlate.PlateText = emptyLoading.PlateNumber;
            txtBackPlate.PlateText = emptyLoading.PlateNumberBack;
            if (TORNETRASettings.appSettings.IsBackPlateRequired==false)
            {
                stpBackPlate.Visibility=Visibility.Collapsed;
            }
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
          cmbTypeOfVehicle.ItemsSource=TORNETRASettings.carTypeList;
            if (isEdit is false)
            {
                // Not awaited (async void), so the document-number request and the camera reads
                // run at the same time.
                btnSuggestDocumentNumber_Click(sender, e);
                await ReadPlateManualy();
            }
        }

        private async void btnSubmitEmptyLoading_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Admin, Deputy and Submit roles may submit; Expert, Report and any other role get
                // the access warning before anything is changed.
                if (!ValidateUserRole())
                {
                    TORNETRASettings.OnShowMessage("شما به این بخش دسترسی ندارید!", MessageTypeEnum.Warning);
                    return;
                }

                // Disabled until the call finishes, so a double click cannot send the record
                // twice; every failure path enables it again.
                btnSubmitEmptyLoading.IsEnabled = false;
                if (ValidateInputs() is false)
                {
                    btnSubmitEmptyLoading.IsEnabled = true;
                    return;
                }
              
                emptyLoading.FkIdUser = TORNETRASettings.LoggedInUserId;
              
                // Plates live in the custom plate controls rather than the binding, so they are
                // copied into the model here, after validation.
                emptyLoading.PlateNumber =(txtFrontPlate.PlateText);
                if (TORNETRASettings.appSettings.IsBackPlateRequired==true)
                {
                    emptyLoading.PlateNumberBack = (txtBackPlate.PlateText);
                }
                else
                {
                   // Without a required back plate the front plate is stored in both fields, so
                   // PlateNumberBack is never left empty.
                   emptyLoading.PlateNumberBack= (txtFrontPlate.PlateText);
                }
       
               
                if (isEdit is false)
                {
                    var id = await weightService.InsertEmptyLoading(emptyLoading);
                    TORNETRASettings.OnShowMessage("ثبت بارگیری خالی با موفقیت انجام شد" , MessageTypeEnum.Success);
                    // With a new record the returned id is announced; with an edit it is loadId.
                    TORNETRASettings.OnUpdateCartables(id);
                }
                else
                {
                    await weightService.EditEmptyLoading(emptyLoading, loadId);
                    TORNETRASettings.OnShowMessage("ویرایش بارگیری خالی با موفقیت انجام شد" , MessageTypeEnum.Success);
                    TORNETRASettings.OnUpdateCartables(Guid.Empty);
                }
                Close();
            }
            catch (LibCoreStandard.ObjHelper.TornetraException error)
            {
                TORNETRASettings.OnShowMessage(error.Message, MessageTypeEnum.Warning);
                btnSubmitEmptyLoading.IsEnabled = true;
                return;
            }
            catch (Exception ex)
            {
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Error);
                btnSubmitEmptyLoading.IsEnabled = true;
                return;
            }
        }

        private bool ValidateInputs()
        {
            // The text box is bound to EmptyWeight, so this checks what will be saved: "12500"
            // passes, while "12.5" or an empty box fail.
            if (int.TryParse(txtEmptyWeight.Text, out _) is false)
            {
                TORNETRASettings.OnShowMessage("لطفا وزن خالی را به درستی وارد کنید", MessageTypeEnum.Warning);
                return false;
            }
            
            
            // The back plate is checked only when it is required; the front plate is always
            // checked.
            if (ControlPlate.ControlPleat(txtBackPlate.PlateText) is false && TORNETRASettings.appSettings.IsBackPlateRequired==true)
            {
                TORNETRASettings.OnShowMessage("لطفا شماره پلاک عقب را به درستی وارد کنید", MessageTypeEnum.Warning);
                return false;
            }
            if (ControlPlate.ControlPleat(txtFrontPlate.PlateText) is false)
            {
                TORNETRASettings.OnShowMessage("لطفا شماره پلاک جلو را به درستی وارد کنید", MessageTypeEnum.Warning);
                return false;
            }

            // The three optional fields are turned from null into empty strings before the model
            // reaches the service.
            emptyLoading.NationalCodeDriver = emptyLoading.NationalCodeDriver ?? string.Empty;
            emptyLoading.TransitNumber = emptyLoading.TransitNumber ?? string.Empty;
            emptyLoading.TypeCargoVehicle = emptyLoading.TypeCargoVehicle ?? string.Empty;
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

        private async void btnRetrieveData_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnRetrieveData.IsEnabled = false;
                // Lookup uses only the front plate text; a null result means no earlier record for
                // it.
                var vehicle = await weightService.GetPlateLastData(txtFrontPlate.PlateText);
                if (vehicle == null)
                {
                    TORNETRASettings.OnShowMessage("داده ای مربوط به شماره پلاک وارد شده یافت نشد", MessageTypeEnum.Information);
                    btnRetrieveData.IsEnabled = true;
                    return;
                }
                // Controls are written directly; mobile number, empty weight and document number
                // keep their current values.
                txtDriverName.Text = vehicle.NameDriver;
                txtNationalCode.Text = vehicle.NationalCodeDriver;
                txtBackPlate.PlateText = vehicle.PlateNumberBack;
                txtTransitNumber.Text = vehicle.TransitNumber;
                cmbTypeOfVehicle.Text = vehicle.TypeCargoVehicle;
                btnRetrieveData.IsEnabled = true;

            }
            catch (LibCoreStandard.ObjHelper.TornetraException error)
            {
                TORNETRASettings.OnShowMessage(error.Message, MessageTypeEnum.Warning);
                btnRetrieveData.IsEnabled = true;
                return;
            }
            catch (Exception ex)
            {
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Error);
                btnRetrieveData.IsEnabled = true;
                return;
            }
        }

        /// <summary>
        /// Unlocks the weight box for manual entry and swaps the buttons, so only one of the two is
        /// visible at a time.
        /// </summary>
        private void btnEditEmptyWeight_Click(object sender, RoutedEventArgs e)
        {
            txtEmptyWeight.IsEnabled=true;
            btnEditEmptyWeight.Visibility=Visibility.Collapsed;
            btnCancelEditEmptyWeight.Visibility=Visibility.Visible;
        }

        private async void btnSuggestDocumentNumber_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnSuggestDocumentNumber.IsEnabled = false;
                var number = await weightService.GenerateUniqueDocumentNumber();
                txtDocumentNumber.Text = number.ToString();
                // The model is set directly as well as the text box, so it holds the number even
                // before the binding pushes the text back.
                emptyLoading.DucomentNumber = number;
                btnSuggestDocumentNumber.IsEnabled = true;

            }
             catch (LibCoreStandard.ObjHelper.TornetraException error)
            {
                TORNETRASettings.OnShowMessage(error.Message, MessageTypeEnum.Warning);
                btnSuggestDocumentNumber.IsEnabled = true;
                return;
            }
            catch (Exception ex)
            {
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Error);
                btnSuggestDocumentNumber.IsEnabled = true;
                return;
            }
        }

        private void btnCancelEditEmptyWeight_Click(object sender, RoutedEventArgs e)
        {
            // Restores the current live reading, which may differ from the value taken when the
            // window opened.
            txtEmptyWeight.Text = TORNETRASettings.DigitalWeight.ToString();
            txtEmptyWeight.IsEnabled=false;
            btnCancelEditEmptyWeight.Visibility=Visibility.Collapsed;
            btnEditEmptyWeight.Visibility=Visibility.Visible;
        }

        #region Anpr
        /// <summary>
        /// Both are null in edit mode, so ReadPlateManualy does nothing there.
        /// </summary>
        UserControl_WPF_WELNOFEN_ANPR _anpr1,_anpr2;

        /// <summary>
        /// Each camera has its own try block, so a failure on the front camera still lets the back
        /// one be read. Errors are swallowed, and the plate fields keep whatever they held.
        /// </summary>
        private async Task ReadPlateManualy()
        {
            try
            {
                if (_anpr1 != null)
                {
                    ResultPlateBase res = await _anpr1.ManullPlateReadNotSavePic();

                    if (res != null)
                    {
                        txtFrontPlate.PlateText = res.StrPlate;
                    }
                }
            }
            catch
            {
                
            }

            try
            {
                if (_anpr2 != null)
                {
                    ResultPlateBase res = await _anpr2.ManullPlateReadNotSavePic();

                    if (res != null)
                    {
                        if (TORNETRASettings.appSettings.IsBackPlateRequired==true)
                        {
                            txtBackPlate.PlateText=res.StrPlate;
                        }
                        else
                        {
                            // When no back plate is required, the back control mirrors the front
                            // text, which may already hold the front camera's result.
                            txtBackPlate.PlateText=txtFrontPlate.PlateText;
                        }
                    }
                }
            }
            catch
            {
                
            }
        }

        #endregion
    }
}
