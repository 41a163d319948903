/*
 * Static state the whole program shares, read and written directly by windows and services. It
 * holds the network mode with its API address and token, the settings loaded from Setting.json,
 * the logged-in user, the last scale reading, and one serial port with its choice lists. It also
 * holds autocomplete lists, a lock for image display, and static events any window can raise or
 * subscribe to. Only code that locks mutex is serialised by it.
 */
using System.IO.Ports;
using LibraryDbWeighbridg.Worker;
using SharedProjectWeighbridge;
using WeighbrideLib.Model;

namespace WeighbrideLib.Helper
{
    /// <summary>
    /// تنظیمات سراسری برنامه
    /// </summary>
    public static class TORNETRASettings
    {
        public static bool IsNetwork { get; set; }

        /// <summary>
        /// آدرس وب سرویس باسکول
        /// </summary>
        public static string WeighBridgeApiBaseUrl { get; set; } = string.Empty;

        /// <summary>
        /// توکن کاربر وارد شده در حالت شبکه
        /// </summary>
        public static string WeighbridgeToken { get; set; } = string.Empty;

        /// <summary>
        /// تنظیمات ذخیره شده در Setting.json
        /// </summary>
        public static AppSettings appSettings { get; set; } = new AppSettings();

        /// <summary>
        /// Both read FreeSoft on every access instead of storing a copy, so they always match what
        /// FreeSoft reports.
        /// </summary>
        public static bool IsDemo => FreeSoft.IsDemo;
        public static string MessDemo => FreeSoft.MessDemo;

        public static UserRole LoggedInUserRole { get; set; }
        public static short LoggedInUserId { get; set; }

        /// <summary>
        /// آخرین وزن خوانده شده از باسکول
        /// </summary>
        public static int DigitalWeight { get; set; }
        public static DateTime LastUpdate { get; set; }

        /// <summary>
        /// One SerialPort object serves the whole program; a new instance starts closed with the
        /// class's own defaults until settings are applied to it.
        /// </summary>
        public static SerialPort SerialPort { get; set; } = new SerialPort();
        public static bool SerialPortReadLine { get; set; }
        public static bool IsSerialPortBeingTested { get; set; }
        public static int[] BaudRateList { get; } = { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };
        public static int[] DataBitsList { get; } = { 5, 6, 7, 8 };

        /// <summary>
        /// These four lists have no initializer, so they stay null until something assigns them.
        /// </summary>
        public static IEnumerable<string> storeList { get; set; }
        public static IEnumerable<string> productList { get; set; }
        public static IEnumerable<string> senderRecieverList { get; set; }
        public static IEnumerable<string> carTypeList { get; set; }

        /// <summary>
        /// قفل مشترک نمایش تصاویر
        /// </summary>
        public static readonly object mutex = new object();

        /// <summary>
        /// فرستنده رویداد متن پیام است
        /// </summary>
        public static event EventHandler<MessageTypeEnum> showMessage;
        /// <summary>
        /// The On methods below raise these with a null sender because the class is static; with no
        /// subscriber the ?. call does nothing.
        /// </summary>
        public static event EventHandler<Guid> updateCartables;
        public static event EventHandler updateExperimentDatagrid;
        public static event EventHandler updateTypeOfExperimentDatagrid;

        public static void OnShowMessage(string message, MessageTypeEnum messageType) => showMessage?.Invoke(message, messageType);
        public static void OnUpdateCartables(Guid documentId) => updateCartables?.Invoke(null, documentId);
        public static void OnUpdateExperimentDatagrid() => updateExperimentDatagrid?.Invoke(null, EventArgs.Empty);
        public static void OnUpdateTypeOfExperimentDatagrid() => updateTypeOfExperimentDatagrid?.Invoke(null, EventArgs.Empty);
    }
}
