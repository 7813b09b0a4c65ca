/*
 * Extracts plain text from a word-processing document by loading it into a DevExpress
 * RichEditDocumentServer in the given format and reading its Text. Text is assigned only after
 * both steps succeed, so any error is rethrown, and the server is always disposed.
 */
using System;
using DevExpress.XtraRichEdit;

namespace JALTELIO.API.Doc.DocText.DocType
{
    internal class Word
    {
        internal static string Convert(string file, DevExpress.XtraRichEdit.DocumentFormat format)
        {
            string txt = string.Empty;
            RichEditDocumentServer server = new RichEditDocumentServer();

            try
            {
                server.LoadDocument(file, format);
                txt = server.Text;
            }
            catch (Exception e)
            {
                if (txt.Length == 0)
                {
                    throw e;
                }
                //获取到部分数据 直接返回
            }
            finally
            { 
                server.Dispose();
            }

            return txt; 
        }
    }
}
