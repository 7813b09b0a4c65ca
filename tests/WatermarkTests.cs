using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using JALTELIO.API.Doc.DocText;
using JALTELIO.API.Doc.DocText.PDFWatermark;
using JALTELIO.API.Doc.Model.PDFWatermark;
using Xunit;

namespace Security.Tests
{
    public class WatermarkTests
    {
        private readonly string _folder = TestFiles.NewFolder();

        internal static PdfWatermarkJob Job(int mode, int angle, int dpi = 100)
        {
            return new PdfWatermarkJob
            {
                Dpi = dpi,
                Text = new PdfWatermarkText { Keyword = "CONFIDENTIAL", Account = "alice" },
                FontSetting = new PdfWatermarkFontSetting { FontSize = "40", FontColor = "255,0,0", FontTransparency = 60, FontMode = mode, FontGradient = angle }
            };
        }

        /// <summary>
        /// The share of watermark-red pixels in a region of the page rendered by pdftoppm, the region
        /// given as fractions of the page.
        /// </summary>
        internal static double RedShare(string pdf, float left, float top, float right, float bottom)
        {
            string prefix = Path.Combine(Path.GetDirectoryName(pdf), Guid.NewGuid().ToString("N"));
            using (Process process = Process.Start(new ProcessStartInfo("pdftoppm", $"-f 1 -l 1 -scale-to 300 -png -singlefile \"{pdf}\" \"{prefix}\"") { UseShellExecute = false }))
            {
                process.WaitForExit();
            }
            using (var bitmap = new Bitmap(prefix + ".png"))
            {
                int red = 0, all = 0;
                for (int y = (int)(top * bitmap.Height); y < (int)(bottom * bitmap.Height); y++)
                {
                    for (int x = (int)(left * bitmap.Width); x < (int)(right * bitmap.Width); x++, all++)
                    {
                        Color c = bitmap.GetPixel(x, y);
                        if (c.R > 200 && c.R - c.G > 60 && c.R - c.B > 60)
                        {
                            red++;
                        }
                    }
                }
                return (double)red / all;
            }
        }

        [Fact]
        public void FileConversionWatermarksEveryPageAndMarksTheOutput()
        {
            string input = DocFiles.Pdf(Path.Combine(_folder, "report.pdf"), 400, 500, null, "Page one", "Page two");
            string output = new WatermarkExt().FileConversion("uid-7", "job-1", Job((int)PdfWatermarkFontMode.Tile, 30), input);

            Assert.Equal(Path.Combine(_folder, "report_watermarked.pdf"), output);
            using (var document = UglyToad.PdfPig.PdfDocument.Open(output))
            {
                Assert.Equal(2, document.NumberOfPages);
                Assert.All(document.GetPages(), page => { Assert.Equal(400, page.Width, 0); Assert.Equal(500, page.Height, 0); });
            }
            Assert.Equal(0, RedShare(input, 0, 0, 1, 1));
            Assert.True(RedShare(output, 0, 0, 1, 1) > 0.01);

            PdfWatermarkMarker marker = WatermarkExt.ReadWatermarkMarker(output);
            Assert.True(marker.Exists);
            Assert.Equal("uid-7", marker.Uid);
            Assert.Equal("job-1", marker.Id);
            Assert.True(DateTime.TryParse(marker.Time, out _));

            string second = new WatermarkExt().FileConversion("uid-7", "job-2", Job((int)PdfWatermarkFontMode.Tile, 30), input);
            Assert.Matches(@"report_watermarked_\d{14}\.pdf$", second);

            string turned = DocFiles.Pdf(Path.Combine(_folder, "turned.pdf"), 400, 500, null, "Turned page");
            using (var document = PdfSharp.Pdf.IO.PdfReader.Open(turned, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Modify))
            {
                document.Pages[0].Rotate = 90;
                document.Save(turned);
            }
            using (var document = UglyToad.PdfPig.PdfDocument.Open(new WatermarkExt().FileConversion("uid-7", "job-3", Job((int)PdfWatermarkFontMode.Tile, 30), turned)))
            {
                Assert.Equal(500, document.GetPage(1).Width, 0);
                Assert.Equal(400, document.GetPage(1).Height, 0);
            }
        }

        [Fact]
        public void PlacementModesPutTheTextWhereTheyName()
        {
            string input = DocFiles.Pdf(Path.Combine(_folder, "place.pdf"), 600, 600, null, "x");
            string center = new WatermarkExt().FileConversion("u", "c", Job((int)PdfWatermarkFontMode.Center, 0), input);
            Assert.True(RedShare(center, 0.3f, 0.4f, 0.7f, 0.6f) > 0.01);
            Assert.Equal(0, RedShare(center, 0, 0, 1, 0.25f));

            string corner = new WatermarkExt().FileConversion("u", "b", Job((int)PdfWatermarkFontMode.BottomRight, 0), input);
            Assert.True(RedShare(corner, 0.5f, 0.75f, 1, 1) > 0.01);
            Assert.Equal(0, RedShare(corner, 0, 0, 0.5f, 0.75f));
        }

        [Fact]
        public void ReadWatermarkMarkerOnUnmarkedAndWrongFiles()
        {
            string plain = DocFiles.Pdf(Path.Combine(_folder, "plain.pdf"), "no marker");
            PdfWatermarkMarker marker = WatermarkExt.ReadWatermarkMarker(plain);
            Assert.False(marker.Exists);
            Assert.Null(marker.Uid);
            Assert.Null(marker.Id);
            Assert.Null(marker.Time);

            File.WriteAllText(Path.Combine(_folder, "a.txt"), "text");
            Assert.Throws<ArgumentException>(() => WatermarkExt.ReadWatermarkMarker(Path.Combine(_folder, "a.txt")));
            Assert.Throws<FileNotFoundException>(() => WatermarkExt.ReadWatermarkMarker(Path.Combine(_folder, "missing.pdf")));
        }

        [Fact]
        public void FileConversionRefusesBadRequestsAndOversizedPages()
        {
            string input = DocFiles.Pdf(Path.Combine(_folder, "letter.pdf"), 612, 792, null, "Letter page");
            var watermark = new WatermarkExt();
            Assert.Throws<ArgumentException>(() => watermark.FileConversion("", "id", Job(0, 0), input));
            Assert.Throws<ArgumentException>(() => watermark.FileConversion("uid", "id", Job(0, 0), Path.Combine(_folder, "missing.pdf")));
            Assert.Throws<ArgumentException>(() => watermark.FileConversion("uid", "id", null, input));

            var ex = Assert.Throws<InvalidOperationException>(() => watermark.FileConversion("uid", "id", Job(0, 0, 1200), input));
            Assert.StartsWith("PDF watermark resource budget exceeded: dpi=1200, pages=1/500, max_edge=13200/12000", ex.Message);
            Assert.Equal(new[] { input }, Directory.GetFiles(_folder).Where(f => f.EndsWith(".pdf")).ToArray());
        }
    }
}
