/*
 * Reads and writes the trace XML kept as a custom XML part inside a spreadsheet. Files whose
 * extension is exactly .xlsx go through the Open XML SDK, and .et and .ett are passed over. Any
 * other extension goes through the DevExpress Workbook, including .XLSX in upper case, because the
 * comparison here is case-sensitive. SetDocTraceInfo reads the existing trace, appends an entry
 * via DocTraceCommon, then replaces the matching part or adds a new one.
 */
using DevExpress.Spreadsheet;
using DocumentFormat.OpenXml.Packaging;
using NSEC.Util;
using System;
using System.IO;
using System.Xml;

namespace JALTELIO.API.Doc.DocTrace.Impl
{
    public class ExcelTrace
    {
        /// <summary>
        /// Returns false for a missing file, for .et and .ett, and when no part carries the
        /// signature. Errors inside either reader are swallowed and also give false.
        /// </summary>
        public static bool GetRawDocTraceInfo(string file, ref string xml)
        {
            bool isGet = false;
            // 检查文件是否存在
            if (!File.Exists(file))
            {
                return isGet;
            }

            // 读取信息
            var extFormat = Path.GetExtension(file);
            if (extFormat == ".et" || extFormat == ".ett")
            {
                // .et/.ett 文件不处理
            }
            else if (extFormat == ".xlsx")
            {
                isGet = GetRawExcelTraceXlsx(file, ref xml);
            }
            else
            {
                isGet = GetRawExcelTrace(file, ref xml);
            }

            return isGet;
        }


        /// <summary>
        /// A trace that fails to parse also gives false, though Parse may already have added some
        /// entries to info.
        /// </summary>
        public static bool GetDocTraceInfo(string file, ref DocTraceInfo info)
        {
            bool isGet = false;

            var xml = string.Empty;
            if (GetRawDocTraceInfo(file, ref xml))
            {
                // 读取成功，解析信息
                isGet = DocTraceCommon.Parse(xml, ref info);
            }
            return isGet;
        }

