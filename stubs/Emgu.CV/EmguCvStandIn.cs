/*
 * Stand-in for the OpenCV wrapper (Emgu CV) that the plate-camera control uses for its camera,
 * a device that can't be had here. Only the members the control calls. A Mat keeps its size but
 * no pixels; a VideoCapture opens nothing and never raises ImageGrabbed, so the control shows
 * its no-signal image; drawing and OpenCL do nothing.
 */
using System.Drawing;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;

namespace Emgu.CV
{
    public interface IInputArray
    {
        InputArray GetInputArray();
    }

    public class InputArray : IDisposable
    {
        private readonly Mat _mat;
        public InputArray(Mat mat) { _mat = mat; }
        public Mat GetMat() => _mat.Clone();
        public void Dispose() { }
    }

    public class Mat : IInputArray, IDisposable
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        public bool IsEmpty => Width == 0 || Height == 0;

        public Mat() { }
        public Mat(int rows, int cols, DepthType type, int channels) { Height = rows; Width = cols; }
        public Mat(Mat mat, Rectangle roi) { Width = roi.Width; Height = roi.Height; }

        public InputArray GetInputArray() => new InputArray(this);
        public void SetTo(MCvScalar value) { }
        public void CopyTo(Mat dst) { dst.Width = Width; dst.Height = Height; }
        public Mat Clone() => new Mat(Height, Width, DepthType.Cv8U, 3);
        /// <summary>A blank bitmap of the Mat's size; an empty Mat throws, as Bitmap(0, 0) does.</summary>
        public Bitmap ToBitmap(bool tryShareData = false) => new Bitmap(Width, Height);
        /// <summary>Writes nothing: the stand-in holds no pixels.</summary>
        public void Save(string fileName) { }
        public void Dispose() { }
    }

    public class VideoCapture : IDisposable
    {
        public event EventHandler ImageGrabbed { add { } remove { } }

        public VideoCapture(string fileName) { }
        public void Start() { }
        public bool Retrieve(Mat image) => false;
        public void Dispose() { }
    }

    public static class CvInvoke
    {
        public static bool UseOpenCL { get; set; }
        public static void Rectangle(Mat img, Rectangle rect, MCvScalar color, int thickness = 1, LineType lineType = LineType.EightConnected, int shift = 0) { }
    }
}

namespace Emgu.CV.CvEnum
{
    public enum DepthType { Cv8U }
    public enum LineType { EightConnected }
}

namespace Emgu.CV.Structure
{
    public struct MCvScalar
    {
        public double V0, V1, V2;
        public MCvScalar(double v0, double v1, double v2) { V0 = v0; V1 = v1; V2 = v2; }
    }

    public struct Bgr
    {
        public double Blue, Green, Red;
        public Bgr(Color color) { Blue = color.B; Green = color.G; Red = color.R; }
        public MCvScalar MCvScalar => new MCvScalar(Blue, Green, Red);
    }
}
