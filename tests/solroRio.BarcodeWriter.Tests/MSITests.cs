/*
 * Renders an MSI symbol for one fixed input under each check-sum setting and decodes it with
 * ZXing. The decoded text must carry the expected check digits. The theory draws through
 * BarcodeReading.Draw and hands the bitmap to Read, which sets up the reader.
 */
using System.Drawing;
using ZXing;
using Xunit;

namespace solroRio.BarcodeWriter.Tests
{
    public class MSITests
    {
        private static string Read(Bitmap bitmap, bool assumeCheckDigit)
        {
            var reader = new BarcodeReader { AutoRotate = false };
            reader.Options.TryHarder = true;
            // Allowing only MSI keeps ZXing from reporting the bars as some other symbology.
            reader.Options.PossibleFormats = new[] { BarcodeFormat.MSI };
            reader.Options.AssumeMSICheckDigit = assumeCheckDigit;
            // ?.Text gives null when nothing decodes, so the test fails on the comparison and does
            // not throw.
            return reader.Decode(bitmap)?.Text;
        }

        // Modulo 10 (Luhn): 1234567 -> 4, then 12345674 -> 1. Told to assume a check digit, ZXing reads only symbols whose last digit checks.
        [Theory]
        [InlineData(MSICheckSum.None, "1234567")]
        [InlineData(MSICheckSum.Modulo10, "12345674")]
        [InlineData(MSICheckSum.DoubleModulo10, "123456741")]
        public void ReadsBackWithCheckDigits(MSICheckSum type, string expected)
        {
            var barcode = new MSIGraphics { CheckSumType = type, Module = 0.6f };
            using (Bitmap bitmap = BarcodeReading.Draw(barcode, "1234567"))
            {
                // For None the reader is told not to expect a check digit and returns the seven
                // digits as drawn; both check-sum types turn that assumption on.
                Assert.Equal(expected, Read(bitmap, type != MSICheckSum.None));
            }
        }
    }
}
