/*
 * Tests the three 2-of-5 writers. Interleaved is decoded with ZXing, while Industrial and Matrix
 * have their bar and space widths measured along one pixel row and compared with their encoding
 * tables. IsValidData is checked for several writers on accepted and rejected input. Sized and
 * Elements are shared helpers, and PostNetTests also uses Sized. With Sized's 2 px module, the
 * width tests expect narrow elements of 2 px and wide ones of 6 px.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using ZXing;
using Xunit;

namespace solroRio.BarcodeWriter.Tests
{
    public class TwoOfFiveTests
    {
        /// <summary>Bars and spaces along row y from the first to the last dark pixel: 'n' for 2 px, 'w' for 6 px.</summary>
        internal static string Elements(Bitmap bitmap, int y)
        {
            var sb = new StringBuilder();
            // x first skips the light quiet zone, so the string starts at the first bar.
            int x = 0;
            while (x < bitmap.Width && bitmap.GetPixel(x, y).R >= 128) x++;
            while (x < bitmap.Width)
            {
                bool dark = bitmap.GetPixel(x, y).R < 128;
                int start = x;
                while (x < bitmap.Width && (bitmap.GetPixel(x, y).R < 128) == dark) x++;
                // A run that reaches the right edge is the trailing margin and is not recorded.
                if (x == bitmap.Width) break;
                int width = x - start;
                // Any width other than 2 or 6 becomes '?', so a wrong ratio or module shows up as
                // a table mismatch.
                sb.Append(width == 2 ? 'n' : width == 6 ? 'w' : '?');
            }
            return sb.ToString();
        }

        /// <summary>
        /// Fixes the units and sizes that the pixel measurements depend on, and returns the same
        /// object so it can wrap a constructor call.
        /// </summary>
        internal static T Sized<T>(T barcode) where T : BarcodeGraphics
        {
            barcode.Unit = GraphicsUnit.Pixel;
            barcode.Module = 2;
            barcode.BarHeight = 50;
            barcode.TopMargin = 20;
            return barcode;
        }

        [Theory]
        [InlineData(true, "14567834")]  // check digit 4 makes the count even
        [InlineData(false, "01456783")] // odd count padded with a leading zero
        public void Interleaved2of5ReadsBack(bool checkSum, string expected)
        {
            var barcode = new Interleaved2of5Graphics { EnableCheckSum = checkSum, Module = 0.6f };
            Assert.Equal(expected, BarcodeReading.Decode(barcode, "1456783", BarcodeFormat.ITF));
        }

        // "12" + modulo 10 check digit 3 (2*3 + 1*1 = 7)
        [Fact]
        public void Industrial2of5DrawsTheTable()
        {
            var barcode = Sized(new Industrial2of5Graphics { WideNarrowRatio = 3 });
            // Row 60 lies inside the bars, which run from y 40 (origin 20 plus top margin 20) down
            // to 89.
            using (var bitmap = BarcodeReading.Draw(barcode, "12"))
                Assert.Equal("wnwnnn" + "wnnnnnnnwn" + "nnwnnnnnwn" + "wnwnnnnnnn" + "wnnnw", Elements(bitmap, 60));
        }

        [Fact]
        public void Matrix2of5DrawsTheTable()
        {
            var barcode = Sized(new Matrix2of5Graphics());
            // Matrix separates each character's five elements with a narrow space, the extra "n"
            // between groups.
            using (var bitmap = BarcodeReading.Draw(barcode, "12"))
                Assert.Equal("wnnnn" + "n" + "wnnnw" + "n" + "nwnnw" + "n" + "wwnnn" + "n" + "wnnnn", Elements(bitmap, 60));
        }

        [Theory]
        [InlineData(typeof(Industrial2of5Graphics), "12A4", false)]
        [InlineData(typeof(Interleaved2of5Graphics), "12-34", false)]
        [InlineData(typeof(Matrix2of5Graphics), "", false)]
        [InlineData(typeof(MSIGraphics), "1 2", false)]
        [InlineData(typeof(PostNetGraphics), "1234A", false)]
        [InlineData(typeof(PostNetGraphics), "123456", false)]
        [InlineData(typeof(PostNetGraphics), "12345", true)]
        [InlineData(typeof(PostNetGraphics), "123456789", true)]
        [InlineData(typeof(PostNetGraphics), "12345678901", true)]
        public void IsValidDataFollowsTheNotes(Type type, string data, bool valid)
        {
            // Each writer is made with its parameterless constructor, so IsValidData runs under
            // default settings.
            Assert.Equal(valid, ((BarcodeGraphics)Activator.CreateInstance(type)).IsValidData(data));
        }
    }
}
