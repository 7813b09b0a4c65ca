/*
 * Top-level watermark job as read from JSON. Keys the JSON omits keep the defaults below, so Text
 * and FontSetting start out non-null.
 */
using Newtonsoft.Json;

namespace JALTELIO.API.Doc.Model.PDFWatermark
{
    public sealed class PdfWatermarkJob
    {
        /// <summary>
        /// WatermarkExt.BuildRequest replaces 0 or less with 200 and clamps the result to the range
        /// 72 to 1200.
        /// </summary>
        [JsonProperty(PropertyName = "dpi")]
        public int Dpi { get; set; } = 200;

        [JsonProperty(PropertyName = "text")]
        public PdfWatermarkText Text { get; set; } = new PdfWatermarkText();

        [JsonProperty(PropertyName = "font_setting")]
        public PdfWatermarkFontSetting FontSetting { get; set; } = new PdfWatermarkFontSetting();
    }
}
