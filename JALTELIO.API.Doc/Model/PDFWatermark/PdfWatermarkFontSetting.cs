/*
 * JSON-bound text style for the watermark. Its Get and IsSingleLine helpers turn raw, possibly
 * out-of-range field values into usable ones without throwing.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace JALTELIO.API.Doc.Model.PDFWatermark
{
    public sealed class PdfWatermarkFontSetting
    {
        [JsonProperty(PropertyName = "family_name")]
        public string FamilyName { get; set; }

        [JsonProperty(PropertyName = "font_size")]
        public string FontSize { get; set; }

        /// <summary>
        /// The defaults of 100 for spacing and for transparency below apply when the JSON omits the
        /// key.
        /// </summary>
        [JsonProperty(PropertyName = "font_space")]
        public int FontSpace { get; set; } = 100;

        [JsonProperty(PropertyName = "font_transparency")]
        public int FontTransparency { get; set; } = 100;

        [JsonProperty(PropertyName = "font_color")]
        public string FontColor { get; set; }

        [JsonProperty(PropertyName = "font_mode")]
        public int FontMode { get; set; }

        [JsonProperty(PropertyName = "font_gradient")]
        public int FontGradient { get; set; }

        [JsonProperty(PropertyName = "font_line")]
        public int FontLine { get; set; }

        /// <summary>
        /// Values that are not defined members fall back to Tile; for example, a font_mode of 99
        /// returns Tile.
        /// </summary>
        public PdfWatermarkFontMode GetFontMode()
        {
            return Enum.IsDefined(typeof(PdfWatermarkFontMode), FontMode)
                ? (PdfWatermarkFontMode)FontMode
                : PdfWatermarkFontMode.Tile;
        }

        /// <summary>
        /// Zero or negative spacing becomes 1; for example, -20 gives 1.
        /// </summary>
        public int GetSafeSpace()
        {
            return Math.Max(1, FontSpace);
        }

        /// <summary>
        /// Example: 150 gives 100, and -5 gives 0.
        /// </summary>
        public int GetSafeTransparency()
        {
            return Clamp(FontTransparency, 0, 100);
        }

        /// <summary>
        /// Example: 400 gives 360, and -500 gives -360.
        /// </summary>
        public int GetSafeGradient()
        {
            return Clamp(FontGradient, -360, 360);
        }

        /// <summary>
        /// Only the exact value 1 means a single line; 0, 2 or any other number does not.
        /// </summary>
        public bool IsSingleLine()
        {
            return FontLine == 1;
        }

        /// <summary>
        /// Parsed with the invariant culture, so "12.5" gives 12.5. "12,5", empty text, null, "0"
        /// and negative text all give the fallback 5.
        /// </summary>
        public float GetSafeFontSize()
        {
            float parsed;
            if (float.TryParse(FontSize, NumberStyles.Float, CultureInfo.InvariantCulture, out parsed) && parsed > 0.0f)
            {
                return parsed;
            }

            return 5.0f;
        }

        private static int Clamp(int value, int min, int max)
        {
            return Math.Min(max, Math.Max(min, value));
        }
    }
}
