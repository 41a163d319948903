/*
 * Stores raw image bytes as files under an AllPicService folder next to the application, sorted
 * into Year\Month\Day\Hour subfolders, and later reads a stored file back as PNG bytes. The static
 * constructor creates the root folder once. The path that SaveImgeByte returns is the input that
 * ImageToBinaryAsService expects.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace LibraryDbWeighbridg.Worker;

/// <summary>
/// نام و مسیر ورژن جدید او
/// </summary>
internal static class ClassArshivImage
{
    private static readonly string _phat;
    /// <summary>
    /// Prefix counter shared by all saves. It is used and then incremented, and it is reset once it
    /// passes 240, so the prefixes run from 1 to 240.
    /// </summary>
    private static byte _plus;
    static ClassArshivImage()
    {
        _plus = 1;

        _phat = $@"{AppDomain.CurrentDomain.BaseDirectory}\AllPicService";

        //فرمت صحیح
        _phat = ReplaceSlash(_phat);

        if (!Directory.Exists(_phat))
        {
            Directory.CreateDirectory(_phat);
        }
    }
    /// <summary>
    /// یافتن و جایگزینی با بک اسلش درست
    /// </summary>
    /// <param name="argo"></param>
    /// <returns></returns>
    private static string ReplaceSlash(this string argo)
    {
        // Collapses doubled backslashes, such as the pair left when BaseDirectory already ends in
        // a separator.
        return argo.Replace("\\\\", "\\");
    }
    public static string SaveImgeByte(this byte[] byteArrayIn)
    {
        var timeNow = DateTime.Now;

        // For example, after the save that used 240, the counter holds 241 and is set back to 1
        // here, so the byte never wraps.
        _plus = _plus > 240 ? (byte)1 : _plus;


        //تشکیل هسته اصلی مسیر موردنظر برای تعیین مسیر نهایی 
        var path = _phat;




        //تشکیل مسیر کامل برای ذخیره سازی
        path += $@"\{timeNow.Year}\{timeNow.Month}\{timeNow.Day}\{timeNow.Hour}";
        //فرمت صحیح
        path = ReplaceSlash(path);


        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        //تشکیل مسیر کامل برای ذخیره سازی
        path += $@"\{_plus++}_{timeNow.Ticks}.jpg";
        // The name combines the prefix with DateTime ticks and always ends in .jpg. The bytes
        // themselves are written unchanged.
        path = ReplaceSlash(path);



        // Overwrites any existing file at this path.
        File.WriteAllBytes(path, byteArrayIn);
        return path;

    }


    /// <summary>
    /// ایجاد تصویر از مسیر
    /// </summary>
    /// <param name="phat"></param>
    /// <returns></returns>
    public static byte[]? ImageToBinaryAsService(this string phat)
    {
        try
        {
            // A missing file returns null. An unreadable image also returns null through the
            // catch, so callers cannot tell the two cases apart.
            if (!File.Exists(phat))
                return null;

            using var image = new Bitmap(phat);

            using MemoryStream stream = new();

            // Re-encodes the image as PNG, whatever format it was stored in.
            image.Save(stream, ImageFormat.Png);
            return stream.ToArray();

        }
        catch (Exception)
        {
            return null;
        }

    }
}
