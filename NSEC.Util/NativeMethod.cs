using System;
using System.Text;
using Microsoft.Win32;

namespace NSEC.Util
{
    public class NativeMethod
    {
        private const string RegistryPathNsecAgent = "SOFTWARE\\EvleBex\\NSecAgent";
        private const string RegistryValueUid = "Uid";

        /// <summary>
        /// 终端uid，读取自代理的注册表项；没有时不追加任何内容
        /// </summary>
        public static void GetUid(StringBuilder uid)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RegistryPathNsecAgent))
            {
                object value = key?.GetValue(RegistryValueUid);
                if (value != null)
                {
                    uid.Append(value.ToString());
                }
            }
        }

        /// <summary>
        /// 新的全局唯一ID
        /// </summary>
        public static void GetGlobalID(StringBuilder id)
        {
            id.Append(Guid.NewGuid().ToString());
        }
    }
}
