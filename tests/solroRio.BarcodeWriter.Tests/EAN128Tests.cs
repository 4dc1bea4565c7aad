/*
 * Checks that EAN128Graphics turns its FNC1 substitute into FNC1 when the barcode is read back,
 * and that IsValidData accepts only data Code 128 can carry.
 */
using ZXing;
using Xunit;

namespace solroRio.BarcodeWriter.Tests
{
    public class EAN128Tests
    {
        // FNC1 after the start makes the reader report "]C1"; the substitute in the data becomes FNC1 (GS, char 29).
        [Theory]
        [InlineData("#", "0112345678901231#10ABC")]
        [InlineData("\u00a7", "0112345678901231\u00a710ABC")]
        public void ReadsBackWithFnc1(string substitute, string data)
        {
            var barcode = new EAN128Graphics { FNC1Substitute = substitute };
            Assert.Equal("]C10112345678901231\u001d10ABC", Code39Tests.Read(barcode, data, BarcodeFormat.CODE_128, o => o.AssumeGS1 = true));
        }

        [Theory]
        [InlineData("", false)]
        [InlineData("10\u00e9", false)]
        [InlineData("10\u00a721", true)]
        public void AcceptsTheSubstituteOnlyBesideCode128Data(string data, bool valid)
        {
            // Empty data and the é, which lies outside Code 128's ASCII set, fail; the § passes
            // here because it is the substitute.
            Assert.Equal(valid, new EAN128Graphics { FNC1Substitute = "\u00a7" }.IsValidData(data));
        }
    }
}
