/*
 * Input to PdfWatermarkPipeline. WatermarkExt.BuildRequest sets every property, using absolute
 * paths and a DPI already bounded to 72 through 1200.
 */
namespace JALTELIO.API.Doc.Model.PDFWatermark
{
    public sealed class PdfWatermarkPipelineRequest
    {
        public string InputPdfPath { get; set; } = string.Empty;

        public string OutputPdfPath { get; set; } = string.Empty;

        public int Dpi { get; set; } = 200;

        public string Uid { get; set; } = string.Empty;

        public string PdfId { get; set; } = string.Empty;

        public PdfWatermarkJob Job { get; set; } = new PdfWatermarkJob();
    }
}
