/*
 * Records a loaded truck's arrival at the scale, or edits an existing arrival, and sends it to the
 * weight service. The new-entry constructor receives two plate-camera controls, and on load the
 * window requests a unique document number and asks the cameras for the front and back plates. The
 * edit constructor takes no cameras and copies the stored plates into the plate controls. Both
 * constructors use the caller's model as the DataContext and overwrite its full weight with the
 * live scale reading. Submitting checks the role and inputs, copies the plates from the controls
 * into the model, inserts or edits, refreshes the cartables and closes.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using LibCoreStandard.ObjHelper;
using SharedProjectWeighbridge;
using WeighbrideLib.Helper;
using WeighbrideLib.Interface;
using WeighbrideLib.Model;
using WpfControlLibraryLPR_WELNOFEN;
using WpfControlLibraryLPR_WELNOFEN.ClassHellper;

namespace WeighbridgeWpf.Windows.Unloading
{
    public partial class AddFullUnloadingWindow : Window
    {
        private readonly IWeightService weightService;
        /// <summary>
        /// Replaced by the caller's model in both constructors, so changes made here alter that
        /// same object.
        /// </summary>
        private SubmitUnLoadingFill fullUnloading = new SubmitUnLoadingFill();
        /// <summary>
        /// Decides whether submit inserts or edits, and whether Loaded fetches a document number
        /// and reads plates.
        /// </summary>
        private readonly bool isEdit;
        private readonly Guid unloadingId;
        /// <summary>
        /// Camera controls for the front (_anpr1) and back (_anpr2) plates; the edit constructor
        /// leaves them null, and each read skips a null control.
        /// </summary>
        private UserControl_WPF_WELNOFEN_ANPR _anpr1 = null;
        private UserControl_WPF_WELNOFEN_ANPR _anpr2 = null;

        public AddFullUnloadingWindow(IWeightService weightService, SubmitUnLoadingFill fullUnloading, Guid unloadingId, UserControl_WPF_WELNOFEN_ANPR anpr1, UserControl_WPF_WELNOFEN_ANPR anpr2)
        {
            InitializeComponent();
            this.weightService = weightService;
            isEdit = false;
            this.fullUnloading = fullUnloading;
            this.unloadingId = unloadingId;
            DataContext = fullUnloading;
            // Overwrites whatever full weight the caller's model carried with the current scale
            // reading.
            fullUnloading.FullWeight = TORNETRASettings.DigitalWeight;
            FillComboboxes();
            this._anpr1 = anpr1;
            this._anpr2 = anpr2;
            // Hidden rather than collapsed, so the back-plate panel keeps its layout space.
            if (!TORNETRASettings.appSettings.IsBackPlateRequired)
            {
                stpBackPlate.Visibility=Visibility.Hidden;
            }
        }

        public AddFullUnloadingWindow(IWeightService weightService, SubmitUnLoadingFill fullUnloading,Guid unloadingId)
        {
            InitializeComponent();
            this.weightService = weightService;
            isEdit = true;
            this.fullUnloading = fullUnloading;
            this.unloadingId = unloadingId;
            DataContext = fullUnloading;
            // Even in edit mode the stored full weight is replaced by the live scale reading.
            fullUnloading.FullWeight = TORNETRASettings.DigitalWeight;
            FillComboboxes();
            // The plate controls are filled by hand here and read back by hand on submit.
            txtFrontPlate.PlateText = fullUnloading.PlateNumber;
            txtBackPlate.PlateText = fullUnloading.PlateNumberBack;
            if (!TORNETRASettings.appSettings.IsBackPlateRequired)
            {
                stpBackPlate.Visibility = Visibility.Hidden;
            }
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isEdit)
            {
                // Calls the async void handler directly without awaiting it, so number generation
                // and plate reading run at the same time.
                btnSuggestDocumentNumber_Click(sender, e);
                await ReadPlateManualy();
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private async void btnSubmitfullUnloading_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!ValidateUserRole())
                {
                    TORNETRASettings.OnShowMessage("شما به این بخش دسترسی ندارید!", MessageTypeEnum.Error);
                    return;
                }
                btnSubmitfullUnloading.IsEnabled = false;
                // The receiver is always the configured constant, set before validation and
                // regardless of what the form holds.
                fullUnloading.ReceiverName = TORNETRASettings.appSettings.ConstantSenderReceiver;
                if (!ValidateInputs())
                {
                    btnSubmitfullUnloading.IsEnabled = true;
                    return;
                }
                fullUnloading.FkIdUser = TORNETRASettings.LoggedInUserId;
                // Plates are taken from the plate controls, not from the bound model.
                fullUnloading.PlateNumber = txtFrontPlate.PlateText;
                if (TORNETRASettings.appSettings.IsBackPlateRequired)
                {
                    fullUnloading.PlateNumberBack = txtBackPlate.PlateText;
                }
                else
                {
                    // When the back plate is not required, the front plate is stored in both
                    // fields.
                    fullUnloading.PlateNumberBack = txtFrontPlate.PlateText;
                }
                if (!isEdit)
                {
                    var guid = await weightService.InsertFullUnloading(fullUnloading);
                    TORNETRASettings.OnShowMessage("ثبت تخلیه پر با موفقیت انجام شد", MessageTypeEnum.Success);
                    // Insert returns the new record's id, which is passed on so listeners can
                    // refresh it; edit passes Guid.Empty instead.
                    TORNETRASettings.OnUpdateCartables(guid);
                }
                else
                {
                    // The edit is keyed by the unloadingId given to the constructor, not by any id
                    // in the model.
                    await weightService.EditFullUnloading(fullUnloading,unloadingId);
                    TORNETRASettings.OnShowMessage("ویرایش تخلیه پر با موفقیت انجام شد", MessageTypeEnum.Success);
                    TORNETRASettings.OnUpdateCartables(Guid.Empty);
                }
                Close();
            }
            catch (TornetraException ex)
            {
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Error);
                btnSubmitfullUnloading.IsEnabled = true;
                return;
            }
            catch (Exception ex)
            {
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Warning);
                btnSubmitfullUnloading.IsEnabled = true;
                return;
            }
        }

        /// <summary>
        /// Checks run in the order full weight, back plate, front plate, and only the first
        /// failure's message shows. ControlPleat always runs on the back plate, but its result
        /// counts only when the back plate is required.
        /// </summary>
        private bool ValidateInputs()
        {
            if (!int.TryParse(txtFullWeight.Text, out int result))
            {
                TORNETRASettings.OnShowMessage("لطفا وزن پر را به درستی وارد کنید", MessageTypeEnum.Error);
                return false;
            }
            if (!ControlPlate.ControlPleat(txtBackPlate.PlateText) && TORNETRASettings.appSettings.IsBackPlateRequired)
            {
                TORNETRASettings.OnShowMessage("لطفا شماره پلاک عقب را به درستی وارد کنید", MessageTypeEnum.Error);
                return false;
            }
            if (!ControlPlate.ControlPleat(txtFrontPlate.PlateText))
            {
                TORNETRASettings.OnShowMessage("لطفا شماره پلاک جلو را به درستی وارد کنید", MessageTypeEnum.Error);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same rule as the empty-weight dialog: Admin, Deputy and Submit may submit, and every
        /// other role is refused.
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
        /// <summary>
        /// The combo boxes use the shared lists held in TORNETRASettings, so they show whatever
        /// those lists hold when the window is built.
        /// </summary>
        private void FillComboboxes()
        {
            cmbProductName.ItemsSource = TORNETRASettings.productList;
            cmbStore.ItemsSource = TORNETRASettings.storeList;
            cmbSender.ItemsSource= TORNETRASettings.senderRecieverList;
            cmbTypeOfVehicle.ItemsSource=TORNETRASettings.carTypeList;
        }

        private async void btnRetrieveData_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnRetrieveData.IsEnabled = false;
                // Looks up the last stored data for the front plate as currently typed; a null
                // result shows an info message and changes no field.
                var res = await weightService.GetPlateLastData(txtFrontPlate.PlateText);
                if (res == null)
                {
                    TORNETRASettings.OnShowMessage("داده ای مربوط به شماره پلاک وارد شده یافت نشد", MessageTypeEnum.Information);
                    btnRetrieveData.IsEnabled = true;
                    return;
                }
                txtDriverName.Text = res.NameDriver;
                txtNationalCode.Text = res.NationalCodeDriver;
                // The back plate and vehicle type are overwritten with the stored values whatever
                // the back-plate setting is; sender, product and store are left as they are.
                txtBackPlate.PlateText = res.PlateNumberBack;
                txtTransitNumber.Text = res.TransitNumber;
                cmbTypeOfVehicle.Text = res.TypeCargoVehicle;

                btnRetrieveData.IsEnabled = true;
            }
            catch (TornetraException ex)
            {
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Error);
                btnRetrieveData.IsEnabled = true;
                return;
            }
            catch (Exception ex)
            {
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Warning);
                btnRetrieveData.IsEnabled = true;
                return;
            }
        }
        private void btnEditEmptyWeight_Click(object sender, RoutedEventArgs e)
        {
            txtFullWeight.IsEnabled = true;
            btnEditEmptyWeight.Visibility = Visibility.Hidden;
            btnCancelEditEmptyWeight.Visibility = Visibility.Visible;
        }
        private void btnCancelEditEmptyWeight_Click(object sender, RoutedEventArgs e)
        {
            txtFullWeight.Text = TORNETRASettings.DigitalWeight.ToString();
            txtFullWeight.IsEnabled = false;
            btnCancelEditEmptyWeight.Visibility = Visibility.Hidden;
            btnEditEmptyWeight.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Also called from Window_Loaded. The number is written both to the text box and straight
        /// into the model.
        /// </summary>
        private async void btnSuggestDocumentNumber_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnSuggestDocumentNumber.IsEnabled = false;
                var res = await weightService.GenerateUniqueDocumentNumber();
                txtDocumentNumber.Text = res.ToString();
                fullUnloading.DucomentNumber = res;
                btnSuggestDocumentNumber.IsEnabled = true;
            }
            catch (TornetraException ex)
            {
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Error);
                btnSuggestDocumentNumber.IsEnabled = true;
                return;
            }
            catch (Exception ex)
            {
                TORNETRASettings.OnShowMessage(ex.Message, MessageTypeEnum.Warning);
                btnSuggestDocumentNumber.IsEnabled = true;
                return;
            }
        }
        /// <summary>
        /// Each camera is read in its own try block, so a failure on the front camera still lets
        /// the back one be read. Errors are swallowed without a message, leaving the fields as they
        /// were.
        /// </summary>
        private async Task ReadPlateManualy()
        {
            try
            {
                if (_anpr1 != null)
                {
                    // Reads a plate without saving a picture; a null result leaves the front plate
                    // unchanged.
                    ResultPlateBase rbase = await _anpr1.ManullPlateReadNotSavePic();
                    if (rbase != null)
                    {
                        txtFrontPlate.PlateText = rbase.StrPlate;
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
                    ResultPlateBase rbase = await _anpr2.ManullPlateReadNotSavePic();
                    if (rbase != null)
                    {
                        // When the back plate is not required, the back field copies the front
                        // field as filled by the first read, and the second camera's plate is
                        // ignored.
                        if (TORNETRASettings.appSettings.IsBackPlateRequired)
                        {
                            txtBackPlate.PlateText = rbase.StrPlate;
                        }
                        else
                        {
                            txtBackPlate.PlateText = txtFrontPlate.PlateText;
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
