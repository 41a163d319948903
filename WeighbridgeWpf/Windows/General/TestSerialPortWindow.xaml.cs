/*
 * Restarts the scale's shared serial port on a background thread and shows about nine readings
 * from it, so staff can check the connection. Window_Loaded or the retest button starts the
 * worker, and only when it is idle. The worker closes the port if it is open, reopens it, reads at
 * two-second intervals and then closes it again. Each status or data line is posted to the UI
 * thread through the Dispatcher. The IsSerialPortBeingTested flag in TORNETRASettings is raised
 * before each run and lowered at the end of a run or when the window is closed.
 */
using LibCoreStandard.Share;
using SharedProjectWeighbridge;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WeighbrideLib.Helper;
using WeighbrideLib.Model;

namespace WeighbridgeWpf.Windows.General
{
    /// <summary>
    /// Interaction logic for TestSerialPortWindow.xaml
    /// </summary>
    public partial class TestSerialPortWindow : Window
    {
        /// <summary>
        /// One worker is reused for every run, so IsBusy stops a second run from starting while one
        /// is in progress. Cancellation is cooperative: CancelAsync only sets a flag that DoWork
        /// checks.
        /// </summary>
        private BackgroundWorker bgWorker = new BackgroundWorker() { WorkerSupportsCancellation = true };
        public TestSerialPortWindow()
        {
            InitializeComponent();
            bgWorker.DoWork += BgWorker_DoWork;
        }

        /// <summary>
        /// Nothing is started when no weight serial port is configured, so both text boxes stay
        /// empty.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (TORNETRASettings.appSettings.WeightSerialPort == null)
            {
                return;
            }
            else
            {
                if (!bgWorker.IsBusy)
                {
                    TORNETRASettings.IsSerialPortBeingTested = true;
                    bgWorker.RunWorkerAsync();
                    btnResetTest.IsEnabled = false;

                }
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread, so the text boxes are only touched inside
        /// Dispatcher.BeginInvoke. BeginInvoke queues the update without waiting for it. A run that
        /// finds the port open takes about 1+1+1+2 = 5 seconds to restart it, then 9 × 2 = 18
        /// seconds of readings.
        /// </summary>
        private void BgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (TORNETRASettings.SerialPort.IsOpen)
                {
                    Dispatcher?.BeginInvoke(new Action(() =>
                    {
                        txtStatusLog.Text += "در حال بستن پورت سریال ...\n";
                        txtStatusLog.ScrollToEnd();
                    }));
                    // The pauses space out the close and the reopen and let the status text appear
                    // before the next step.
                    Thread.Sleep(1000);
                    TORNETRASettings.SerialPort.Close();
                    Dispatcher?.BeginInvoke(new Action(() =>
                    {
                        txtStatusLog.Text += "پورت سریال بسته شد\n";
                        txtStatusLog.ScrollToEnd();
                    }));
                    Thread.Sleep(1000);
                }
                Dispatcher?.BeginInvoke(new Action(() =>
                {
                    txtStatusLog.Text += "... در حال باز کردن پورت سریال\n";
                    txtStatusLog.ScrollToEnd();
                }));
                Thread.Sleep(1000);
                TORNETRASettings.SerialPort.Open();
                Dispatcher?.BeginInvoke(new Action(() =>
                {
                    txtStatusLog.Text += "پورت سریال باز شد\n";
                    txtStatusLog.ScrollToEnd();
                }));
                Thread.Sleep(2000);

                // i runs from 1 to 9, so there are nine reads.
                for (int i = 1; i < 10; i++)
                {
                    //If any cancellation, then break from for loop and close the serial port
                    if (bgWorker.CancellationPending)
                    {
                        e.Cancel = true;
                        TORNETRASettings.SerialPort.Close();
                        return;
                    }
                    // data is declared inside the loop, so each queued UI update captures its own
                    // reading rather than the last one.
                    string data = string.Empty;
                    if (TORNETRASettings.SerialPortReadLine)
                    {
                        // ReadLine blocks until a newline arrives or the port's read timeout
                        // expires. A timeout throws, and the catch block handles it. ReadExisting
                        // returns at once with whatever is buffered, which may be empty.
                        data = TORNETRASettings.SerialPort.ReadLine();
                    }
                    else
                    {
                        data = TORNETRASettings.SerialPort.ReadExisting();
                    }
                    Dispatcher?.BeginInvoke(new Action(() =>
                    {
                        txtData.Text += data + "\n";
                        txtData.ScrollToEnd();
                    }));

                    Thread.Sleep(2000);
                }
                Dispatcher?.BeginInvoke(new Action(() =>
                {
                    btnResetTest.IsEnabled = true;
                }));
                TORNETRASettings.SerialPort.Close();
                TORNETRASettings.IsSerialPortBeingTested = false;
            }
            catch (Exception ex)
            {
                LogSvave.WriteLog("TestSerialPortWindow/TestSerialPort", ex);
                Dispatcher?.BeginInvoke(new Action(() =>
                {
                    txtStatusLog.Text += "خطا در دریافت داده از پورت سریال\n";
                    btnResetTest.IsEnabled = true;
                }));
                // When the port is still open after an exception, it is closed here so the next
                // run can reopen it. The retest button is re-enabled above.
                bgWorker.CancelAsync();
                if (TORNETRASettings.SerialPort.IsOpen)
                {
                    TORNETRASettings.SerialPort.Close();
                }
                TORNETRASettings.IsSerialPortBeingTested = false;
            }
        }

        private void btnResetTest_Click(object sender, RoutedEventArgs e)
        {
            if (!bgWorker.IsBusy)
            {
                TORNETRASettings.IsSerialPortBeingTested = true;
                bgWorker.RunWorkerAsync();
                btnResetTest.IsEnabled = false;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The flag is lowered at once, even though the worker may still be finishing its
            // current read.
            TORNETRASettings.IsSerialPortBeingTested = false;
            bgWorker.CancelAsync();
            this.Close();
        }

        private void gridHeader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }
    }
}
