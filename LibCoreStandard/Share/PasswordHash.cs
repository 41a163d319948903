/*
 * CheckPassword splits the stored "pbkdf2$..." string on '$' and rederives the hash from its own
 * salt and iteration count. Changing Iterations therefore affects only new hashes, and existing
 * stored values still verify.
 */
using LibCoreStandard.ObjHelper;
using System.Security.Cryptography;

namespace LibCoreStandard.Share
{
    /// <summary>
    /// Salted PBKDF2 (SHA-256) password hashes, stored as "pbkdf2$iterations$salt$hash" (Base64).
    /// A check also takes the unsalted MD5 hashes stored before, so those users still log in.
    /// </summary>
    public static class PasswordHash
    {
        private const int Iterations = 600000;

        public static string HashPassword(this string input)
        {
            if (string.IsNullOrEmpty(input)) throw new TornetraException("ورودی نمی تواند خالی باشد");
            var salt = RandomNumberGenerator.GetBytes(16);
            var hash = Rfc2898DeriveBytes.Pbkdf2(input, salt, Iterations, HashAlgorithmName.SHA256, 32);
            return $"pbkdf2${Iterations}${Convert.ToBase64String(salt)}${Convert.ToBase64String(hash)}";
        }

        /// <summary>
        /// Null or any string without the prefix counts as old, because the null-conditional result
        /// is not true.
        /// </summary>
        public static bool IsOldPasswordHash(this string stored) => stored?.StartsWith("pbkdf2$") != true;

        public static bool CheckPassword(this string input, string stored)
        {
            if (string.IsNullOrEmpty(input)) throw new TornetraException("ورودی نمی تواند خالی باشد");
            if (stored.IsOldPasswordHash())
                return stored == input.GetMd5Hash();
            var part = stored.Split('$');
            var hash = Rfc2898DeriveBytes.Pbkdf2(input, Convert.FromBase64String(part[2]), int.Parse(part[1]), HashAlgorithmName.SHA256, 32);
            // FixedTimeEquals takes the same time wherever the bytes differ, so timing reveals
            // nothing about how much of the hash matched.
            return CryptographicOperations.FixedTimeEquals(hash, Convert.FromBase64String(part[3]));
        }
    }
}
