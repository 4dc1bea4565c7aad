/*
 * Checks Code128Graphics by round-tripping text through ZXing and by measuring a symbol's width in
 * whole modules.
 */
using System.Drawing;
using solroRio.BarcodeWriter;
using Xunit;

namespace solroRio.BarcodeWriter.Tests
{
    public class Code128Tests
    {
        [Theory]
        [InlineData("Code 128")]
        [InlineData("12345678")]
        [InlineData("AB\tcd12")]
        public void RendersAndReadsBack(string text)
        {
            var barcode = new Code128Graphics();
            // No formats are passed, so Decode lets ZXing try every format it supports; the text
            // must come back unchanged, the tab included.
            Assert.Equal(text, BarcodeReading.Decode(barcode, text));
        }

        // Every symbol but the stop is 11 modules wide, '\\' (value 60) included.
        [Fact]
        public void MeasuresEverySymbolElevenModules()
        {
            // One-pixel modules and zero margins make the measured width a plain module count: 5 ×
            // 11 + 13 = 68.
            var barcode = new Code128Graphics { Unit = GraphicsUnit.Pixel, Module = 1, LeftMargin = 0, RightMargin = 0 };
            using (var bitmap = new Bitmap(10, 10))
            using (var g = Graphics.FromImage(bitmap))
            {
                // start B, 3 data symbols, check, stop (13)
                Assert.Equal(5 * 11 + 13, barcode.MeasureSize("A\\B", g, GraphicsUnit.Pixel).Width);
            }
        }
    }
}
