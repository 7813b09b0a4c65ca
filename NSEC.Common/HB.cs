/*
 * Declares Int32 heartbeat message-type codes numbered 1 through 6 without gaps, one for each kind
 * of heartbeat exchange between client and server.
 */
using System;

namespace NSEC.Common
{
    public class HB
    {
        public const Int32 HB_CMD_BASIC = 1;//基本心跳信息
        public const Int32 HB_CMD_MOREINFO = 2;//包含更多信息的心跳包
        public const Int32 HB_CMD_RESPONSE = 3;//服务器端响应客户端的信息
        public const Int32 HB_CMD_PUSHMSG = 4;//推送信息，弹出提示消息
        public const Int32 HB_CMD_TRAREQ = 5;//终端签入
        public const Int32 HB_CMD_NAC = 6;//NAC
    }
}
