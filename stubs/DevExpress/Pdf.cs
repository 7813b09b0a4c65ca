// Stand-in for the DevExpress document API (DevExpress.Pdf): only the members JALTELIO.API.Doc calls.
// Text is read through PdfPig; the document itself is opened and saved through PDFsharp, and pages are
// rendered by poppler's pdftoppm.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.Pdf.Xmp;
using PdfSharp.Pdf.IO;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace DevExpress.Pdf
{
    public class PdfMetadata
    {
        internal PdfMetadata(string data)
        {
            Data = data;
        }

        /// <summary>
        /// The XMP packet's text.
        /// </summary>
        public string Data { get; private set; }
    }

    public class PdfRectangle
    {
        internal PdfRectangle(double width, double height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// In points; 0 for a box the page does not have.
        /// </summary>
        public double Width { get; private set; }

        public double Height { get; private set; }
    }

    public class PdfPage
    {
        internal PdfPage(PdfSharp.Pdf.PdfPage page)
        {
            // PDFsharp's CropBox getter adds an empty box to a page that has none, so it is read
            // only where the page has one.
            CropBox = page.Elements.ContainsKey("/CropBox")
                ? new PdfRectangle(page.CropBox.Width, page.CropBox.Height)
                : new PdfRectangle(0, 0);
            MediaBox = new PdfRectangle(page.MediaBox.Width, page.MediaBox.Height);
            Rotate = page.Rotate;
        }

        /// <summary>
        /// The page's /Rotate: degrees it is turned clockwise when shown, a multiple of 90.
        /// </summary>
        public int Rotate { get; private set; }

        public PdfRectangle CropBox { get; private set; }

        public PdfRectangle MediaBox { get; private set; }
    }

    /// <summary>
    /// Custom properties kept in the document information dictionary.
    /// </summary>
    public class PdfCustomProperties
    {
        private readonly PdfSharp.Pdf.PdfDictionary _info;

        internal PdfCustomProperties(PdfSharp.Pdf.PdfDictionary info)
        {
            _info = info;
        }

        public bool TryGetValue(string key, out string value)
        {
            bool found = _info.Elements.ContainsKey("/" + key);
            value = found ? _info.Elements.GetString("/" + key) : null;
            return found;
        }

        public string this[string key]
        {
            set { _info.Elements.SetString("/" + key, value); }
        }
    }

    public class PdfDocument
    {
        private readonly PdfSharp.Pdf.PdfDocument _document;

        internal PdfDocument(byte[] content)
        {
            _document = PdfReader.Open(new MemoryStream(content), PdfDocumentOpenMode.Modify);
            var metadata = _document.Internals.Catalog.Elements.GetDictionary("/Metadata");
            if (metadata != null && metadata.Stream != null)
            {
                Metadata = new PdfMetadata(Encoding.UTF8.GetString(metadata.Stream.UnfilteredValue));
            }
            Pages = _document.Pages.Cast<PdfSharp.Pdf.PdfPage>().Select(page => new PdfPage(page)).ToList();
            CustomProperties = new PdfCustomProperties(_document.Info);
        }

        public IList<PdfPage> Pages { get; private set; }

        public PdfCustomProperties CustomProperties { get; private set; }

        /// <summary>
        /// The catalog's /Metadata stream; null when the file has none.
        /// </summary>
        public PdfMetadata Metadata { get; private set; }

        public void SetMetadata(XmpDocument metadata)
        {
            Metadata = new PdfMetadata(metadata.ToString());
        }

        /// <summary>
        /// PDFsharp writes an XMP packet of its own on every save; where the document has metadata,
        /// an incremental update then gives that metadata object this document's packet again.
        /// </summary>
        internal byte[] Save()
        {
            var stream = new MemoryStream();
            _document.Save(stream, false);
            var reference = _document.Internals.Catalog.Elements.GetReference("/Metadata");
            if (Metadata == null || reference == null)
            {
                return stream.ToArray();
            }

            string written = Encoding.GetEncoding(28591).GetString(stream.ToArray());
            int trailer = written.LastIndexOf("trailer", StringComparison.Ordinal);
            int dictionaryStart = written.IndexOf("<<", trailer, StringComparison.Ordinal);
            string dictionary = written.Substring(dictionaryStart + 2, written.IndexOf(">>", dictionaryStart, StringComparison.Ordinal) - dictionaryStart - 2);
            int start = written.LastIndexOf("startxref", StringComparison.Ordinal) + "startxref".Length;
            string previousXref = written.Substring(start).Trim().Split('\r', '\n')[0];

            byte[] packet = Encoding.UTF8.GetBytes(Metadata.Data);
            stream.Seek(0, SeekOrigin.End);
            long objectOffset = stream.Length + 1;
            Write(stream, "\n" + reference.ObjectNumber + " 0 obj\n<</Type/Metadata/Subtype/XML/Length " + packet.Length + ">>\nstream\n");
            stream.Write(packet, 0, packet.Length);
            Write(stream, "\nendstream\nendobj\n");
            long xrefOffset = stream.Length;
            Write(stream, "xref\n" + reference.ObjectNumber + " 1\n" + objectOffset.ToString("D10") + " 00000 n \n" +
                          "trailer\n<<" + dictionary + "/Prev " + previousXref + ">>\nstartxref\n" + xrefOffset + "\n%%EOF\n");
            return stream.ToArray();
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    public class PdfDocumentProcessor : IDisposable
    {
        private string _file;
        private PdfDocument _document;

        public void LoadDocument(string file)
        {
            if (!File.Exists(file))
            {
                throw new FileNotFoundException("PDF file not found.", file);
            }
            _file = file;
            _document = null;
        }

        /// <summary>
        /// Reads the whole stream now; GetText and CreateBitmap need a document loaded from a file.
        /// </summary>
        public void LoadDocument(Stream stream)
        {
            var content = new MemoryStream();
            stream.CopyTo(content);
            _file = null;
            _document = new PdfDocument(content.ToArray());
        }

        /// <summary>
        /// The loaded document, opened on first use; null before LoadDocument.
        /// </summary>
        public PdfDocument Document
        {
            get
            {
                if (_document == null && _file != null)
                {
                    _document = new PdfDocument(File.ReadAllBytes(_file));
                }
                return _document;
            }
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

        /// <summary>
        /// The page (numbered from 1) rendered by pdftoppm, its longer side largestEdgeLength pixels.
        /// </summary>
        public Bitmap CreateBitmap(int pageNumber, int largestEdgeLength)
        {
            string prefix = Path.Combine(Path.GetTempPath(), "pdftoppm_" + Guid.NewGuid().ToString("N"));
            var startInfo = new ProcessStartInfo("pdftoppm",
                string.Format("-f {0} -l {0} -scale-to {1} -png -singlefile \"{2}\" \"{3}\"", pageNumber, largestEdgeLength, _file, prefix))
            {
                UseShellExecute = false,
                RedirectStandardError = true
            };
            using (Process process = Process.Start(startInfo))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException("pdftoppm failed on page " + pageNumber + ": " + error);
                }
            }

            string image = prefix + ".png";
            try
            {
                using (Image loaded = Image.FromFile(image))
                {
                    return new Bitmap(loaded);
                }
            }
            finally
            {
                File.Delete(image);
            }
        }

        public void SaveDocument(string file)
        {
            File.WriteAllBytes(file, Document.Save());
        }

        public void CloseDocument()
        {
            _file = null;
            _document = null;
        }

        public void Dispose()
        {
            CloseDocument();
        }
    }
}
