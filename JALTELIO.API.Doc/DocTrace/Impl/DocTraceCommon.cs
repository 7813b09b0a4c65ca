/*
 * Shared core for the format handlers. Parse reads trace XML into a DocTraceInfo,
 * GenerateNewTraceData decides whether to append an entry for the current uid, and Serialize turns
 * the list back into XML. The Excel and PDF handlers call them in that order before storing the
 * resulting XML in the file.
 */
using System;
using System.Text;
using System.Xml;
using NSEC.Util;

namespace JALTELIO.API.Doc.DocTrace.Impl
{
    class DocTraceCommon
    {
        /// <summary>
        /// 解析推送信息
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        internal static Boolean Parse(String xml, ref DocTraceInfo info)
        {
            var isParsed = false;

            try
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(xml);

                // If the root element is absent, the cast yields null and the next line throws;
                // the catch turns that into a false result.
                XmlElement nodeInfo = (XmlElement)xmlDoc.SelectSingleNode(DocTraceConfig.SIG);
                info.DocID = nodeInfo.GetAttribute("ID");

                // Every child is cast to XmlElement whatever its name. A comment child makes the
                // cast throw, so the method returns false with the entries before it already added
                // to info.
                foreach (XmlElement node in nodeInfo.ChildNodes)
                {
                    var meta = new DocTraceMeta();
                    meta.id = node.GetAttribute("id");
                    meta.uid = node.GetAttribute("uid");
                    meta.time = node.GetAttribute("time");
                    meta.trigger_process = node.GetAttribute("trigger_process");
                    info.DocTrace.Add(meta);
                }
                isParsed = true;

            }
            catch (Exception)
            {
            }


            return isParsed;
        }

        /// <summary>
        /// 生成新的追踪条目
        /// </summary>
        /// <param name="force"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        internal static Boolean GenerateNewTraceData(Boolean force, ref DocTraceInfo info, String trigger)
        {
            Boolean isGenerated = false;
            StringBuilder uid = new StringBuilder(64);
            NativeMethod.GetUid(uid);
            StringBuilder id = new StringBuilder(64);
            NativeMethod.GetGlobalID(id);

            if (force)
            {
                // Convert.ToInt64 rounds to the nearest whole number, so 1000.6 seconds after the
                // epoch is stored as "1001".
                var ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                String time = Convert.ToInt64(ts.TotalSeconds).ToString();

                var newMeta = new DocTraceMeta() 
                { id = id.ToString(), uid = uid.ToString(), time = time, trigger_process = trigger} ;
                info.DocTrace.Add(newMeta);
                isGenerated = true;
            }
            else
            {
                if (info.DocTrace.Count == 0 || 
                    (!info.DocTrace[info.DocTrace.Count - 1].uid.Equals(uid.ToString())))
                {
                    var ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    String time = Convert.ToInt64(ts.TotalSeconds).ToString();

                    var newMeta = new DocTraceMeta()
                    { id = id.ToString(), uid = uid.ToString(), time = time, trigger_process = trigger };
                    info.DocTrace.Add(newMeta);
                    isGenerated = true;
                }
            }

            // A new DocID is assigned only when an entry was added, so a call that adds nothing
            // leaves info exactly as it was.
            if (isGenerated && String.IsNullOrEmpty(info.DocID))
            {
                info.DocID = Guid.NewGuid().ToString();
            }

            return isGenerated;
        }


        /// <summary>
        /// 序列化信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        internal static XmlDocument Serialize(DocTraceInfo info)
        {
            var newDoc = new XmlDocument();
            var tagSetInfo = newDoc.CreateElement(DocTraceConfig.SIG);
            tagSetInfo.SetAttribute("ID", info.DocID);
            newDoc.AppendChild(tagSetInfo);
            foreach (var e in info.DocTrace)
            {
                XmlElement node = newDoc.CreateElement("item");
                node.SetAttribute("id", e.id);
                node.SetAttribute("uid", e.uid);
                node.SetAttribute("time", e.time);
                node.SetAttribute("trigger_process", e.trigger_process);
                tagSetInfo.AppendChild(node);
            }

            return newDoc;
        }
    }
}
