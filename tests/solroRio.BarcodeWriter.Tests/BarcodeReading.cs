using System;
using System.Drawing;
using System.Drawing.Imaging;
using ZXing;
using ZXing.Common;

// libgdiplus is not thread-safe: the tests draw and read bitmaps one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace solroRio.BarcodeWriter.Tests
{
    /// <summary>Draws a barcode through BarcodeGraphics.Render and reads it back.</summary>
    internal static class BarcodeReading
    {
        /// <summary>
        /// Renders into a bitmap's Graphics. The trial mark drawn last throws, after the bars are drawn.
        /// </summary>
        public static Bitmap Draw(BarcodeGraphics barcode, string data)
        {
            var bitmap = new Bitmap(1600, 400, PixelFormat.Format24bppRgb);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                try
                {
                    barcode.Render(g, data, 20, 20, GraphicsUnit.Pixel);
                }
                catch (System.Security.Cryptography.CryptographicException)
                {
                }
            }
            return bitmap;
        }

        public static string Decode(BarcodeGraphics barcode, string data, params BarcodeFormat[] formats)
        {
            using (var bitmap = Draw(barcode, data))
            {
                var reader = new BarcodeReader { AutoRotate = false };
                reader.Options.TryHarder = true;
                if (formats.Length > 0)
                    reader.Options.PossibleFormats = formats;
                var result = reader.Decode(bitmap);
                return result?.Text;
            }
        }
    }
}
