/*
 * Turns Base64 TripleDES ciphertext back into UTF-8 text, using a key derived by hashing the given
 * key string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace FT.TradingBL
{
    public static class CommonMethods
    {
        // Base64 TripleDES text, two-key, key = MD5 of the key's UTF-8 bytes, ECB, PKCS7.
        public static string DecryptTDES(string cipherText, string key)
        {
            // Malformed Base64 throws FormatException here, before any crypto objects are created.
            byte[] data = Convert.FromBase64String(cipherText);
            using (MD5 md5 = MD5.Create())
            using (TripleDES tdes = TripleDES.Create())
            {
                tdes.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;
                using (ICryptoTransform decryptor = tdes.CreateDecryptor())
                {
                    // A wrong key usually fails the PKCS7 padding check and throws
                    // CryptographicException rather than returning garbage.
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
        }
    }
}
