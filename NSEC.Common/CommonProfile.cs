/*
 * Holds static settings shared across products: a cloud RSA public key in the RSAKeyValue XML form
 * that .NET's RSA.FromXmlString reads, and the base HTTPS address of the cloud API.
 */
namespace NSEC.Common
{
    /// <summary>
    /// 通用的配置类，可以包含一些nsec产品中都会使用的变量
    /// </summary>
    public class CommonProfile
    {
        /// <summary>
        /// The constructor is empty because both members are static and are read through the class
        /// name.
        /// </summary>
        public CommonProfile()
        {
        }

        /// <summary>
        /// 云端公钥
        /// </summary>
        public static string CloudPublicKey = "<RSAKeyValue><Modulus>t1cxaHrXspGhf/sXXjNF9K3UuKWTJdwNAcNAz5qgR1TPG+HiUx5/JOnVYGZDqGUu5PXvSvcQdokJ+ET3BJnatQk+vVRE8pnp1TQyH4bSBwvMujUp6UoVJB4uKN0FZffmOul+ThMDfYJ8n8alG/LFjeRALZKLbdHDK7JVTYlDvPE=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        //2404版本产品在安全通道下均强制使用SSL
        public static string CloudV1_SSL = "https://api.cloud.vendor.example";
    }
}
