using System.Drawing;
using System.Linq;
using System.Text;
using Xunit;

namespace solroRio.BarcodeWriter.Tests
{
    public class Code11Tests
    {
        // Modules of each character (1 = bar), from the Code 11 table; '*' is start/stop.
        private static readonly string Chars = "0123456789-*";
        private static readonly string[] Table =
        {
            "101011", "1101011", "1001011", "1100101", "1011011", "1101101",
            "1001101", "1010011", "1101001", "110101", "101101", "1011001"
        };

        /// <summary>
        /// Draws with 2-pixel modules and returns one row between the outer bars as 0/1 per module. The row is
        /// below the trial mark's 12-pixel box at the top.
        /// </summary>
        private static string Scan(Code11Graphics barcode, string data)
        {
            barcode.Unit = GraphicsUnit.Pixel;
            barcode.Module = 2;
            barcode.BarHeight = 40;
            using (var bitmap = BarcodeReading.Draw(barcode, data))
            {
                int y = 20 + (int)barcode.TopMargin + 30;
                var row = new StringBuilder();
                for (int x = 0; x < bitmap.Width; x += 2)
                    row.Append(bitmap.GetPixel(x, y).R < 128 ? '1' : '0');
                return row.ToString().Trim('0');
            }
        }

        // C weighs 1-10 and K 1-9 from the right, modulo 11: 123-45 -> C 5; 1234567890 -> C 1, K 9.
        [Theory]
        [InlineData("123-45", Code11CheckSum.UseBoth_CandK, "5")]
        [InlineData("123-45", Code11CheckSum.None, "")]
        [InlineData("1234567890", Code11CheckSum.UseBoth_CandK, "19")]
        [InlineData("1234567890", Code11CheckSum.UseOnly_C, "1")]
        public void DrawsTableBarsWithCheckCharacters(string data, Code11CheckSum checkSum, string checks)
        {
            var expected = string.Join("0", ("*" + data + checks + "*").Select(c => Table[Chars.IndexOf(c)]));
            Assert.Equal(expected, Scan(new Code11Graphics { CheckSum = checkSum }, data));
        }

        [Theory]
        [InlineData("")]
        [InlineData("12A4")]
        [InlineData("12+4")]
        public void RefusesWhatCode11DoesNotAllow(string data)
        {
            Assert.False(new Code11Graphics().IsValidData(data));
        }
    }
}
