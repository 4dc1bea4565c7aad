/*
 * Checks Code93Graphics and Code93ExtendedGraphics by reading drawn symbols back through
 * Code39Tests.Read and by inputs that IsValidData refuses.
 */
using ZXing;
using Xunit;

namespace solroRio.BarcodeWriter.Tests
{
    public class Code93Tests
    {
        // The reader checks the C and K characters and refuses the symbol when they are wrong.
        [Theory]
        [InlineData("CODE 93")]
        [InlineData("TEST93$/+%.-")]
        public void ReadsBack(string text)
        {
            // The second case covers the special characters in Code 93's basic set: $ / + % . -
            Assert.Equal(text, Code39Tests.Read(new Code93Graphics(), text, BarcodeFormat.CODE_93));
        }

        [Fact]
        public void ExtendedReadsBackFullAscii()
        {
            const string text = "Code 93 Ext!\t{~}@";
            // The tab, braces, tilde and at sign need the extended pairs, so a match shows they
            // were encoded and decoded as full ASCII.
            Assert.Equal(text, Code39Tests.Read(new Code93ExtendedGraphics(), text, BarcodeFormat.CODE_93));
        }

        [Theory]
        [InlineData("")]
        [InlineData("code")]
        [InlineData("A*B")]
        public void RefusesWhatCode93DoesNotAllow(string data)
        {
            Assert.False(new Code93Graphics().IsValidData(data));
        }

        [Fact]
        public void ExtendedRefusesNonAscii()
        {
            Assert.False(new Code93ExtendedGraphics().IsValidData("caf\u00e9"));
        }
    }
}
