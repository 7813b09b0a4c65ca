// Stand-in for the DevExpress document API (DevExpress.Pdf): only the members JALTELIO.API.Doc calls.
// Text is read through PdfPig.
using System;
using System.Linq;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace DevExpress.Pdf
{
    public class PdfDocumentProcessor : IDisposable
    {
        private string _file;

        public void LoadDocument(string file)
        {
            if (!System.IO.File.Exists(file))
            {
                throw new System.IO.FileNotFoundException("PDF file not found.", file);
            }
            _file = file;
        }

        /// <summary>
        /// Every page's text, in page order.
        /// </summary>
        public string GetText()
        {
            using (UglyToad.PdfPig.PdfDocument document = UglyToad.PdfPig.PdfDocument.Open(_file))
            {
                return string.Join(Environment.NewLine,
                    document.GetPages().Select(page => ContentOrderTextExtractor.GetText(page)));
            }
        }

        public void CloseDocument()
        {
            _file = null;
        }

        public void Dispose()
        {
            CloseDocument();
        }
    }
}
