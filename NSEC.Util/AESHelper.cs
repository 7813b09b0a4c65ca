/*
 * Provides AES encryption and decryption of strings with Base64 ciphertext, plus a helper that
 * builds an encrypted secret for a client. GetSecretID decrypts an RSA payload into ParsingUrl
 * items to get random_secret_key values. It then serializes a one-element Secret list and passes
 * it to AESEncrypt. AESEncrypt and AESDecrypt fit key and IV to 16 bytes the same way, so one
 * recovers the other's text only when key, iv, padding and mode all match.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace NSEC.Util
{
    public class AESHelper
    {
        /// <summary>
        /// Carries the RSA-encrypted payload that GetSecretID decrypts with the private key.
        /// </summary>
        public class Decrypt
        {
            public string toDecrypt { get; set; }
        }

        /// <summary>
        /// Shape of each element in the decrypted JSON array; only random_secret_key is read.
        /// </summary>
        public class ParsingUrl
        {
            public string random_secret_key { get; set; }
        }

        /// <summary>
        /// Serialized inside a one-element list as the plaintext that GetSecretID encrypts, so the
        /// JSON property names follow these member names.
        /// </summary>
        public class Secret
        {
            public string secret_Id { get; set; }
            public string time_out { get; set; }
        }

        /// <summary>
        /// AES加密
        /// </summary>
        /// <param name="source"></param>
        /// <param name="key"></param>  
        ///<param name="iv"></param>
        ///<param name="padding"></param>
        /// <returns></returns>
        public static string AESEncrypt(string source, string key, string iv = "", PaddingMode padding = PaddingMode.PKCS7, CipherMode mode= CipherMode.ECB)
        {
            try
            {
                byte[] keyArray = Encoding.UTF8.GetBytes(key);
                byte[] toEncryptArray = Encoding.UTF8.GetBytes(source);
                byte[] keyIv = Encoding.UTF8.GetBytes(iv);

                // Key and IV are fitted to exactly 16 bytes: longer UTF-8 input is truncated, and
                // shorter input fills the front and leaves the rest zero. For example, key "abc"
                // gives 3 bytes followed by 13 zeros, which selects AES-128. Non-ASCII characters
                // take several UTF-8 bytes, so truncation can begin before the 16th character.
                byte[] realKey = new byte[16];
                byte[] realIv = new byte[16];
                if (keyArray.Length > realKey.Length)
                {
                    Array.Copy(keyArray, realKey, realKey.Length);
                }
                else
                {
                    Array.Copy(keyArray, realKey, keyArray.Length);
                }

                if (keyIv.Length > realIv.Length)
                {
                    Array.Copy(keyIv, realIv, realIv.Length);
                }
                else
                {
                    Array.Copy(keyIv, realIv, keyIv.Length);
                }

                Aes rDel = Aes.Create();
                rDel.KeySize = 128;
                rDel.BlockSize = 128;
                rDel.Padding = padding;
                // With the default ECB mode the IV is not used; it only matters when a caller
                // passes a chaining mode such as CBC.
                rDel.Mode = mode;
                rDel.Key = realKey;
                rDel.IV = realIv;

                ICryptoTransform cTransform = rDel.CreateEncryptor();
                byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                // The result is standard Base64, which is the form AESDecrypt expects as input.
                return Convert.ToBase64String(resultArray);
            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// AES解密
        /// </summary>
        /// <param name="source"></param>
        /// <param name="key"></param>
        /// <param name="iv"></param>
        /// <param name="padding"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static string AESDecrypt(string source, string key, string iv = "", PaddingMode padding = PaddingMode.PKCS7, CipherMode mode = CipherMode.ECB)
        {
            try
            {
                byte[] keyArray =Encoding.UTF8.GetBytes(key);
                // Input must be Base64 produced by AESEncrypt; invalid Base64 throws
                // FormatException, which the catch below rethrows unchanged.
                byte[] toEncryptArray = Convert.FromBase64String(source);
                byte[] keyIv = Encoding.UTF8.GetBytes(iv);

                // Same 16-byte fitting as AESEncrypt; both must stay identical or previously
                // encrypted values can no longer be decrypted.
                byte[] realKey = new byte[16];
                byte[] realIv = new byte[16];
                if (keyArray.Length > realKey.Length)
                {
                    Array.Copy(keyArray, realKey, realKey.Length);
                }
                else
                {
                    Array.Copy(keyArray, realKey, keyArray.Length);
                }

                if (keyIv.Length > realIv.Length)
                {
                    Array.Copy(keyIv, realIv, realIv.Length);
                }
                else
                {
                    Array.Copy(keyIv, realIv, keyIv.Length);
                }

                Aes rDel = Aes.Create();
                rDel.KeySize = 256;
                rDel.BlockSize = 128;
                rDel.Padding = padding;
                rDel.Mode = mode;
                // Assigning a 16-byte Key sets the effective key size to 128 bits, matching
                // AESEncrypt.
                rDel.Key = realKey;
                rDel.IV = realIv;
                ICryptoTransform cTransform = rDel.CreateDecryptor();
                // A wrong key, padding or mode usually surfaces here as a CryptographicException
                // from the padding check.
                byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
                return Encoding.UTF8.GetString(resultArray);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// AES Encrypt GetSecretID
        /// </summary>
        /// <param name="decrypt"></param>
        /// <param name="privateKey"></param>
        /// <param name="secretID"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static string GetSecretID(Decrypt decrypt, string privateKey, string secretID, string timeout)
        {
            // The result is expected to be a JSON array of objects carrying random_secret_key.
            var js = RSAHelper.RSADecryptToClient(privateKey, decrypt.toDecrypt);
            string encryptText = null;
            // A null or empty decryption result returns null without any encryption.
            if (!string.IsNullOrEmpty(js))
            {
                List<ParsingUrl> parsingUrl =  JsonConvert.DeserializeObject<List<ParsingUrl>>(js);
                // The plaintext is always a one-element JSON array holding the given secretID and
                // timeout.
                Secret secret = new Secret() { secret_Id = secretID, time_out = timeout };
                List<Secret> list = new List<Secret>();
                list.Add(secret);
                if (parsingUrl != null)
                {
                    // Each pass overwrites encryptText, so only the last entry's key determines
                    // the returned ciphertext; an empty array leaves the result null.
                    foreach (var item in parsingUrl)
                    {
                        //密钥
                        encryptText = AESEncrypt(JsonConvert.SerializeObject(list), item.random_secret_key, "", PaddingMode.PKCS7, CipherMode.ECB);
                    }
                }
            }

            return encryptText;
        }
    }
}
