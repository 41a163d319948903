/*
 * Lets an operator view a still copy of a camera frame and set a rectangular region on it by
 * typing X, Y, width and height. The constructor copies the frame, replaces a too-small starting
 * rectangle with a centred default and fills the text boxes. Grid_Loaded and each Set click redraw
 * the rectangle on a clone of that copy through SetRoiToFrame and ToBitmapSource. The caller reads
 * SetRoi after the window closes.
 */
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace WpfControlLibraryLPR_WELNOFEN
{
    /// <summary>
    /// Interaction logic for SetRect.xaml
    /// </summary>
    public partial class SetRect : Window
    {
        /// <summary>
        /// Releases the GDI bitmap handle that GetHbitmap hands to the caller; ToBitmapSource calls
        /// it once the BitmapSource has been built.
        /// </summary>
        [DllImport("gdi32")]
        private static extern int DeleteObject(IntPtr o);
        /// <summary>
        /// مقدار ROI تنظیم شده
        /// </summary>
        public Rectangle SetRoi { get; private set; }

        /// <summary>
        /// تصویر گرفته شده از شناسایی پلاک
        /// </summary>
        private Mat _framLpr = new Mat();

        /// <summary>
        /// cheang decides whether Set is enabled; when it is false the operator can only view, and
        /// SetRoi stays at the starting rectangle.
        /// </summary>
        public SetRect(Mat frm, Rectangle rec, bool cheang)
        {
            InitializeComponent();
            if (frm is null || frm.IsEmpty)
            {
                System.Windows.MessageBox.Show("تصویر دوربین یافت نشد");
                // Closing is deferred to Loaded so the window shuts right after it is shown;
                // SetRoi is then left at the default empty rectangle.
                this.Loaded += (s, e) =>
                {
                    this.Close();
                };

                return;
            }
            _framLpr = new Mat();
            frm.CopyTo(_framLpr);
            // A width or height of 100 or less counts as unset and becomes the centred half of the
            // frame; for example, a 1920x1080 frame gives X=480, Y=270, W=960, H=540.
            if (rec.Width <= 100 || rec.Height <= 100)
            {
                rec.Width = _framLpr.Width / 2;
                rec.Height = _framLpr.Height / 2;
                rec.X = _framLpr.Width / 4;
                rec.Y = _framLpr.Height / 4;
            }
            SetRoi = new Rectangle(rec.X, rec.Y, rec.Width, rec.Height);
            txtH.Text = SetRoi.Height.ToString();
            txtW.Text = SetRoi.Width.ToString();
            txtX.Text = SetRoi.X.ToString();
            txtY.Text = SetRoi.Y.ToString();

            Set.IsEnabled = cheang;
        }

        private void NutextAcc(object sender, TextCompositionEventArgs e)
        {
            // Blocks any typed text that contains a character other than a digit or a dot.
            e.Handled = Regex.IsMatch(e.Text, "[^0-9.]+");
        }

        private void Set_Click(object sender, RoutedEventArgs e)
        {
            // A field that fails to parse, such as "12.5" or an empty box, becomes 0; the values
            // are taken as typed, with no comparison against the frame size.
            int.TryParse(txtX.Text, out var x);
            int.TryParse(txtY.Text, out var y);
            int.TryParse(txtW.Text, out var w);
            int.TryParse(txtH.Text, out var h);
            SetRoi = new Rectangle(x, y, w, h);
            SetRoiToFrame();
        }

        /// <summary>
        /// برای تبدیل Mat به BitmapSource
        /// </summary>
        /// <param name="image">عکس ورودی</param>
        /// <returns>BitmapSource در تصویر</returns>
        public BitmapSource? ToBitmapSource(IInputArray image)
        {
            // Null input, an empty Mat or a failed conversion each return null, which leaves the
            // Image with no source.
            if (image is null)
                return null;

            using InputArray inputArray = image.GetInputArray();
            using Mat mat = inputArray.GetMat(); // Proper usage inside using context

            if (mat is null || mat.IsEmpty)
                return null;

            using Bitmap? bmp = mat.ToBitmap();
            if (bmp is null)
                return null;

            // The HBITMAP from GetHbitmap is freed in finally, and Freeze lets the source be used
            // from any thread.
            IntPtr hBitmap = bmp.GetHbitmap();
            try
            {
                var source = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
                source.Freeze();
                return source;
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        private void SetRoiToFrame()
        {
            if (_framLpr is null || _framLpr.IsEmpty) return;

            // Draws on a clone so the stored frame stays unmarked and repeated Set clicks show
            // only the latest rectangle, drawn 5 pixels thick.
            var shoRect = _framLpr.Clone();
            CvInvoke.Rectangle(shoRect, SetRoi, new Bgr(System.Drawing.Color.GreenYellow).MCvScalar, 5, LineType.EightConnected, 0);

            PicLprBox.Dispatcher?.BeginInvoke(new Action(() => { PicLprBox.Source = ToBitmapSource(shoRect); shoRect.Dispose(); }));
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            SetRoiToFrame();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
