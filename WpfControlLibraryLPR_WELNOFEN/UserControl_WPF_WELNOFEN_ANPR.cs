/*
 * Hosts a live camera or video view with plate reading over a saved region. A monitor worker
 * checks every five seconds and starts the camera worker when no capture exists or no frame has
 * arrived for 30 seconds. That worker builds a new VideoCapture whose ImageGrabbed handler,
 * GiveFrame, stores the latest frame and starts a display worker that draws the region and shows
 * the frame. Public read calls crop the stored frame to the region and pass it to the AnprTornetraCore
 * engine one call at a time. They turn the best match into a result, optionally saving the frame.
 * The region is loaded from and saved to a JSON file for each control.
 */
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using CoreStandard_Welnofen_ANPR.ClassAnpr;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using WpfControlLibraryLPR_WELNOFEN.ClassHellper;

namespace WpfControlLibraryLPR_WELNOFEN
{
    /// <summary>
    /// Interaction logic for UserControl_WPF_WELNOFEN_ANPR.xaml
    /// </summary>
    public partial class UserControl_WPF_WELNOFEN_ANPR : UserControl, IDisposable
    {
        #region Dispose
        private bool _disposed = false;
        [DllImport("gdi32")]
        private static extern int DeleteObject(IntPtr o);
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        /// <summary>
        /// Only an explicit Dispose cancels the three workers and unhooks and disposes the capture;
        /// the finalizer path just marks the object disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                // Cancel workers
                this._camMonitor.CancelAsync();
                this._lpr.CancelAsync();
                this._camStartLpr.CancelAsync();

