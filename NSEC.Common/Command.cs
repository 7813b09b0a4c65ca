/*
 * Defines numeric command codes as constants: Int16 codes for endpoint operations and for message
 * forwarding, and Int32 codes in a separate group whose values overlap the forwarding ones. Codes
 * are unique only within a group, so a receiver must know which group a code belongs to before it
 * interprets the code.
 */
using System;
using NSEC.Common;

namespace NSEC.Common
{
    public class Command
    {
        /// <summary>
        /// Operation codes are sparse: 1, 5, 7, 14–16, 20–21, 24–25, 40 and 44 have no entry, so
        /// check a new code against this list before using it.
        /// </summary>
        public const Int16 CMD_NETSTATE = 2;
        public const Int16 CMD_TASKMGR = 3;
        public const Int16 CMD_RTWINDOW = 4;
        public const Int16 CMD_CLIENTFILE = 6;
        public const Int16 CMD_NSFTP = 8;
        public const Int16 CMD_RESTART = 9;
        public const Int16 CMD_SHUTDOWN = 10;
        public const Int16 CMD_SLEEP = 11;
        public const Int16 CMD_GETAUTORUNS = 12;
        public const Int16 CMD_DELAUTORUN = 13;
        public const Int16 CMD_ENUMSHARED = 17;
        public const Int16 CMD_DELETESHARED = 18;
        public const Int16 CMD_STARTVNCSERVER = 19;
        public const Int16 CMD_DELCAMERASNAPS = 22;
        public const Int16 CMD_CAMERASNAP = 23;
        public const Int16 CMD_WINSERVICES = 26;
        public const Int16 CMD_PERFORMANCE = 27;
        public const Int16 CMD_GETDISTRIBUTIONTASK = 28;
        public const Int16 CMD_OPERWINSERVICE = 29;
        public const Int16 CMD_RTSCREEN_EX = 30;
        public const Int16 CMD_RTSCREEN_FRAME = 31;
        public const Int16 CMD_USERSETTING = 32;
        public const Int16 CMD_COMPUTERNAMESETTING = 33;
        public const Int16 CMD_VNCREQUEST = 34;
        public const Int16 CMD_DELETETERMINAL = 35;
        public const Int16 CMD_GETUSBINFO = 36;
        public const Int16 CMD_CREATEDISK = 37;
        public const Int16 CMD_UNUSED_38 = 38;
        public const Int16 CMD_UNUSED_39 = 39;
        public const Int16 CMD_TASKSCHD = 41;
        public const Int16 CMD_SHELL = 42;
        public const Int16 CMD_RESTARTUPDATE = 43;
        public const Int16 CMD_RTSCREEN_STATUS = 45;
        public const Int16 CMD_FILE_RECOVERY_ENVIRONMENT = 46;

        /// <summary>
        /// Forwarding codes run from 101 to 108 without 103. They are Int16 like the operation
        /// codes above, which all stay below 101.
        /// </summary>
        public const Int16 CMD_FORWARD_AGENT = 101;		        		//发往agent
        public const Int16 CMD_FORWARD_SERVICE = 102;                	//发往service
        public const Int16 CMD_FORWARD_AGENT_TOKEN = 104;		        //发往agent，请求带有EPID
        public const Int16 CMD_FORWARD_SERVICE_TOKEN = 105;           //发往service，请求带有EPID
        public const Int16 CMD_FORWARD_ACONSOLE_TOKEN = 106;          //由agent发往console，请求带有EPID
        public const Int16 CMD_FORWARD_SCONSOLE_TOKEN = 107;          //由service发往console，请求带有EPID
        public const Int16 CMD_FORWARD_SUCCESS = 108;                 //中间件直接返回调用成功

        /// <summary>
        /// These are Int32, and 106 and 108 repeat CMD_FORWARD_ACONSOLE_TOKEN and
        /// CMD_FORWARD_SUCCESS, so one switch that mixes both groups cannot use those values as
        /// separate case labels.
        /// </summary>
        public const Int32 CMD_TS_MC_PCNOTIFY = 15;			//双向模拟
        public const Int32 CMD_TS_S_INTERNAL = 98;			//与64之间内部的处理
        public const Int32 CMD_TS_I_TRIAL = 106;               //兼容64
        public const Int32 CMD_TS_M_POSTACT = 108;           //向云端进行作业提交
        public const Int32 CMD_TS_M_POSTACT2 = 109;          //向云端进行作业提交,非用户态
        public const Int32 CMD_TS_M_POSTLIC = 113;           //LAN模式下向云端申请许可证
    }
}
