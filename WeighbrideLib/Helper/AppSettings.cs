/*
 * The program's own settings, read from Setting.json at start and written back when the main window
 * closes. The defaults stand when there is no file: a 1280 x 720 normal window and a 9600-8-N-1
 * serial port.
 */
using WeighbrideLib.Model;

namespace WeighbrideLib.Helper
{
    public class AppSettings
    {
        public double WindowWidth { get; set; } = 1280;
        public double WindowHeight { get; set; } = 720;
        public double WindowLeft { get; set; }
        public double WindowTop { get; set; }
        public WindowStateEnum WindowState { get; set; } = WindowStateEnum.Normal;
        public bool IsDarkMode { get; set; }

        public string Cam1Url { get; set; } = string.Empty;
        public string Cam2Url { get; set; } = string.Empty;
        public string AnprToken { get; set; } = string.Empty;
        public CameraModel PrimaryCam { get; set; }
        public CameraModel SecondaryCam { get; set; }

        /// <summary>
        /// فرستنده/گیرنده ثابت
        /// </summary>
        public string ConstantSenderReceiver { get; set; } = string.Empty;
        public bool IsBackPlateRequired { get; set; }
        public bool PrintRemittance { get; set; }

        public SerialPortModel WeightSerialPort { get; set; } = new SerialPortModel();
        public bool SerialPortReadLine { get; set; }
    }
}
