using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using LibCoreStandard.ObjHelper;

namespace LibCoreStandard.Share
{
    public class ArshiveFile
    {
        private readonly string _phat;
        private static long _numberAdd;

        public ArshiveFile(string phat = "")
        {
            if (string.IsNullOrEmpty(phat))
                _phat = AppDomain.CurrentDomain.BaseDirectory;
            else
            {
                _phat = phat;
                Directory.CreateDirectory(_phat);
            }
        }

        internal string CreatePht(DateTime argo, string formatGroup)
        {
            _numberAdd++;
            var pr = new PersianCalendar();
            formatGroup = string.IsNullOrEmpty(formatGroup) ? string.Empty : formatGroup + "\\";
            var phat = $"{ _phat }\\ArshiveFile\\{formatGroup}{pr.GetYear(argo)}\\{pr.GetMonth(argo)}\\{pr.GetDayOfMonth(argo)}\\{argo.Hour}\\";
            Directory.CreateDirectory(phat);
            return phat;

        }

        /// <summary>
        /// این متد تصویر را در آرشیو ذخیره می کند و ادرس ان را باز می گرداند.
        /// </summary>
        public string SavePicDefultPhat(byte[] memory, DateTime date, string format)
        {
            if (memory == null)
                throw new TornetraException("فایل ارسالی خالی است");

            var phat = $"{CreatePht(date, format)}\\{_numberAdd}_{date.Ticks}.{format}";
            using (var fs = new FileStream(phat, FileMode.Create, FileAccess.ReadWrite))
            {
                fs.Write(memory, 0, memory.Length);
            }

            return phat.Replace(_phat + "\\", string.Empty);
        }


        /// <summary>
        /// این متد تصویر را در آرشیو ذخیره می کند و ادرس ان را باز می گرداند.
        /// نکته مهم اینکه متد فقط با فرمت ایجای بدون جی پی مچ ذخیره می کند
        /// </summary>
        public string SavePicDefultPhat(Bitmap argo, DateTime date, string groupName = "Pic")
        {
            if (argo == null)
                throw new TornetraException("تصویر ارسال شده دریافت نشد.");

            var phat = $"{CreatePht(date, groupName)}\\{_numberAdd}_{date.Ticks}.jpg";
            argo.Save(phat, ImageFormat.Jpeg);

            return phat.Replace(_phat + "\\", string.Empty);
        }


        /// <summary>
        /// این متد دقیقا مشابه متد برین هست با این تفاوت  که فقط ادرس می دهد و نیاز به تصویر ندارد
        /// </summary>
        public string GiveAdrPhat(DateTime date, string groupName = "Pic")
        {
            return $"{CreatePht(date, groupName)}\\{_numberAdd}_{date.Ticks}.jpg";
        }


        /// <summary>
        /// این متد تصویر را در آرشیو ذخیره می کند و ادرس ان را باز می گرداند.
        /// نکته مهم این متد قبلا آرشیو نگهداری می کرده و الان نیست
        /// جهت سازگاری با کد های قبلی وجود دارد و قبلا برای همه متد مختلف نوشته شده بود
        /// نکته مهم اینکه متد فقط با فرمت ایجای بدون جی پی مچ ذخیره می کند
        /// </summary>
        public string SavePicNoArshiveDate(Bitmap argo, string addName = "pic")
        {
            if (argo == null)
                throw new TornetraException("تصویر ارسال شده دریافت نشد.");

            var date = DateTime.Now;
            var phat = _phat + $"\\Temp\\";
            Directory.CreateDirectory(phat);
            var fillPhat = $"{phat}\\{addName}-{date.Ticks}.jpg";
            argo.Save(fillPhat, ImageFormat.Jpeg);

            return fillPhat.Replace(_phat + "\\", string.Empty);
        }

        /// <summary>
        /// این متد بجای ذخیره تصویر فقط ادرس دایرکتوری ان را باز می گرداند که رند باشد.
        /// </summary>
        public string GiveOnlyPhatFullAdress(string format, string group)
        {
            var date = DateTime.Now;
            return $"{CreatePht(date, group)}\\{date.Ticks}.{format}";
        }

        /// <summary>
        /// این متد بجای ذخیره تصویر فقط ادرس دایرکتوری ان را باز می گرداند که رند باشد.
        /// </summary>
        public string GiveOnlyPhatAdress(string group)
        {
            var date = DateTime.Now;
            return CreatePht(date, group)?.Replace(_phat + "\\", string.Empty);
        }

    }
}
