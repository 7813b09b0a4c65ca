/*
 * Draws a text watermark onto a page image and writes the result as PNG. ApplyToPage checks the
 * paths and copies the source onto a 32-bit ARGB canvas. It calls DrawWatermark only when there
 * are lines and a positive transparency. DrawWatermark scales font size and spacing by dpi against
 * a 200-dpi base and measures the joined lines once. It places the block by the setting's mode:
 * repeated in a grid for Tile, or once at the centre, top-right, bottom-right or, for any other
 * mode, top-left. Every placement goes through DrawRotatedString, which turns the text about its
 * own centre.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using JALTELIO.API.Doc.Model.PDFWatermark;

namespace JALTELIO.API.Doc.DocText.PDFWatermark
{
    public sealed class ImageWatermarkPainter
    {
        /// <summary>
        /// Reference resolution for the setting's sizes: at 200 dpi font size and spacing are used
        /// as given, and at 300 dpi they grow by 1.5.
        /// </summary>
        private const int BaseDpi = 200;

        public void ApplyToPage(
            string sourceImagePath,
            string outputImagePath,
            PdfWatermarkFontSetting setting,
            IReadOnlyList<string> lines,
            int dpi)
        {
            // Both paths are checked before any bitmap is opened; a bare file name has no folder
            // part and is written relative to the working directory.
            if (string.IsNullOrWhiteSpace(sourceImagePath) || !File.Exists(sourceImagePath))
            {
                throw new FileNotFoundException("Source image not found.", sourceImagePath);
            }
            if (string.IsNullOrWhiteSpace(outputImagePath))
            {
                throw new ArgumentException("Output image path is required.", "outputImagePath");
            }

            string outputDirectory = Path.GetDirectoryName(outputImagePath);
            if (!string.IsNullOrWhiteSpace(outputDirectory))
            {
                Directory.CreateDirectory(outputDirectory);
            }

            // Copying onto a new 32-bit ARGB canvas lets drawing work whatever pixel format the
            // source had. Because LoadBitmap has already released the source file, the output path
            // may be the source path.
            using (Bitmap sourceBitmap = LoadBitmap(sourceImagePath))
            using (Bitmap targetBitmap = new Bitmap(sourceBitmap.Width, sourceBitmap.Height, PixelFormat.Format32bppArgb))
            using (Graphics graphics = Graphics.FromImage(targetBitmap))
            {
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                graphics.DrawImage(sourceBitmap, 0, 0, sourceBitmap.Width, sourceBitmap.Height);

                // With no lines, or a transparency of zero, the page is only re-encoded as PNG.
                if (lines != null && lines.Count > 0 && setting.GetSafeTransparency() > 0)
                {
                    DrawWatermark(graphics, new Size(sourceBitmap.Width, sourceBitmap.Height), setting, lines, dpi);
                }

                SaveBitmapToPngFile(targetBitmap, outputImagePath);
            }
        }

        private static void DrawWatermark(
            Graphics graphics,
            Size canvasSize,
            PdfWatermarkFontSetting setting,
            IReadOnlyList<string> lines,
            int dpi)
        {
            // A dpi below 1 is treated as 1; e.g. dpi 300 gives scale 1.5, so a safe font size of
            // 24 becomes 36 pixels, since the font is created in pixel units.
            float scale = Math.Max(1, dpi) / (float)BaseDpi;
            float fontSize = setting.GetSafeFontSize() * scale;
            using (Font font = CreateFont(setting.FamilyName, fontSize))
            using (SolidBrush brush = new SolidBrush(ParseFontColor(setting.FontColor, setting.GetSafeTransparency())))
            using (StringFormat format = new StringFormat
            {
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Near
            })
            {
                // All lines are joined into one block and measured once, wrapped at the canvas
                // width, so every placement and tile uses the same rectangle.
                string text = string.Join(Environment.NewLine, lines);
                SizeF textSize = graphics.MeasureString(text, font, canvasSize.Width, format);
                float space = setting.GetSafeSpace() * scale;
                int angle = setting.GetSafeGradient();

                if (setting.GetFontMode() == PdfWatermarkFontMode.Tile)
                {
                    // A tile cell is the text box plus the scaled spacing, kept at least 1 pixel
                    // so both loops always advance.
                    float cellWidth = Math.Max(1f, textSize.Width + space);
                    float cellHeight = Math.Max(1f, textSize.Height + space);
                    // The loops run one cell past each edge so partly visible tiles still cover
                    // the borders; e.g. a 1000-pixel-wide canvas with 300-pixel cells draws at x =
                    // 0, 300, 600, 900 and 1200.
                    for (float y = 0; y < canvasSize.Height + cellHeight; y += cellHeight)
                    {
                        for (float x = 0; x < canvasSize.Width + cellWidth; x += cellWidth)
                        {
                            RectangleF rect = new RectangleF(x, y, textSize.Width, textSize.Height);
                            DrawRotatedString(graphics, text, font, brush, rect, format, angle);
                        }
                    }
                    return;
                }

                // The corner modes keep a margin of at least 12 scaled pixels, or half the spacing
                // if that is larger; e.g. scale 1.5 and spacing 60 give max(18, 30) = 30.
                float margin = Math.Max(12f * scale, space / 2f);
                RectangleF targetRect;
                switch (setting.GetFontMode())
                {
                    case PdfWatermarkFontMode.Center:
                        // Centring can give negative coordinates when the text is taller than the
                        // canvas, whereas the corner modes clamp to 0.
                        targetRect = new RectangleF(
                            (canvasSize.Width - textSize.Width) / 2f,
                            (canvasSize.Height - textSize.Height) / 2f,
                            textSize.Width,
                            textSize.Height);
                        break;
                    case PdfWatermarkFontMode.TopRight:
                        targetRect = new RectangleF(
                            Math.Max(0f, canvasSize.Width - textSize.Width - margin),
                            margin,
                            textSize.Width,
                            textSize.Height);
                        break;
                    case PdfWatermarkFontMode.BottomRight:
                        targetRect = new RectangleF(
                            Math.Max(0f, canvasSize.Width - textSize.Width - margin),
                            Math.Max(0f, canvasSize.Height - textSize.Height - margin),
                            textSize.Width,
                            textSize.Height);
                        break;
                    default:
                        targetRect = new RectangleF(0f, 0f, textSize.Width, textSize.Height);
                        break;
                }

                DrawRotatedString(graphics, text, font, brush, targetRect, format, angle);
            }
        }

        private static void DrawRotatedString(
            Graphics graphics,
            string text,
            Font font,
            Brush brush,
            RectangleF rect,
            StringFormat format,
            float angle)
        {
            // Angles within 0.001 degree of zero skip the transform and draw straight into the
            // rectangle.
            if (Math.Abs(angle) < 0.001f)
            {
                graphics.DrawString(text, font, brush, rect, format);
                return;
            }

            // The origin moves to the rectangle's centre, the rotation is applied there, and the
            // rectangle is redrawn centred on that origin. Restoring the saved state keeps one
            // tile's transform from carrying into the next.
            GraphicsState state = graphics.Save();
            float cx = rect.X + rect.Width / 2f;
            float cy = rect.Y + rect.Height / 2f;
            graphics.TranslateTransform(cx, cy);
            graphics.RotateTransform(angle);
            graphics.DrawString(text, font, brush, new RectangleF(-rect.Width / 2f, -rect.Height / 2f, rect.Width, rect.Height), format);
            graphics.Restore(state);
        }

        private static Font CreateFont(string familyName, float fontSize)
        {
            // A blank family name uses a fixed default family, and the same default is used if
            // constructing the requested font throws.
            string family = string.IsNullOrWhiteSpace(familyName) ? "Microsoft YaHei" : familyName.Trim();
            try
            {
                return new Font(family, fontSize, FontStyle.Regular, GraphicsUnit.Pixel);
            }
            catch
            {
                return new Font("Microsoft YaHei", fontSize, FontStyle.Regular, GraphicsUnit.Pixel);
            }
        }

        private static Color ParseFontColor(string input, int transparency)
        {
            // Transparency is clamped to 0..100 and mapped linearly to alpha, so higher values are
            // more opaque: 50 gives round(127.5) = 128 and 100 gives 255.
            int alpha = (int)Math.Round(Clamp(transparency, 0, 100) * 255d / 100d);
            Color rgb = ParseRgb(input);
            return Color.FromArgb(alpha, rgb.R, rgb.G, rgb.B);
        }

        /// <summary>
        /// Accepts "r,g,b" with three byte values, bare or "#"-prefixed hex, or a name
        /// ColorTranslator.FromHtml knows; blank or unparseable input yields black.
        /// </summary>
        private static Color ParseRgb(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return Color.Black;
            }

            string trimmed = input.Trim();
            // A comma list that is not exactly three values in 0..255, such as "300,0,0", falls
            // through to the later steps.
            if (trimmed.Contains(","))
            {
                string[] parts = trimmed.Split(',');
                byte r, g, b;
                if (parts.Length == 3 &&
                    byte.TryParse(parts[0].Trim(), out r) &&
                    byte.TryParse(parts[1].Trim(), out g) &&
                    byte.TryParse(parts[2].Trim(), out b))
                {
                    return Color.FromArgb(r, g, b);
                }
            }

            // Only hex digits take the "#"; a colour name such as "red" is read as it is.
            if (!trimmed.StartsWith("#", StringComparison.Ordinal) && Array.TrueForAll(trimmed.ToCharArray(), Uri.IsHexDigit))
            {
                trimmed = "#" + trimmed;
            }

            try
            {
                return ColorTranslator.FromHtml(trimmed);
            }
            catch
            {
                return Color.Black;
            }
        }

        private static Bitmap LoadBitmap(string imagePath)
        {
            // Image.FromFile holds the file open until it is disposed; copying into a new Bitmap
            // lets the file be released before drawing starts.
            using (Image image = Image.FromFile(imagePath))
            {
                return new Bitmap(image);
            }
        }

        private static void SaveBitmapToPngFile(Bitmap bitmap, string outputImagePath)
        {
            // FileMode.Create replaces any existing file at the output path.
            using (FileStream stream = new FileStream(outputImagePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                bitmap.Save(stream, ImageFormat.Png);
            }
        }

        private static int Clamp(int value, int min, int max)
        {
            return Math.Min(max, Math.Max(min, value));
        }
    }
}
