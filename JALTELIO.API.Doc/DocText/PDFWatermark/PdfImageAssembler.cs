/*
 * Rebuilds a PDF from one image per page. Each PageRenderArtifact becomes a section of a
 * DevExpress rich-text document whose page has the artifact's size in points and whose content is
 * that page's watermarked image, sized to the whole page. The document is then exported to the
 * output PDF. Artifact order sets page order, and each image file must exist when its page is
 * reached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DevExpress.Office;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using JALTELIO.API.Doc.Model.PDFWatermark;

namespace JALTELIO.API.Doc.DocText.PDFWatermark
{
    public sealed class PdfImageAssembler
    {
        public void Assemble(IReadOnlyList<PageRenderArtifact> artifacts, string outputPdfPath)
        {
            if (artifacts == null) throw new ArgumentNullException("artifacts");
            if (artifacts.Count == 0) throw new InvalidOperationException("No page artifacts were produced.");

            string outputDirectory = Path.GetDirectoryName(outputPdfPath);
            if (!string.IsNullOrWhiteSpace(outputDirectory))
            {
                Directory.CreateDirectory(outputDirectory);
            }

            using (RichEditDocumentServer server = new RichEditDocumentServer())
            {
                // Working in points lets the artifacts' point sizes be used directly for page and
                // image dimensions.
                server.Unit = DocumentUnit.Point;
                server.Document.Unit = DocumentUnit.Point;

                List<Stream> imageStreams = new List<Stream>(artifacts.Count);
                try
                {
                    for (int index = 0; index < artifacts.Count; index++)
                    {
                        PageRenderArtifact artifact = artifacts[index];
                        string pageImagePath = GetPageImagePath(artifact);
                        // The first page uses the document's initial section, and a section is
                        // appended only after each page but the last, so Sections[index] is the
                        // section just created and the count ends equal to the artifact count.
                        Section section = server.Document.Sections[index];
                        // Zero margins with a page sized to the artifact let the image fill the
                        // page exactly, keeping each page's original dimensions.
                        section.Margins.Left = 0;
                        section.Margins.Right = 0;
                        section.Margins.Top = 0;
                        section.Margins.Bottom = 0;
                        section.Page.Width = artifact.PageWidthPoints;
                        section.Page.Height = artifact.PageHeightPoints;

                        // Each stream stays open until export has finished and is closed in the
                        // finally block, even when a later page or the export throws.
                        FileStream imageStream = new FileStream(pageImagePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                        imageStreams.Add(imageStream);

                        DocumentImage image = server.Document.Images.Append(DocumentImageSource.FromStream(imageStream));
                        image.ScaleX = 1f;
                        image.ScaleY = 1f;
                        image.Size = new SizeF(artifact.PageWidthPoints, artifact.PageHeightPoints);

                        if (index < artifacts.Count - 1)
                        {
                            server.Document.AppendSection();
                        }
                    }

                    using (FileStream outputStream = new FileStream(outputPdfPath, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        server.ExportToPdf(outputStream);
                    }
                }
                finally
                {
                    foreach (Stream stream in imageStreams)
                    {
                        stream.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// A null artifact, a blank path or a missing file stops assembly with an exception before
        /// that page's image is opened.
        /// </summary>
        private static string GetPageImagePath(PageRenderArtifact artifact)
        {
            if (artifact == null || string.IsNullOrWhiteSpace(artifact.WatermarkedImagePath))
            {
                throw new InvalidOperationException("Page watermarked image path is missing.");
            }
            if (!File.Exists(artifact.WatermarkedImagePath))
            {
                throw new FileNotFoundException("Page watermarked image not found.", artifact.WatermarkedImagePath);
            }

            return artifact.WatermarkedImagePath;
        }
    }
}
