/*
 * Lists the photos attached to one weighing record as cards, shows one at a time, and adds,
 * deletes, saves or bulk-exports them through IWeightService. ImageIdLists mirrors the cards in
 * imageContainer: loading, adding and deleting update both, and the bulk export reads only the
 * list. Each card raises its events with its image Guid as sender, and the handlers here cast it
 * back. Image data arrives as bytes when TORNETRASettings.IsNetwork is set and as a file path
 * otherwise. Bulk export runs on a BackgroundWorker whose progress values double as status codes,
 * which the progress handler turns into snackbar messages or a progress bar value.
 */
using LibCoreStandard.ObjHelper;
using LibCoreStandard.Share;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using SharedProjectWeighbridge;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using WeighbrideLib.Helper;
using WeighbrideLib.Interface;
using WeighbrideLib.Model;
using WeighbridgeWpf.Components;
using WeighbridgeWpf.Helper;
using static System.Environment;

namespace WeighbridgeWpf.Windows.General;

/// <summary>
/// Interaction logic for PhotoGalleryWindow.xaml
/// </summary>
public partial class PhotoGalleryWindow : Window
{
    #region members

    /// <summary>
    /// Every image read and write goes through this service, and each card is given the same
    /// instance.
    /// </summary>
    private readonly IWeightService weightService;

    /// <summary>
    /// The weighing record whose images are listed here and to which new images are attached.
    /// </summary>
    private readonly Guid documentId;
    /// <summary>
    /// Ids of the cards currently shown; the export worker walks this list, so its count sets the
    /// size of each progress step.
    /// </summary>
    private List<Guid> ImageIdLists = [];
    /// <summary>
    /// Set by ShowDeleteDialog and read by btnSubmitDelete_Click once the delete is confirmed;
    /// stays Guid.Empty until a delete is requested.
    /// </summary>
    private Guid selectedImageId = Guid.Empty;
    /// <summary>
    /// Progress reporting is required because the worker sends both percentages and status codes
    /// through ReportProgress; it is started from btnSaveAllImages_Click with the target folder as
    /// its argument.
    /// </summary>
    private BackgroundWorker bgSaveAllImages = new()
    {
        WorkerReportsProgress = true,
        WorkerSupportsCancellation = true
    };
    #endregion

    public PhotoGalleryWindow(IWeightService weightService, Guid documentId)
    {
        InitializeComponent();
        this.weightService = weightService;
        this.documentId = documentId;
        // The handlers are attached once here; there is no completion handler, so the end of the
        // export is signalled by progress code 2000.
        bgSaveAllImages.DoWork += BgSaveAllImages_DoWork;
        bgSaveAllImages.ProgressChanged += BgSaveAllImages_ProgressChanged;
    }

    #region events
    /// <summary>
    /// Raised on the UI thread because RunWorkerAsync is called from a button click. Values 5000,
    /// 5001, 5002 and 2000 are status codes and each closes the loading dialog; anything else is a
    /// percentage for the progress bar.
    /// </summary>
    private void BgSaveAllImages_ProgressChanged(object? sender, ProgressChangedEventArgs e)
    {
        switch (e.ProgressPercentage)
        {
            case 5000: // unKnown => 'ذخیره تصویر'
                dhLoading.IsOpen = false;
                ShowSnackbarMessage("خطا در ذخیر تصاویر", MessageTypeEnum.Error);
                break;
            case 5001: // specific => from pc
                dhLoading.IsOpen = false;
                // A null UserState shows no message, but the loading dialog is still closed.
                if (e.UserState is not null)
                    ShowSnackbarMessage(e.UserState.ToString(), MessageTypeEnum.Warning);
                break;
            case 5002: // specific => network
                dhLoading.IsOpen = false;
                if (e.UserState is not null)
                    ShowSnackbarMessage(e.UserState.ToString(), MessageTypeEnum.Error);
                break;
            case 2000:
                dhLoading.IsOpen = false;
                ShowSnackbarMessage("تصاویر با موفقیت ذخیره شدند", MessageTypeEnum.Success);
                break;
            // Values from 0 to 100 sent by DoWork after each written image land here.
            default:
                pbSaveAllImages.Value = e.ProgressPercentage;
                break;
        }
    }

