/*
 * Names the Redis message queues shared by the middleware and the microservices, as string
 * constants whose values match their field names.
 */
using System;

namespace NSEC.Common
{
    /// <summary>
    /// 中间件和微服务redis缓存消息队列
    /// </summary>
    public class RedisPipeline
    {
        /// <summary>
        /// Being const, these strings are compiled into every referencing assembly, so changing one
        /// requires rebuilding all of them, and every process using a key must agree on its exact
        /// text.
        /// </summary>
        public const String hb_push_msg = "hb_push_msg";
        public const String hb_push_msg_ack = "hb_push_msg_ack";

        public const String cs_endpoint_delete = "cs_endpoint_delete";
        public const String cs_endpoint_update = "cs_endpoint_update";
        public const String cs_endpoint_insert = "cs_endpoint_insert";
        public const String cs_endpoint_win_sessions_update = "cs_endpoint_win_sessions_update";

        public const String cs_dept_insert = "cs_dept_insert";
        public const String cs_dept_update = "cs_dept_update";
        public const String cs_dept_delete = "cs_dept_delete";

        public const String cs_client_update = "cs_client_update";
        public const String cs_client_heartbeat = "cs_client_heartbeat";
        public const String cs_endpoint_policy_msg = "cs_endpoint_policy_msg";

        public const String cs_policy_notify = "cs_policy_notify";

        public const String cs_policy2_notify = "cs_policy2_notify";

        // 远程协助用的redis队列
        public const String cs_req_act = "cs_req_act";
        public const String cs_res_act = "cs_res_act";

        /// <summary>
        /// Request and response names come in cs_req_/cs_res_ pairs, as with act above.
        /// </summary>
        public const String cs_req_reqcode = "cs_req_reqcode";
        public const String cs_res_reqcode = "cs_res_reqcode";
    }
}
