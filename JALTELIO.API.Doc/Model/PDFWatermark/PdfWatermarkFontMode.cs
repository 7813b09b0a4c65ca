/*
 * Enumerates the four font modes a watermark setting can name.
 */
namespace JALTELIO.API.Doc.Model.PDFWatermark
{
	public enum PdfWatermarkFontMode
	{
		Tile,
		Center,
		TopRight,
		BottomRight
	}
}
