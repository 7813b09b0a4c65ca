/*
 * Numbers the session mask bits for events such as policy, configuration, work-order, update and
 * device-control changes.
 */
namespace NSEC.Common
{
    public enum SessionMaskBit
    {
        /// <summary>
        /// The values cannot be OR-ed as flags without collisions, since 4|1 equals 5. As bit
        /// positions, the highest, 26, fits within a 32-bit mask.
        /// </summary>
        SessionMaskBit_POLICYCHANGED = 0,
        SessionMaskBit_UPDATEAVAILABLE = 1,
        SessionMaskBit_PCMARKCHANGED = 2,
        SessionMaskBit_DEAPPRESULT = 4,
        SessionMaskBit_DISKCRYPTTASK = 5,    //强制加密相关，废弃
        SessionMaskBit_CONFIGCHANGED = 9,
        SessionMaskBit_UNINSTALLAPPLICATION = 11,
        SessionMaskBit_POLICYCHANGEDEX = 12,
        SessionMaskBit_WORKORDER = 13, //工单相关
        SessionMaskBit_WORKORDERCANCEL = 14, //工单相关
        SessionMaskBit_TASKMANAGER = 15, //任务管理器启动停止
        SessionMaskBit_RESOURCE_REVISION_CHANGED = 19,
        SessionMaskBit_WINDOWSUPDATE = 23, //补丁管理
        SessionMaskBit_UEMSCRIPT = 24, //终端脚本
        SessionMaskBit_P64MOBILESTORAGECONTROLCHANGED = 25,
        SessionMaskBit_ENDPOINT_IDENTITY_LOCK_VERIFIER_CHANGED = 26
    }
}
