/*
 * Rates a password by counting which length and character-class rules it meets, then casts that
 * count straight to PasswordScore. A second extension maps each score to a Persian message.
 */
using System.Text.RegularExpressions;

namespace LibCoreStandard.Share
{
    public static class PasswordAdvisor
    {
        public static PasswordScore CheckStrength(this string password)
        {
            int score = 0;

            if (string.IsNullOrEmpty(password)) return PasswordScore.Blank;

            // Anything shorter than six characters returns here, so the six-character check below
            // adds one point for every password that gets past this line.
            if (password.Length < 6)
                return PasswordScore.VeryWeak;

            if (password.Length >= 6)
                score++;
            if (password.Length >= 12)
                score++;

            // Each rule adds at most one point: a digit, lower- and upper-case ASCII letters
            // together, and a listed symbol.
            if (Regex.Match(password, @"\d", RegexOptions.ECMAScript).Success)
                score++;


            if (Regex.Match(password, @"[a-z]", RegexOptions.ECMAScript).Success &&
                 Regex.Match(password, @"[A-Z]", RegexOptions.ECMAScript).Success)
                score++;

            if (Regex.Match(password, @"[!,@,#,$,%,^,&,*,?,_,~,-,£,(,)]", RegexOptions.ECMAScript).Success)
                score++;

            // For example, "abcDEF12" has 8 characters, a digit and both cases, giving 1 + 1 + 1 =
            // 3.
            return (PasswordScore)score;


        }


        public static string TransPasswordScore(this PasswordScore argo)
        {
            switch (argo)
            {
                case PasswordScore.Blank: return "پسورد خالی است";
                case PasswordScore.VeryWeak: return "پسورد خیلی ضعیف است";
                case PasswordScore.Weak: return "پسورد ضعیف است";
                case PasswordScore.Medium: return "پسورد متوسط است";
                case PasswordScore.Strong: return "پسورد قوی است";
                case PasswordScore.VeryStrong: return "پسورد عالی است";
                default: return "پسورد خارج از کنترل است";
            }
        }
    }
}
