/*
 * Turns image bytes into a frozen BitmapImage, returning null for null or empty input.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace WeighbridgeWpf.Helper
{
    public static class ImageConverter
    {
        public static BitmapImage ConvertByteArrayToBitmap(this byte[] imageData)
        {
            if (imageData == null || imageData.Length == 0)
            {
                return null;
            }

            BitmapImage bitmapImage = new();

            using (MemoryStream ms = new(imageData))
            {
                ms.Position = 0;
                bitmapImage.BeginInit();
                bitmapImage.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                // OnLoad decodes the whole image during EndInit, so the stream can be disposed
                // when the using block ends.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.UriSource = null;
                bitmapImage.StreamSource = ms;
                bitmapImage.EndInit();
            }

            // Freezing makes the bitmap read-only and usable from any thread.
            bitmapImage.Freeze();
            return bitmapImage;
        }
    }
}
