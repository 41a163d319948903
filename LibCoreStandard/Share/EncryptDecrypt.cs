/*
 * Encrypts and decrypts UTF-8 text with Triple DES in ECB mode with PKCS7 padding, and carries the
 * ciphertext as Base64. Both methods build the key the same way from one constant: its MD5 hash
 * when useHashing is true, or its raw UTF-8 bytes otherwise. A string therefore decrypts only when
 * Decrypt gets the same flag that Encrypt was given.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using LibCoreStandard.ObjHelper;

namespace LibCoreStandard.Share
{
	public class EncryptDecrypt

	{
		/// <summary>
		/// Both methods share this key, so changing it leaves earlier ciphertext unreadable.
		/// </summary>
		private const string keyFix = "<ENCRYPTION_KEY>";

		public string Encrypt(string toEncrypt, bool useHashing)
		{
			byte[] keyArray;
			byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

			if (useHashing)
			{
				MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
				// MD5 always gives 16 bytes, which is a valid two-key Triple DES key length.
				keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(keyFix));
				hashmd5.Clear();
			}
			else
			{
				// Here the raw bytes must come to a length that Triple DES accepts as a key, or
				// setting Key throws.
				keyArray = UTF8Encoding.UTF8.GetBytes(keyFix);
			}

			TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider()
			{
				Key = keyArray,
				Mode = CipherMode.ECB,
				Padding = PaddingMode.PKCS7
			};

			ICryptoTransform cTransform = tdes.CreateEncryptor();
			byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
			tdes.Clear();
			return Convert.ToBase64String(resultArray, 0, resultArray.Length);
		}

		public string Decrypt(string cipherString, bool useHashing)
		{
			try
			{
				byte[] keyArray;
				// Bad Base64 throws at this point, and the catch below handles it.
				byte[] toDecryptArray = Convert.FromBase64String(cipherString);

				if (useHashing)
				{
					MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
					keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(keyFix));
					hashmd5.Clear();
				}
				else
				{
					keyArray = UTF8Encoding.UTF8.GetBytes(keyFix);
				}

				TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider()
				{
					Key = keyArray,
					Mode = CipherMode.ECB,
					Padding = PaddingMode.PKCS7
				};

				ICryptoTransform cTransform = tdes.CreateDecryptor();
				byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
				tdes.Clear();
				return UTF8Encoding.UTF8.GetString(resultArray);
			}
			catch (Exception ex)
			{
				// Every failure in the try block is rethrown as this one exception type, including
				// a wrong key or flag that shows up as a padding error.
				throw new TornetraException("Eroor Decrypt Try");
			}
		}
	}
}
