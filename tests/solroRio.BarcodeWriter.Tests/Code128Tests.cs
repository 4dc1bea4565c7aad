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
            Assert.Equal(text, BarcodeReading.Decode(barcode, text));
        }
    }
}
