// Stand-in for the DevExpress document API (DevExpress.XtraRichEdit): only the members JALTELIO.API.Doc
// calls. OpenXml-family documents are read through DocumentFormat.OpenXml; no served package reads
// Doc, Dot, Rtf, OpenDocument or ePub, so those throw NotSupportedException.
using System;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Paragraph = DocumentFormat.OpenXml.Wordprocessing.Paragraph;

namespace DevExpress.XtraRichEdit
{
    public enum DocumentFormat
    {
        Doc,
        OpenXml,
        Rtf,
        OpenDocument,
        ePub,
        Docm,
        Dotm,
        Dotx,
        Dot
    }

    public class RichEditDocumentServer : IDisposable
    {
        /// <summary>
        /// The body's paragraphs, one per line.
        /// </summary>
        public string Text { get; private set; } = string.Empty;

        public void LoadDocument(string file, DocumentFormat format)
        {
            if (!IsOpenXml(format))
            {
                throw new NotSupportedException("Word documents in the " + format + " format are not supported.");
            }

            using (WordprocessingDocument document = WordprocessingDocument.Open(file, false))
            {
                Text = string.Join(Environment.NewLine,
                    document.MainDocumentPart.Document.Body.Descendants<Paragraph>().Select(p => p.InnerText));
            }
        }

        internal static bool IsOpenXml(DocumentFormat format)
        {
            return format == DocumentFormat.OpenXml || format == DocumentFormat.Docm ||
                   format == DocumentFormat.Dotm || format == DocumentFormat.Dotx;
        }

        public void Dispose()
        {
        }
    }
}
