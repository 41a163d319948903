using LibCoreStandard.ObjHelper;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace LibCoreStandard.Share
{
    public class ImageWorker
    {
        /// <summary>
        /// متد جایگذاری تصویر در دیتابیس
        /// </summary>
        /// <param name="imageFile">فایل تصویر</param>
        /// <returns></returns>
        public byte[] imageToBinary(Image imageFile)
        {
            using (var ms = new MemoryStream())
            {
                imageFile.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// متد جایگذاری تصویر در دیتابیس
        /// </summary>
        /// <param name="Phat">فایل تصویر</param>
        /// <returns></returns>
        public byte[] imageToBinary(string Phat)
        {
            if (!File.Exists(Phat)) throw new TornetraException("آدرس فایل معتبر نیست");

            using (Bitmap imageFile = new Bitmap(Phat))
            {
                using (var ms = new MemoryStream())
                {
                    imageFile.Save(ms, ImageFormat.Png);
                    return ms.ToArray();
                }
            }
        }


        /// <summary>
        /// پردازش و تبدیل تصویر
        /// </summary>
        /// <param name="imageFile">تصویرر ارسالی</param>
        /// <param name="rect">ابعاد</param>
        /// <returns></returns>
        public byte[] imageToBinaryWithCrop(Image imageFile,Rectangle rect)
        {
            if (imageFile == null) throw new TornetraException("تصویر ارسال شده دریافت نشد.");
            using (Bitmap cropped = new Bitmap(rect.Width, rect.Height) )
            {
                using (Graphics g = Graphics.FromImage(cropped))
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                    g.CompositingQuality = CompositingQuality.HighQuality;

                    g.DrawImage(imageFile, 0, 0, rect, GraphicsUnit.Pixel);
                }

                using (Bitmap thumbnail = new Bitmap(cropped,150,150))
                {
                    return this.imageToBinary(thumbnail);
                }
            }
        }

        /// <summary>
        /// پردازش و تبدیل تصویر
        /// </summary>
        /// <param name="phatImage">آدرس تصویر ارسالی</param>
        /// <param name="rect">ابعاد</param>
        /// <returns></returns>
        public byte[] imageToBinaryWithCrop(string phatImage, Rectangle rect)
        {
            if (!File.Exists(phatImage)) throw new TornetraException("آدرس فایل معتبر نیست");

            using (Image imageFile = Image.FromFile(phatImage))
            {
               return this.imageToBinaryWithCrop(imageFile, rect);
            }


        }


        /// <summary>
        /// تبدیل عکس23او به بیلندری در دیتابیس به عکس24او
        /// </summary>
        /// <param name="img">فایل تصویر به صورت بویلند</param>
        /// <returns>تصویر</returns>
        public Bitmap MakePicAsBinary(byte[] img)
        {
            if (img == null) return null;
            try
            {
                using (MemoryStream ms = new MemoryStream(img))
                using (var image = Bitmap.FromStream(ms))
                {
                    return new Bitmap(image);
                }
            }
            catch
            {
                return null;
            }

        }
    }
}
