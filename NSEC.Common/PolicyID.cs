/*
 * Collects policy identifiers from several numbering schemes in one static class: low codes for
 * older policies, U20 control codes in 52–55, minor policy codes in bands from 106 to 803, a
 * custom code 501, a debug code, NAC codes in the 1200s and web-software codes in the 1300s.
 * Values are not unique across schemes, and several pairs share a number, so the right constant
 * depends on which scheme a message uses. Declaration order does not follow numeric order and has
 * no effect, because const fields are resolved by name.
 */
using System;

namespace NSEC.Common
{
    public static class PolicyID
    {
        /// <summary>
        /// The low-numbered codes 1, 3 and 4 stand apart from the banded minor codes below, and 2
        /// is not assigned here.
        /// </summary>
        public const Int32 POLICY_EVENTLOG_SYNC = 1;
        public const Int32 POLICY_DESKTOP = 3;

        /// <summary>
        /// This equals POLICY_SYSTEMNET below and fills the 55 that the PolicyIDEx 2.0 major series
        /// skips, so a bare 55 cannot tell the two apart.
        /// </summary>
        public const Int32 POLICY_EX_MAJOR_P64_ZEROTRUST = 55;
        public const Int32 POLICY_WORKORDER = 4;

        /// <summary>
        /// This shares the value 3 with POLICY_DESKTOP, so both cannot appear as case labels in one
        /// switch, because C# rejects duplicate constant labels.
        /// </summary>
        public const Int32 POLICY_MAILAU = 3; //U20SC 通过邮箱发送文件自动加密
        public const Int32 POLICY_MAILCTRL = 16; //U20SC 邮件管控

        /// <summary>
        /// Values 52–54 coincide with the PolicyIDEx P64 DLP, SOFTWARE and DES major codes, so
        /// these are meaningful only together with the field that says which scheme applies.
        /// </summary>
        public const Int32 POLICY_NET = 52;		// U20管控：网络行为管控
        public const Int32 POLICY_DOC = 53;		// U20管控：终端文件管控
        public const Int32 POLICY_EQUIPMENT = 54;		// U20管控：桌面管控
        public const Int32 POLICY_SYSTEMNET = 55;		//U20管控：系统与网络管控

        /// <summary>
        /// This is declared as int while its neighbours use Int32. Both are System.Int32, so
        /// comparisons between them need no conversion.
        /// </summary>
        public const int CUSTOM_LOCKSCREEN = 501;       // 终端下线安装：客户端推送：锁屏
        /// <summary>
        /// The band 106–135 holds NET minor codes, but 125–128 and 135 carry DLP_P64 names, so the
        /// name prefix, not the numeric band, identifies the area.
        /// </summary>
        public const Int32 POLICY_EX_MINOR_NET_WEB_P64_AUDIT_CONTROL = 106;		//网络行为审计（P64)）
        public const Int32 POLICY_EX_MINOR_NET_MAIL_P64_AUDIT_CONTROL = 124;		//邮箱行为审计（P64）
        public const Int32 POLICY_EX_MINOR_DLP_P64_WATERMARK = 125;		//动态水印（P64）
        public const Int32 POLICY_EX_MINOR_DLP_P64_FILE = 126;		//最小集文档（P64）
        public const Int32 POLICY_EX_MINOR_DLP_P64_PRINT = 127;		//打印化（P64）
        public const Int32 POLICY_EX_MINOR_DLP_P64_MOBILE_STORAGE_ENC = 128;		//移动介质加密（P64）

        public const Int32 POLICY_EX_MINOR_NET_HTTP_POSTCONTROL = 131;	//HTTP POST文件/文本上传管控
        public const Int32 POLICY_EX_MINOR_NET_OTHERS_POSTCONTROL = 132;	//其他网络行为发往管控
        public const Int32 POLICY_EX_MINOR_NET_OTHERS_INTERNETPOST = 133;	//上网通道外发管控
        public const Int32 POLICY_EX_MINOR_DLP_P64_AI_ASSISTANT_AUDIT = 135;	//AI聊天入库审计