    /// <summary>
    /// Runs on a worker thread: fetches each image in list order, writes it as a JPEG into the
    /// folder passed as e.Argument, and reports progress after each one. The first failure reports
    /// a status code and ends the whole export, leaving files already written in place.
    /// btnSaveAllImages_Click only starts it when the list has at least one id, so the division
    /// below never has a zero divisor.
    /// </summary>
    private void BgSaveAllImages_DoWork(object? sender, DoWorkEventArgs e)
    {
        //بطور مثال اگر تصاویر ده عدد باشد میانگین هر یک از تصاویر 10 میشود
        double average = 100.0 / ImageIdLists.Count;
        // Counts images written so far; it moves in step with index because any failure returns
        // before the increment.
        int indexCount = 0;

        for (int index = 0; index < ImageIdLists.Count; index++)
        {
            var item = ImageIdLists[index];
            BitmapImage imageData = new();

            try
            {
                if (TORNETRASettings.IsNetwork)
                {
                    byte[] imageByte = Array.Empty<byte>();
                    // DoWork is synchronous, so each async service call is waited on before the
                    // bytes are decoded; GetResult passes on the service's own exception.
                    Task.Run(async () => imageByte = await weightService.GetDocumentImageById(item)).GetAwaiter().GetResult();
                    imageData = ImageConverter.ConvertByteArrayToBitmap(imageByte);
                }
                else
                {

                    var imagePath = string.Empty;
                    Task.Run(async () => imagePath = await weightService.GetImagePathById(item))
                        .GetAwaiter().GetResult();

                    imageData.BeginInit();
                    // In local mode the bitmap is loaded from the stored file path; EndInit
                    // performs the load.
                    imageData.UriSource = new Uri(imagePath);
                    imageData.EndInit();
                }
            }
            catch (TornetraException tornetraEx)
            {
                // Return ends the entire loop, not just this image, so later images are never
                // exported.
                bgSaveAllImages.ReportProgress(5001, tornetraEx.Message);
                return;
            }
            catch (Exception ex)
            {
                // Any other fetch error is reported as code 5002 with its message.
                bgSaveAllImages.ReportProgress(5002, ex.Message);
                return;
            }

            try
            {
                // Every image is re-encoded as JPEG whatever its source format, and
                // FileMode.Create overwrites an earlier export of the same image id in that
                // folder.
                JpegBitmapEncoder encoder = new();
                encoder.Frames.Add(BitmapFrame.Create(imageData));

                using FileStream fileStream = new($"{e.Argument ?? string.Empty}\\document - {item}.jpg", FileMode.Create);

                encoder.Save(fileStream);
            }
            catch (Exception ex)
            {
                // Write failures send code 5000 with no message; the details go only to the log.
                bgSaveAllImages.ReportProgress(5000);
                LogSvave.WriteLog("PhotoGalleryWindow/BgSaveAllImages_DoWork", ex);
                return;
            }

            // With 4 images each step is 25: after the first image 0*25+25 = 25, after the fourth
            // 3*25+25 = 100.
            int progress = (int)Math.Round((indexCount * average) + average);
            bgSaveAllImages.ReportProgress(progress);

            indexCount++;

            // Half a second pause per image, so exporting 10 images takes at least 5 seconds.
            Thread.Sleep(500);
        }

        // Reached only when every image was written; the progress handler closes the loading
        // dialog and reports success.
        bgSaveAllImages.ReportProgress(2000);
    }

    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        await GetGalleryPhotos();
    }

    /// <summary>
    /// Roles are checked before the file dialog opens, and files over 200000 bytes are rejected
    /// before being read. On success the returned id goes into both the card container and
    /// ImageIdLists, so a later export includes the new image.
    /// </summary>
    private async void btnAddNewPhoto_Click(object sender, RoutedEventArgs e)
    {
        if (!ValidateUserRole())
        {
            ShowSnackbarMessage("شما به این بخش دسترسی ندارید", MessageTypeEnum.Warning);
            return;
        }
        OpenFileDialog openFileDialog = new()
        {
            Title = "تصویر مورد نظر را انتخاب کنید",
            Filter = "All supported graphics|*.jpg;*.jpeg;*.png|" +
            "JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg|" +
            "Portable Network Graphic (*.png)|*.png",
            RestoreDirectory = true
        };

        if (openFileDialog.ShowDialog() == true)
        {
            //چک کردن اندازه عکس
            FileInfo fileInfo = new(openFileDialog.FileName);
            // The limit is on raw bytes: a 195 KB file (199,680 bytes) passes, a 196 KB file
            // (200,704 bytes) does not.
            if (fileInfo.Length > 200000)
            {
                ShowSnackbarMessage("سایز تصویر حداکثر میتواند 200 کیلوبایت باشد", MessageTypeEnum.Warning);
                return;
            }

            try
            {
                // Name carries the file name chosen in the dialog, and the whole file is read into
                // memory for Pic.
                var imageId = await weightService.AddImageToDocument(new RelatedImgAdd()
                {
                    IdWeigh = documentId,
                    Name = openFileDialog.SafeFileName,
                    Pic = File.ReadAllBytes(openFileDialog.FileName),
                    AutoAdd = false,
                });

                AddImageCardToContainer(imageId);
                ImageIdLists.Add(imageId);

                ShowSnackbarMessage("ذخیره تصویر با موفقیت انجام شد", MessageTypeEnum.Success);
            }
            catch (TornetraException tornetraEx)
            {
                ShowSnackbarMessage(tornetraEx.Message, MessageTypeEnum.Warning);
            }
            catch (Exception ex)
            {
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Error);
            }
        }
    }

    private void gridHeader_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // The header grid serves as the drag handle for moving the window.
        if (e.ChangedButton == MouseButton.Left)
            DragMove();
    }

    private void btnBackNavigation_Click(object sender, RoutedEventArgs e)
    {
        // Index 0 is the card grid; index 1 is the single-image view that ShowImage switches to.
        galleryTransitioner.SelectedIndex = 0;

        //نال کردن عکس برای فراخوانی مجدد
        pictureBox.Source = null;
    }

    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    /// <summary>
    /// The service removal runs first; the list and the card change only if it did not throw. The
    /// confirm dialog is closed only when a card with the selected id is found.
    /// </summary>
    private async void btnSubmitDelete_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            await weightService.RemoveDocumentImage(selectedImageId);

            ShowSnackbarMessage("حذف تصویر با موفقیت انجام شد", MessageTypeEnum.Success);

            ImageIdLists.Remove(selectedImageId);

            foreach (var item in imageContainer.Children)
            {
                if (item is ImageCard child &&
                    child.ImageId == selectedImageId)
                {
                    // Break is required: removing from Children while the foreach is still
                    // enumerating it would invalidate the enumerator.
                    imageContainer.Children.Remove(child);
                    dhDeletePhoto.IsOpen = false;
                    break;
                }
            }
        }
        catch (TornetraException tornetraEx)
        {
            ShowSnackbarMessage(tornetraEx.Message, MessageTypeEnum.Warning);
        }
        catch (Exception ex)
        {
            ShowSnackbarMessage(ex.Message, MessageTypeEnum.Error);
        }
    }

    /// <summary>
    /// The empty-list check keeps the worker from dividing by a zero count. The loading dialog
    /// opened here is closed only by the progress handler when a status code arrives.
    /// </summary>
    private void btnSaveAllImages_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (ImageIdLists.Count == 0)
            {
                ShowSnackbarMessage("تصویری برای ذخیره سازی وجود ندارد", MessageTypeEnum.Warning);
                return;
            }

            using var folderDialog = new System.Windows.Forms.FolderBrowserDialog()
            {
                Description = "مسیر ذخیره سازی را انتخاب کنید",
                SelectedPath = GetFolderPath(SpecialFolder.DesktopDirectory) + Path.DirectorySeparatorChar,
                UseDescriptionForTitle = true,
                ShowNewFolderButton = true
            };

            if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                dhLoading.IsOpen = true;
                // The chosen path becomes e.Argument in BgSaveAllImages_DoWork.
                bgSaveAllImages.RunWorkerAsync(folderDialog.SelectedPath);
            }
        }
        catch (Exception ex)
        {
            ShowSnackbarMessage("خطا در ذخیره سازی تصاویر!", MessageTypeEnum.Error);
            LogSvave.WriteLog("PhotoGalleryWindow/btnSaveAllImages_Click", ex);
            return;
        }
    }

    #endregion

    #region behavior
    /// <summary>
    /// Clears existing cards, then streams ids from the service, skipping Guid.Empty entries.
    /// ImageIdLists is not cleared here; it starts empty because this runs only from Window_Loaded.
    /// An error part way through keeps the cards already added.
    /// </summary>
    private async Task GetGalleryPhotos()
    {
        try
        {
            imageContainer.Children.Clear();

            await foreach (var item in weightService.GetDocumentImages(documentId))
            {
                if (item == Guid.Empty)
                    continue;

                AddImageCardToContainer(item);
                ImageIdLists.Add(item);
            }
        }
        catch (TornetraException tornetraEx)
        {
            ShowSnackbarMessage(tornetraEx.Message, MessageTypeEnum.Warning);
        }
        catch (Exception ex)
        {
            ShowSnackbarMessage(ex.Message, MessageTypeEnum.Error);
        }
    }

    /// <summary>
    /// Sender is the boxed Guid from a card; any other sender becomes Guid.Empty, which is still
    /// passed to the service. The view switches to index 1 only after the image is set, so on error
    /// the card grid stays visible.
    /// </summary>
    private async void ShowImage(object? sender, EventArgs e)
    {
        var imageId = sender as Guid? ?? Guid.Empty;

        try
        {
            if (TORNETRASettings.IsNetwork)
            {
                byte[] imageByte = await weightService.GetDocumentImageById(imageId);
                pictureBox.Source = ImageConverter.ConvertByteArrayToBitmap(imageByte);

            }
            else
            {
                var imagePath = await weightService.GetImagePathById(imageId);
                BitmapImage bitmapImage = new();
                bitmapImage.BeginInit();
                //به اندازه ایمیج باکس فشرده سازی می کند
                bitmapImage.DecodePixelHeight = (int)pictureBox.Height;
                // Decoding at the picture box size keeps large local files from being held at full
                // resolution; network images are decoded at full size.
                bitmapImage.DecodePixelWidth = (int)pictureBox.Width;
                bitmapImage.UriSource = new Uri(imagePath);
                bitmapImage.EndInit();
                pictureBox.Source = bitmapImage;
            }

            galleryTransitioner.SelectedIndex = 1;
        }
        catch (TornetraException tornetraEx)
        {
            ShowSnackbarMessage(tornetraEx.Message, MessageTypeEnum.Warning);
        }
        catch (Exception ex)
        {
            ShowSnackbarMessage(ex.Message, MessageTypeEnum.Error);
        }
    }

    /// <summary>
    /// Only records the id and opens the confirm dialog without awaiting it; the delete itself
    /// happens in btnSubmitDelete_Click.
    /// </summary>
    private void ShowDeleteDialog(object? sender, EventArgs e)
    {
        selectedImageId = sender as Guid? ?? Guid.Empty;

        _ = DialogHostEx.ShowDialog(dhDeletePhoto, null);
    }

    /// <summary>
    /// The card gets the id and the service, and its three events are routed to the handlers here,
    /// each of which reads the Guid from sender.
    /// </summary>
    private void AddImageCardToContainer(Guid imageId)
    {
        ImageCard imageCard = new()
        {
            ImageId = imageId,
            WeightService = weightService,
        };

        imageCard.ShowImage += ShowImage;
        imageCard.DeleteImage += ShowDeleteDialog;
        imageCard.SaveImageFile += ImageCard_SaveImageFile;

        imageContainer.Children.Add(imageCard);
    }

    /// <summary>
    /// The target file is chosen before the image is fetched. Fetch errors show a message and stop;
    /// write errors show a generic message and are logged.
    /// </summary>
    private async void ImageCard_SaveImageFile(object? sender, EventArgs e)
    {
        var imageId = sender as Guid? ?? Guid.Empty;

        var dlg = new SaveFileDialog
        {
            FileName = $"Document - {imageId}",
            Filter = "JPeg Image|*.jpg|Png Image|*.png"
        };

        if (dlg.ShowDialog().GetValueOrDefault())
        {
            var imageBitmap = new BitmapImage();

            try
            {
                if (TORNETRASettings.IsNetwork)
                {

                    imageBitmap = ImageConverter.ConvertByteArrayToBitmap(await weightService.GetDocumentImageById(imageId));
                }
                else
                {
                    var imagePath = await weightService.GetImagePathById(imageId);

                    imageBitmap.BeginInit();
                    imageBitmap.UriSource = new Uri(imagePath);
                    imageBitmap.EndInit();
                }
            }
            catch (TornetraException tornetraEx)
            {
                ShowSnackbarMessage(tornetraEx.Message, MessageTypeEnum.Warning);
                return;
            }
            catch (Exception ex)
            {
                ShowSnackbarMessage(ex.Message, MessageTypeEnum.Error);
                return;
            }

            try
            {
                // The second filter, Png, writes a PNG; the first writes a JPEG.
                BitmapEncoder encoder = dlg.FilterIndex == 2 ? new PngBitmapEncoder() : new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(imageBitmap));

                using Stream? stream = dlg.OpenFile();

                // The encoder writes into the stream that dlg.OpenFile opened for the chosen file.
                encoder.Save(stream);

                ShowSnackbarMessage("ذخیره تصویر با موفقیت انجام شد", MessageTypeEnum.Success);
            }
            catch (Exception ex)
            {
                ShowSnackbarMessage("خطا در ذخیره تصویر", MessageTypeEnum.Error);
                LogSvave.WriteLog("PhtoGalleryWindow/ImageCard_SaveImageFile/SecondTryCatch", ex.Message);
            }
        }
    }
        #endregion

        #region validation
        /// <summary>
        /// Only Admin, Deputy and Submit may add photos; Expert, Report and any unlisted
        /// role get false.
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
            default: return false;
        }
    }
    #endregion

    #region methhods
    /// <summary>
    /// Sender is the message text, and a null message shows nothing. Each message type goes to its
    /// own snackbar for 3 seconds, unknown types go to the info bar, and a snackbar without a
    /// message queue shows nothing.
    /// </summary>
    private void ShowSnackbarMessage(object? sender, MessageTypeEnum messageType)
    {
        if (sender is null)
            return;

        switch (messageType)
        {
            case MessageTypeEnum.Success:
                snackBarSuccess.MessageQueue?
                    .Enqueue((string)sender, null, null, null, false,
                    true, TimeSpan.FromSeconds(3));
                break;

            case MessageTypeEnum.Error:
                snackBarError.MessageQueue?
                         .Enqueue((string)sender, null, null, null, false,
                         true, TimeSpan.FromSeconds(3));
                break;

            case MessageTypeEnum.Warning:
                snackBarWarning.MessageQueue?
                         .Enqueue((string)sender, null, null, null, false,
                         true, TimeSpan.FromSeconds(3));
                break;

            case MessageTypeEnum.Information:
                snackBarInfo.MessageQueue?
                         .Enqueue((string)sender, null, null, null, false,
                         true, TimeSpan.FromSeconds(3));
                break;

            default:
                snackBarInfo.MessageQueue?
                         .Enqueue((string)sender, null, null, null, false,
                         true, TimeSpan.FromSeconds(3));
                break;
        }
    }
    #endregion
}
