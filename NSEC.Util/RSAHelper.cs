using System;
using System.Security.Cryptography;
using System.Text;

namespace NSEC.Util
{
    public class RSAHelper
    {
        /// <summary>
        /// RSA解密：privateKey为XML格式(&lt;RSAKeyValue&gt;…)，content为Base64密文(PKCS#1 v1.5)
        /// </summary>
        public static string RSADecryptToClient(string privateKey, string content)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(privateKey);
                byte[] cipherBytes = Convert.FromBase64String(content);
                byte[] plainBytes = rsa.Decrypt(cipherBytes, false);
                return Encoding.UTF8.GetString(plainBytes);
            }
        }
    }
}
