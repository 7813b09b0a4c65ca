/*
 * Carries watermark details read back from a PDF, and whether any exist.
 */
namespace JALTELIO.API.Doc.DocText.PDFWatermark
{
	public sealed class PdfWatermarkMarker
	{
		public bool Exists { get; set; }

		public string Uid { get; set; }

		public string Id { get; set; }

		public string Time { get; set; }
	}
}
