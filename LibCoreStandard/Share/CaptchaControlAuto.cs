/*
 * Keeps one process-wide list of pending captcha answers. Building an instance prunes entries
 * older than a minute. CaptchaMakerAutoAcc creates a random question, stores it and returns the
 * image bytes from Captcha.CaptchaMaker. CorrectCheckCaptca accepts input only if it equals a
 * stored question, and removes that entry so each answer works once. Every read and write of the
 * shared list happens under a lock on the list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LibCoreStandard.Web;

namespace LibCoreStandard.Share
{
    /// <summary>
    /// این کلامس برای کدهای امنیت استفاده می شود
    /// </summary>
    public class CaptchaControlAuto
    {
        private static readonly List<CapAcc> capAcc = new List<CapAcc>();

        /// <summary>
        /// Pruning runs only here, so stale entries stay in memory until the next instance is
        /// constructed.
        /// </summary>
        public CaptchaControlAuto()
        {
            lock (capAcc)
            {
                var oldList = capAcc.Where(i => i.SetDate < DateTime.Now.AddMinutes(-1)).ToList();
                foreach (var item in oldList)
                {
                    capAcc.Remove(item);
                }
            }
        }

        /// <summary>
        /// دارو برای رمز عکس ایجاد میکند
        /// </summary>
        public byte[] CaptchaMakerAutoAcc()
        {
            var texCap = new CapAcc();
            lock (capAcc)
            {
                var oldCap = capAcc.FirstOrDefault(i => i.Question == texCap.Question);
                if (oldCap != null)
                    capAcc.Remove(oldCap);

                capAcc.Add(texCap);
            }
            return Captcha.CaptchaMaker(texCap.Question);
        }

        /// <summary>
        /// این متد صحت متن کد امنیتی را چک می کند
        /// </summary>
        /// <param name="captchInputUser"></param>
        /// <returns></returns>
        public bool CorrectCheckCaptca(string captchInputUser)
        {
            lock (capAcc)
            {
                // The match is exact and case-sensitive, so lowercase input for an uppercase
                // question fails.
                var cap = capAcc.FirstOrDefault(i => i.Question == captchInputUser);
                if (cap == null)
                    return false;

                capAcc.Remove(cap);
                return true;
            }
        }
    }

    internal class CapAcc
    {
        private static int _id;
        private string _question = string.Empty;
        private DateTime _dateSet = DateTime.Now;

        public CapAcc()
        {
            var id = System.Threading.Interlocked.Increment(ref _id);
            _dateSet = DateTime.Now;
            var stringBuilder = new System.Text.StringBuilder();
            const string keystring = "012345679ABCDEFGHKMNPRSTWXYZ";
            for (var i = 0; i <= 5; i++)
            {
                stringBuilder.Append(keystring[Captcha.SecureNext(keystring.Length)]);
            }
            // Six random characters from keystring are followed by the running counter, e.g.
            // "A3KM7W" with id 42 gives "A3KM7W42"; the counter suffix keeps questions distinct
            // within the process.
            _question = stringBuilder + id.ToString();
        }

        public DateTime SetDate => _dateSet;

        public string Question => _question;
    }
}
