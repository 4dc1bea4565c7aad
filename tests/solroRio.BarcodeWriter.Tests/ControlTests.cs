/*
 * Checks that BarcodeWinControl paints its chosen symbology and sizes itself, with and without
 * auto-size.
 */
using System.Drawing;
using solroRio.BarcodeWriter.WinForm;
using ZXing;
using Xunit;

namespace solroRio.BarcodeWriter.Tests
{
    public class ControlTests
    {
        // OnPaint catches the trial mark's exception after the bars; auto-size fits the control to the barcode,
        // otherwise the barcode is centred in the control's own size.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PaintsTheChosenSymbology(bool autoSize)
        {
            using (var control = new BarcodeWinControl { Size = new Size(500, 200), AutoSize = autoSize })
            using (var bitmap = new Bitmap(500, 200))
            {
                control.BarcodeType = BarCodeType.Interleaved2of5;
                control.CodeText = "1456783";
                // DrawToBitmap calls the control's paint, which is what the ZXing reader then
                // scans.
                control.DrawToBitmap(bitmap, new Rectangle(0, 0, 500, 200));

                var reader = new BarcodeReader { AutoRotate = false };
                reader.Options.TryHarder = true;
                reader.Options.PossibleFormats = new[] { BarcodeFormat.ITF };
                // The control appends a check digit, so seven data digits come back as eight,
                // 14567834.
                Assert.Equal("14567834", reader.Decode(bitmap)?.Text);
                Assert.False(control.IsValidData("CODE 39"));
                SizeF size;
                using (var g = Graphics.FromImage(bitmap))
                    size = new Interleaved2of5Graphics().MeasureSize("1456783", g, GraphicsUnit.Pixel);
                // With auto-size on, the expected client size is the truncated size that
                // Interleaved2of5Graphics measures for the same text.
                Assert.Equal(autoSize ? new Size((int)size.Width, (int)size.Height) : new Size(500, 200), control.ClientSize);
            }
        }
    }
}