        /// <summary>
        /// A missing or unreadable trace is not treated as an error here: curInfo stays empty, so
        /// the trace written back starts with just the new entry.
        /// </summary>
        public static bool SetDocTraceInfo(string file, bool force, string trigger)
        {
            bool isSuccess = false;
            // 读取当前文件信息
            var curInfo = new DocTraceInfo();
            GetDocTraceInfo(file, ref curInfo);

            // 生成最新的追踪信息列表
            if (DocTraceCommon.GenerateNewTraceData(force, ref curInfo, trigger))
            {
                try
                {
                    // 检查文件是否存在
                    if (!File.Exists(file))
                    {
                        return isSuccess;
                    }

                    XmlDocument newDoc = DocTraceCommon.Serialize(curInfo);
                    var extFormat = Path.GetExtension(file);
                    // For .et and .ett nothing is written and the method returns false. When no
                    // new entry is needed, the outer else still reports true for these extensions.
                    if (extFormat == ".et" || extFormat == ".ett")
                    {
                        // .et/.ett 文件不处理
                    }
                    else if (extFormat == ".xlsx")
                    {
                        SetExcelTraceXlsx(file, newDoc.OuterXml);
                        isSuccess = true;

                    }
                    else
                    {
                        SetExcelTrace(file, newDoc);
                        isSuccess = true;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions rethrown by either writer, including invalid-workbook errors, are
                    // logged here and reported as false rather than propagated.
                    Logger.Log(LOG_LEVEL.ERROR, ex, "ExcelError!!");
                }
            }
            else
            {
                // The trace already ends with this uid's entry.
                isSuccess = true;
            }

            return isSuccess;
        }

        /// <summary>
        /// Opens the package read-only and returns the full text of the first part containing the
        /// signature. Any error, such as a file that is not a valid package, gives false.
        /// </summary>
        private static bool GetRawExcelTraceXlsx(string file, ref string xml)
        {
            bool isGet = false;
            try
            {
                using (SpreadsheetDocument document = SpreadsheetDocument.Open(file, false))
                {
                    foreach (CustomXmlPart part in document.WorkbookPart.CustomXmlParts)
                    {
                        using (StreamReader s = new StreamReader(part.GetStream()))
                        {
                            var text = s.ReadToEnd();
                            if (!string.IsNullOrEmpty(text) && text.IndexOf(DocTraceConfig.SIG) > 0)
                            {
                                xml = text;
                                isGet = true;
                                break;
                            }
                            s.Close();
                        }
                    }
                }
            }
            catch(Exception)
            {
            }
            return isGet;
        }

        /// <summary>
        /// 获取原始xml信息
        /// </summary>
        /// <param name="file"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        private static bool GetRawExcelTrace(string file, ref string xml)
        {
            bool isGet = false;

            using (Workbook workbook = new Workbook())
            {
                try
                {
                    using (FileStream s = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        workbook.LoadDocument(s);
                    }
                    foreach (ICustomXmlPart part in workbook.CustomXmlParts)
                    {
                        // A trace part's InnerXml starts with the "<" of the signature root tag,
                        // putting the signature at index 1, which is why the > 0 test matches it.
                        if (part.CustomXmlPartDocument.InnerXml.IndexOf(DocTraceConfig.SIG) > 0)
                        {
                            xml = part.CustomXmlPartDocument.InnerXml;
                            isGet = true;
                        }
                    }
                }
                catch
                {
                }
            }

            return isGet;
        }


        /// <summary>
        /// The document is opened for editing, and the Open XML SDK saves its changes to the file
        /// when it is disposed at the end of the using block.
        /// </summary>
        private static void SetExcelTraceXlsx(string file, string xml)
        {
            try
            {
                using (SpreadsheetDocument doc = SpreadsheetDocument.Open(file, true))
                {
                    WorkbookPart workbookpart = doc.WorkbookPart;

                    foreach (CustomXmlPart part in workbookpart.CustomXmlParts)
                    {
                        using (StreamReader s = new StreamReader(part.GetStream()))
                        {
                            var text = s.ReadToEnd();
                            if (!string.IsNullOrEmpty(text) && text.IndexOf(DocTraceConfig.SIG) > 0)
                            {
                                // Deleting the part changes the collection being enumerated, so
                                // the loop must stop right away. Only the first matching part is
                                // removed.
                                workbookpart.DeletePart(part);
                                break;
                            }
                            s.Close();
                        }
                    }
                    // A new part is always added, so when nothing matched, the trace simply sits
                    // alongside the workbook's other custom parts.
                    CustomXmlPart xmlPart = workbookpart.AddCustomXmlPart(CustomXmlPartType.CustomXml);
                    using (StreamWriter writer = new StreamWriter(xmlPart.GetStream()))
                    {
                        writer.Write(xml);
                        writer.Flush();
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 设置文档追踪信息
        /// </summary>
        /// <param name="file"></param>
        /// <param name="newDoc"></param>
        private static void SetExcelTrace(string file, XmlDocument newDoc)
        {
            try
            {
                using (Workbook workbook = new Workbook())
                {
                    // Invalid workbooks throw here and so are never saved. SetDocTraceInfo logs
                    // the error and reports failure.
                    workbook.Options.Import.ThrowExceptionOnInvalidDocument = true;
                    workbook.LoadDocument(file);

                    bool isReplaced = false;

                    // Every matching part has its XML replaced wholesale by the new trace; the
                    // inner check repeats the outer one.
                    foreach (ICustomXmlPart part in workbook.CustomXmlParts)
                    {
                        // 找到存储追踪信息的部分
                        if (part.CustomXmlPartDocument.InnerXml.IndexOf(DocTraceConfig.SIG) > 0)
                        {
                            System.Xml.XmlDocument tempDoc = part.CustomXmlPartDocument;
                            if (tempDoc.InnerXml.IndexOf(DocTraceConfig.SIG) > 0)
                            {
                                tempDoc.InnerXml = newDoc.OuterXml;
                                isReplaced = true;
                            }
                        }
                    }

                    // 没有找到块，添加一个新的追踪信息块
                    if (!isReplaced)
                    {
                        workbook.CustomXmlParts.Add(newDoc);
                    }

                    // The workbook is saved back over the same path it was loaded from.
                    workbook.SaveDocument(file);
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
