/*
 * Renders text of one to eight characters as a transparent PNG captcha and returns its bytes. One
 * CaptchaMaker overload draws six characters from a fixed set through SecureNext and passes them
 * out; the other renders caller text. Creait measures the whole string to size the canvas, then
 * draws each character on its own bitmap, turned by a random angle, over a random light line.
 */
using LibCoreStandard.ObjHelper;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace LibCoreStandard.Web
{
    /// <summary>
    /// این کلامس برای کدهای امنیت استفاده می شود
    /// </summary>
    public static class Captcha
    {

        /// <summary>
        /// Matches when the string starts with an ASCII letter or digit; only such characters get
        /// rotated.
        /// </summary>
        private static readonly Regex _rgx = new Regex("^[a-zA-Z0-9]");

        private static byte[] Creait(this string text)
        {
            if (string.IsNullOrEmpty(text))
                throw new TornetraException(" داده ارسالی خالی است");

            // Eight characters pass; nine throw.
            if (text.Length > 8)
                throw new TornetraException(" نهایت طول داده ارسالی بیش از 8 کارکتر مجاز نیست");


            // A throwaway 1x1 bitmap supplies a Graphics just to measure the text at 35pt Arial.
            var image = new Bitmap(1, 1);
            var g = Graphics.FromImage(image);
            var myFont = new Font("Arial", 35);

            var realSize = g.MeasureString(text, myFont);
            image.Dispose();
            g.Dispose();

            // Padding example: a 200x55 measurement gives a 310x75 canvas.
            var widthpic = (int)realSize.Width + 110;
            var heightpic = (int)realSize.Height + 20;

            image = new Bitmap(widthpic, heightpic);
            g = Graphics.FromImage(image);

            var bgColor = Color.Transparent;
            var lrnd = new Random();
            g.Clear(bgColor);

            //'# Create Velue For Letter Draw

            Brush brsh = null;

            // Integer division: 310 / 6 gives 51-pixel slots, and the remainder stays at the left.
            var letterWidth = widthpic / text.Length;

            for (var i = 0; i <= text.Length - 1; i++)
            {
                // Slots are right-aligned: with 6 characters, i = 0 starts at 310 - 306 = 4.
                var letterX = widthpic - letterWidth * (text.Length - i);
                var lineX = lrnd.Next(0, image.Width - 6);
                var lineColor = Color.FromArgb(lrnd.Next(125, 256), lrnd.Next(125, 256), lrnd.Next(125, 256));
                using (var pen = new Pen(lineColor, 3))
                    g.DrawLine(pen, lineX, 0, letterX + 5, heightpic);
                brsh?.Dispose();
                brsh = new SolidBrush(Color.FromArgb(lrnd.Next(125), lrnd.Next(125), lrnd.Next(125)));
                using var bitlet = new Bitmap(letterWidth, heightpic);
                var bayAngl = lrnd.Next(-50, 50);
                using (var letterGraphics = Graphics.FromImage(bitlet))
                {
                    var chr = text.Substring(i, 1);
                    // Moving the origin to the bitmap centre makes the rotation turn the letter
                    // about its middle.
                    letterGraphics.TranslateTransform(bitlet.Width / 2, bitlet.Height / 2);
                    if (_rgx.IsMatch(chr))
                        letterGraphics.RotateTransform(bayAngl);

                    var letterSize = letterGraphics.MeasureString(text.Substring(i, 1), myFont);
                    letterGraphics.DrawString(chr, myFont, brsh, -(letterSize.Width / 2), -(letterSize.Height / 2));
                }

                var letterY = lrnd.Next(0, 15);
                var poitLtr = new PointF(letterX, letterY);

                g.DrawImage(bitlet, poitLtr);
            }
            //'# End For Creaiton Letter Pics

            g.Save();
            myFont.Dispose();
            // brsh is non-null here because empty text was rejected, so the loop ran at least
            // once.
            brsh.Dispose();
            g.Dispose();
            var ms = new MemoryStream();
            image.Save(ms, ImageFormat.Png);
            image.Dispose();
            return ms.ToArray();
        }

        internal static int SecureNext(int maxValue)
        {
            var bytes = new byte[4];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(bytes);
            // A maxValue of zero throws DivideByZeroException.
            return (int)(BitConverter.ToUInt32(bytes, 0) % (uint)maxValue);
        }

        public static byte[] CaptchaMaker(out string text)
        {//we make it as array
            var stringBuilder = new StringBuilder();
            const string keystring = "012345679";
            for (var i = 0; i <= 5; i++)
            {
                stringBuilder.Append(keystring[SecureNext(keystring.Length)]);
            }
            text = stringBuilder.ToString();
            return Creait(text);
        }

        public static byte[] CaptchaMaker(this string text)
        {//use from Class String
            return Creait(text);
        }

    }
}
