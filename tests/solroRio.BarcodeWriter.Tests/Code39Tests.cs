/*
 * Checks Code39Graphics and Code39ExtendedGraphics by drawing symbols and reading them back with
 * ZXing, and by inputs that IsValidData refuses. Read is shared with the Codabar and Code 93
 * tests.
 */
using System;
using System.Drawing;
using ZXing;
using ZXing.Common;
using Xunit;

namespace solroRio.BarcodeWriter.Tests
{
    public class Code39Tests
    {
        /// <summary>Draws the barcode and reads it with the given ZXing options.</summary>
        internal static string Read(BarcodeGraphics barcode, string data, BarcodeFormat format, Action<DecodingOptions> options = null)
        {
            // Draw swallows the exception thrown after the bars, so the bitmap always holds the
            // drawn symbol.
            using (var bitmap = BarcodeReading.Draw(barcode, data))
            {
                var reader = new BarcodeReader { AutoRotate = false };
                reader.Options.TryHarder = true;
                reader.Options.PossibleFormats = new[] { format };
                // The caller's options are applied last, so they can add to or override the
                // defaults set above.
                options?.Invoke(reader.Options);
                return reader.Decode(bitmap)?.Text;
            }
        }

        // The reader keeps the check character: mod 43 of "CODE 39" is 27 = 'R'.
        [Theory]
        [InlineData(true, "CODE 39R")]
        [InlineData(false, "CODE 39")]
        public void ReadsBackWithOrWithoutCheckCharacter(bool checkSum, string expected)
        {
            var barcode = new Code39Graphics { EnableCheckSum = checkSum, WideNarrowRatio = 2.5f };
            Assert.Equal(expected, Read(barcode, "CODE 39", BarcodeFormat.CODE_39));
        }

        [Fact]
        public void ExtendedReadsBackFullAscii()
        {
            var barcode = new Code39ExtendedGraphics();
            // AssumeCode39CheckDigit makes the reader require a trailing check character and strip
            // it. The text matches only if the drawn symbol ends with a correct one.
            Assert.Equal("Code 39 Ext!", Read(barcode, "Code 39 Ext!", BarcodeFormat.CODE_39, o =>
            {
                o.UseCode39ExtendedMode = true;
                o.AssumeCode39CheckDigit = true;
            }));
        }

        [Theory]
        [InlineData("")]
        [InlineData("code")]
        [InlineData("A*B")]
        [InlineData("A#B")]
        public void RefusesWhatCode39DoesNotAllow(string data)
        {
            // The refused cases are empty data, lowercase letters, the '*' start/stop character
            // inside the data and '#', which lies outside the Code 39 set.
            Assert.False(new Code39Graphics().IsValidData(data));
        }

        [Theory]
        [InlineData("")]
        [InlineData("caf\u00e9")]
        public void ExtendedRefusesNonAscii(string data)
        {
            // Full ASCII widens the set, but empty data and a character above 127 are still
            // refused.
            Assert.False(new Code39ExtendedGraphics().IsValidData(data));
        }
    }
}
