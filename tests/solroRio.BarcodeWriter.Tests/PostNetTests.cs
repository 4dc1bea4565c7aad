/*
 * Draws a PostNet symbol with 2 px modules and walks the bottom row of its bars. For each bar it
 * climbs to the top to measure the height. The resulting string of tall and short bars is compared
 * with the frame bars, the five digits and the check digit.
 */
using System.Drawing;
using System.Text;
using Xunit;

namespace solroRio.BarcodeWriter.Tests
{
    public class PostNetTests
    {
        // 12345: digit sum 15, check digit 5; frame bar, 1 2 3 4 5, check 5, frame bar (T = tall, s = short)
        [Fact]
        public void DrawsTallAndShortBarsWithCheckDigit()
        {
            // Sized gives pixel units, 2 px bars, 50 px bar height and a 20 px top margin;
            // baseLine depends on all of these.
            var barcode = TwoOfFiveTests.Sized(new PostNetGraphics());
            var heights = new StringBuilder();
            using (var bitmap = BarcodeReading.Draw(barcode, "12345"))
            {
                const int baseLine = 40 + 50 - 1; // origin 20 + top margin 20, bars 50 px high
                for (int x = 0; x < bitmap.Width; x++)
                {
                    // A light pixel on the baseline is a gap; a dark one is the left edge of a
                    // bar.
                    if (bitmap.GetPixel(x, baseLine).R >= 128)
                        continue;
                    int top = baseLine;
                    while (bitmap.GetPixel(x, top - 1).R < 128) top--;
                    // 50 px is a full bar and 20 px a half bar; any other height records '?',
                    // which fails the final comparison.
                    heights.Append(baseLine - top + 1 == 50 ? 'T' : baseLine - top + 1 == 20 ? 's' : '?');
                    Assert.True(bitmap.GetPixel(x + 1, baseLine).R < 128 && bitmap.GetPixel(x + 2, baseLine).R >= 128);
                    // Together with the loop's x++ this moves 4 px, past the 2 px bar and its 2 px
                    // gap, to the next bar's left edge.
                    x += 3;
                }
            }
            Assert.Equal("T" + "sssTT" + "ssTsT" + "ssTTs" + "sTssT" + "sTsTs" + "sTsTs" + "T", heights.ToString());
        }
    }
}
