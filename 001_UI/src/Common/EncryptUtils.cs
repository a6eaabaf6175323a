/*
 * Encrypts and decrypts strings with DES in the .NET default mode and padding, and carries the
 * ciphertext as Base64. The key is the first 8 characters of a key string, by default EncryptKey,
 * and the Keys array is used as the IV. On any failure both directions return their input
 * unchanged, so a caller cannot tell a failed call from a result.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Common
{
public class EncryptUtils {
    public EncryptUtils() {}
 
        //默认密钥向量
        private static byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
 
		public static string EncryptKey = "REPLACE_WITH_ENCRYPT_KEY";
		
        /// <summary>
        /// DES加密字符串
        /// </summary>
        /// <param name="encryptString">待加密的字符串</param>
        /// <returns>加密成功返回加密后的字符串，失败返回源串</returns>
        public static string EncryptDES(string encryptString) {
            return EncryptDES(encryptString, EncryptKey);
        }
   
        public static string EncryptDES(string encryptString, string encryptKey) {
            try {
                // Substring throws for keys shorter than 8 characters. Non-ASCII characters make
                // the UTF-8 key longer than the 8 bytes DES needs. In either case the catch
                // returns the plain input.
                byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
                byte[] rgbIV = Keys;
                byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
                DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock writes the padded last block; without it the output would lack
                // its final bytes.
                cStream.FlushFinalBlock();
                return Convert.ToBase64String(mStream.ToArray());
            } catch {
                return encryptString;
            }
        }
 
        /// <summary>
        /// DES解密字符串
        /// </summary>
        /// <param name="decryptString">待解密的字符串</param>
        /// <returns>解密成功返回解密后的字符串，失败返回源串</returns>
        public static string DecryptDES(string decryptString) {
            return DecryptDES(decryptString, EncryptKey);
        }
 
        public static string DecryptDES(string decryptString, string decryptKey) {
            try {
                byte[] rgbKey = Encoding.UTF8.GetBytes(decryptKey.Substring(0, 8));
                byte[] rgbIV = Keys;
                // Input that is not valid Base64, or that fails padding under the wrong key,
                // throws and is returned as is.
                byte[] inputByteArray = Convert.FromBase64String(decryptString);
                DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                return Encoding.UTF8.GetString(mStream.ToArray());
            } catch (Exception) {
                return decryptString;
            }
        }
}
}
