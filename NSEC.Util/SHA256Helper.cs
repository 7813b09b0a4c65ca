using System.Security.Cryptography;
using System.Text;

namespace NSEC.Util
{
    public class SHA256Helper
    {
        /// <summary>
        /// SHA-256 of the UTF-8 bytes, as lower-case hex.
        /// </summary>
        public static string SHA256Encrypt(string source)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(source));
                StringBuilder ret = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    ret.AppendFormat("{0:x2}", b);
                }
                return ret.ToString();
            }
        }
    }
}
