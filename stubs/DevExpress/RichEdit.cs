// Stand-in for the DevExpress document API (DevExpress.XtraRichEdit): only the members JALTELIO.API.Doc
// calls. OpenXml-family documents are read through DocumentFormat.OpenXml; no served package reads
// Doc, Dot, Rtf, OpenDocument or ePub, so those throw NotSupportedException.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using DevExpress.Office;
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

        public API.Native.Document Document { get; } = new API.Native.Document();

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

namespace DevExpress.XtraRichEdit.API.Native
{
    public interface ICustomXmlPart
    {
        XmlDocument CustomXmlPartDocument { get; }
    }

    public class Document
    {
        private byte[] _content;

        /// <summary>
        /// The main document part's custom XML parts.
        /// </summary>
        public CustomXmlPartCollection CustomXmlParts { get; private set; } = new CustomXmlPartCollection();

        /// <summary>
        /// Only OpenXml-family documents can be loaded; anything else throws NotSupportedException.
        /// </summary>
        public void LoadDocument(string file)
        {
            byte[] content = File.ReadAllBytes(file);
            var parts = new CustomXmlPartCollection();
            try
            {
                using (var stream = new MemoryStream(content))
                using (WordprocessingDocument document = WordprocessingDocument.Open(stream, false))
                {
                    parts.Load(document.MainDocumentPart);
                }
            }
            catch (Exception ex)
            {
                throw new NotSupportedException("Only OpenXml Word documents can be loaded: " + file, ex);
            }
            _content = content;
            CustomXmlParts = parts;
        }

        public void SaveDocument(string file, DocumentFormat format)
        {
            if (!RichEditDocumentServer.IsOpenXml(format))
            {
                throw new NotSupportedException("Word documents in the " + format + " format cannot be saved.");
            }
            using (var stream = new MemoryStream())
            {
                stream.Write(_content, 0, _content.Length);
                using (WordprocessingDocument document = WordprocessingDocument.Open(stream, true))
                {
                    CustomXmlParts.Save(document.MainDocumentPart);
                }
                File.WriteAllBytes(file, stream.ToArray());
            }
        }
    }
}
