/*
 * Routes trace reads and writes to a format-specific handler chosen by file extension. GetDocType
 * maps the extension to a type code, and each public method sends Word files to WordTrace, Excel
 * files to ExcelTrace and PDFs to PdfTrace, throwing for anything else. A trace is a DocTraceInfo
 * holding a document ID and an ordered list of DocTraceMeta entries, which the handlers read from
 * the file and write back into it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NSEC.Util;
using JALTELIO.API.Doc.DocTrace.Impl;

namespace JALTELIO.API.Doc.DocTrace
{
    /// <summary>
    /// One trace entry. DocTraceCommon fills id and uid from NativeMethod calls and stores time as
    /// whole UTC Unix seconds written as a decimal string.
    /// </summary>
    public class DocTraceMeta
    {
        public String id;
        public String uid;
        public String trigger_process;	// Trigger Process Name
        public String time;
    }

    /// <summary>
    /// DocID is the document-wide identifier and gets a new GUID on the first write that adds an
    /// entry while it is empty. DocTrace keeps entries in append order, oldest first.
    /// </summary>
    public class DocTraceInfo
    {
        public String DocID;
        public List<DocTraceMeta> DocTrace = new List<DocTraceMeta>();
    }

    class DocTraceConfig
    {
        /// <summary>
        /// Serves as the root XML element name of the trace, the marker searched for in Excel
        /// custom XML parts, and both the XMP prefix and the property name used in PDFs.
        /// </summary>
        public static String SIG = "nsec_doc_trace";
    }

    /// <summary>
    /// 文档追踪功能
    /// </summary>
    public static class DocTrace
    {
        private const int DocTypeUnsupported = 0;
        private const int DocTypeWord = 1;
        private const int DocTypeExcel = 2;
        private const int DocTypePowerPoint = 3;
        private const int DocTypePdf = 4;

        /// <summary>
        /// Lowercases the extension, so .PDF and .pdf match alike. .ppt and .pptx get the
        /// PowerPoint code, but no public method here dispatches it, so they fall into the
        /// unsupported branch along with .doc, .xls and files with no extension.
        /// </summary>
        private static int GetDocType(String file)
        {
            String extFormat = Path.GetExtension(file).ToLower();
            if (extFormat.Equals(".docx") ||
                extFormat.Equals(".wps") ||
                extFormat.Equals(".wpt"))
            {
                return DocTypeWord;
            }
            if (extFormat.Equals(".xlsx") ||
                extFormat.Equals(".et") ||
                extFormat.Equals(".ett"))
            {
                return DocTypeExcel;
            }
            if (extFormat.Equals(".ppt") ||
                extFormat.Equals(".pptx"))
            {
                return DocTypePowerPoint;
            }
            if (extFormat.Equals(".pdf"))
            {
                return DocTypePdf;
            }
            return DocTypeUnsupported;
        }

        /// <summary>
        /// 读取文档追踪信息
        /// </summary>
        /// <param name="file">文档路径</param>
        /// <param name="xml">追踪信息</param>
        /// <returns>成功/失败</returns>
        public static Boolean GetRawDocTraceInfo(String file, ref String xml)
        {
            Boolean isGet = false;

            var docType = GetDocType(file);
            if (docType == DocTypeWord)
            {
                // word
                isGet = WordTrace.GetRawDocTraceInfo(file, ref xml);
            }
            else if (docType == DocTypeExcel)
            {
                // excel
                isGet = ExcelTrace.GetRawDocTraceInfo(file, ref xml);
            }
            else if (docType == DocTypePdf)
            {
                // pdf
                isGet = PdfTrace.GetRawDocTraceInfo(file, ref xml);
            }
            else
            {
                throw new Exception("UnSupported File Format");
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

            var docType = GetDocType(file);
            if (docType == DocTypeWord)
            {
                // word
                isGet = WordTrace.GetDocTraceInfo(file, ref info);
            }
            else if (docType == DocTypeExcel)
            {
                // excel
                isGet = ExcelTrace.GetDocTraceInfo(file, ref info);
            }
            else if (docType == DocTypePdf)
            {
                // pdf
                isGet = PdfTrace.GetDocTraceInfo(file, ref info);
            }
            else
            {
                throw new Exception("UnSupported File Format");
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

            // True when the trace was written, or already ended with this uid's entry.
            var docType = GetDocType(file);
            if (docType == DocTypeWord)
            {
                // word
                isSuccess = WordTrace.SetDocTraceInfo(file, force, trigger);
            }
            else if (docType == DocTypeExcel)
            {
                // excel
                isSuccess = ExcelTrace.SetDocTraceInfo(file, force, trigger);
            }
            else if (docType == DocTypePdf)
            {
                // pdf
                isSuccess = PdfTrace.SetDocTraceInfo(file, force, trigger);
            }
            else
            {
                throw new Exception("UnSupported File Format");
            }

            return isSuccess;
        }
    }
}
