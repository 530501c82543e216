/*
 * Checks DrawingUtil's text-to-PNG rendering. It decodes the returned bytes and inspects pixels
 * for the background colour, drawn text, icon placement, and the fallback error image when no text
 * is given.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ObdaLor.Utilities;
using Xunit;

namespace Tests.Utilities
{
	public class DrawingUtilTests
	{
		static Bitmap Decode(byte[] rgb)
		{
			// The returned bytes must begin with the PNG signature before they are decoded.
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new[] { rgb[0], rgb[1], rgb[2], rgb[3] });
			return new Bitmap(new MemoryStream(rgb));
		}

		/// <summary>
		/// Counts pixels whose red channel is below 0x80 as dark, which here means drawn text.
		/// </summary>
		static int DarkPixels(Bitmap bmp)
		{
			int c = 0;
			for (int x = 0; x < bmp.Width; x++)
				for (int y = 0; y < bmp.Height; y++)
					if (bmp.GetPixel(x, y).R < 0x80) c++;
			return c;
		}

		[Fact]
		public void TextToImageDrawsTheTextOnTheBackground()
		{
			using (Bitmap bmp = Decode(DrawingUtil.TextToImage("Hello, world")))
			{
				Assert.True(bmp.Width > 40 && bmp.Height > 10);
				// The corner pixel shows the background colour EEEEEE, untouched by the text.
				Assert.Equal(Color.FromArgb(0xEE, 0xEE, 0xEE).ToArgb(), bmp.GetPixel(0, 0).ToArgb());
				Assert.True(DarkPixels(bmp) > 20);
			}
		}

		[Fact]
		public void TextToImageWithIconPutsTheIconLeftOfTheText()
		{
			// The icon is written to a file, since TextToImageWithIcon takes a path.
			string sIcon = Path.Combine(Path.GetTempPath(), "drawingutil-icon.png");
			using (var icon = new Bitmap(16, 16))
			{
				using (var g = Graphics.FromImage(icon))
					g.Clear(Color.Red);
				icon.Save(sIcon, ImageFormat.Png);
			}
			using (Bitmap plain = Decode(DrawingUtil.TextToImage("Hello")))
			using (Bitmap bmp = Decode(DrawingUtil.TextToImageWithIcon("Hello", sIcon)))
			{
				// Adding a 16-pixel icon widens the image by 18 pixels compared with the same text
				// alone.
				Assert.Equal(plain.Width + 18, bmp.Width);
				// (3 + 8, 2 + 8) is the middle of a 16-pixel icon whose corner sits at (3, 2), so
				// it must be red.
				Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(3 + 8, 2 + 8).ToArgb());
			}
		}

		[Fact]
		public void EmptyTextDrawsTheErrorMessage()
		{
			// Empty or null text renders this error message, byte for byte the same as drawing the
			// message itself.
			byte[] rgbError = DrawingUtil.TextToImage(typeof(DrawingUtil).FullName + ".TextToImage Error: No text provided!");
			Assert.Equal(rgbError, DrawingUtil.TextToImage(""));
			Assert.Equal(rgbError, DrawingUtil.TextToImage(null));
		}
	}
}
