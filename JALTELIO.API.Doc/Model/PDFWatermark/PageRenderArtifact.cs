/*
 * Settable record of one rendered page that pairs its size in PDF points with its size in pixels,
 * alongside the rendered and watermarked image paths. Nothing in it checks or computes values.
 */
namespace JALTELIO.API.Doc.Model.PDFWatermark
{
    public sealed class PageRenderArtifact
    {
        public int PageNumber { get; set; }

        public string RenderedImagePath { get; set; }

        public string WatermarkedImagePath { get; set; }

        public float PageWidthPoints { get; set; }

        public float PageHeightPoints { get; set; }

        public int PageWidthPixels { get; set; }

        public int PageHeightPixels { get; set; }

        public int LargestEdgeLength { get; set; }

        public long EstimatedPixels { get; set; }
    }
}