        /// <summary>
        /// SYSTEM minor codes continue from 151 through 195, with SOFTWARE entries at 163–169 and
        /// 191.
        /// </summary>
        public const Int32 POLICY_EX_MINOR_SYSTEM_SECURITY = 151;		//系统安全管控
        public const Int32 POLICY_EX_MINOR_SYSTEM_DESKTOP_PERSONALIZATION = 156;	//系统关闭个性化

        public const Int32 POLICY_EX_MINOR_SYSTEM_SOFTWARE_PIRATED = 163;		//盗版软件删除
        public const Int32 POLICY_EX_MINOR_SYSTEM_SOFTWARE_INSTALLW = 165;		//单机模式+多安装模式安装
        public const Int32 POLICY_EX_MINOR_SYSTEM_SOFTWARE_APPSTORE = 167;		//软件商店
        public const Int32 POLICY_EX_MINOR_SYSTEM_SOFTWARE_PRIVILEGE = 169;		//高危行为管控

        /// <summary>
        /// This is numerically above the 174–185 filters declared after it, and 178 is absent from
        /// that run.
        /// </summary>
        public const Int32 POLICY_EX_MINOR_SYSTEM_NET_ACCESSCTRL_NEW = 186;	//系统访问权限管控
        public const Int32 POLICY_EX_MINOR_SYSTEM_NET_NETFLOWCTRL = 174;		//网络流量管控
        public const Int32 POLICY_EX_MINOR_SYSTEM_NET_NETFLOWSTAT = 175;		//网络流量统计
        public const Int32 POLICY_EX_MINOR_SYSTEM_NET_TERMINALVISIT = 176;	//终端QOS流量控制
        public const Int32 POLICY_EX_MINOR_SYSTEM_NET_PROTOCOLFILTER = 177;	//协议过滤管控
        public const Int32 POLICY_EX_MINOR_SYSTEM_NET_DNS = 179;		//DNS请求过滤
        public const Int32 POLICY_EX_MINOR_SYSTEM_NET_HTTP_HEADCONTROL = 180;	//HTTP头关键字过滤
        public const Int32 POLICY_EX_MINOR_SYSTEM_NET_FTP = 181;		//FTP行为过滤
        public const Int32 POLICY_EX_MINOR_SYSTEM_NET_TELNET = 182;		//TELNET行为过滤
        public const Int32 POLICY_EX_MINOR_SYSTEM_NET_NETBIOS = 183;		//NETBIOS行为过滤
        public const Int32 POLICY_EX_MINOR_SYSTEM_NET_NFS = 184;		//NFS行为过滤
        public const Int32 POLICY_EX_MINOR_SYSTEM_NET_SSL = 185;		//HTTPS/SSL证书过滤

        /// <summary>
        /// 187–195 form one contiguous P64 run with no gaps.
        /// </summary>
        public const Int32 POLICY_EX_MINOR_SYSTEM_P64_ENERGY_SAVING = 187;		//节能降耗（P64）
        public const Int32 POLICY_EX_MINOR_SYSTEM_NET_P64_ACCESSCTRL = 188;	//终端行为管控（P64）
        public const Int32 POLICY_EX_MINOR_SYSTEM_NET_P64_TRUSTEDNET = 189;	//可信外联（P64）
        public const Int32 POLICY_EX_MINOR_SYSTEM_NET_P64_UAC = 190;	//用户账户管控（P64）
        public const Int32 POLICY_EX_MINOR_SYSTEM_SOFTWARE_P64_CTRL = 191;		//软件管控（P64）
        public const Int32 POLICY_EX_MINOR_SYSTEM_P64_ENDPOINT_IDENTITY_LOCK = 192;		//终端身份锁（P64）
        public const Int32 POLICY_EX_MINOR_SYSTEM_P64_DEVCON = 193;	//设备管控（P64）
        public const Int32 POLICY_EX_MINOR_SYSTEM_P64_MOBILE_STORAGE_CONTROL = 194;	//移动介质管控（P64）
        public const Int32 POLICY_EX_MINOR_SYSTEM_NET_P64_HTTPFILTER = 195;		//HTTP请求过滤（P64）

