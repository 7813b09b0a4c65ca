/*
 * Encrypts and decrypts with DES, using the first eight characters of a key string as both key and
 * IV under the provider's default CBC mode and PKCS7 padding. DesEncrypt and DesDecrypt work on
 * text, exchange ciphertext as uppercase hex and return an empty string on any failure. DESEncrypt
 * and DESDecrypt work on bytes and let exceptions propagate.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace NSEC.Util
{
    public class DesHelper
    {
        //加密
        public static string DesEncrypt(string pToEncrypt, string sKey)
        {
            string encrypt = string.Empty;
            StringBuilder ret = new StringBuilder();
            try
            {
                // Keys shorter than eight characters return an empty string; longer ones are cut
                // to eight, and ASCII encoding turns non-ASCII characters into '?'.
                if (sKey.Length < 8)
                    return encrypt;

                sKey = sKey.Substring(0, 8);

                var des = new DESCryptoServiceProvider();

                // Encoding.Default depends on the platform, so text must be decrypted where the
                // same default applies.
                byte[] inputByteArray = Encoding.Default.GetBytes(pToEncrypt);

                des.Key = System.Text.Encoding.ASCII.GetBytes(sKey);

                des.IV = System.Text.Encoding.ASCII.GetBytes(sKey);

                var ms = new MemoryStream();

                var cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);

                cs.Write(inputByteArray, 0, inputByteArray.Length);

                cs.FlushFinalBlock();

                // Two uppercase hex digits per byte; ciphertext is a whole number of 8-byte
                // blocks, e.g. a 3-byte input gives one block and 16 hex digits.
                foreach (byte b in ms.ToArray())
                {
                    ret.AppendFormat("{0:X2}", b);
                }

                encrypt = ret.ToString();
            }
            catch { }
            return encrypt;
        }


        //解密
        public static string DesDecrypt(string pToDecrypt, string sKey)
        {
            string decrypt = string.Empty;
            
            using (var ms = new MemoryStream())
            {
                try
                {
                    if (sKey.Length < 8)
                        return decrypt;

                    sKey = sKey.Substring(0, 8);

                    DESCryptoServiceProvider des = new DESCryptoServiceProvider();

                    // Each pair of hex digits becomes one byte; an odd trailing digit is ignored,
                    // and a non-hex pair throws, which the catch turns into an empty string.
                    byte[] inputByteArray = new byte[pToDecrypt.Length / 2];
                    for (int i = 0; i < pToDecrypt.Length / 2; i++)
                    {
                        int j = Convert.ToInt32(pToDecrypt.Substring(i * 2, 2), 16);
                        inputByteArray[i] = (byte)j;
                    }

                    des.Key = System.Text.Encoding.ASCII.GetBytes(sKey);

                    des.IV = System.Text.Encoding.ASCII.GetBytes(sKey);

                    var cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);

                    cs.Write(inputByteArray, 0, inputByteArray.Length);

                    // With a wrong key the padding check usually fails here, which also yields an
                    // empty string.
                    cs.FlushFinalBlock();

                    decrypt = Encoding.Default.GetString(ms.ToArray());
                }
                catch { }
            }

            return decrypt;
        }


        //加密方法
        public static byte[] DESEncrypt(byte[] toEncrypt, string key)
        {
            // Short keys return null rather than throwing, so callers must check for it.
            if (key.Length < 8)
                return null;

            key = key.Substring(0, 8);
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = System.Text.Encoding.ASCII.GetBytes(key);
            des.IV = System.Text.Encoding.ASCII.GetBytes(key);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(toEncrypt, 0, toEncrypt.Length);
            cs.FlushFinalBlock();
            return ms.ToArray();
        }

        //解密方法
        public static byte[] DESDecrypt(byte[] toDecrypt, string key)
        {
            if (key.Length < 8)
                return null;

            key = key.Substring(0, 8);

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();

            des.Key = System.Text.Encoding.ASCII.GetBytes(key);

            des.IV = System.Text.Encoding.ASCII.GetBytes(key);

            MemoryStream ms = new MemoryStream();

            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);

            cs.Write(toDecrypt, 0, toDecrypt.Length);

            cs.FlushFinalBlock();

            return ms.ToArray();
        }
    }
}
