/*
 * Loads one document image into the card in the background and reports button clicks to the owner.
 * When the control loads, a BackgroundWorker either fetches the image bytes from the weight
 * service or gets a file path and decodes it locally. It then hands the bitmap to the UI thread
 * through the dispatcher and hides the progress bar. WeightService and ImageId must be set before
 * the control loads.
 */
using LibCoreStandard.ObjHelper;
using LibCoreStandard.Share;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using WeighbridgeWpf.Helper;
using WeighbrideLib.Helper;
using WeighbrideLib.Interface;

namespace WeighbridgeWpf.Components
{
    /// <summary>
    /// Interaction logic for ImageCard.xaml
    /// </summary>
    public partial class ImageCard : UserControl
    {
        /// <summary>
        /// All three events pass the boxed ImageId as sender, so handlers must cast sender to Guid,
        /// not to ImageCard.
        /// </summary>
        public event EventHandler? ShowImage;
        public event EventHandler? DeleteImage;
        public event EventHandler? SaveImageFile;
        public IWeightService WeightService { get; set; }
        public Guid ImageId { get; set; }
        public bool IsAutoAdded { get; set; }
        /// <summary>
        /// Only DoWork is wired, so nothing runs on the UI thread when the worker finishes.
        /// </summary>
        private BackgroundWorker backgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
        public ImageCard()
        {
            InitializeComponent();
            // The progress bar is hidden only by a successful load; on an empty result, an
            // exception or a cancellation it stays visible.
            pbLoading.Visibility = Visibility.Visible;
            backgroundWorker.DoWork += BackgroundWorker_DoWork;
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Hide the delete button if the image is automatically added
            if (IsAutoAdded)
            {
                btnDeleteImage.Visibility = Visibility.Collapsed; // Hide the delete button
            }
            // Loaded can fire again when the control is re-added to the tree; the IsBusy check
            // stops a second RunWorkerAsync, which would throw while a run is active.
            if (!backgroundWorker.IsBusy)
                backgroundWorker.RunWorkerAsync();
        }
        private void BackgroundWorker_DoWork(object? sender, DoWorkEventArgs e)
        {
            try
            {
                if (TORNETRASettings.IsNetwork)
                {
                    byte[] imageByte = [];
                    // The async call runs on the thread pool and Wait blocks the worker until it
                    // ends, so a service failure surfaces as an AggregateException and reaches the
                    // general catch.
                    Task.Run(async () =>
                    {
                        imageByte = await WeightService.GetDocumentImageById(ImageId);
                    }).Wait();
                    // An empty array means there is no image; returning leaves the progress bar
                    // showing.
                    if (!imageByte.Any())
                        return;

                    BitmapImage imageBitmap = ImageConverter.ConvertByteArrayToBitmap(imageByte);
                    // Cancellation is checked only here, after the fetch and decode are done.
                    if (backgroundWorker.CancellationPending)
                    {
                        e.Cancel = true; // Mark the event as cancelled
                        return;          // Exit the task
                    }
                    // Every card takes the same lock and holds it for one second after queuing its
                    // update, so several cards show their images at least a second apart.
                    lock (TORNETRASettings.mutex)
                    {
                        // Update the UI on the UI thread
                        pictureBox.Dispatcher.BeginInvoke(() =>
                        {
                            pbLoading.Visibility = Visibility.Collapsed;
                            pictureBox.Source = imageBitmap; // Set the image source
                        });
                        Thread.Sleep(1000);
                    }
                }
                else
                {
                    string imagePath = string.Empty;
                    Task.Run(async () =>
                    {
                        imagePath = await WeightService.GetImagePathById(ImageId);
                    }).Wait();
                    if (!string.IsNullOrEmpty(imagePath))
                    {
                        // Load the image asynchronously
                        var bitmap = new BitmapImage();
                        bitmap.BeginInit();
                        // The Uri constructor needs an absolute path; a relative one throws and is
                        // logged below.
                        bitmap.UriSource = new Uri(imagePath);
                        // OnLoad reads the whole file during EndInit, so the file is not kept open
                        // afterwards.
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        // With both width and height set, the image is decoded to 200 by 200
                        // regardless of its aspect ratio.
                        bitmap.DecodePixelWidth = 200; // Reduce the size as needed for performance
                        bitmap.DecodePixelHeight = 200;
                        bitmap.EndInit();
                        // Freezing lets the bitmap, built on the worker thread, be assigned on the
                        // UI thread.
                        bitmap.Freeze(); // Freeze for performance
                        // Check if the task should be cancelled
                        if (backgroundWorker.CancellationPending)
                        {
                            e.Cancel = true; // Mark the event as cancelled
                            return;          // Exit the task
                        }
                        lock (TORNETRASettings.mutex)
                        {
                            // Update the UI on the UI thread
                            pictureBox.Dispatcher.BeginInvoke(() =>
                            {
                                pbLoading.Visibility = Visibility.Collapsed;
                                pictureBox.Source = bitmap; // Set the image source
                            });
                            Thread.Sleep(1000);
                        }
                    }
                }
            }
            catch (TornetraException ex)
            {
                // Errors are only logged, under one tag for both branches; the card stays in its
                // loading state.
                LogSvave.WriteLog("GetImageInImageUserControl", ex);
            }
            catch (Exception ex)
            {
                LogSvave.WriteLog("GetImageInImageUserControl", ex);
            }
        }
        /// <summary>
        /// CancelAsync only sets CancellationPending; a fetch or decode already running still
        /// completes.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Cancel the background worker when the UserControl is unloaded
            backgroundWorker.CancelAsync();
        }

        private void btnDeleteImage_Click(object sender, RoutedEventArgs e)
        {
            DeleteImage?.Invoke(ImageId, EventArgs.Empty);
        }

        private void btnShowImage_Click(object sender, RoutedEventArgs e)
        {
            ShowImage?.Invoke(ImageId, EventArgs.Empty);
        }
        private void btnSaveImage_Click(object sender, RoutedEventArgs e)
        {
            SaveImageFile?.Invoke(ImageId, EventArgs.Empty);
        }
    }
}