        /// <summary>
        /// This has the same value, 180, as POLICY_EX_MINOR_SYSTEM_NET_HTTP_HEADCONTROL. The two
        /// names are interchangeable in comparisons and cannot both be case labels in one switch.
        /// </summary>
        public const Int32 POLICY_EX_MINOR_SYSTEM_NET_HTTPCONTROL = 180;		//HTTP头关键字过滤（U20C）

        /// <summary>
        /// DLP minor codes occupy 201–238, with screen codes at 211–220 and print codes at 221–224.
        /// 205, 214–216 and 225–230 have no entry.
        /// </summary>
        public const Int32 POLICY_EX_MINOR_DLP_DOC_FILEOPER = 201;		//公共服务：文件操作管控

        public const Int32 POLICY_EX_MINOR_DLP_DOC_RESERVED_202 = 202;		//*新功能：数据怎么用：固定介质远程访问管控*  综合文件透明加密/网络透明加密/单阻塞定点 做在一起，作为加密功能的一个扩展功能菜单进行配置

        public const Int32 POLICY_EX_MINOR_DLP_DOC_RESERVED_203 = 203;		//*新功能：核心数据保护* 综合文件透明加密/网络透明加密/单阻塞定点 做在一起，作为加密功能的一个扩展功能菜单进行配置

        public const Int32 POLICY_EX_MINOR_DLP_DOC_RIGTHMENU = 204;		//文件右键菜单管控
        public const Int32 POLICY_EX_MINOR_DLP_DOC_RESERVED_206 = 206;		//新功能：加密库防调试不想要了
        public const Int32 POLICY_EX_MINOR_DLP_DOC_RESERVED_207 = 207;		//新功能：安全函数 不想要了

        public const Int32 POLICY_EX_MINOR_DLP_P64_FILEFLOWTRACK = 208;		//文件流转跟踪（P64）
        public const Int32 POLICY_EX_MINOR_DLP_DOC_RESERVED_209 = 209;		//数据保护策略出域 不想要了
        public const Int32 POLICY_EX_MINOR_DLP_DOC_RESERVED_210 = 210;		//*新功能：核心数据保护*：文件访问控制：综合功能，替代原来的应用程序管控 做在一起，作为加密功能的一个扩展功能菜单进行配置

        public const Int32 POLICY_EX_MINOR_DLP_SCREEN_SNAPCTRL = 211;		//截屏控制
        public const Int32 POLICY_EX_MINOR_DLP_SCREEN_WATERMARK = 212;		//屏幕水印
        public const Int32 POLICY_EX_MINOR_DLP_SCREEN_WINDOWWATERMARK = 213;		//窗口水印

        public const Int32 POLICY_EX_MINOR_DLP_SCREEN_URLWATERMARK = 217;		//URL水印
        public const Int32 POLICY_EX_MINOR_DLP_SCREEN_P64_TRIGGERED_CAPTURE = 218;	//触发式截屏（P64）
        public const Int32 POLICY_EX_MINOR_DLP_SCREEN_P64_VEDIO = 219;		//录屏（P64）
        public const Int32 POLICY_EX_MINOR_DLP_SCREEN_P64_SNAPCTRL = 220;		//截屏管控（P64）

        public const Int32 POLICY_EX_MINOR_DLP_PRINT_MONITOR = 221;		//打印行为监控
        public const Int32 POLICY_EX_MINOR_DLP_PRINT_CTRL = 222;		//打印控制
        public const Int32 POLICY_EX_MINOR_DLP_PRINT_WATERMARK = 223;		//打印水印
        public const Int32 POLICY_EX_MINOR_DLP_PRINT_CTRL_NEW = 224;		//打印控制2.0
        public const Int32 POLICY_EX_MINOR_DLP_OTHERS_CLIPBOARD = 231;		//限制客户端进行复制
        public const Int32 POLICY_EX_MINOR_DLP_OTHERS_BANCLIPBOARD = 232;		//剪贴板阻止

        public const Int32 POLICY_EX_MINOR_DLP_OTHERS_RESERVED_233 = 233;		//*新功能：核心数据保护：域*：控制文件和程序 合入文件访问控制范畴

