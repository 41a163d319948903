/*
 * Main weighbridge screen: it resolves its services from the container, then shows three live
 * lists of documents (open loading, open unloading and finished reports) and opens a dialog for
 * each row action. A BackgroundWorker loops for the whole window lifetime, reading the scale's
 * serial port and pushing the parsed weight onto the UI thread and into the shared
 * TORNETRASettings.DigitalWeight. Static TORNETRASettings events let other windows raise snackbar
 * messages and ask for all lists to be reloaded. Window_Loaded applies the saved JSON settings and
 * configures the port before it starts the worker, and Window_Closing writes the settings back and
 * cancels the worker.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using LibCoreStandard.ObjHelper;
using LibCoreStandard.Share;
using MaterialDesignThemes.Wpf;
using MaterialDesignColors;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using Newtonsoft.Json;
using PersianDate.Standard;
using SharedProjectWeighbridge;
using Stimulsoft.Report;
using WeighbrideLib.Helper;
using WeighbrideLib.Interface;
using WeighbrideLib.Model;
using WeighbridgeWpf.Windows;
using WeighbridgeWpf.Windows.General;
using WeighbridgeWpf.Windows.TwoWay;
using WeighbridgeWpf.Windows.User;
using WpfControlLibraryLPR_WELNOFEN;
using Image = System.Windows.Controls.Image;
using MenuItem = System.Windows.Controls.MenuItem;
using SaveFileDialog = Microsoft.Win32.SaveFileDialog;
using WeighbridgeWpf.Windows.Experiment;
using WeighbridgeWpf.Windows.Unloading;
using System.Windows.Controls;

namespace WeighbridgeWpf
{
  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : Window
  {
    private readonly IWeightService weightService;
    private readonly IReportService reportService;
    private readonly IExamineService examineService;
    private readonly IUserService userService;
    private readonly ITokenService tokenService;
    private readonly IServiceProvider serviceProvider;
    public static Action LprCall;
    /// <summary>
    /// Camera controls read from the XAML ContentControls; they stay null in demo mode, and every
    /// camera-dependent path checks for that, so demo mode skips camera work without further
    /// branching.
    /// </summary>
    private UserControl_WPF_WELNOFEN_ANPR? UacWelnofen;
    private UserControl_WPF_WELNOFEN_ANPR? UacWelnofen2;
    /// <summary>
    /// Counts consecutive low readings (100 or less) so the display can hold them back; it is only
    /// touched inside Dispatcher callbacks, so it is only used on the UI thread, and it is reset
    /// after the eleventh low reading, so the byte never overflows.
    /// </summary>
    private byte _repeatZeroSerial;
    /// <summary>
    /// Each grid's ItemsSource is bound to one of these collections, and the Fill methods clear
    /// them and add rows to them.
    /// </summary>
    private ObservableCollection<LoadingEmptyReport> loadingCartableList = new();
    private ObservableCollection<UnLoadingReport> UnloadingCartableList = new();
    private ObservableCollection<WeighbridgeRowReport> ReportCartableList = new();
    /// <summary>
    /// Placeholders for the row last selected in each grid; they start as empty objects so the
    /// row-action handlers never read a null even before any row is clicked.
    /// </summary>
    private LoadingEmptyReport selectedLoad = new();
    private UnLoadingReport selectedUnload = new();
    private WeighbridgeRowReport selectedReport = new();
    /// <summary>
    /// Only started in network mode; see Timer_Tick for the five-minute rule.
    /// </summary>
    private DispatcherTimer timer = new DispatcherTimer();
    /// <summary>
    /// Cancellation support must be on, or the CancelAsync call in Window_Closing throws
    /// InvalidOperationException.
    /// </summary>
    BackgroundWorker bgSerialPort = new BackgroundWorker { WorkerSupportsCancellation = true };
    /// <summary>
    /// Starts at MinValue so the first serial-port error always produces a snackbar; after that the
    /// catch in BgSerialPort_DoWork shows at most one every two minutes.
    /// </summary>
    private DateTime serialPortErrorDate = DateTime.MinValue;

    /// <summary>
    /// Resolves every service up front with GetRequiredService, so a missing registration fails
    /// here, before the window is shown, rather than on a later click.
    /// </summary>
    public MainWindow(IServiceProvider serviceProvider)
    {
      this.serviceProvider = serviceProvider;
      weightService = serviceProvider.GetRequiredService<IWeightService>();
      reportService = serviceProvider.GetRequiredService<IReportService>();
      examineService = serviceProvider.GetRequiredService<IExamineService>();
      userService = serviceProvider.GetRequiredService<IUserService>();
      tokenService = serviceProvider.GetRequiredService<ITokenService>();

      InitializeComponent();
      DataContext = this;
      // These static events let other windows show messages on this window's snackbars and trigger
      // a reload of all three lists; UpdateAllCartables gets the submitted document id as the Guid
      // argument.
      TORNETRASettings.showMessage += ShowSnackbarMessage;
      TORNETRASettings.updateCartables += UpdateAllCartables;
      // Periodic refresh runs only when the app is in network mode; a local install never starts
      // the timer.
      if (TORNETRASettings.IsNetwork)
      {
        timer.Interval = TimeSpan.FromMinutes(1);
        timer.Tick += Timer_Tick;
        timer.Start();
      }
      bgSerialPort.DoWork += BgSerialPort_DoWork;
      bgSerialPort.RunWorkerCompleted += BgSerialPort_RunWorkerCompleted;
      // The user-management drawer entry is shown only to Admin and Deputy roles.
      if (TORNETRASettings.LoggedInUserRole != UserRole.Admin && TORNETRASettings.LoggedInUserRole != UserRole.Deputy)
      {
        btnUsers.Visibility = Visibility.Collapsed;
      }
      appDrawer.Visibility = Visibility.Visible;
      // In demo mode the camera grid is collapsed and the top row shrinks to zero while the bottom
      // row sizes to its content, so the lists take the space; UacWelnofen and UacWelnofen2 stay null.
      if (!TORNETRASettings.IsDemo)
      {
        //نمایش
        GridLpr.Visibility = Visibility.Visible;
        UacWelnofen = CameraControl.Content as UserControl_WPF_WELNOFEN_ANPR;
        UacWelnofen2 = CameraControl2.Content as UserControl_WPF_WELNOFEN_ANPR;
      }
      else
      {
        //مخفی سازی
        GridLpr.Visibility = Visibility.Collapsed;
        topANPr.Height = new System.Windows.GridLength(0, GridUnitType.Star);
        butonAnpr.Height = new System.Windows.GridLength(1, GridUnitType.Star);
      }
    }

    /// <summary>
    /// DoWork only leaves its loop on cancellation because its catch swallows every exception, so
    /// this handler either closes the port after a requested stop or restarts the worker if it
    /// ended any other way.
    /// </summary>
    private void BgSerialPort_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      if (bgSerialPort.CancellationPending)
      {
        TORNETRASettings.SerialPort.Close();
      }
      else
      {
        bgSerialPort.RunWorkerAsync();
      }
    }

    /// <summary>
    /// Order matters: the saved settings, including the serial port parameters, are applied before
    /// the worker starts reading, and the camera URLs are assigned only after the settings are in
    /// place.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      ApplySettingsFromJsonFile();
      UpdateAllCartables(null, Guid.Empty);
      RefreshLastUpdateTime();
      FillAppLists();
      // Starts the endless read loop in BgSerialPort_DoWork; it runs until Window_Closing calls
      // CancelAsync.
      bgSerialPort.RunWorkerAsync();
      if (UacWelnofen != null)
      {
        UacWelnofen.LPRUrlCamera = TORNETRASettings.appSettings.Cam1Url;
      }
      if (UacWelnofen2 != null)
      {
        UacWelnofen2.LPRUrlCamera = TORNETRASettings.appSettings.Cam2Url;
      }
    }

    /// <summary>
    /// Stops listening to the shared events and the timer (a later login opens a new window), saves
    /// window geometry, theme and state to Setting.json next to the working directory, then
    /// asks the serial worker to stop; a save failure is reported and logged but does not block
    /// closing.
    /// </summary>
    private void Window_Closing(object sender, CancelEventArgs e)
    {
      TORNETRASettings.showMessage -= ShowSnackbarMessage;
      TORNETRASettings.updateCartables -= UpdateAllCartables;
      timer.Stop();
      try
      {
        // Each value is checked for NaN and skipped if it is NaN, so the previously saved value is
        // kept for any dimension the window does not report.
        if (!double.IsNaN(Width))
        {
          TORNETRASettings.appSettings.WindowWidth = Width;
        }
        if (!double.IsNaN(Height))
        {
          TORNETRASettings.appSettings.WindowHeight = Height;
        }
        if (!double.IsNaN(Left))
        {
          TORNETRASettings.appSettings.WindowLeft = Left;
        }
        if (!double.IsNaN(Top))
        {
          TORNETRASettings.appSettings.WindowTop = Top;
        }
        if (!double.IsNaN(Top))
        {
          TORNETRASettings.appSettings.WindowTop = Top;
        }
        TORNETRASettings.appSettings.WindowState = (WindowStateEnum)WindowState;
        TORNETRASettings.appSettings.IsDarkMode = TORNETRASettings.appSettings.IsDarkMode;
        // Null properties are left out of the JSON, so a missing value such as an unset serial
        // port is not written as an explicit null.
        var jsonSerializerSettings = new JsonSerializerSettings
        {
          NullValueHandling = NullValueHandling.Ignore
        };
        var settingSerialize = JsonConvert.SerializeObject(TORNETRASettings.appSettings, jsonSerializerSettings);
        File.WriteAllText(Environment.CurrentDirectory + @"\Setting.json", settingSerialize);
      }
      catch (Exception ex)
      {
        MessageBox.Show("در ذخیره تنظیمات نرم افزار مشکل پیش آمده");
        LogSvave.WriteLog("MainWindowClosing", ex);
      }
      try
      {
        // Only requests cancellation; the worker sees it at the top of its next loop iteration,
        // which can take up to the current sleep of one to five seconds.
        bgSerialPort.CancelAsync();
      }
      catch (Exception ex)
      {
        LogSvave.WriteLog("MainWindowClosing/CancelBackgroundWorkers", ex);
      }
    }

    private void gridHeader_MouseDown(object sender, MouseButtonEventArgs e)
    {
      if (e.ChangedButton == MouseButton.Left)
        DragMove();
    }

    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
      Application.Current.Shutdown();
    }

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

    /// <summary>
    /// Switches Material Design to the dark base theme and records the choice so Window_Closing
    /// saves it; ApplySettingsFromJsonFile also calls this directly with null arguments.
    /// </summary>
    private void tgbChangeTheme_Checked(object sender, RoutedEventArgs e)
    {
      var paletteHelper = new PaletteHelper();
      var theme = paletteHelper.GetTheme();

      theme.SetBaseTheme(MaterialDesignThemes.Wpf.Theme.Dark);
      theme.SetPrimaryColor(Colors.Blue);
      // This second SetPrimaryColor call replaces the first, so the LightBlue500 swatch is the
      // primary colour that applies.
      theme.SetPrimaryColor(SwatchHelper.Lookup[MaterialDesignColor.LightBlue500]);

      paletteHelper.SetTheme(theme);
      TORNETRASettings.appSettings.IsDarkMode = true;
    }

    /// <summary>
    /// Light counterpart of the dark handler; it uses the same LightBlue500 primary so only the
    /// base theme changes.
    /// </summary>
    private void tgbChangeTheme_Unchecked(object sender, RoutedEventArgs e)
    {
      var paletteHelper = new PaletteHelper();
      var theme = paletteHelper.GetTheme();

      theme.SetBaseTheme(MaterialDesignThemes.Wpf.Theme.Light);
      theme.SetPrimaryColor(SwatchHelper.Lookup[MaterialDesignColor.LightBlue500]);

      paletteHelper.SetTheme(theme);
      TORNETRASettings.appSettings.IsDarkMode = false;
    }

    /// <summary>
    /// The row-action buttons in the grid template do not get their row passed in, so the selected
    /// row is cached here and the click handlers read it; a selection that is not a
    /// LoadingEmptyReport falls back to an empty placeholder.
    /// </summary>
    private void dgLoad_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
    {
      if (dgLoad.SelectedItems.Count > 0)
      {
        selectedLoad = dgLoad.SelectedItem as LoadingEmptyReport ?? new LoadingEmptyReport();
      }
    }

    private void dgUnload_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
    {
      if (dgUnload.SelectedItems.Count > 0)
      {
        selectedUnload = dgUnload.SelectedItem as UnLoadingReport ?? new UnLoadingReport();
      }
    }

    private void dgReport_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
    {
      if (dgReport.SelectedItems.Count > 0)
      {
        selectedReport = dgReport.SelectedItem as WeighbridgeRowReport ?? new WeighbridgeRowReport();
      }
    }

    /// <summary>
    /// Builds one receipt model from selectedReport, picks a Stimulsoft template by document type,
    /// registers the data under the names the template expects and shows the preview; any failure
    /// becomes an error snackbar plus a log entry.
    /// </summary>
    private void btnPrintDocument_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // The model's property names are the field names used inside the .mrt templates, so
        // renaming one breaks the binding in the template.
        var printItem = new StimulReportModel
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
          نظر_کارشناس = selectedReport.ExportExamTokFrejectNnotset == true ? "تایید" : "عدم تایید",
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
        var stiReport = new StiReport();
        // Limits how deep Stimulsoft walks into nested business-object properties; the flat model
        // only needs one level.
        StiOptions.Dictionary.BusinessObjects.MaxLevel = 1;
        // For a document type that none of these cases match, no template is loaded and no receipt
        // data is registered before Show is called.
        switch (selectedReport.TypeDocument)
        {
          case WeighType.Loading:
            stiReport.Load(@"Report\LoginRemittance.mrt");
            stiReport.RegData("قبض تخلیه", printItem);
            break;
          case WeighType.UnLoading:
            stiReport.Load(@"Report\LogOutRemittance.mrt");
            stiReport.RegData("قبض بارگیری", printItem);
            break;
          case WeighType.TowWay:
            stiReport.Load(@"Report\TwowayRemittance.mrt");
            stiReport.RegData("قبض دوطرفه", printItem);
            break;
        }
        // Today's date is registered as a separate data source, converted to the Persian calendar
        // with the library's B format.
        stiReport.RegData("تاریخ روز", new
        {
          تاریخ_روز = ConvertDate.ToFa(DateTime.Now, "B")
        });
        stiReport.Show();
      }
      catch (Exception ex)
      {
        ShowSnackbarMessage("خطا در پرینت سند", MessageTypeEnum.Error);
        LogSvave.WriteLog("MainWindow/btnPrintDocument_Click", ex);
      }
    }

    /// <summary>
    /// Prints every row currently in the report list with the AllReport template; an empty list
    /// only shows an info snackbar and returns.
    /// </summary>
    private void btnPrintReport_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        btnPrintReport.IsEnabled = true;
        if (!ReportCartableList.Any())
        {
          ShowSnackbarMessage("داده ای برای پرینت وجود ندارد", MessageTypeEnum.Information);
          return;
        }
        // Select is deferred, so the rows are mapped to report models when Stimulsoft enumerates
        // the data, not here; the expert-opinion field takes its first text only when the value is
        // exactly true.
        var printListBase = ReportCartableList.Select(i =>
        {
          return new StimulReportModel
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
            نظر_کارشناس = i.ExportExamTokFrejectNnotset == true ? "تایید" : "عدم تایید",
            نوع_سند = i.TranslateTypeDoc,
            وزن_خالص = i.NetWeight,
            وزن_خالص_بارنامه = i.NetWeightRemittance,
            وزن_خالی = i.EmptyWeight,
            وزن_پر = i.FullWeight,
            کدملی = i.NationalCodeDriver,
            گیرنده = i.ReceiverName,
            شماره_موبایل = i.MobileNumber,
            نوع_خودرو= i.TypeCargoVehicle,
          };
        });
        var stiReport = new StiReport();
        StiOptions.Dictionary.BusinessObjects.MaxLevel = 1;
        stiReport.Load(@"Report\AllReport.mrt");
        stiReport.RegData("گزارش", printListBase);
        // The start and end dates are both set to the current date.
        stiReport.RegData("تاریخ", new
        {
          تاریخ_شروع = ConvertDate.ToFa(DateTime.Now, "B"),
          تاریخ_پایان = ConvertDate.ToFa(DateTime.Now, "B")
        });
        stiReport.Show();
        btnPrintReport.IsEnabled = true;
      }
      catch (Exception ex)
      {
        ShowSnackbarMessage("خطا در پرینت سند", MessageTypeEnum.Error);
        LogSvave.WriteLog("MainWindow/btnPrintReport_Click", ex);
        btnPrintReport.IsEnabled = true;
      }
    }


    /// <summary>
    /// Reloads the three document lists and the lookup lists on demand; both calls are async void
    /// methods that continue on their own after their first await.
    /// </summary>
    private void btnReload_Click(object sender, RoutedEventArgs e)
    {
      btnReload.IsEnabled = false;
      UpdateAllCartables(null, Guid.Empty);
      FillAppLists();
      btnReload.IsEnabled = true;
    }

    /// <summary>
    /// Fires every minute but refreshes only when more than five minutes have passed since
    /// LastUpdate; because manual and event-driven refreshes also reset LastUpdate, this only fires
    /// after an idle gap, for example with a last update at 10:00 the ticks at 10:01 to 10:05 skip
    /// and the 10:06 tick refreshes and renews the token.
    /// </summary>
    private async void Timer_Tick(object? sender, EventArgs e)
    {
      if ((DateTime.Now - TORNETRASettings.LastUpdate).TotalMinutes > 5)
      {
        UpdateAllCartables(null, Guid.Empty);
        RefreshLastUpdateTime();
        await ReloadToken();
      }
    }

    /// <summary>
    /// Both the serial worker, through its Text assignment, and manual typing end up here; text
    /// that is not an integer leaves DigitalWeight unchanged, and zero-padded text such as 01234
    /// parses back to 1234.
    /// </summary>
    private void txtDigitalWeight_TextChanged(object sender, TextChangedEventArgs e)
    {
      if (int.TryParse(txtDigitalWeight.Text, out var digitalWeight))
      {
        TORNETRASettings.DigitalWeight = digitalWeight;
      }
    }

    private void btnOpenAppDrawer_Click(object sender, RoutedEventArgs e)
    {
      appDrawer.IsLeftDrawerOpen = true;
    }

    /// <summary>
    /// Runs on a worker thread and loops until cancelled: it reads the raw serial text, splits it
    /// on carriage returns, strips non-digits from each segment, keeps the largest number as the
    /// weight and posts the display update to the UI thread.
    /// </summary>
    private void BgSerialPort_DoWork(object sender, DoWorkEventArgs e)
    {
      do
      {
        try
        {
          // Checked at the start of every iteration, so cancellation is noticed within one sleep
          // period.
          if (bgSerialPort.CancellationPending)
          {
            e.Cancel = true;
            TORNETRASettings.SerialPort.Close();
            break;
          }
          // With no serial settings saved there is nothing to open, so the loop polls every five
          // seconds until a configuration appears.
          if (TORNETRASettings.appSettings.WeightSerialPort == null)
          {
            Thread.Sleep(5_000);
            continue;
          }
          // While another window is testing the port the loop leaves it alone and only sleeps, so
          // the two do not read the same port at once.
          if (!TORNETRASettings.IsSerialPortBeingTested)
          {
            if (!TORNETRASettings.SerialPort.IsOpen)
            {
              TORNETRASettings.SerialPort.Open();
            }
            var serialResualt = string.Empty;
            // The settings choose between ReadLine, which blocks until the port's NewLine value
            // arrives and returns the text without it, and ReadExisting, which returns whatever is
            // buffered; in both modes only text followed by a carriage return is parsed below.
            if (TORNETRASettings.SerialPortReadLine)
            {
              serialResualt = TORNETRASettings.SerialPort.ReadLine();
            }
            else
            {
              serialResualt = TORNETRASettings.SerialPort.ReadExisting();
            }
            var weight = 0;
            var buffer = new StringBuilder();
            // For example, the text "ST 12340kg\r+0012350\r" yields the segments 12340 and
            // 0012350, so weight becomes 12350; a segment with no digits fails TryParse and is
            // skipped, and any text after the last carriage return is dropped because the buffer
            // is local to this read.
            foreach (var character in serialResualt)
            {
              if (character == '\r')
              {
                var str = buffer.ToString();
                buffer.Clear();
                // Removes every run of non-digit characters, including signs, units and spaces, so
                // only the digits are left to parse.
                str = System.Text.RegularExpressions.Regex.Replace(str, "[^0-9]+", string.Empty);
                if (!int.TryParse(str, out var weightTemp))
                {
                  continue;
                }
                if (weightTemp > weight)
                {
                  weight = weightTemp;
                }
              }
              else
              {
                buffer.Append(character);
              }
              // Posted once per character that is processed; the lambda captures the local weight
              // variable, so each callback shows the running maximum at the moment the dispatcher
              // runs it.
              Dispatcher?.BeginInvoke(() =>
              {
                // Readings of 100 or less are held back: the first ten in a row return early, and
                // the eleventh gets past the check and is displayed, so a truly empty scale still
                // shows up after a short delay; any reading above 100 skips the counter entirely
                // and is shown at once.
                if (weight <= 100 && _repeatZeroSerial++ < 10)//بعد از 10 دفعه وزن خوانده شده 0 هم میتواند وزن باشد
                {
                  return;
                }
                _repeatZeroSerial = 0;
                TORNETRASettings.DigitalWeight = weight;
                // D5 pads to five digits, for example 850 becomes 00850; setting Text raises
                // txtDigitalWeight_TextChanged, which stores the same value again.
                txtDigitalWeight.Text = weight.ToString("D5");
              });
            }
          }
          // Throttles reads to about one per second.
          Thread.Sleep(1_000);
        }
        catch (Exception ex)
        {
          // On any read or open failure the port object is rebuilt from the saved settings,
          // falling back to COM1 when no port name is stored and creating default settings if none
          // exist, then the loop waits five seconds before trying again.
          LogSvave.WriteLog("SerialPortDoWork", ex);
          if (TORNETRASettings.appSettings.WeightSerialPort == null)
          {
            TORNETRASettings.appSettings.WeightSerialPort = new SerialPortModel();
          }
          TORNETRASettings.SerialPort = new SerialPort
          {
            BaudRate = TORNETRASettings.appSettings.WeightSerialPort.BaudRate,
            Parity = TORNETRASettings.appSettings.WeightSerialPort.Parity,
            PortName = TORNETRASettings.appSettings.WeightSerialPort.PortName ?? "COM1",
            DataBits = TORNETRASettings.appSettings.WeightSerialPort.DataBits,
            StopBits = TORNETRASettings.appSettings.WeightSerialPort.StopBits
          };
          // The error snackbar is throttled through serialPortErrorDate to at most one every two
          // minutes, so a disconnected scale does not flood the UI every five seconds.
          Dispatcher?.BeginInvoke(() =>
          {
            if ((DateTime.Now - serialPortErrorDate).TotalMinutes > 2)
            {
              ShowSnackbarMessage("خطا در دریافت داده از پورت سریال", MessageTypeEnum.Error);
              serialPortErrorDate = DateTime.Now;
            }
          });
          Thread.Sleep(5_000);
        }
      } while (true);
    }

    /// <summary>
    /// Starts a new empty-weight loading document; the camera controls are passed in and are null
    /// in demo mode.
    /// </summary>
    private void btnAddEmptyLoad_Click(object sender, RoutedEventArgs e)
    {
      new AddEmptyLoadingWindow(weightService, new(), Guid.Empty,UacWelnofen,UacWelnofen2).ShowDialog();
    }

    private void btnAddFullLoading_Click(object sender, RoutedEventArgs e)
    {
      // Completes the selected loading document with its full weighing, passing the empty weight
      // that was already recorded.
      new AddFullLoadingWindow(weightService, reportService, selectedLoad.Id, selectedLoad.EmptyWeight).ShowDialog();
    }

    private void btnEditEmptyLoading_Click(object sender, RoutedEventArgs e)
    {
      // The selected row's fields are copied into a new submit model, so the dialog edits a copy
      // and the grid row itself is not changed; the row id tells the dialog which document to
      // update.
      new AddEmptyLoadingWindow(weightService, new()
      {
        Discripton = selectedLoad.Discripton,
        EmptyWeight = selectedLoad.EmptyWeight,
        FkIdUser = selectedLoad.FkIdUser,
        NameDriver = selectedLoad.NameDriver,
        NationalCodeDriver = selectedLoad.NationalCodeDriver,
        PlateNumber = selectedLoad.PlateNumber,
        PlateNumberBack = selectedLoad.PlateNumberBack,
        TransitNumber = selectedLoad.TransitNumber,
        TypeCargoVehicle = selectedLoad.TypeCargoVehicle,
        DucomentNumber = selectedLoad.DucomentNumber,
        MobileNumber = selectedLoad.MobileNumber
      }, selectedLoad.Id).ShowDialog();
    }

    private void btnAddFullUnloading_Click(object sender, RoutedEventArgs e)
    {
      new AddFullUnloadingWindow(weightService, new SubmitUnLoadingFill(), Guid.Empty,UacWelnofen,UacWelnofen2).ShowDialog();
    }

    private void btnAddEmptyUnloading_Click(object sender, RoutedEventArgs e)
    {
      // Completes the selected unloading document with its empty weighing, passing the full weight
      // that was already recorded.
      new AddEmptyUnloadingWindow(weightService, reportService, selectedUnload.Id, selectedUnload.FullWeight).ShowDialog();
    }

    private void btnEditFullUnloading_Click(object sender, RoutedEventArgs e)
    {
      // Same copy-then-edit pattern as the loading edit, with the extra unloading fields such as
      // sender, receiver, store and the remittance net weight.
      new AddFullUnloadingWindow(weightService, new()
      {
        FullWeight = selectedUnload.FullWeight,
        Discripton = selectedUnload.Discripton,
        FkIdUser = selectedUnload.FkIdUser,
        NameDriver = selectedUnload.NameDriver,
        NationalCodeDriver = selectedUnload.NationalCodeDriver,
        PlateNumber = selectedUnload.PlateNumber,
        PlateNumberBack = selectedUnload.PlateNumberBack,
        ProdouctName = selectedUnload.ProdouctName,
        ReceiverName = selectedUnload.ReceiverName,
        RemittanceNumber = selectedUnload.RemittanceNumber,
        SenderName = selectedUnload.SenderName,
        Store = selectedUnload.Store,
        TransitNumber = selectedUnload.TransitNumber,
        TypeCargoVehicle = selectedUnload.TypeCargoVehicle,
        DucomentNumber = selectedUnload.DucomentNumber,
        NetWeightRemittance = selectedUnload.NetWeightRemittance,
        MobileNumber = selectedUnload.MobileNumber
      }, selectedUnload.Id).ShowDialog();
    }

    private void btnAddTwoway_Click(object sender, RoutedEventArgs e)
    {
      new AddTwowayWindow(weightService, reportService, false, new WeighbridgeRowReport(), Guid.Empty).ShowDialog();
    }

    private void btnDeleteEmptyLoading_Click(object sender, RoutedEventArgs e)
    {
      new DeleteDocumentWindow(weightService, selectedLoad.Id).ShowDialog();
    }

    private void btnDeleteFullUnloading_Click(object sender, RoutedEventArgs e)
    {
      new DeleteDocumentWindow(weightService, selectedUnload.Id).ShowDialog();
    }

    /// <summary>
    /// The details windows get only the fields they display; the loading view passes true as the
    /// second argument and the unloading and report views pass false.
    /// </summary>
    private void btnShowDetails_Click(object sender, RoutedEventArgs e)
    {
      new DetailsWindow(new DetailsModel
      {
        Description = selectedLoad.Discripton,
        PlateNumberBack = selectedLoad.PlateNumberBack,
        DriverNationalCode = selectedLoad.NationalCodeDriver,
        TypeOfVehicle = selectedLoad.TypeCargoVehicle,
        MobileNumber = selectedLoad.MobileNumber
      }, true).ShowDialog();
    }

    private void btnShowDetailsUnload_Click(object sender, RoutedEventArgs e)
    {
      new DetailsWindow(new DetailsModel
      {
        PlateNumberBack = selectedUnload.PlateNumberBack,
        Description = selectedUnload.Discripton,
        DriverName = selectedUnload.NameDriver,
        DriverNationalCode = selectedUnload.NationalCodeDriver,
        RemittanceNumber = selectedUnload.RemittanceNumber,
        TransitNumber = selectedUnload.TransitNumber,
        TypeOfVehicle = selectedUnload.TypeCargoVehicle,
        DocumentNumber = selectedUnload.DucomentNumber,
        MobileNumber = selectedUnload.MobileNumber
      }, false).ShowDialog();
    }

    private void btnShowReportDetails_Click(object sender, RoutedEventArgs e)
    {
      new DetailsWindow(new DetailsModel
      {
        PlateNumberBack = selectedReport.PlateNumberBack,
        Description = selectedReport.Discripton,
        DriverName = selectedReport.NameDriver,
        DriverNationalCode = selectedReport.NationalCodeDriver,
        RemittanceNumber = selectedReport.RemittanceNumber,
        TransitNumber = selectedReport.TransitNumber,
        TypeOfVehicle = selectedReport.TypeCargoVehicle,
        DocumentNumber = selectedReport.DucomentNumber,
        MobileNumber = selectedReport.MobileNumber
      }, false).ShowDialog();
    }
    private void btnShowLoadingDocumentGallery_Click(object sender, RoutedEventArgs e)
    {
      new PhotoGalleryWindow(weightService, selectedLoad.Id).ShowDialog();
    }
    private void btnShowUnloadDocumentGallery_Click(object sender, RoutedEventArgs e)
    {
      new PhotoGalleryWindow(weightService, selectedUnload.Id).ShowDialog();
    }
    private void btnShowReportDocumentGallery_Click(object sender, RoutedEventArgs e)
    {
      new PhotoGalleryWindow(weightService, selectedReport.Id).ShowDialog();
    }

    private void btnSetting_Click(object sender, RoutedEventArgs e)
    {
      appDrawer.IsLeftDrawerOpen = false;
      new SettingsWindow().ShowDialog();
    }

    private void btnReport_Click(object sender, RoutedEventArgs e)
    {
      appDrawer.IsLeftDrawerOpen = false;
      new ReportWindow(reportService, weightService, examineService).ShowDialog();
    }

    private void btnUsers_Click(object sender, RoutedEventArgs e)
    {
      appDrawer.IsLeftDrawerOpen = false;
      new UsersWindow(userService).ShowDialog();
    }

    private void btnTypeOfExperiment_Click(object sender, RoutedEventArgs e)
    {
      appDrawer.IsLeftDrawerOpen = false;
      new TypeOfExperimentWindow(examineService).ShowDialog();
    }

    /// <summary>
    /// The new login window gets the same service provider and is shown before this window closes;
    /// Close raises Window_Closing, so the settings are saved and the serial worker is cancelled.
    /// </summary>
    private void btnLogout_Click(object sender, RoutedEventArgs e)
    {
      new LoginWindow(serviceProvider).Show();
      Close();
    }

    private void btnAboutUs_Click(object sender, RoutedEventArgs e)
    {
      new AboutUsWindow().ShowDialog();
    }

    private void btnChangePassword_Click(object sender, RoutedEventArgs e)
    {
      new EditUserPasswordWindow(userService, false, TORNETRASettings.LoggedInUserId).ShowDialog();
    }

    /// <summary>
    /// Opens the two-way dialog in edit mode (true) with the selected report row and its id,
    /// whereas btnAddTwoway_Click passes false, an empty row and Guid.Empty.
    /// </summary>
    private void btnEditDocument_Click(object sender, RoutedEventArgs e)
    {
      new AddTwowayWindow(weightService, reportService, true, selectedReport, selectedReport.Id).ShowDialog();
    }

    /// <summary>
    /// The three experiment handlers differ only in which cached row supplies the expert opinion
    /// and the document id.
    /// </summary>
    private void btnShowExperiments_Click(object sender, RoutedEventArgs e)
    {
      new ExperimentWindow(examineService, new ExportOpinion
      {
        ExportDis = selectedReport.ExportDis,
        ExportExamTokFrejectNnotset = selectedReport.ExportExamTokFrejectNnotset
      }, selectedReport.Id).ShowDialog();
    }

    private void btnShowUnloadExperiments_Click(object sender, RoutedEventArgs e)
    {
      new ExperimentWindow(examineService, new ExportOpinion
      {
        ExportDis = selectedUnload.ExportDis,
        ExportExamTokFrejectNnotset = selectedUnload.ExportExamTokFrejectNnotset
      }, selectedUnload.Id).ShowDialog();
    }

    private void btnShowLoadExperiments_Click(object sender, RoutedEventArgs e)
    {
      new ExperimentWindow(examineService, new ExportOpinion
      {
        ExportDis = selectedLoad.ExportDis,
        ExportExamTokFrejectNnotset = selectedLoad.ExportExamTokFrejectNnotset
      }, selectedLoad.Id).ShowDialog();
    }

    /// <summary>
    /// Subscribed to TORNETRASettings.updateCartables and also called directly with Guid.Empty; the
    /// lists are filled one after another, and a non-empty id means a document was just submitted,
    /// so the current camera frames are attached to it afterwards.
    /// </summary>
    private async void UpdateAllCartables(object sender, Guid submittedDocumentId)
    {
      await FillLoadingCartable();
      await FillUnloadingCartable();
      await FillReportCartable();
      RefreshLastUpdateTime();
      // Images are attached after the lists are filled, so a camera error cannot hold up the
      // refresh.
      if (submittedDocumentId != Guid.Empty)
      {
        await SubmitDocumentImage(submittedDocumentId);
      }
    }

    /// <summary>
    /// Shows the spinner, rebinds the grid to the cleared collection, then streams rows from the
    /// service and adds them as they arrive, skipping null rows; the grid is revealed only after
    /// the stream ends.
    /// </summary>
    private async Task FillLoadingCartable()
    {
      try
      {
        pbLoadingCartable.Visibility = Visibility.Visible;
        dgLoad.Visibility = Visibility.Hidden;
        // Setting ItemsSource to null and then back to the same collection makes the grid drop its
        // old view and rebind to the now empty list.
        loadingCartableList.Clear();
        dgLoad.ItemsSource = null;
        dgLoad.ItemsSource = loadingCartableList;
        // A TornetraException is shown as a warning with its own message, and any other exception
        // as an error; in both cases the spinner and grid visibility are left as they were when
        // the exception was thrown.
        await foreach (var row in reportService.GetLoadingCartableList())
        {
          if (row == null)
          {
            continue;
          }
          loadingCartableList.Add(row);
        }
        pbLoadingCartable.Visibility = Visibility.Collapsed;
        dgLoad.Visibility = Visibility.Visible;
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

    private async Task FillUnloadingCartable()
    {
      try
      {
        pbUnloadingCartable.Visibility = Visibility.Visible;
        dgUnload.Visibility = Visibility.Hidden;
        UnloadingCartableList.Clear();
        dgUnload.ItemsSource = null;
        dgUnload.ItemsSource = UnloadingCartableList;
        await foreach (var row in reportService.GetUnloadingCartableList())
        {
          if (row == null)
          {
            continue;
          }
          UnloadingCartableList.Add(row);
        }
        pbUnloadingCartable.Visibility = Visibility.Collapsed;
        dgUnload.Visibility = Visibility.Visible;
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

    private async Task FillReportCartable()
    {
      try
      {
        pbReportCartable.Visibility = Visibility.Visible;
        dgReport.Visibility = Visibility.Hidden;
        btnPrintReport.Visibility = Visibility.Hidden;
        ReportCartableList.Clear();
        dgReport.ItemsSource = null;
        dgReport.ItemsSource = ReportCartableList;
        // Same streaming pattern as the other lists; 10 is passed to the service, and the print
        // button is hidden while rows load and is shown again afterwards.
        await foreach (var row in reportService.GetEndTaskCartableReport(10))
        {
          if (row == null)
          {
            continue;
          }
          ReportCartableList.Add(row);
        }
        pbReportCartable.Visibility = Visibility.Collapsed;
        dgReport.Visibility = Visibility.Visible;
        btnPrintReport.Visibility = Visibility.Visible;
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
    /// Replaces the shared token with a fresh one from the token service, storing an empty string
    /// when the service returns null.
    /// </summary>
    private async Task ReloadToken()
    {
      try
      {
        TORNETRASettings.WeighbridgeToken = await tokenService.ReloadToken() ?? string.Empty;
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
    /// Loads the store, sender/receiver, car-type and product lookups into static settings for the
    /// dialogs to use; they load one after another, so a failure stops the remaining ones and the
    /// earlier lists keep their new values.
    /// </summary>
    private async void FillAppLists()
    {
      try
      {
        TORNETRASettings.storeList = await reportService.GetStoreList();
        TORNETRASettings.senderRecieverList = await reportService.GetSenderReciverList();
        TORNETRASettings.carTypeList = await reportService.GetCarTypesList();
        TORNETRASettings.productList = await reportService.GetProductList();
      }
      catch (TornetraException ex)
      {
        ShowSnackbarMessage(ex.Message, MessageTypeEnum.Warning);
      }
      catch (Exception ex)
      {
        ShowSnackbarMessage("در دریافت لیست های پایه نرم افزار مشکلی پیش آمده", MessageTypeEnum.Error);
        LogSvave.WriteLog("FillAppLists", ex);
      }
    }

    /// <summary>
    /// Records the time of the refresh for the five-minute check in Timer_Tick and shows it as
    /// 24-hour HH:mm.
    /// </summary>
    private void RefreshLastUpdateTime()
    {
      TORNETRASettings.LastUpdate = DateTime.Now;
      lblLastUpdate.Text = TORNETRASettings.LastUpdate.ToString("HH:mm");
    }

    /// <summary>
    /// Restores theme, window geometry and state, then copies the saved serial parameters onto the
    /// shared port; it does nothing when no settings were loaded.
    /// </summary>
    private void ApplySettingsFromJsonFile()
    {
      if (TORNETRASettings.appSettings != null)
      {//theme
        if (TORNETRASettings.appSettings.IsDarkMode)
        {
          tgbChangeTheme_Checked(null, null);
          tgbChangeTheme.IsChecked = true;
        }
        else
        {
          tgbChangeTheme_Unchecked(null, null);
          tgbChangeTheme.IsChecked = false;
        }
        //macimize
        if (TORNETRASettings.appSettings.WindowState != WindowStateEnum.Maximized)
        {
          // Width and Height are restored only for a non-maximized window, while position and
          // state are always applied, with the state set last so it takes effect after the
          // geometry.
          Width = TORNETRASettings.appSettings.WindowWidth;
          Height = TORNETRASettings.appSettings.WindowHeight;
        }
        Top = TORNETRASettings.appSettings.WindowTop;
        Left = TORNETRASettings.appSettings.WindowLeft;
        WindowState = (WindowState)TORNETRASettings.appSettings.WindowState;
        //serialPort
        try
        {
          // The port is closed before its parameters change because SerialPort does not allow
          // changing the port name while it is open; the worker reopens it on its next read.
          if (TORNETRASettings.appSettings.WeightSerialPort != null)
          {
            if (TORNETRASettings.SerialPort.IsOpen)
            {
              TORNETRASettings.SerialPort.Close();
            }
            TORNETRASettings.SerialPort.BaudRate = TORNETRASettings.appSettings.WeightSerialPort.BaudRate;
            TORNETRASettings.SerialPort.Parity = TORNETRASettings.appSettings.WeightSerialPort.Parity;
            TORNETRASettings.SerialPort.StopBits = TORNETRASettings.appSettings.WeightSerialPort.StopBits;
            TORNETRASettings.SerialPort.DataBits = TORNETRASettings.appSettings.WeightSerialPort.DataBits;
            TORNETRASettings.SerialPort.PortName = TORNETRASettings.appSettings.WeightSerialPort.PortName ?? string.Empty;
            TORNETRASettings.SerialPortReadLine = TORNETRASettings.appSettings.SerialPortReadLine;
          }
        }
        catch (Exception ex)
        {
          ShowSnackbarMessage("در اعمال تنظیمات پورت سریال مشکلی پیش آمده", MessageTypeEnum.Error);
          LogSvave.WriteLog("SerialPort", ex);
        }
      }
    }

    /// <summary>
    /// Also subscribed to TORNETRASettings.showMessage; the sender object is the message text, a
    /// null message is ignored and an unknown type falls back to the info snackbar.
    /// </summary>
    private void ShowSnackbarMessage(object sender, MessageTypeEnum messageType)
    {
      if (sender == null)
      {
        return;
      }
      switch (messageType)
      {
        case MessageTypeEnum.Success:
          // Every type is shown for three seconds; the two flags leave the message unpromoted and
          // let identical messages queue again rather than being merged as duplicates.
          snackBarSuccess.MessageQueue?.Enqueue((string)sender, null, null, null, false, true, TimeSpan.FromSeconds(3));
          break;
        case MessageTypeEnum.Error:
          snackBarError.MessageQueue?.Enqueue((string)sender, null, null, null, false, true, TimeSpan.FromSeconds(3));
          break;
        case MessageTypeEnum.Warning:
          snackBarWarning.MessageQueue?.Enqueue((string)sender, null, null, null, false, true, TimeSpan.FromSeconds(3));
          break;
        case MessageTypeEnum.Information:
          snackBarInfo.MessageQueue?.Enqueue((string)sender, null, null, null, false, true, TimeSpan.FromSeconds(3));
          break;
        default:
          snackBarInfo.MessageQueue?.Enqueue((string)sender, null, null, null, false, true, TimeSpan.FromSeconds(3));
          break;
      }
    }

    /// <summary>
    /// Attaches the current frame from each camera control to the given document, marked as added
    /// automatically; each camera has its own try block, so a failure on the first still lets the
    /// second be sent, and in demo mode both controls are null and nothing is sent.
    /// </summary>
    private async Task SubmitDocumentImage(Guid idSanad)
    {

      //ارسال تصویر دوربین یک
      try
      {
        if (UacWelnofen != null)
        {
          await weightService.AddImageToDocument(new()
          {
            IdWeigh = idSanad,
            Name = " تصویر دوربین یک",
            Pic = UacWelnofen.GetLprImageFrame(),
            AutoAdd = true
          });
        }
      }
      catch (Exception e)
      {
        LogSvave.WriteLog("MainWindow/SubmitDocumentImageLpr", e);
      }
      //ارسال تصویر دوربین دو
      try
      {
        // Same as the first camera but for UacWelnofen2; errors are only logged, so the user gets no
        // message when an image fails to attach.
        if (UacWelnofen2 != null)
        {
          await weightService.AddImageToDocument(new()
          {
            IdWeigh = idSanad,
            Name = " تصویر دوربین دو",
            Pic = UacWelnofen2.GetLprImageFrame(),
            AutoAdd = true
          });
        }
      }
      catch (Exception e)
      {
        LogSvave.WriteLog("MainWindow/SubmitDocumentImageLpr", e);
      }
    }
  }
}
