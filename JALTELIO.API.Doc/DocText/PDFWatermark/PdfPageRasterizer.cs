/*
 * Plans and performs the rasterising of PDF pages. CreateArtifacts reads each page's visible box
 * and rotation from a loaded PdfDocumentProcessor and records the page's size in points and in
 * pixels at the requested dpi. RenderPageToImageFile then renders one planned page to a PNG,
 * bounded by the planned longer edge. Both need the processor's document to be loaded, and
 * PageNumber is 1-based.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DevExpress.Pdf;
using JALTELIO.API.Doc.Model.PDFWatermark;

namespace JALTELIO.API.Doc.DocText.PDFWatermark
{
    public sealed class PdfPageRasterizer
    {
        public IReadOnlyList<PageRenderArtifact> CreateArtifacts(PdfDocumentProcessor processor, int dpi)
        {
            if (processor == null || processor.Document == null)
            {
                throw new ArgumentException("PDF document is not loaded.", "processor");
            }

            List<PageRenderArtifact> artifacts = new List<PageRenderArtifact>();
            int pageCount = processor.Document.Pages.Count;
            for (int index = 0; index < pageCount; index++)
            {
                int pageNumber = index + 1;
                PdfPage page = processor.Document.Pages[index];
                // The crop box gives the visible page; a zero or negative crop size falls back to
                // the media box.
                float pageWidth = (float)(page.CropBox.Width <= 0 ? page.MediaBox.Width : page.CropBox.Width);
                float pageHeight = (float)(page.CropBox.Height <= 0 ? page.MediaBox.Height : page.CropBox.Height);
                // A page turned by 90 or 270 degrees is shown, and rendered, with its sides swapped.
                if (page.Rotate % 180 != 0)
                {
                    float boxWidth = pageWidth;
                    pageWidth = pageHeight;
                    pageHeight = boxWidth;
                }
                // Points are 1/72 inch, so pixels = ceil(points × dpi / 72), at least 1; e.g. an
                // A4 page of 595 × 842 points at 150 dpi gives 1240 × 1755 pixels.
                int widthPixels = Math.Max(1, (int)Math.Ceiling(pageWidth * dpi / 72f));
                int heightPixels = Math.Max(1, (int)Math.Ceiling(pageHeight * dpi / 72f));
                // The render is sized by its longer edge and never below 256 pixels, so a very
                // small page still renders at 256 on that side; the A4 example gives 1755.
                int largestEdge = Math.Max(256, Math.Max(widthPixels, heightPixels));

                // EstimatedPixels is computed in long so that large pages cannot overflow int;
                // 50000 × 50000 already exceeds it.
                artifacts.Add(new PageRenderArtifact
                {
                    PageNumber = pageNumber,
                    PageWidthPoints = pageWidth,
                    PageHeightPoints = pageHeight,
                    PageWidthPixels = widthPixels,
                    PageHeightPixels = heightPixels,
                    LargestEdgeLength = largestEdge,
                    EstimatedPixels = (long)widthPixels * heightPixels
                });
            }

            return artifacts;
        }

        public void RenderPageToImageFile(PdfDocumentProcessor processor, PageRenderArtifact artifact, string outputImagePath)
        {
            if (processor == null || processor.Document == null)
            {
                throw new ArgumentException("PDF document is not loaded.", "processor");
            }
            if (artifact == null) throw new ArgumentNullException("artifact");
            if (string.IsNullOrWhiteSpace(outputImagePath))
            {
                throw new ArgumentException("Output image path is required.", "outputImagePath");
            }

            string outputDirectory = Path.GetDirectoryName(outputImagePath);
            if (!string.IsNullOrWhiteSpace(outputDirectory))
            {
                Directory.CreateDirectory(outputDirectory);
            }

            // The bitmap is requested by page number with LargestEdgeLength as the bound on its
            // longer edge, and an existing output file is overwritten.
            using (Bitmap bitmap = processor.CreateBitmap(artifact.PageNumber, artifact.LargestEdgeLength))
            using (FileStream stream = new FileStream(outputImagePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                bitmap.Save(stream, ImageFormat.Png);
            }
        }
    }
}
