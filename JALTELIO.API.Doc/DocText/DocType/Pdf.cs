using DevExpress.Pdf;
using System;
using System.Linq;

namespace JALTELIO.API.Doc.DocText.DocType
{
    //  <summary>
    // convert pdf to text
    // </summary>
    // <param name="file">file abs path</param>
    // <returns></returns>
    internal class Pdf
    {
        internal static string Convert(string file)
        {
            string txt = string.Empty;
            PdfDocumentProcessor processor = new PdfDocumentProcessor();
            try
            {
                //load file
                processor.LoadDocument(file);

                //extract all text from file
                txt = processor.GetText();
            }
            catch (Exception e)
            {
                // Text obtained before a failure is returned; a failure with no text at all is
                // rethrown.
                if (txt.Length == 0)
                {
                    throw e;
                }
                //获取到部分数据 直接返回
            }
            finally
            {
                //close file
                processor.CloseDocument();
                processor.Dispose();
            }
            
            return txt;
        } 
    }
}
