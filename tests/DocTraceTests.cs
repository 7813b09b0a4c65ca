using System;
using System.IO;
using JALTELIO.API.Doc.DocText;
using JALTELIO.API.Doc.DocTrace;
using Microsoft.Win32;
using UglyToad.PdfPig;
using Xunit;

namespace Security.Tests
{
    public class DocTraceTests
    {
        private const string Xmp = "<?xpacket begin=\"\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?><x:xmpmeta xmlns:x=\"adobe:ns:meta/\">" +
            "<rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\"><rdf:Description rdf:about=\"\" " +
            "xmlns:xmp=\"http://ns.adobe.com/xap/1.0/\"><xmp:CreatorTool>Trace Test Tool</xmp:CreatorTool></rdf:Description>" +
            "</rdf:RDF></x:xmpmeta><?xpacket end=\"w\"?>";

        private readonly string _folder = TestFiles.NewFolder();
        private readonly string _uid = TestFiles.SetAgentUid();

        private string Make(string name)
        {
            string path = Path.Combine(_folder, name);
            switch (Path.GetExtension(name).ToLowerInvariant())
            {
                case ".docx": return DocFiles.Docx(path, "Traced paragraph");
                case ".xlsx": return DocFiles.Xlsx(path, new object[] { "Traced cell" });
                default: return DocFiles.Pdf(path, 595, 842, Xmp, "Traced page");
            }
        }

        private static DocTraceInfo Get(string file)
        {
            var info = new DocTraceInfo();
            Assert.True(DocTrace.GetDocTraceInfo(file, ref info));
            return info;
        }

        [Theory]
        [InlineData("a.docx")]
        [InlineData("a.xlsx")]
        [InlineData("upper.XLSX")]
        [InlineData("a.pdf")]
        public void SetThenGetGivesOneEntry(string name)
        {
            string file = Make(name);
            Assert.True(DocTrace.SetDocTraceInfo(file, false, "explorer.exe"));

            DocTraceInfo info = Get(file);
            Assert.False(string.IsNullOrEmpty(info.DocID));
            DocTraceMeta entry = Assert.Single(info.DocTrace);
            Assert.Equal(_uid, entry.uid);
            Assert.Equal("explorer.exe", entry.trigger_process);
            Assert.True(Math.Abs(long.Parse(entry.time) - DateTimeOffset.UtcNow.ToUnixTimeSeconds()) < 60);
            Assert.True(Guid.TryParse(entry.id, out _));

            string xml = string.Empty;
            Assert.True(DocTrace.GetRawDocTraceInfo(file, ref xml));
            Assert.StartsWith("<nsec_doc_trace ID=\"" + info.DocID + "\">", xml);
        }

        [Fact]
        public void TracedDocumentsKeepTheirTextAndMetadata()
        {
            string docx = Make("kept.docx");
            string pdf = Make("kept.pdf");
            DocTrace.SetDocTraceInfo(docx, false, "winword.exe");
            DocTrace.SetDocTraceInfo(pdf, false, "acrord32.exe");

            Assert.Contains("Traced paragraph", TextExt.GetPureText(docx));
            Assert.Contains("Traced page", TextExt.GetPureText(pdf));
            using (PdfDocument document = PdfDocument.Open(pdf))
            {
                Assert.True(document.TryGetXmpMetadata(out var metadata));
                Assert.Contains("<xmp:CreatorTool>Trace Test Tool</xmp:CreatorTool>", metadata.GetXDocument().ToString(System.Xml.Linq.SaveOptions.DisableFormatting));
            }
        }

        [Fact]
        public void OnlyForceOrAnotherUidAddsAnEntry()
        {
            string file = Make("twice.docx");
            DocTrace.SetDocTraceInfo(file, false, "first.exe");
            DocTrace.SetDocTraceInfo(file, false, "second.exe");
            Assert.Single(Get(file).DocTrace);

            DocTrace.SetDocTraceInfo(file, true, "forced.exe");
            DocTraceInfo info = Get(file);
            Assert.Equal(new[] { "first.exe", "forced.exe" }, info.DocTrace.ConvertAll(e => e.trigger_process));
        }

        [Fact]
        public void UnsupportedAndUntracedFiles()
        {
            string xml = string.Empty;
            string pptx = DocFiles.Pptx(Path.Combine(_folder, "a.pptx"), new[] { "slide" });
            Assert.Equal("UnSupported File Format", Assert.Throws<Exception>(() => DocTrace.GetRawDocTraceInfo(pptx, ref xml)).Message);
            File.WriteAllText(Path.Combine(_folder, "noext"), "x");
            Assert.Equal("UnSupported File Format", Assert.Throws<Exception>(() => DocTrace.GetRawDocTraceInfo(Path.Combine(_folder, "noext"), ref xml)).Message);

            var info = new DocTraceInfo();
            Assert.False(DocTrace.GetDocTraceInfo(Make("plain.docx"), ref info));
        }
    }
}
