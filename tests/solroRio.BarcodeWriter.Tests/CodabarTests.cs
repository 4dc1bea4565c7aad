/*
 * Checks CodaBarGraphics by drawing symbols and reading them back with ZXing's Codabar reader
 * through Code39Tests.Read, and by inputs that IsValidData refuses.
 */
using ZXing;
using Xunit;

namespace solroRio.BarcodeWriter.Tests
{
    public class CodabarTests
    {
        // Check character: modulo 16 over start, data and stop (A=16 ... D=19), placed before the stop.
        [Theory]
        [InlineData(CodaBarStartStopPair.BB, false, "12345-67890", "B12345-67890B")]
        [InlineData(CodaBarStartStopPair.None, false, "C31117013206375D", "C31117013206375D")]
        [InlineData(CodaBarStartStopPair.AA, true, "12345", "A123451A")]
        public void ReadsBack(CodaBarStartStopPair pair, bool checkSum, string data, string expected)
        {
            var barcode = new CodaBarGraphics { StartStopPair = pair, EnableCheckSum = checkSum, WideNarrowRatio = 2.5f };
            // ReturnCodabarStartEnd keeps the start and stop letters in the decoded text. Expected
            // values therefore include them, and with pair None the data must supply its own
            // letters.
            Assert.Equal(expected, Code39Tests.Read(barcode, data, BarcodeFormat.CODABAR, o => o.ReturnCodabarStartEnd = true));
        }

        [Theory]
        [InlineData(CodaBarStartStopPair.AA, "12*3")]
        [InlineData(CodaBarStartStopPair.AA, "A123B")]
        [InlineData(CodaBarStartStopPair.None, "12345")]
        [InlineData(CodaBarStartStopPair.None, "A12B3C")]
        [InlineData(CodaBarStartStopPair.None, "AB")]
        public void RefusesWhatCodabarDoesNotAllow(CodaBarStartStopPair pair, string data)
        {
            // The refused cases are a character outside the Codabar set, start/stop letters inside
            // the data, and, with None, data missing its letters, placing them mid-data or holding
            // nothing between them.
            Assert.False(new CodaBarGraphics { StartStopPair = pair }.IsValidData(data));
        }
    }
}