                // Detach handlers and dispose capture
                if (this._captureLpr is not null)
                {
                    this._captureLpr.ImageGrabbed -= this.GiveFrame;
                    this._captureLpr.Dispose();
                }
            }
            _disposed = true;
        }
        ~UserControl_WPF_WELNOFEN_ANPR() { Dispose(disposing: false); }
        #endregion
        //----------
        #region Properties
        /// <summary>
        /// برای حذف نمودن مخازن در زمان بستن فرم
        /// </summary>
        private static byte _nuCame = 0;

        /// <summary>
        /// Takes the value of the shared static counter when this control initialises, so
        /// successive controls get 0, 1, 2 and so on.
        /// </summary>
        private byte nuCame2Use = 0;

        /// <summary>
        /// آدرس دوربین تشخیص پلاک
        /// Rtsp://127.0.0.1
        /// </summary>
        public string LPRUrlCamera { get; set; } = @"F:\MovieTest\1.avi";

        /// <summary>
        /// چند درصد صحت را می گوید
        /// </summary>
        public double LPRConfidens
        {
            get
            {
                return _conf;
            }
            set
            {
                // Values below 0.1 become 0.1 and values of 1 or more become 0.9, so 0.05 gives
                // 0.1, 1.2 gives 0.9 and 0.75 is kept; LprCallAsync drops plates below this value.
                if (value < 0.1)
                {
                    _conf = 0.1f;
                }
                else if (value >= 1)
                {
                    _conf = 0.9f;
                }
                else
                    _conf = value;
            }
        }

        /// <summary>
        /// مختصات نواحی که شناسایی پلاک در آن انجام می شود
        /// </summary>
        private Rectangle LPRRectSetN { get; set; } = new Rectangle(5, 5, 100, 100);

        /// <summary>
        /// فعال بودن مشخص نمودن مختصات ناحیه شناسایی
        /// </summary>
        public bool LPRRectCheang { get; set; } = true;

        /// <summary>
        /// Plate engine; it stays null when its construction fails in InitLpr, and LprCallAsync
        /// then returns no plates.
        /// </summary>
        private AnprTornetraCore? _npr;

        /// <summary>
        /// Set while a new capture is being built; StartCam_DoWork returns early if it is already
        /// set, and LPRWorker skips drawing during the rebuild.
        /// </summary>
        private bool _reloadCam = false;

        /// <summary>
        /// Draws the region on the newest frame and shows it; GiveFrame starts it only when it is
        /// idle.
        /// </summary>
        private BackgroundWorker _lpr = new BackgroundWorker()
        {
            WorkerReportsProgress = true,
            WorkerSupportsCancellation = true
        };

        /// <summary>
        /// Watchdog that checks the stream; its completion handler starts it again unless the
        /// control has been disposed.
        /// </summary>
        private BackgroundWorker _camMonitor = new BackgroundWorker()
        {
            WorkerReportsProgress = true,
            WorkerSupportsCancellation = true
        };

        /// <summary>
        /// Rebuilds the VideoCapture; the monitor and the Reload button start it only when it is
        /// not busy.
        /// </summary>
        private BackgroundWorker _camStartLpr = new BackgroundWorker()
        {
            WorkerReportsProgress = true,
            WorkerSupportsCancellation = true
        };

        private VideoCapture? _captureLpr;

        /// <summary>
        /// فرای گرفته شده از دوربین برای پلاک خوان
        /// </summary>
        private Mat _framLpr = new Mat();
        /// <summary>
        /// Receives frames that arrive while the display worker is busy, so the frame being drawn
        /// is not overwritten.
        /// </summary>
        private Mat _framLprLos = new Mat();



        /// <summary>
        /// Time of the last ImageGrabbed call; the monitor treats a gap of more than 30 seconds as
        /// a stalled stream.
        /// </summary>
        private DateTime _lastGiveFrame = DateTime.Now;

        /// <summary>
        /// True once InitLpr has wired the workers, so repeated Loaded events do not attach the
        /// handlers twice.
        /// </summary>
        private bool _initUs = false;

        private double _conf = 0.50;

        /// <summary>
        /// Lets only one plate read run at a time; LprCallAsync waits on it.
        /// </summary>
        private readonly SemaphoreSlim _lprLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// File in the application folder named after the control, or after the type when Name is
        /// blank; a control named cam1 uses cam1_lpr_rect.json.
        /// </summary>
        private string FilePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, (string.IsNullOrWhiteSpace(this.Name) ? this.GetType().Name : this.Name) + "_lpr_rect.json");
        /// <summary>
        /// Placeholder image from the library's resources, shown before the first frame and while
        /// the capture is rebuilt.
        /// </summary>
        private BitmapImage _srcDefult = new BitmapImage();
        #endregion

        #region UserControl
        public UserControl_WPF_WELNOFEN_ANPR()
        {
            InitializeComponent();
            _srcDefult.BeginInit();
            _srcDefult.UriSource = new Uri("pack://application:,,,/WpfControlLibraryLPR-WELNOFEN;component/NoSignal.png", UriKind.Absolute);
            _srcDefult.CacheOption = BitmapCacheOption.OnLoad; // choose OnDemand if you prefer lazy
            _srcDefult.EndInit();
            PicLprBox.Source = _srcDefult;
            // Workers start only at run time, never in the designer.
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                this.Loaded += (s, e) =>
                {
                    InitLpr();
                };
            }
        }

        /// <summary>
        /// بازنگری اتصال دوربین پلاک
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReportCammonitor(object? sender, ProgressChangedEventArgs e)
        {
            // Code 10 means no capture exists yet and code 20 means frames have stopped; both come
            // from MonitorCam.
            if (e.ProgressPercentage == 10)
            {
                labPm.Content = " آماده سازی جهت اتصال به دوربین";
            }

            if (e.ProgressPercentage == 20)
            {
                labPm.Content = "  تصویر متوقف است در حال بازنگری اتصال";
            }
        }

        /// <summary>
        /// پایان بررسی وضعیت دوربین پلاک خوان
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EndMonitor(object? sender, RunWorkerCompletedEventArgs e)
        {
            // Starting the monitor again whenever it completes keeps the watchdog running until
            // the control is disposed.
            if (!_disposed)
                _camMonitor.RunWorkerAsync();
        }

        /// <summary>
        /// بررسی وضعیت دوربین پلاک خوان
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MonitorCam(object? sender, DoWorkEventArgs e)
        {
            while (!_camMonitor.CancellationPending)
            {
                // Checks every five seconds and requests a rebuild only when the camera worker is
                // idle.
                Thread.Sleep(5000);
                DateTime now = DateTime.Now;
                if (_captureLpr == null)
                {
                    _camMonitor.ReportProgress(10);
                    if (!_camStartLpr.IsBusy)
                    {
                        _camStartLpr.RunWorkerAsync();
                    }
                    continue;
                }

                // For example, if the last frame came 35 seconds ago, that exceeds 30 seconds and
                // the capture is rebuilt.
                if (now - this._lastGiveFrame > new TimeSpan(0, 0, 30))
                {
                    _camMonitor.ReportProgress(20);
                    if (!_camStartLpr.IsBusy)
                    {
                        _camStartLpr.RunWorkerAsync();
                    }
                    continue;
                }
            }
        }

        /// <summary>
        /// ایجاد مجدندی دوربین پلاک خوان
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StartCam_DoWork(object? sender, DoWorkEventArgs e)
        {
            if (_reloadCam)
                return;
            // The frame clock is reset first so the monitor allows the new capture 30 seconds
            // before it asks for another restart.
            _lastGiveFrame = DateTime.Now;
            try
            {
                _reloadCam = true;
                if (_captureLpr != null)
                {
                    // The placeholder is shown, the old handler removed so that frames from the old
                    // capture no longer reach GiveFrame, and the old capture released.
                    PicLprBox.Dispatcher?.BeginInvoke(new Action(() =>
                    {
                        PicLprBox.Source = _srcDefult; // <-- hide bitmap
                    }));
                    _captureLpr.ImageGrabbed -= this.GiveFrame;
                    _captureLpr.Dispose();
                }
                _captureLpr = new VideoCapture(LPRUrlCamera);
                _captureLpr.ImageGrabbed += GiveFrame;
                _captureLpr.Start();
            }
            catch (Exception) { }
            _reloadCam = false;
        }

        /// <summary>
        /// اشاره گر به فایل بودن و ارتباط مستقیم کارت نمی باشد
        /// به علت تسریع در اجرا از این حالت استفاده می کنیم
        /// </summary>
        private bool _filrUrLpr => (!(this.LPRUrlCamera.Length > 7 && (this.LPRUrlCamera.Substring(0, 4).ToLower() == "rtsp" ||
            this.LPRUrlCamera.Substring(0, 4).ToLower() == "http")));

        /// <summary>
        /// تشخیص پلاک در تصویر که از تابع خواسته شده است
        /// </summary>
        /// <returns>تصاویر پلاک پیدا شده در تصویر</returns>
        public async Task<List<ClassResultPlat>> LprCallAsync()
        {

            // only one at a time
            await _lprLock.WaitAsync();
            try
            {
                List<ClassResultPlat> res = new List<ClassResultPlat>();
                // Returns an empty list when there is no capture, no frame yet or no engine.
                if (_captureLpr == null || _framLpr.IsEmpty || _npr == null)
                {
                    return res;
                }

                // The crop is copied out under the frame lock, so the capture thread can't write
                // into the frame while it is read.
                Bitmap shotBitmap;
                lock (_framLpr)
                {
                    using Mat shot = new Mat(_framLpr, new Rectangle(LPRRectSetN.X, LPRRectSetN.Y, LPRRectSetN.Width, LPRRectSetN.Height));
                    shotBitmap = shot.ToBitmap(false);
                }
                // Plates under LPRConfidens are dropped, and coordinates move from the crop to the
                // full frame: a plate at (30, 40) in a region starting at (200, 150) becomes (230,
                // 190).
                using (shotBitmap)
                res = _npr.TornetraLprDetectionPlat(shotBitmap, true).Where(i => (i.Confidence >= LPRConfidens))
                    .Select(i => new ClassResultPlat
                    {
                        StrPlate = i.StrPlate,
                        Confidence = i.Confidence,
                        H = i.H,
                        label = i.label,
                        W = i.W,
                        X = (i.X + LPRRectSetN.X),
                        Y = (i.Y + LPRRectSetN.Y)
                    }).ToList();
                return res;
            }
            finally
            {
                // Released in finally so that a read which throws does not block later calls.
                _lprLock.Release();
            }
        }

        /// <summary>
        /// Built once on first use, with only one thread running the generator.
        /// </summary>
        private static readonly Lazy<byte[]> _noImgBytes = new(() => GenerateNoImageBytes(),
    LazyThreadSafetyMode.ExecutionAndPublication);

        public static byte[] GetNoImageBytes() => _noImgBytes.Value;

        private static void SaveJpeg(Stream stream, Bitmap image, long quality)
        {
            // Finds the system JPEG encoder; quality runs from 0 to 100, and lower values give
            // smaller files.
            ImageCodecInfo jpegCodec = ImageCodecInfo.GetImageEncoders()
                .First(c => c.FormatID == ImageFormat.Jpeg.Guid);

            EncoderParameters encoderParams = new EncoderParameters(1);
            encoderParams.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);

            image.Save(stream, jpegCodec, encoderParams);
        }

        private static byte[] GenerateNoImageBytes()
        {
            int width = 300;
            int height = 150;

            using Bitmap bitmap = new Bitmap(width, height);
            using Graphics g = Graphics.FromImage(bitmap);
            using MemoryStream ms = new MemoryStream();

            g.Clear(System.Drawing.Color.Black);

            using Font font = new Font("Arial", 28, System.Drawing.FontStyle.Bold);
            using System.Drawing.Brush brush = new SolidBrush(System.Drawing.Color.White);

            string text = "No Img";
            SizeF textSize = g.MeasureString(text, font);
            // Centres the text: text 120 pixels wide gives x = (300 - 120) / 2 = 90.
            float x = (width - textSize.Width) / 2;
            float y = (height - textSize.Height) / 2;

            g.DrawString(text, font, brush, x, y);

            SaveJpeg(ms, bitmap, 50);

            return ms.ToArray();
        }


        /// <summary>
        /// گرفتن تصویر آخرین پلاک دیده شده
        /// </summary>
        /// <returns>تصویر پلاک</returns>
        public byte[] GetLprImageFrame()
        {
            try
            {
                // Encodes the current frame as a JPEG at quality 70; an empty frame or an encoding
                // error returns the shared No Img image instead.
                if (_framLpr != null && !_framLpr.IsEmpty)
                {
                    using var bitmap = _framLpr.ToBitmap(false);
                    using var ms = new MemoryStream();
                    SaveJpeg(ms, bitmap, 70); // درصد کیفیت
                    return ms.ToArray();
                }
            }
            catch
            {
                // سکوت
            }

            return GetNoImageBytes();
        }

        /// <summary>
        /// خواندن پلاک از تابع
        /// </summary>
        /// <returns>نتیجه خوانده شده پلاک در فرمت تعریف شده</returns>
        public async Task<ResultPlate> ManullPlateRead()
        {
            try
            {
                ResultPlate res = new ResultPlate();
                List<ClassResultPlat> Listcar = await LprCallAsync();
                // Picks the plate with the highest confidence; the frame is saved whether or not a
                // plate was found.
                var firtGret = Listcar.OrderByDescending(i => i.Confidence).FirstOrDefault();
                // The file name comes from HelpercL using this control's number; a failed save
                // leaves no name in the result.
                string fileName = HelpercL.SaveImgePhat(nuCame2Use);
                try
                {
                    lock (_framLpr)
                        _framLpr.Save(fileName);
                }
                catch
                {
                    //سکوت
                    fileName = null;
                }
                res.CarPathImg = fileName;
                if (firtGret != null)
                {
                    // Crops the chosen plate from the full frame using the shifted coordinates
                    // from LprCallAsync.
                    lock (_framLpr)
                    {
                        using Mat platimg = new Mat(_framLpr,
                            new Rectangle(firtGret.X, firtGret.Y, firtGret.W, firtGret.H));
                        res.Platerect = ToBitmapSource(platimg);
                    }

                    res.Confidence = firtGret.Confidence;
                    res.StrPlate = firtGret.StrPlate;
                }

                return res;
            }
            catch
            {
                // Any exception gives an empty result instead of reaching the caller.
                return new ResultPlate();
            }
        }

        /// <summary>
        /// گرفتن پلاک بدون نیاز به عکس گرفتن و ذخیره سازی
        /// این تابع به خصوص در قسمت آزمایش دستگاه کاربرد دارد
        /// </summary>
        /// <returns>نتیجه شناسایی پلاک</returns>
        public async Task<ResultPlateBase> ManullPlateReadNotSavePic()
        {
            try
            {
                ResultPlateBase res = new ResultPlateBase();
                List<ClassResultPlat> Listcar = await LprCallAsync();
                var firtGret = Listcar.OrderByDescending(i => i.Confidence).FirstOrDefault();
                // When no plate is found, the result has confidence 0 and an empty string.
                res.Confidence = firtGret?.Confidence ?? 0;
                res.StrPlate = firtGret?.StrPlate ?? "";
                return res;
            }
            catch
            {
                return new ResultPlateBase();
            }
        }

        /// <summary>
        /// پلاک خوان با کمک سیستم ای پر اجرا می گردد
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LPRWorker(object? sender, DoWorkEventArgs e)
        {
            // Short pause before drawing; the drawing is skipped while the capture is rebuilt.
            Thread.Sleep(100);
            if (_reloadCam)
                return;
            // The region outline is drawn onto the stored frame itself, 5 pixels thick, and a copy
            // of the frame is then queued for display together with a connected status, so the
            // capture thread may fill the frame again before the UI thread converts it.
            Mat shown;
            lock (_framLpr)
            {
                CvInvoke.Rectangle(_framLpr, LPRRectSetN, new Bgr(System.Drawing.Color.GreenYellow).MCvScalar, 5);
                shown = _framLpr.Clone();
            }
            PicLprBox.Dispatcher?.BeginInvoke(new Action(() => { PicLprBox.Source = this.ToBitmapSource(shown); shown.Dispose(); labPm.Content = " ارتباط با دوربین برقرار است"; }));
        }

        #region Load Rectangle
        public Rectangle LoadRect()
        {
            // A missing file gives (0, 0, 100, 100); SetRect treats that size as unset and offers
            // the centred half of the frame.
            if (File.Exists(FilePath))
            {
                string json = File.ReadAllText(FilePath);
                return JsonSerializer.Deserialize<Rectangle>(json);
            }
            return new Rectangle(0, 0, 100, 100);
        }
        #endregion
        /// <summary>
        /// ایجاد مجدد سیستم ای آن پر و شروع پلاک خوان
        /// </summary>
        private void InitLpr()
        {
            // Runs once per control; if the engine fails, _initUs stays false, so the next Loaded
            // event tries again.
            if (this._initUs)
                return;
            try
            {
                _npr =  new AnprTornetraCore(_nuCame);
            }
            catch (Exception ex)
            {
                // Shows the engine error and its inner error on the status label, and no workers
                // are started.
                this.labPm.Dispatcher?.BeginInvoke(new Action(() =>
                {
                    this.labPm.Visibility = Visibility.Visible;
                    this.labPm.Content = ex.Message + "\n" + ex.InnerException?.Message;
                }));

                return;
            }
            LPRRectSetN = LoadRect();
            this._initUs = true;
            _lpr.DoWork += LPRWorker;
            _camStartLpr.DoWork += StartCam_DoWork;
            _camMonitor.DoWork += MonitorCam;
            _camMonitor.RunWorkerCompleted += EndMonitor;
            _camMonitor.ProgressChanged += ReportCammonitor;
            // Takes this control's value from the shared counter and advances the counter.
            nuCame2Use = _nuCame++;
            _camMonitor.RunWorkerAsync();
            // Turns on OpenCL for later Emgu CV calls in the process.
            CvInvoke.UseOpenCL = true;
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
        #endregion
        #region Convertitor
        /// <summary>
        /// برای تبدیل Mat به BitmapSource
        /// </summary>
        /// <param name="image">عکس ورودی</param>
        /// <returns>BitmapSource در تصویر</returns>
        public BitmapSource? ToBitmapSource(IInputArray image)
        {
            Mat? cloneMat = null;

            try
            {
                // Null or empty input becomes a 640x480 black three-channel image, so callers
                // always get a bitmap.
                if (image is null)
                {
                    // return black image
                    cloneMat = new Mat(480, 640, DepthType.Cv8U, 3);
                    cloneMat.SetTo(new MCvScalar(0, 0, 0));
                }
                else
                {
                    cloneMat = image.GetInputArray().GetMat();
                    if (cloneMat == null || cloneMat.IsEmpty)
                    {
                        cloneMat = new Mat(480, 640, DepthType.Cv8U, 3);
                        cloneMat.SetTo(new MCvScalar(0, 0, 0));
                    }
                }

                using var bmp = cloneMat.ToBitmap();
                // The HBITMAP belongs to the caller and is freed with DeleteObject after the
                // frozen source is built.
                IntPtr hBitmap = bmp.GetHbitmap();
                try
                {
                    var source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    source.Freeze();
                    return source;
                }
                finally { DeleteObject(hBitmap); }
            }
            finally
            {
                cloneMat?.Dispose();
            }
        }
        #endregion
        #region procc
        /// <summary>
        /// گرفتن تصاویر از دوربین علاره بر اجرای موتور تشخیص پلاک
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GiveFrame(object? sender, EventArgs e)
        {
            // Every grabbed frame updates the frame clock, which is what the monitor checks.
            _lastGiveFrame = DateTime.Now;
            // When the display worker is idle, the frame is read into _framLpr and the worker is
            // started; otherwise it goes into _framLprLos, so the capture is drained without
            // disturbing the frame in use.
            if (!_lpr.IsBusy)
            {
                try
                {
                    lock (_framLpr)
                        _captureLpr?.Retrieve(_framLpr);
                    _lpr.RunWorkerAsync();
                }
                catch (Exception) { }
            }
            else
            {
                try
                {
                    _captureLpr?.Retrieve(_framLprLos);
                }
                catch { }
            }
            // A source that is not an rtsp or http address longer than seven characters counts as
            // a file, and a 40 ms pause per frame limits playback to about 25 frames a second.
            if (_filrUrLpr)
            {
                Thread.Sleep(40);
            }
        }
        #endregion

        private void reload_Click(object sender, RoutedEventArgs e)
        {
            // Manual reconnect; it is ignored while a rebuild worker is already running.
            if (_camStartLpr.IsBusy)
                return;
            _camStartLpr.RunWorkerAsync();
        }

        private void cc_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void rr_Click(object sender, RoutedEventArgs e)
        {
            if (_framLpr == null || _framLpr.IsEmpty)
            {
                System.Windows.MessageBox.Show("تصویر دوربین یافت نشد");
                return;
            }
            // Opens the region editor on the current frame; after it closes, its SetRoi is always
            // taken and written to the file, even if Set was never pressed.
            SetRect setRectWindow = new SetRect(_framLpr, LPRRectSetN, LPRRectCheang);
            setRectWindow.ShowDialog();
            LPRRectSetN = new Rectangle(setRectWindow.SetRoi.X, setRectWindow.SetRoi.Y, setRectWindow.SetRoi.Width, setRectWindow.SetRoi.Height);
            SaveRect(LPRRectSetN);
        }
        public void SaveRect(Rectangle rect)
        {
            // Overwrites this control's JSON file; LoadRect reads it back at the next
            // initialisation.
            string json = JsonSerializer.Serialize(rect);
            File.WriteAllText(FilePath, json);
        }

        private void SizeChengForActua(object sender, SizeChangedEventArgs e)
        {
        }
    }
}
