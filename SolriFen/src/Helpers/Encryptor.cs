/*
 * Converts text to and from Base64 AES ciphertext with a caller-supplied key, using ECB mode and
 * PKCS7 padding over UTF-8 bytes. Encrypt and EncryptUtf perform identical steps, as do Decrypt
 * and DecryptFrom64ToUtf, so output from either encrypt method is read back by either decrypt
 * method with the same key. The static arrays hold 16-byte keys for callers to pass in.
 */
using System;
using System.Text;

namespace SolriFen.Helpers
{
    public class Encryptor
    {
        /// <summary>
        /// A 16-byte key selects AES-128; the Key setter throws for lengths other than 16, 24 or 32
        /// bytes.
        /// </summary>
        public static byte[] keyDev = new byte[16] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        public static byte[] keyQRConfiguration = new byte[16] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        public static byte[] keyLic = new byte[16] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// Null or empty input returns an empty string. ECB uses no IV, so the same key and text
        /// always give the same output; e.g. 1 to 15 UTF-8 bytes pad to one 16-byte block, 24
        /// Base64 characters, while exactly 16 bytes pad to 32, giving 44 characters.
        /// </summary>
        public static string Encrypt(Byte[] keyBytes, string mEncryptedData)
        {
            if (mEncryptedData == null || mEncryptedData == "")
            {
                return "";
            }

            var msEncrypt = new System.Security.Cryptography.AesManaged { Key = keyBytes, Mode = System.Security.Cryptography.CipherMode.ECB, Padding = System.Security.Cryptography.PaddingMode.PKCS7 };

            var cs = msEncrypt.CreateEncryptor();

            var block = Encoding.UTF8.GetBytes(mEncryptedData);
            return Convert.ToBase64String(cs.TransformFinalBlock(block, 0, block.Length));
        }

        public static string EncryptUtf(Byte[] keyBytes, string mEncryptedData)
        {
            if (mEncryptedData == null || mEncryptedData == "")
            {
                return "";
            }

            var msEncrypt = new System.Security.Cryptography.AesManaged { Key = keyBytes, Mode = System.Security.Cryptography.CipherMode.ECB, Padding = System.Security.Cryptography.PaddingMode.PKCS7 };

            var cs = msEncrypt.CreateEncryptor();

            var block = System.Text.Encoding.UTF8.GetBytes(mEncryptedData);
            return Convert.ToBase64String(cs.TransformFinalBlock(block, 0, block.Length));
        }

        /// <summary>
        /// Base64-decodes, decrypts, strips PKCS7 padding and reads UTF-8. Malformed Base64 throws
        /// FormatException, and a wrong key or damaged data normally fails the padding check and
        /// throws, as nothing here catches.
        /// </summary>
        public static string Decrypt(Byte[] keyBytes, string mEncryptedData)
        {
            if (mEncryptedData == null || mEncryptedData == "")
            {
                return "";
            }

            var msEncrypt = new System.Security.Cryptography.AesManaged { Key = keyBytes, Mode = System.Security.Cryptography.CipherMode.ECB, Padding = System.Security.Cryptography.PaddingMode.PKCS7 }; ;

            var cs = msEncrypt.CreateDecryptor();

            var block = Convert.FromBase64String(mEncryptedData);
            var result = cs.TransformFinalBlock(block, 0, block.Length);

            return Encoding.UTF8.GetString(result);

        }

        public static string DecryptFrom64ToUtf(Byte[] keyBytes, string mEncryptedData)
        {
            if (mEncryptedData == null || mEncryptedData == "")
            {
                return "";
            }

            var msEncrypt = new System.Security.Cryptography.AesManaged { Key = keyBytes, Mode = System.Security.Cryptography.CipherMode.ECB, Padding = System.Security.Cryptography.PaddingMode.PKCS7 };

            var cs = msEncrypt.CreateDecryptor();

            var block = Convert.FromBase64String(mEncryptedData);
            var result = cs.TransformFinalBlock(block, 0, block.Length);

            return Encoding.UTF8.GetString(result);
        }
    }
}
