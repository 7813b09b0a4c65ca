/*
 * Lists major policy category codes as Int32 constants in a static class. Values are sparse, using
 * 1–18 for the first series and 51–56 for the 2.0 series.
 */
using System;

namespace NSEC.Common.Models
{
    //策略大类
    public static class PolicyIDEx
    {
        public const Int32 POLICY_EX_MAJOR_NET = 1;
        public const Int32 POLICY_EX_MAJOR_SYSTEM = 2;
        public const Int32 POLICY_EX_MAJOR_DLP = 3;
        public const Int32 POLICY_EX_MAJOR_DEVICE = 4;

        public const Int32 POLICY_EX_MAJOR_DES = 5;

        public const Int32 POLICY_EX_MAJOR_LOCKSCREEN = 8;
        public const Int32 POLICY_EX_MAJOR_WORKORDER = 9;

        public const Int32 POLICY_EX_MAJOR_SENSITIVE = 10;

        public const Int32 POLICY_EX_MAJOR_NAC = 14;

        /// <summary>
        /// These three use the prefix casing Policy_EX instead of POLICY_EX. C# names are
        /// case-sensitive, so code must reference them exactly as written.
        /// </summary>
        public const Int32 Policy_EX_MAJOR_SETTING = 16;		//上下配置
        public const Int32 Policy_EX_MAJOR_DES_DECRYPT = 17;		//透明数据解密
        public const Int32 Policy_EX_MAJOR_WEB_SOFTWARE = 18;		//禁用软件

        //2.0版本
        public const Int32 POLICY_EX_MAJOR_P64_UEM = 51;		// 2.0管控：通用管控
        public const Int32 POLICY_EX_MAJOR_P64_DLP = 52;		//	2.0管控：防泄密
        public const Int32 POLICY_EX_MAJOR_P64_SOFTWARE = 53;		//	2.0管控：软件管理
        public const Int32 POLICY_EX_MAJOR_P64_DES = 54;		//	2.0管控：通用加密
        /// <summary>
        /// 55 is skipped in this series, and PolicyID.POLICY_EX_MAJOR_P64_ZEROTRUST carries that
        /// value in the other class.
        /// </summary>
        public const Int32 POLICY_EX_MAJOR_P64_BACKUP = 56;		//内部备份
    }
}
