using LibCoreStandard.ObjHelper;
using System.Security.Cryptography;
using System.Text;

namespace LibCoreStandard.Share
{
    public static class Md5Hash
    {
        /// <summary>
        /// متد کد گذاری 
        /// </summary>
        /// <param name="input">ورودی</param>
        /// <returns>کد </returns>
        public static string GetMd5Hash(this string input)
        {
            if (string.IsNullOrEmpty(input)) throw new TornetraException("ورودی نمی تواند خالی باشد");
            // step 1, calculate MD5 hash from input  
            using MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] data = md5.ComputeHash(Encoding.UTF8.GetBytes(input));

            // step 2, convert byte array to hex string  
            StringBuilder pass = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                pass.Append(data[i].ToString("x2"));
            }
            return pass.ToString();
        }

    }
}
