/*
 * Stores the trace in a PDF's XMP metadata as one custom property whose value is the trace XML
 * encoded with Base64Ex. GetRawDocTraceInfo looks the property up by its prefixed name and decodes
 * it. SetDocTraceInfo reads the existing trace, has DocTraceCommon append an entry, and rewrites
 * that property while keeping the rest of the metadata. Errors are logged and reported as false.
 */
using NSEC.Util;
using System;
using System.IO;
using System.Xml;

namespace JALTELIO.API.Doc.DocTrace.Impl
{
    public class PdfTrace
    {
        /// <summary>
        /// Returns false when the PDF has no metadata or no trace property. Errors while loading,
        /// parsing the XMP or decoding are logged and also give false.
        /// </summary>
        public static bool GetRawDocTraceInfo(string file, ref string xml)
        {
            bool isGet = false;

            using (DevExpress.Pdf.PdfDocumentProcessor pdfProcessor = new DevExpress.Pdf.PdfDocumentProcessor())
            {
                try
                {
                    pdfProcessor.LoadDocument(file);
                    DevExpress.Pdf.PdfDocument document = pdfProcessor.Document;
                    if (document.Metadata != null)
                    {
                        var xmpDoc = DevExpress.Pdf.Xmp.XmpDocument.FromString(document.Metadata.Data);
                        // The prefix and the local name are both the signature, matching the
                        // prefix registered in SetDocTraceInfo and the property name written
                        // there.
                        var sigProp = DocTraceConfig.SIG + ":" + DocTraceConfig.SIG;
                        var node = xmpDoc.GetSimpleValue(sigProp);
                        if (node != null)
                        {
                            xml = Base64Ex.Base64DecodeExUTF8(
                                (string)node.Value);
                            isGet = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log(LOG_LEVEL.ERROR, ex, "FileError!!");
                }
            }

            return isGet;
        }

        /// <summary>
        /// A decoded trace that fails to parse gives false, though Parse may already have added
        /// some entries to info.
        /// </summary>
        public static bool GetDocTraceInfo(string file, ref DocTraceInfo info)
        {
            bool isGet = false;

            String xml = String.Empty;
            if (GetRawDocTraceInfo(file, ref xml))
            {
                // 读取成功，解析信息
                isGet = DocTraceCommon.Parse(xml, ref info);
            }

            return isGet;
        }

        public static bool SetDocTraceInfo(string file, bool force, string trigger)
        {
            bool isSuccess = false;

            // 读取当前文件信息
            DocTraceInfo curInfo = new DocTraceInfo();
            // The result is ignored: an absent or unreadable trace leaves curInfo empty, so the
            // written trace holds only the new entry and overwrites any unreadable old value.
            GetDocTraceInfo(file, ref curInfo);

            // 生成最新的追踪信息列表
            if (DocTraceCommon.GenerateNewTraceData(force, ref curInfo, trigger))
            {
                XmlDocument newDoc = DocTraceCommon.Serialize(curInfo);
                using (DevExpress.Pdf.PdfDocumentProcessor pdfProcessor = new DevExpress.Pdf.PdfDocumentProcessor())
                {
                    try
                    {
                        // Loaded from a copy in memory, so no handle on the file stops the save over it.
                        pdfProcessor.LoadDocument(new MemoryStream(File.ReadAllBytes(file)));
                        DevExpress.Pdf.PdfDocument document = pdfProcessor.Document;
                        DevExpress.Pdf.Xmp.XmpDocument xmpDoc;
                        // With no usable metadata a new XMP document is built. Otherwise the
                        // existing properties are kept, and only the trace property is set or
                        // overwritten.
                        if (document.Metadata == null ||
                            String.IsNullOrEmpty(document.Metadata.Data))
                        {
                            xmpDoc = new DevExpress.Pdf.Xmp.XmpDocument();
                        }
                        else
                        {
                            xmpDoc = DevExpress.Pdf.Xmp.XmpDocument.FromString(document.Metadata.Data);
                        }

                        // The namespace URI is bound to the signature prefix so that the property
                        // lands under the name GetRawDocTraceInfo queries.
                        const string traceNamespaceUri = "https://www.docvendor.example";
                        xmpDoc.RegisterNamespace(traceNamespaceUri, DocTraceConfig.SIG);
                        var customProp = new DevExpress.Pdf.Xmp.CustomProperties(xmpDoc, traceNamespaceUri);
                        // For an XmlDocument, InnerXml is its full markup with the root element
                        // included.
                        customProp[DocTraceConfig.SIG] = Base64Ex.Base64EncodeExUTF8(newDoc.InnerXml);
                        document.SetMetadata(xmpDoc);
                        // The file is saved in place over the one that was loaded. Errors are
                        // logged and reported as failure.
                        pdfProcessor.SaveDocument(file);
                        isSuccess = true;
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(LOG_LEVEL.ERROR, ex, "PdfError!!");
                    }
                }
            }
            else
            {
                // The trace already ends with this uid's entry.
                isSuccess = true;
            }

            return isSuccess;
        }
    }
}
