// Stand-in for the DevExpress document API (DevExpress.XtraRichEdit): only the members JALTELIO.API.Doc
// calls. OpenXml-family documents are read through DocumentFormat.OpenXml, Rtf through RtfPipe's HTML,
// OpenDocument text from its content.xml and ePub through VersOne.Epub; no served package reads Doc or
// Dot, so those throw NotSupportedException. A new document's sections and images are exported to PDF
// through PDFsharp.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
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

        /// <summary>
        /// Point is the one unit: sizes and margins are in points.
        /// </summary>
        public DocumentUnit Unit { get; set; } = DocumentUnit.Point;

        /// <summary>
        /// One PDF page per section at its page size, each of its images drawn at the section's
        /// top-left margin with the image's Size.
        /// </summary>
        public void ExportToPdf(Stream stream)
        {
            using (var pdf = new PdfSharp.Pdf.PdfDocument())
            {
                foreach (API.Native.Section section in Document.Sections)
                {
                    PdfSharp.Pdf.PdfPage page = pdf.AddPage();
                    page.Width = PdfSharp.Drawing.XUnit.FromPoint(section.Page.Width);
                    page.Height = PdfSharp.Drawing.XUnit.FromPoint(section.Page.Height);
                    using (PdfSharp.Drawing.XGraphics graphics = PdfSharp.Drawing.XGraphics.FromPdfPage(page))
                    {
                        foreach (API.Native.DocumentImage image in section.Images)
                        {
                            image.Source.Stream.Position = 0;
                            using (PdfSharp.Drawing.XImage picture = PdfSharp.Drawing.XImage.FromStream(image.Source.Stream))
                            {
                                graphics.DrawImage(picture, section.Margins.Left, section.Margins.Top, image.Size.Width, image.Size.Height);
                            }
                        }
                    }
                }
                pdf.Save(stream, false);
            }
        }

        public void LoadDocument(string file, DocumentFormat format)
        {
            switch (format)
            {
                case DocumentFormat.Rtf:
                    using (FileStream rtf = File.OpenRead(file))
                    {
                        Text = string.Join(Environment.NewLine, Paragraphs(new StringReader(RtfPipe.Rtf.ToHtml(rtf))));
                    }
                    return;
                case DocumentFormat.OpenDocument:
                    using (var zip = new ZipArchive(File.OpenRead(file)))
                    using (var content = new StreamReader(zip.GetEntry("content.xml").Open()))
                    {
                        Text = string.Join(Environment.NewLine, Paragraphs(content));
                    }
                    return;
                case DocumentFormat.ePub:
                    Text = string.Join(Environment.NewLine, VersOne.Epub.EpubReader.ReadBook(file).ReadingOrder
                        .SelectMany(chapter => Paragraphs(new StringReader(chapter.Content))));
                    return;
            }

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

        /// <summary>
        /// The text of each paragraph and heading of an XML document in document order: HTML's p, h1 to
        /// h6 and li (RtfPipe writes list and outline paragraphs as li), OpenDocument's text:p and text:h.
        /// </summary>
        private static IEnumerable<string> Paragraphs(TextReader xml)
        {
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            var document = new XmlDocument();
            using (XmlReader reader = XmlReader.Create(xml, settings))
            {
                document.Load(reader);
            }
            return document.SelectNodes("//*").Cast<XmlElement>().Where(IsParagraph).Select(e => e.InnerText).ToList();
        }

        /// <summary>
        /// A list item counts only when it holds no paragraph or list item of its own.
        /// </summary>
        private static bool IsParagraph(XmlElement element)
        {
            string name = element.LocalName;
            if (name == "li")
            {
                return !element.SelectNodes(".//*").Cast<XmlElement>().Any(IsParagraph);
            }
            return name == "p" || name == "h" || (name.Length == 2 && name[0] == 'h' && char.IsDigit(name[1]));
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

    public class SectionMargins
    {
        public float Left { get; set; } = 72;
        public float Right { get; set; } = 72;
        public float Top { get; set; } = 72;
        public float Bottom { get; set; } = 72;
    }

    public class SectionPage
    {
        public float Width { get; set; } = 612;
        public float Height { get; set; } = 792;
    }

    /// <summary>
    /// Page size and margins in points (a new section is Letter with one-inch margins), and the
    /// images appended while it was the last section.
    /// </summary>
    public class Section
    {
        public SectionMargins Margins { get; } = new SectionMargins();
        public SectionPage Page { get; } = new SectionPage();
        internal readonly List<DocumentImage> Images = new List<DocumentImage>();
    }

    public class DocumentImageSource
    {
        internal Stream Stream { get; private set; }

        public static DocumentImageSource FromStream(Stream stream)
        {
            return new DocumentImageSource { Stream = stream };
        }
    }

    public class DocumentImage
    {
        internal DocumentImageSource Source { get; set; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public SizeF Size { get; set; }
    }

    public class DocumentImageCollection
    {
        private readonly Document _document;

        internal DocumentImageCollection(Document document)
        {
            _document = document;
        }

        /// <summary>
        /// Appends the image to the document's last section.
        /// </summary>
        public DocumentImage Append(DocumentImageSource source)
        {
            var image = new DocumentImage { Source = source };
            _document.Sections[_document.Sections.Count - 1].Images.Add(image);
            return image;
        }
    }

    public class Document
    {
        private byte[] _content;

        public Document()
        {
            Sections = new List<Section> { new Section() };
            Images = new DocumentImageCollection(this);
        }

        public DocumentUnit Unit { get; set; } = DocumentUnit.Point;

        public IList<Section> Sections { get; private set; }

        public DocumentImageCollection Images { get; private set; }

        public Section AppendSection()
        {
            var section = new Section();
            Sections.Add(section);
            return section;
        }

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
                parts.Load(content, WordprocessingDocument.Open);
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
            CustomXmlParts.Save(_content, file, WordprocessingDocument.Open);
        }
    }
}
