/*
 * Renders a string, with an optional icon image at its left, into a PNG and returns its bytes. The
 * public entry points measure the text with a chosen font, size a bitmap from that measurement
 * plus margins and the icon, then paint background, icon and text in that order, so later layers
 * cover earlier ones. Each painting helper opens its own Graphics on the shared bitmap.
 */
using System.Drawing;
using System.IO;

using Wasabi.Runtime;

namespace ObdaLor.Utilities
{
    public static class DrawingUtil
    {
        /// <summary>
        /// Same rendering as TextToImageWithIcon, with no icon.
        /// </summary>
        public static byte[] TextToImage(string sText)
        {
            return TextToImageWithIcon(sText, null);
        }

        public static byte[] TextToImageWithIcon(string sText, string sIconPath)
        {
            // Colors
            Color colorBorder = Color.FromArgb(0xEE, 0xEE, 0xEE);
            Color colorBackground = colorBorder;
            Color colorText = Color.Black;

            // Both values are in pixels: the text gets a margin of borderThickness on every side,
            // and the icon gets a gap of innerOffset on its left and right.
            var borderThickness = 2f;
            var innerOffset = 1f;
            PointF textOrigin = new PointF(borderThickness, borderThickness);
            PointF iconOrigin = new PointF(borderThickness + innerOffset, borderThickness);

            Font font = null;
            try
            {
                font = GetBestFontAvailable();

                // Sanity check sText and sIconPath
                if (string.IsNullOrEmpty(sText))
                    sText = typeof(DrawingUtil).FullName + ".TextToImage Error: No text provided!";
                // Caps the rendered text at 4096 characters before it is measured.
                if (sText.Length > 4096)
                    sText = sText.Substring(0, 4096);

                Bitmap bmpIcon = null;
                if (!string.IsNullOrEmpty(sIconPath))
                {
                    try
                    {
                        // If loading fails, no exception escapes; the error line is rendered
                        // instead, and it counts toward the measured size because it is appended
                        // first.
                        bmpIcon = new Bitmap(sIconPath);
                    }
                    catch
                    {
                        // Add text to the user's string to tell them their icon didn't work
                        sText += "\nError: " + sIconPath + " is not a valid image.";
                    }
                }

                // Measure the image size
                SizeF imageSize = GetTextDimensions(sText, font);
                // Example: text measuring 100x20 gives a 104x24 image.
                imageSize.Width += borderThickness * 2;
                imageSize.Height += borderThickness * 2;

                // Offset because of the text border
                if (bmpIcon != null)
                {
                    // Continuing the example with a 16x32 icon: width becomes 104+16+2=122, text
                    // starts at x=2+16+2=20, and height rises from 24 to the icon's 32.
                    imageSize.Width += bmpIcon.Width + innerOffset * 2;
                    textOrigin.X += bmpIcon.Width + innerOffset * 2;

                    // Pad vertically for icon
                    if (imageSize.Height < bmpIcon.Height)
                    {
                        imageSize.Height = bmpIcon.Height;
                    }
                }

                // Write the bitmap to a MemoryStream
                var stream = new MemoryStream();
                // Float sizes are truncated to whole pixels here.
                using (var bmp = new Bitmap((int)imageSize.Width, (int)imageSize.Height))
                {
                    AddBackground(bmp, colorBackground);
                    if (bmpIcon != null)
                        AddIcon(bmp, bmpIcon, iconOrigin);
                    AddText(bmp, sText, colorText, font, textOrigin);

                    bmp.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                }

                // Return the stream's byte[] array
                return stream.ToArray();
            }
            finally
            {
                // Runs on success and on exceptions, so the font picked by GetBestFontAvailable is
                // disposed on every path.
                if (font != null)
                    font.Dispose();
            }
        }

        private static Font GetBestFontAvailable()
        {
            var preferredFonts = new string[] { "Verdana", "Tahoma", "Arial", "Helvetica", "Geneva" };

            int iFont = -1;
            Font curFont = null;
            do
            {
                // When a family is not installed, GDI+ substitutes another one, so Name differs
                // from the requested name; the loop stops at the first exact match or after the
                // last entry, and then returns that last font even if it was substituted.
                curFont = new Font(preferredFonts[++iFont], 12f, GraphicsUnit.Pixel);
            }
            while (curFont.Name != preferredFonts[iFont] && iFont < preferredFonts.Length - 1);

            return curFont;
        }

        private static SizeF GetTextDimensions(string sText, Font font)
        {
            // Code from http://support.microsoft.com/kb/307208
            using (var bmp = new Bitmap(1, 1))
            {
                using (var graphics = Graphics.FromImage(bmp))
                {
                    var stringFormat = new StringFormat();

                    // Measurement happens within a 1000x1000 pixel layout rectangle on a throwaway
                    // 1x1 bitmap.
                    var layout = new RectangleF(0f, 0f, 1000f, 1000f);
                    var ranges = new CharacterRange[] { new CharacterRange(0, sText.Length) };
                    var regions = new Region[1];

                    stringFormat.SetMeasurableCharacterRanges(ranges);

                    regions = graphics.MeasureCharacterRanges(sText, font, layout, stringFormat);
                    var bounds = regions[0].GetBounds(graphics);
                    // Adding 1 to the right and bottom edges turns the bounds of the single range
                    // covering the whole string into a width and height measured from the origin.
                    return new SizeF(bounds.Right + 1, bounds.Bottom + 1);
                }
            }
        }

        private static void AddBackground(Bitmap bmp, Color color)
        {
            using (var graphics = Graphics.FromImage(bmp))
            using (var brush = new SolidBrush(color))
            {
                graphics.FillRectangle(brush, 0, 0, bmp.Width, bmp.Height);
            }
        }

        private static void AddIcon(Bitmap bmp, Image icon, PointF location)
        {
            using (var graphics = Graphics.FromImage(bmp))
            {
                graphics.DrawImage(icon, location);
            }
        }

        private static void AddText(Bitmap bmp, string sText, Color color, Font font, PointF location)
        {
            using (var graphics = Graphics.FromImage(bmp))
            using (var brush = new SolidBrush(color))
            {
                graphics.DrawString(sText, font, brush, location);
            }
        }
    }
}
