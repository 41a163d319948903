/*
 * Backs the settings window. On load it fills the serial-port combo boxes with their choices, then
 * copies the saved values from the shared TORNETRASettings.appSettings into the controls. The test
 * button pushes the chosen port settings onto the shared TORNETRASettings.SerialPort and opens a modal
 * test window. Because that test leaves the port changed, the cancel handler copies the saved
 * values back onto it. Saving is allowed only for the role that ValidateUserRole accepts; it
 * writes the controls into appSettings and ends the application after a delay. Each report button
 * loads a .mrt template, registers hard-coded objects under the names the template uses, and opens
 * the Stimulsoft designer.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using LibCoreStandard.Share;
using PersianDate.Standard;
using SharedProjectWeighbridge;
using Stimulsoft.Report;
using WeighbrideLib.Model;
using CheckBox = System.Windows.Controls.CheckBox;
using MessageBox = System.Windows.MessageBox;
using WeighbrideLib.Helper;

namespace WeighbridgeWpf.Windows.General;

/// <summary>
///     Interaction logic for SettingsWindow.xaml
/// </summary>
public partial class SettingsWindow : Window
{
    public SettingsWindow()
    {
        InitializeComponent();
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        // The order matters. The combo boxes need their ItemsSource before saved values are
        // assigned to SelectedItem; otherwise the selection cannot match any item and stays empty.
        FillSerialPortInputs();
        FillSettingInputsFromSavedSetting();
    }

    #region Events
    /// <summary>
    ///     Event triggered when the submit button is clicked.
    /// </summary>
    /// <param name="sender">The object that triggered the event.</param>
    /// <param name="e">The event arguments.</param>
    private void btnSubmitSetting_Click(object sender, RoutedEventArgs e)
    {
        // Only the role accepted by ValidateUserRole gets past this check. Any other role gets an
        // error message, and nothing in appSettings is changed.
        if (!ValidateUserRole())
        {
            TORNETRASettings.OnShowMessage("شما به این بخش دسترسی ندارید", MessageTypeEnum.Error);
            return;
        }

        // These values go straight into the shared TORNETRASettings.appSettings object, so they are
        // already stored before the serial block below runs, even if that block fails.
        TORNETRASettings.appSettings.ConstantSenderReceiver = txtConstantSenderReceiver.Text;
        TORNETRASettings.appSettings.Cam1Url = txtCamUrl.Text;
        TORNETRASettings.appSettings.Cam2Url = txtCamUrl2.Text;
        TORNETRASettings.appSettings.IsBackPlateRequired = cbxBackPlateRequired.IsChecked.GetValueOrDefault();

        try
        {
            // A fresh SerialPortModel replaces the saved one. A combo left unselected therefore
            // does not keep its previous value; that property keeps whatever a new SerialPortModel
            // starts with.
            TORNETRASettings.appSettings.WeightSerialPort = new SerialPortModel();

            // Each cast assumes the item came from the ItemsSource set in FillSerialPortInputs. An
            // item of another type throws InvalidCastException, which the catch below reports, and
            // the properties assigned before it stay set.
            if (cmbParity.SelectedItem != null)
                TORNETRASettings.appSettings.WeightSerialPort.Parity = (Parity)cmbParity.SelectedItem;

            if (cmbDataBits.SelectedItem != null)
                TORNETRASettings.appSettings.WeightSerialPort.DataBits = (int)cmbDataBits.SelectedItem;

            if (cmbBaudRate.SelectedItem != null)
                TORNETRASettings.appSettings.WeightSerialPort.BaudRate = (int)cmbBaudRate.SelectedItem;

            if (cmbPortName.SelectedItem != null)
                TORNETRASettings.appSettings.WeightSerialPort.PortName = cmbPortName.SelectedItem.ToString() ?? string.Empty;

            if (cmbStopBits.SelectedItem != null)
                TORNETRASettings.appSettings.WeightSerialPort.StopBits = (StopBits)cmbStopBits.SelectedItem;

            // A null IsChecked counts as false, so ReadExisting mode is stored unless the ReadLine
            // button is explicitly checked.
            TORNETRASettings.appSettings.SerialPortReadLine = rbReadLine.IsChecked.HasValue && rbReadLine.IsChecked.Value;
        }
        catch (Exception exception)
        {
            // A failure here is only reported and logged. The method still stores the print flag,
            // shows the success message and schedules the shutdown.
            TORNETRASettings.OnShowMessage("در ذخیره تنظیمات پورت سریال مشکلی پیش آمده", MessageTypeEnum.Warning);
            LogSvave.WriteLog("SerialPort", exception);
        }

        TORNETRASettings.appSettings.PrintRemittance = cbxPrintRemittance.IsChecked.GetValueOrDefault();

        TORNETRASettings.OnShowMessage("تنظیمات با موفقیت ذخیره شد نرم افزار را مجدد باز کنید", MessageTypeEnum.Success);

        // The wait runs on a separate thread so the UI thread is not blocked. Marked as a
        // background thread, it cannot keep the process alive by itself.
        new Thread(() =>
        {
            Thread.CurrentThread.IsBackground = true;
            // Waits 4000 ms, which leaves the success message on screen before the application
            // exits.
            Thread.Sleep(4000);

            // Application.Shutdown has to run on the dispatcher's thread, so the call is
            // marshalled back through Dispatcher.Invoke instead of being made from this worker
            // thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Application.Current.Shutdown();
            });
        }).Start();

        // The window closes at once; the application itself ends only when the delayed thread
        // fires.
        Close();
    }

    /// <summary>
    ///     Event triggered when the cancel button is clicked.
    /// </summary>
    /// <param name="sender">The object that triggered the event.</param>
    /// <param name="e">The event arguments.</param>
    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
        // Nothing is restored unless the user confirms with OK. Choosing Cancel in the dialog
        // leaves this window open and the shared port exactly as the last test left it.
        if (MessageBox.Show("در صورت انصراف تنظیمات اعمال شده ذخیره نخواهد شد", "اخطار",
                MessageBoxButton.OKCancel) == MessageBoxResult.OK)
        {
            try
            {
                // The test button reconfigures the shared TORNETRASettings.SerialPort with unsaved
                // values, so cancelling copies the saved WeightSerialPort values back onto it. If
                // no model is saved, the port keeps whatever the last test set.
                if (TORNETRASettings.appSettings.WeightSerialPort != null)
                {
                    // The port is closed first because SerialPort throws InvalidOperationException
                    // when PortName is set on an open port. It is not reopened here.
                    if (TORNETRASettings.SerialPort.IsOpen)
                        TORNETRASettings.SerialPort.Close();

                    TORNETRASettings.SerialPort.BaudRate = TORNETRASettings.appSettings.WeightSerialPort.BaudRate;
                    TORNETRASettings.SerialPort.Parity = TORNETRASettings.appSettings.WeightSerialPort.Parity;
                    TORNETRASettings.SerialPort.StopBits = TORNETRASettings.appSettings.WeightSerialPort.StopBits;
                    TORNETRASettings.SerialPort.DataBits = TORNETRASettings.appSettings.WeightSerialPort.DataBits;
                    TORNETRASettings.SerialPort.PortName =
                        TORNETRASettings.appSettings.WeightSerialPort.PortName ?? string.Empty;
                    TORNETRASettings.SerialPortReadLine = TORNETRASettings.appSettings.SerialPortReadLine;
                }
            }
            catch (Exception exception)
            {
                // Any exception while restoring is reported and logged, and the window still
                // closes afterwards.
                TORNETRASettings.OnShowMessage("در اعمال تنظیمات پورت سریال مشکلی پیش آمده", MessageTypeEnum.Warning);
                LogSvave.WriteLog("SettingWindow/BtnCancel_Click", exception);
            }

            Close();
        }
    }

    /// <summary>
    ///     Event handler for the click event of the button to edit the selected camera.
    ///     Refreshes the selected camera chips when the button is clicked.
    /// </summary>
    /// <param name="sender">The object that triggered the event.</param>
    /// <param name="e">The event arguments.</param>
    private void btnEditSelectedCam_Click(object sender, RoutedEventArgs e)
    {
        // Only refreshes the two chips from whatever appSettings holds at the moment of the click.
        CameraSelected();
    }

    /// <summary>
    ///     Event handler for the button click event to test the serial port connection.
    /// </summary>
    /// <param name="sender">The object that raised the event.</param>
    /// <param name="e">The event arguments.</param>
    private void btnTestSerialPortConnection_Click(object sender, RoutedEventArgs e)
    {
        // Closing first allows PortName to be changed, since SerialPort refuses a new PortName
        // while open. The port is left closed when the test window starts.
        if (TORNETRASettings.SerialPort.IsOpen)
            TORNETRASettings.SerialPort.Close();

        // Only selected combos overwrite the shared port; an empty selection keeps the port's
        // current value. The save handler differs: it starts from a new model.
        if (cmbParity.SelectedItem != null)
            TORNETRASettings.SerialPort.Parity = (Parity)cmbParity.SelectedItem;

        if (cmbDataBits.SelectedItem != null)
            TORNETRASettings.SerialPort.DataBits = (int)cmbDataBits.SelectedItem;

        if (cmbBaudRate.SelectedItem != null)
            TORNETRASettings.SerialPort.BaudRate = (int)cmbBaudRate.SelectedItem;

        if (cmbPortName.SelectedItem != null)
            TORNETRASettings.SerialPort.PortName = cmbPortName.SelectedItem.ToString() ?? string.Empty;

        if (cmbStopBits.SelectedItem != null)
            TORNETRASettings.SerialPort.StopBits = (StopBits)cmbStopBits.SelectedItem;

        // These writes go to the shared TORNETRASettings objects, not to appSettings. They stay in
        // effect after the test window closes; only the cancel handler copies the saved values
        // back.
        TORNETRASettings.SerialPortReadLine = rbReadLine.IsChecked.HasValue && rbReadLine.IsChecked.Value;

        // ShowDialog blocks until the test window closes, so this window cannot be edited in the
        // meantime.
        var testSerialPortWindow = new TestSerialPortWindow();
        testSerialPortWindow.ShowDialog();
    }

    #endregion

    #region Methods

    /// <summary>
    ///     Updates the content of the primary and secondary camera chips based on their camera names.
    /// </summary>
    /// <remarks>
    ///     If the camera name is null or empty,
    ///     the corresponding chip's content will be set to "انتخاب نشده".
    /// </remarks>
    private void CameraSelected()
    {
        // Null-conditional access means a missing appSettings or camera object shows the
        // not-selected label instead of throwing.
        if (!string.IsNullOrEmpty(TORNETRASettings.appSettings?.PrimaryCam?.CameraName))
            chipPrimaryCam.Content = TORNETRASettings.appSettings?.PrimaryCam?.CameraName;
        else
            chipPrimaryCam.Content = "انتخاب نشده";

        if (!string.IsNullOrEmpty(TORNETRASettings.appSettings?.SecondaryCam?.CameraName))
            chipSecondaryCam.Content = TORNETRASettings.appSettings.SecondaryCam.CameraName;
        else
            chipSecondaryCam.Content = "انتخاب نشده";
    }

    /// <summary>
    ///     Fills various inputs in the settings window with the values from the saved settings.
    /// </summary>
    /// <remarks>
    ///     The inputs being filled include TextBoxes, TextBlocks, StackPanels, Chips, CheckBoxes, and Comboboxes.
    ///     The filled values are based on the settings retrieved from TORNETRASettings.
    /// </remarks>
    private void FillSettingInputsFromSavedSetting()
    {
        txtCamUrl.Text = TORNETRASettings.appSettings.Cam1Url;
        txtCamUrl2.Text = TORNETRASettings.appSettings.Cam2Url;

        // The server address label is always filled, but its row is shown only when IsNetwork is
        // true. The connection chip shows Network or Local to match.
        lblWeighApiBaseUrl.Text = TORNETRASettings.WeighBridgeApiBaseUrl;
        if (TORNETRASettings.IsNetwork)
        {
            connectionTypeChip.Content = "Network";
            stpWeightApiBaseUrlInputs.Visibility = Visibility.Visible;
        }
        else
        {
            stpWeightApiBaseUrlInputs.Visibility = Visibility.Collapsed;
            connectionTypeChip.Content = "Local";
        }

        txtConstantSenderReceiver.Text = TORNETRASettings.appSettings.ConstantSenderReceiver;

        // The camera chip row starts collapsed in XAML and is shown only when an AnprToken is
        // saved. Nothing here collapses it again.
        if (!string.IsNullOrEmpty(TORNETRASettings.appSettings.AnprToken))
            stpSelectedCams.Visibility = Visibility.Visible;

        // Unlike CameraSelected, an empty camera name leaves the chip at its XAML default content.
        if (!string.IsNullOrEmpty(TORNETRASettings.appSettings?.PrimaryCam?.CameraName))
            chipPrimaryCam.Content = TORNETRASettings.appSettings?.PrimaryCam?.CameraName;

        if (!string.IsNullOrEmpty(TORNETRASettings.appSettings?.SecondaryCam?.CameraName))
            chipSecondaryCam.Content = TORNETRASettings.appSettings?.SecondaryCam?.CameraName;

        cbxBackPlateRequired.IsChecked = TORNETRASettings.appSettings?.IsBackPlateRequired;

        if (TORNETRASettings.appSettings?.WeightSerialPort != null)
        {
            // A Selector matches SelectedItem by equality against its items, so a boxed saved
            // value selects the equal list entry. A value not in the list, such as a port name
            // missing from GetPortNames, leaves that combo with no selection.
            cmbParity.SelectedItem = TORNETRASettings.appSettings.WeightSerialPort.Parity;
            cmbDataBits.SelectedItem = TORNETRASettings.appSettings.WeightSerialPort.DataBits;
            cmbBaudRate.SelectedItem = TORNETRASettings.appSettings.WeightSerialPort.BaudRate;
            cmbPortName.SelectedItem = TORNETRASettings.appSettings.WeightSerialPort.PortName;
            cmbStopBits.SelectedItem = TORNETRASettings.appSettings.WeightSerialPort.StopBits;
        }

        cbxPrintRemittance.IsChecked = TORNETRASettings.appSettings?.PrintRemittance;
    }

    /// <summary>
    ///     Populates various serial port input controls with appropriate data.
    /// </summary>
    /// <remarks>
    ///     This method sets the ItemsSource property, which is responsible for providing data to the controls.
    ///     For the 'cmbParity' control, it fills with values from the Parity enumeration.
    ///     For the 'cmbStopBits' control, it fills with values from the StopBits enumeration.
    ///     For the 'cmbPortName' control, it fills with the names of serial ports available on the system.
    ///     For the 'cmbBaudRate' control, it fills with predefined baud rates.
    ///     For the 'cmbDataBits' control, it fills with predefined data bits.
    ///     If the application settings for 'SerialPortReadLine' are set to true, it sets the 'rbReadLine' control as checked,
    ///     otherwise the 'rbExistingLine' control.
    /// </remarks>
    private void FillSerialPortInputs()
    {
        cmbParity.ItemsSource = Enum.GetValues(typeof(Parity)).Cast<Parity>();
        cmbStopBits.ItemsSource = Enum.GetValues(typeof(StopBits)).Cast<StopBits>();
        // Port names are read once, when the window loads. A port attached later does not appear
        // until the window is opened again.
        cmbPortName.ItemsSource = SerialPort.GetPortNames();
        cmbBaudRate.ItemsSource = TORNETRASettings.BaudRateList;
        cmbDataBits.ItemsSource = TORNETRASettings.DataBitsList;

        // The radio buttons follow the saved appSettings value, not the live
        // TORNETRASettings.SerialPortReadLine that a test may have changed.
        if (TORNETRASettings.appSettings.SerialPortReadLine)
            rbReadLine.IsChecked = true;
        else
            rbExistingLine.IsChecked = true;
    }

    private void btnDesignLoginRemittance_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var report = new StiReport();
            // MaxLevel is a static StiOptions setting, so it affects every report in the process.
            // It is set before Load and RegData so the business object registered below is read at
            // most one level deep.
            Stimulsoft.Report.StiOptions.Dictionary.BusinessObjects.MaxLevel = 1;
            // The relative path is resolved against the process's current directory. A missing or
            // unreadable file throws and ends in the catch below.
            report.Load("Report\\LoginRemittance.mrt");
            // The name passed to RegData must match the data source name used inside the template;
            // only then does the designer bind the template's fields to this object.
            report.RegData("قبض تخلیه", new StimulReportModel
            {
                اختلاف_تناژ_بارنامه = 0,
                انبار = "انبار",
                زمان_خروج = "1401/01/01 12:00",
                زمان_ورود = "1401/01/01 12:00",
                توضیح_کارشناس = "توضیحات",
                توضیحات = "توضیحات",
                حرف_پلاک_جلو = "الف",
                حرف_پلاک_عقب = "الف",
                دو_رقم_اول_پلاک_جلو = "88",
                دو_رقم_آخر_پلاک_جلو = "88",
                دو_رقم_آخر_پلاک_عقب = "88",
                دو_رقم_اول_پلاک_عقب = "88",
                سه_رقم_سوم_پلاک_جلو = "888",
                سه_رقم_سوم_پلاک_عقب = "888",
                شماره_ترانزیت = "1111111111",
                شماره_حواله = "111111111",
                شماره_سند = 123456789,
                فرستنده = "فرستنده",
                مبلغ_باسکول = 1000000,
                مدت_زمان_انجام = "00:00",
                نام_راننده = "علی احمدی",
                نام_محصول = "سنگ",
                نظر_کارشناس = "نظر تست",
                نوع_سند = "تخلیه",
                وزن_خالص = 100000,
                وزن_خالص_بارنامه = 100000,
                وزن_خالی = 100000,
                وزن_پر = 100000,
                کدملی = "123456789",
                گیرنده = "علی احمدی",
                شماره_موبایل = "09101234567",
                نوع_خودرو = "سنگین"
            });

            // Registers a second data source holding today's date, converted by ConvertDate.ToFa
            // with the "B" format argument.
            report.RegData("تاریخ روز", new { تاریخ_روز = ConvertDate.ToFa(DateTime.Now, "B") });

            report.DesignWithWpf();
        }
        catch (Exception exception)
        {
            // Any failure while loading, registering data or opening the designer becomes a
            // warning message plus a log entry tagged with this handler's name.
            TORNETRASettings.OnShowMessage("خطا در باز کردن گزارش", MessageTypeEnum.Warning);
            LogSvave.WriteLog("SettingWindow/btnDesignLoginRemittance_Click", exception);
        }
    }

    /// <summary>
    /// Follows the same steps as the LoginRemittance handler, but with the LogOutRemittance
    /// template. The data source name used here must match that template.
    /// </summary>
    private void btnDesignLogOutRemittance_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var report = new StiReport();
            Stimulsoft.Report.StiOptions.Dictionary.BusinessObjects.MaxLevel = 1;
            report.Load("Report\\LogOutRemittance.mrt");
            report.RegData("قبض بارگیری", new StimulReportModel
            {
                اختلاف_تناژ_بارنامه = 0,
                انبار = "انبار",
                زمان_خروج = "1401/01/01 12:00",
                زمان_ورود = "1401/01/01 12:00",
                توضیح_کارشناس = "توضیحات",
                توضیحات = "توضیحات",
                حرف_پلاک_جلو = "الف",
                حرف_پلاک_عقب = "الف",
                دو_رقم_اول_پلاک_جلو = "88",
                دو_رقم_آخر_پلاک_جلو = "88",
                دو_رقم_آخر_پلاک_عقب = "88",
                دو_رقم_اول_پلاک_عقب = "88",
                سه_رقم_سوم_پلاک_جلو = "888",
                سه_رقم_سوم_پلاک_عقب = "888",
                شماره_ترانزیت = "1111111111",
                شماره_حواله = "111111111",
                شماره_سند = 123456789,
                فرستنده = "فرستنده",
                مبلغ_باسکول = 1000000,
                مدت_زمان_انجام = "00:00",
                نام_راننده = "علی احمدی",
                نام_محصول = "سنگ",
                نظر_کارشناس = "نظر کارشناس",
                نوع_سند = "بارگیری",
                وزن_خالص = 100000,
                وزن_خالص_بارنامه = 100000,
                وزن_خالی = 100000,
                وزن_پر = 100000,
                کدملی = "123456789",
                گیرنده = "گیرنده",
                شماره_موبایل = "09101234567",
                نوع_خودرو = "سنگین"
            });

            report.RegData("تاریخ روز", new { تاریخ_روز = ConvertDate.ToFa(DateTime.Now, "B") });

            report.DesignWithWpf();
        }
        catch (Exception exception)
        {
            TORNETRASettings.OnShowMessage("خطا در باز کردن گزارش", MessageTypeEnum.Warning);
            LogSvave.WriteLog("SettingWindow/btnDesignLogOutRemittance_Click", exception);
        }
    }

    /// <summary>
    /// Follows the same steps, with the TwowayRemittance template and its own data source name.
    /// </summary>
    private void btnDesignTwowayRemittance_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var report = new StiReport();
            Stimulsoft.Report.StiOptions.Dictionary.BusinessObjects.MaxLevel = 1;
            report.Load("Report\\TwowayRemittance.mrt");
            report.RegData("قبض دوطرفه", new StimulReportModel
            {
                اختلاف_تناژ_بارنامه = 0,
                انبار = "انبار",
                زمان_خروج = "1401/01/01 12:00",
                زمان_ورود = "1401/01/01 12:00",
                توضیح_کارشناس = "توضیحات تست",
                توضیحات = "توضیحات تست",
                حرف_پلاک_جلو = "الف",
                حرف_پلاک_عقب = "الف",
                دو_رقم_اول_پلاک_جلو = "11",
                دو_رقم_آخر_پلاک_جلو = "11",
                دو_رقم_آخر_پلاک_عقب = "11",
                دو_رقم_اول_پلاک_عقب = "11",
                سه_رقم_سوم_پلاک_جلو = "111",
                سه_رقم_سوم_پلاک_عقب = "111",
                شماره_ترانزیت = "1111111111",
                شماره_حواله = "111111111",
                شماره_سند = 123456789,
                فرستنده = "علی احمدی",
                مبلغ_باسکول = 1000000,
                مدت_زمان_انجام = "00:00",
                نام_راننده = "علی احمدی",
                نام_محصول = "محصول",
                نظر_کارشناس = "تست",
                نوع_سند = "دوطرفه",
                وزن_خالص = 100000,
                وزن_خالص_بارنامه = 100000,
                وزن_خالی = 100000,
                وزن_پر = 100000,
                کدملی = "123456789",
                گیرنده = "علی احمدی",
                شماره_موبایل = "09101234567",
                نوع_خودرو = "سنگین"
            });

            report.RegData("تاریخ روز", new { تاریخ_روز = ConvertDate.ToFa(DateTime.Now, "B") });

            report.DesignWithWpf();
        }
        catch (Exception exception)
        {
            TORNETRASettings.OnShowMessage("خطا در باز کردن گزارش", MessageTypeEnum.Warning);
            LogSvave.WriteLog("SettingWindow/btnDesignTwowayRemittance_Click", exception);
        }
    }

    /// <summary>
    /// Registers a list of two rows instead of a single object, so the template's repeating band
    /// has more than one row to lay out in the designer.
    /// </summary>
    private void btnDesignAllReport_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var report = new StiReport();
            Stimulsoft.Report.StiOptions.Dictionary.BusinessObjects.MaxLevel = 1;
            report.Load("Report\\AllReport.mrt");
            report.RegData("گزارش", new List<StimulReportModel>
            {
                new()
                {
                    اختلاف_تناژ_بارنامه = 0,
                    انبار = "انبار یک",
                    زمان_خروج = "1401/01/01 12:00",
                    زمان_ورود = "1401/01/01 12:00",
                    توضیح_کارشناس = "توضیحات",
                    توضیحات = "توضیحات",
                    حرف_پلاک_جلو = "الف",
                    حرف_پلاک_عقب = "الف",
                    دو_رقم_اول_پلاک_جلو = "11",
                    دو_رقم_آخر_پلاک_جلو = "11",
                    دو_رقم_آخر_پلاک_عقب = "11",
                    دو_رقم_اول_پلاک_عقب = "11",
                    سه_رقم_سوم_پلاک_جلو = "111",
                    سه_رقم_سوم_پلاک_عقب = "111",
                    شماره_ترانزیت = "1111111111",
                    شماره_حواله = "111111111",
                    شماره_سند = 123456789,
                    فرستنده = "علی احمدی",
                    مبلغ_باسکول = 1000000,
                    مدت_زمان_انجام = "00:00",
                    نام_راننده = "علی احمدی",
                    نام_محصول = "محصول",
                    نظر_کارشناس = "نظر کارشناس",
                    نوع_سند = "دوطرفه",
                    وزن_خالص = 100000,
                    وزن_خالص_بارنامه = 100000,
                    وزن_خالی = 100000,
                    وزن_پر = 100000,
                    کدملی = "123456789",
                    گیرنده = "علی احمدی",
                    شماره_موبایل = "09101234567",
                    نوع_خودرو = "سنگین"
                },
                new()
                {
                    اختلاف_تناژ_بارنامه = 0,
                    انبار = "انبار",
                    زمان_خروج = "1401/01/01 12:00",
                    زمان_ورود = "1401/01/01 12:00",
                    توضیح_کارشناس = "توضیحات",
                    توضیحات = "توضیحات",
                    حرف_پلاک_جلو = "الف",
                    حرف_پلاک_عقب = "الف",
                    دو_رقم_اول_پلاک_جلو = "11",
                    دو_رقم_آخر_پلاک_جلو = "11",
                    دو_رقم_آخر_پلاک_عقب = "11",
                    دو_رقم_اول_پلاک_عقب = "11",
                    سه_رقم_سوم_پلاک_جلو = "111",
                    سه_رقم_سوم_پلاک_عقب = "111",
                    شماره_ترانزیت = "1111111111",
                    شماره_حواله = "111111111",
                    شماره_سند = 123456789,
                    فرستنده = "علی احمدی",
                    مبلغ_باسکول = 1000000,
                    مدت_زمان_انجام = "00:00",
                    نام_راننده = "علی احمدی",
                    نام_محصول = "محصول",
                    نظر_کارشناس = "نظر کارشناس",
                    نوع_سند = "دوطرفه",
                    وزن_خالص = 100000,
                    وزن_خالص_بارنامه = 100000,
                    وزن_خالی = 100000,
                    وزن_پر = 100000,
                    کدملی = "123456789",
                    گیرنده = "علی احمدی",
                    شماره_موبایل = "09101234567",
                    نوع_خودرو = "سنگین"
                }
            });

            // This date source carries two fields, a start date and an end date, both set to
            // today's converted date.
            report.RegData("تاریخ", new { تاریخ_شروع = ConvertDate.ToFa(DateTime.Now, "B"), تاریخ_پایان = ConvertDate.ToFa(DateTime.Now, "B") });

            report.DesignWithWpf();
        }
        catch (Exception exception)
        {
            TORNETRASettings.OnShowMessage("خطا در باز کردن گزارش", MessageTypeEnum.Warning);
            LogSvave.WriteLog("SettingWindow/btnDesignAllReport_Click", exception);
        }
    }

    /// <summary>
    /// Follows the AllReport pattern, but the rows are StimulExamReportModel objects, whose fields
    /// differ from the receipt model.
    /// </summary>
    private void btnDesignExamReport_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            var report = new StiReport();
            Stimulsoft.Report.StiOptions.Dictionary.BusinessObjects.MaxLevel = 1;
            report.Load("Report\\ExamReport.mrt");
            report.RegData("گزارش", new List<StimulExamReportModel>
            {
                new()
                {
                    // The status text is produced by EnumTranslator.TransExamineType for
                    // ExamNormal.Normal, so the designer shows the same translated text the
                    // translator returns elsewhere.
                    وضعیت_آزمایش = EnumTranslator.TransExamineType(ExamNormal.Normal),
                    زمان_آزمایش = "1401/01/01",
                    مقدار_آزمایش = 1,
                    نام_آزمایش = "آزمایش",
                    نام_کاربر_ثبت_کننده = "کاربر ثبت کننده"
                },
                new()
                {
                    وضعیت_آزمایش = EnumTranslator.TransExamineType(ExamNormal.Normal),
                    زمان_آزمایش = "1401/01/01",
                    مقدار_آزمایش = 1,
                    نام_آزمایش = "آزمایش",
                    نام_کاربر_ثبت_کننده = "کاربر ثبت کننده"
                }
            });
            // Registered under the same name and with the same two date fields as in the AllReport
            // handler, so both templates can use one date source layout.
            report.RegData("تاریخ", new { تاریخ_شروع = ConvertDate.ToFa(DateTime.Now, "B"), تاریخ_پایان = ConvertDate.ToFa(DateTime.Now, "B") });

            report.DesignWithWpf();
        }
        catch (Exception exception)
        {
            TORNETRASettings.OnShowMessage("خطا در باز کردن گزارش", MessageTypeEnum.Warning);
            LogSvave.WriteLog("SettingWindow/btnDesignExamReport_Click", exception);
        }
    }

    /// <summary>
    ///     Validates whether the logged in user has the appropriate role.
    /// </summary>
    /// <returns>True if the user has the admin role, otherwise false.</returns>
    private bool ValidateUserRole()
    {
        // Only Admin returns true. Every other listed role and any unlisted value fall to
        // false, so a role added to UserRole is denied until a case for it is added here.
        switch (TORNETRASettings.LoggedInUserRole)
        {
            case UserRole.Admin:
                return true;
            case UserRole.Deputy:
                return false;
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
    #endregion
}
