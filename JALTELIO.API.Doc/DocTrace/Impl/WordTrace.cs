/*
 * Reads and updates the trace history kept in a Word document's custom XML parts, using the
 * DevExpress RichEdit server. GetDocTraceInfo gets the raw XML and hands it to
 * DocTraceCommon.Parse. SetDocTraceInfo first reads the current history, lets GenerateNewTraceData
 * decide whether to append an entry, serializes the list, and then writes it back into the loaded
 * document. The file is saved only for known extensions. Errors are logged and returned as false
 * rather than thrown.
 */
using System;
using NSEC.Util;
using System.Xml;
using DevExpress.XtraRichEdit.API.Native;
using System.IO;

namespace JALTELIO.API.Doc.DocTrace.Impl
{
    /// <summary>
    /// Keeps the trace XML in a custom XML part of a Word document through DevExpress RichEdit.
    /// </summary>
    public class WordTrace
    {
        /// <summary>
        /// 获取原始的追踪信息
        /// </summary>
        /// <param name="file">文档路径</param>
        /// <param name="xml">追踪信息</param>
        /// <returns>读取成功/失败</returns>
        public static Boolean GetRawDocTraceInfo(String file, ref String xml)
        {
            Boolean isGet = false;
            using (DevExpress.XtraRichEdit.RichEditDocumentServer wordDocument = new DevExpress.XtraRichEdit.RichEditDocumentServer())
            {
                try
                {
                    Document doc = wordDocument.Document;
                    // 解析
                    doc.LoadDocument(file);
                    // No break here, so the last part containing SIG wins.
                    foreach (ICustomXmlPart part in doc.CustomXmlParts)
                    {
                        // IndexOf must be greater than 0, so the tag has to appear after the start
                        // of the text. A part whose XML begins exactly with the SIG tag is not
                        // matched.
                        if (part.CustomXmlPartDocument.InnerXml.IndexOf(DocTraceConfig.SIG) > 0)
                        {
                            xml = part.CustomXmlPartDocument.InnerXml;
                            isGet = true;
                        }
                    }

                }
                catch (Exception ex)
                {
                    // A load or part-access error is logged and swallowed, so callers only see
                    // false.
                    Logger.Log(LOG_LEVEL.ERROR, ex, "WordError!!");
                }
            }
            return isGet;
        }


        /// <summary>
        /// 读取文档追踪信息
        /// </summary>
        /// <param name="file">文档路径</param>
        /// <param name="info">追踪信息</param>
        /// <returns>成功/失败</returns>
        public static Boolean GetDocTraceInfo(String file, ref DocTraceInfo info)
        {
            Boolean isGet = false;

            String xml = String.Empty;
            if (GetRawDocTraceInfo(file, ref xml))
            {
                // 读取成功，解析信息
                isGet = DocTraceCommon.Parse(xml, ref info);
            }

            return isGet;
        }


        /// <summary>
        /// 设置文档追踪信息
        /// </summary>
        /// <param name="file">文档路径</param>
        /// <param name="force">强制增加条目</param>
        /// <returns>设置结果</returns>
        public static Boolean SetDocTraceInfo(String file, Boolean force, String trigger)
        {
            Boolean isSuccess = false;

            // 读取当前文件信息
            DocTraceInfo curInfo = new DocTraceInfo();
            // The result is ignored. Parse adds entries as it goes, so if it fails on a later
            // child node, curInfo keeps the entries read before the failure and new data is
            // appended to that partial list.
            GetDocTraceInfo(file, ref curInfo);

            // 生成最新的追踪信息列表
            if (DocTraceCommon.GenerateNewTraceData(force, ref curInfo, trigger))
            {
                XmlDocument newDoc = DocTraceCommon.Serialize(curInfo);
                using (DevExpress.XtraRichEdit.RichEditDocumentServer wordDocument = new DevExpress.XtraRichEdit.RichEditDocumentServer())
                {
                    try
                    {
                        Document doc = wordDocument.Document;

                        // 解析
                        doc.LoadDocument(file);

                        // 寻找追踪信息块
                        bool isReplaced = false;
                        // Every matching part is overwritten. If none matches, a new part is
                        // added.
                        foreach (ICustomXmlPart part in doc.CustomXmlParts)
                        {
                            // 找到存储追踪信息的部分
                            if (part.CustomXmlPartDocument.InnerXml.IndexOf(DocTraceConfig.SIG) > 0)
                            {
                                XmlDocument tempDoc = part.CustomXmlPartDocument;
                                if (tempDoc.InnerXml.IndexOf(DocTraceConfig.SIG) > 0)
                                {
                                    // This replaces the whole part content with the serialized
                                    // root SIG element, its ID attribute and every item, not just
                                    // the new entry.
                                    tempDoc.InnerXml = newDoc.OuterXml;
                                    isReplaced = true;
                                }
                            }
                        }

                        // 没有找到块，添加一个新的追踪信息块
                        if (!isReplaced)
                        {
                            // This path is taken when no part matched, for example the first trace
                            // written to a document that has none.
                            doc.CustomXmlParts.Add(newDoc);
                        }

                        // Extensions not listed here are never saved, so changes to them are lost
                        // and reported as failure.
                        var fileExtension = Path.GetExtension(file).ToLower();
                        // The extension is lowercased, so ".DOCX" still matches here, unlike the
                        // case-sensitive extension checks in the Excel code.
                        if (fileExtension.Equals(".docx"))
                        {
                            doc.SaveDocument(file, DevExpress.XtraRichEdit.DocumentFormat.OpenXml);
                            isSuccess = true;
                        }
                        else if (fileExtension.Equals(".doc") ||
                                 fileExtension.Equals(".wps") ||
                                 fileExtension.Equals(".wpt"))
                        {
                            // .wps and .wpt files are written back in the binary .doc format under
                            // their original name.
                            doc.SaveDocument(file, DevExpress.XtraRichEdit.DocumentFormat.Doc);
                            isSuccess = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // isSuccess is set only after a save returns, so any failure in loading,
                        // part replacement or saving leaves it false.
                        Logger.Log(LOG_LEVEL.ERROR, ex, "WordError!!");
                    }
                }
            }
            else
            {
                // The trace already ends with this uid's entry.
                isSuccess = true;
            }

            // True means either the file was saved with the new entry, or no entry was needed at
            // all.
            return isSuccess;
        }
    }
}