        public const Int32 POLICY_EX_MINOR_DLP_DOC_RIGTHMENU_NEW = 234;		//文件右键菜单管控2.0
        public const Int32 POLICY_EX_MINOR_DLP_DOC_FILE_WATERMARK = 235;		//文档水印
        public const Int32 POLICY_EX_MINOR_DLP_P64_OTHERS = 236;		//数据防护*其他（P64）
        public const Int32 POLICY_EX_MINOR_DLP_P64_FILEOPERCONTROL = 237;		//文件操作管控（P64）
        /// <summary>
        /// Numerically this follows 237, though its name groups it with the SCREEN codes at
        /// 211–220.
        /// </summary>
        public const Int32 POLICY_EX_MINOR_DLP_SCREEN_PHOTO_DETECT = 238;		//截屏检测（P64）

        /// <summary>
        /// Device codes 261–263 are consecutive, and 262 is the only one whose name lacks RESERVED.
        /// </summary>
        public const Int32 POLICY_EX_MINOR_DEVICE_RESERVED_261 = 261;		//保留顺序项261不使用
        public const Int32 POLICY_EX_MINOR_DEVICE_HARDWARECHANGE = 262;		//硬件变更监控
        public const Int32 POLICY_EX_MINOR_DEVICE_RESERVED_263 = 263;		//删除原来的RAID调整的POC，不想要了

        public const Int32 POLICY_EX_MINOR_DLP_DOC_BURN = 271;		//文件溯源刻录

        /// <summary>
        /// DES codes step by ten for the P64 variant, from 301 to 311. The decrypt pair 321–322
        /// shares the 32x decade, and BACKUPNEW follows at 352.
        /// </summary>
        public const Int32 POLICY_EX_MINOR_DES_DEFAULT = 301; //配置/策略生效中心
        public const Int32 POLICY_EX_MINOR_DES_P64_DEFAULT = 311; //配置/策略生效中心-64
        public const Int32 POLICY_EX_MINOR_DES_DECRYPT = 321; //透明数据解密
        public const Int32 POLICY_EX_MINOR_DES_DECRYPT_EX = 322; //透明数据解密
        public const Int32 POLICY_EX_MINOR_BACKUPNEW = 352;   //强制备份2.0

        /// <summary>
        /// This is the only entry in the 400 band.
        /// </summary>
        public const Int32 POLICY_EX_MINOR_ZEROTRUST_RUNTIME = 401;		//运行时可信功能

        /// <summary>
        /// 801–803 are contiguous and, like CUSTOM_LOCKSCREEN, are declared as int.
        /// </summary>
        public const int POLICY_EX_MINOR_SCREENBACKGROUND = 801;	//屏幕保护
        public const int POLICY_EX_MINOR_WORKORDER = 802;		//本地工单计数
        public const int POLICY_EX_MINOR_SENSITIVE = 803;		//敏感信息检测监控

        public const Int32 POLICY_DEBUG_SETTING = 1014;       //GM本地调试

        /// <summary>
        /// NAC codes are 1200, 1201 and 1211, leaving 1202–1210 unassigned.
        /// </summary>
        public const Int32 NAC_POLICY = 1200;  //NAC策略

        public const Int32 NAC_Ztrust_POLICY = 1201;  //NAC动态可信

        public const Int32 NAC_Auth_POLICY = 1211;  //NAC用户身份认证

        /// <summary>
        /// Web-software codes 1300–1305 are contiguous, and 1306 and 1307 are skipped before the
        /// store code 1308.
        /// </summary>
        public const Int32 POLICY_EX_WEB_SOFTWARE_BLACKLIST = 1300;	//软件安装黑名单
        public const Int32 POLICY_EX_WEB_SOFTWARE_WHITELIST = 1301;	//软件安装白名单
        public const Int32 POLICY_EX_WEB_SOFTWARE_CONTROL = 1302;	//软件安装管控
        public const Int32 POLICY_EX_WEB_SOFTWARE_ROOT = 1303;	//软件策略源
        public const Int32 POLICY_EX_WEB_SOFTWARE_PIRACY = 1304;	//软件盗版治理
        public const Int32 POLICY_EX_WEB_SOFTWARE_COMPLIANCE = 1305;	//软件资产合规管控
        public const Int32 POLICY_EX_WEB_SOFTWARE_STORE = 1308;	//U20C软件商店管控
    }
}
