/*
 * Tests EAN13Graphics and the EAN-8, UPC-A and UPC-E classes created from it. Symbols are drawn
 * and read back with ZXing to check check digits, UPC-E compression and 2- or 5-digit supplements.
 * It also measures widths with and without a supplement and checks what IsValidData and
 * IsValidSupplement refuse.
 */
using System;
using System.Drawing;
using ZXing;
using ZXing.OneD;
using Xunit;

namespace solroRio.BarcodeWriter.Tests
{
    /// <summary>EAN-13 and its family: EAN-8, UPC-A, UPC-E.</summary>
    public class EAN13Tests
    {
        /// <summary>
        /// Restricts the reader to one format so a symbol cannot be read as a sibling format.
        /// </summary>
        private static Result Read(EAN13Graphics barcode, string data, BarcodeFormat format)
        {
            using (Bitmap bitmap = BarcodeReading.Draw(barcode, data))
            {
                var reader = new BarcodeReader { AutoRotate = false };
                reader.Options.TryHarder = true;
                reader.Options.PossibleFormats = new[] { format };
                // Enabling 2- and 5-digit extensions lets the reader report a supplement in the
                // result metadata.
                reader.Options.AllowedEANExtensions = new[] { 2, 5 };
                return reader.Decode(bitmap);
            }
        }

        // Check digits: 978078520373 -> 5, 1234321 -> 8, 01234512345 -> 0, UPC-E 0425261 (UPC-A 04210000526) -> 4.
        [Theory]
        [InlineData(typeof(EAN13Graphics), "978078520373", BarcodeFormat.EAN_13, "9780785203735")]
        [InlineData(typeof(EAN13Graphics), "9780785203735", BarcodeFormat.EAN_13, "9780785203735")]
        [InlineData(typeof(EAN8Graphics), "1234321", BarcodeFormat.EAN_8, "12343218")]
        [InlineData(typeof(UPCAGraphics), "01234512345", BarcodeFormat.UPC_A, "012345123450")]
        [InlineData(typeof(UPCEGraphics), "0425261", BarcodeFormat.UPC_E, "04252614")]
        public void ReadsBackWithCheckDigit(Type type, string data, BarcodeFormat format, string expected)
        {
            // Each listed type is cast to EAN13Graphics, so each must derive from it.
            var barcode = (EAN13Graphics)Activator.CreateInstance(type);
            // The human-readable digits are drawn too, showing they do not stop the bars from
            // being read.
            barcode.CodeTextVisible = true;
            // The EAN-13 check for 978078520373 uses weights 1 and 3 from the left:
            // 9+21+8+0+7+24+5+6+0+9+7+9 = 105, and 110 − 105 = 5. Given a correct 13th digit, the
            // same result comes back.
            Assert.Equal(expected, Read(barcode, data, format)?.Text);
        }

        // UPC-A in, UPC-E out; ZXing expands the UPC-E it reads back to the UPC-A with its check digit. One row per UPC-E form.
        [Theory]
        [InlineData("04210000526", "042100005264")]
        [InlineData("01230000045", "012300000451")]
        [InlineData("112340000050", "112340000050")]
        [InlineData("01234500007", "012345000072")]
        public void UPCEFromUPCA(string upca, string expected)
        {
            string upce = Read(new UPCEGraphics(), upca, BarcodeFormat.UPC_E)?.Text;
            Assert.NotNull(upce);
            // The reader returns the 8-digit UPC-E text, and convertUPCEtoUPCA expands it back to
            // 12 digits for comparison with the UPC-A form.
            Assert.Equal(expected, UPCEReader.convertUPCEtoUPCA(upce));
        }

        [Theory]
        [InlineData(typeof(EAN13Graphics), "978078520373", UPCSupplement.Supplement_5_Digit, "52495", BarcodeFormat.EAN_13)]
        [InlineData(typeof(UPCEGraphics), "0425261", UPCSupplement.Supplement_2_Digit, "12", BarcodeFormat.UPC_E)]
        public void ReadsSupplement(Type type, string data, UPCSupplement supplement, string text, BarcodeFormat format)
        {
            var barcode = (EAN13Graphics)Activator.CreateInstance(type);
            barcode.CodeTextVisible = true;
            barcode.UPCSupplement = supplement;
            barcode.UPCSupplementText = text;
            Result result = Read(barcode, data, format);
            Assert.NotNull(result);
            // The supplement is not part of the main text; ZXing returns it only under
            // UPC_EAN_EXTENSION.
            Assert.Equal(text, result.ResultMetadata[ResultMetadataType.UPC_EAN_EXTENSION]);
        }

        // At 96 dpi: 1 px modules, 15 px margins, 19 px supplement pad (5 mm). A supplement text that does not fit is left out.
        [Theory]
        [InlineData(UPCSupplement.None, "", 125)]
        [InlineData(UPCSupplement.Supplement_5_Digit, "52495", 125 + 19 + 47)]
        [InlineData(UPCSupplement.Supplement_2_Digit, "12", 125 + 19 + 20)]
        [InlineData(UPCSupplement.Supplement_5_Digit, "12", 125)]
        public void MeasuresSupplement(UPCSupplement supplement, string text, float width)
        {
            // Worked widths: 95 modules + 2 × 15 margin = 125; a 5-digit supplement adds the 19 px
            // pad and 47 modules, and a 2-digit one adds 19 px and 20 modules.
            var barcode = new EAN13Graphics { UPCSupplement = supplement, UPCSupplementText = text };
            using (var bitmap = new Bitmap(10, 10))
            using (var g = Graphics.FromImage(bitmap))
                Assert.Equal(width, barcode.MeasureSize("978078520373", g, GraphicsUnit.Pixel).Width);
        }

        [Theory]
        [InlineData(typeof(EAN13Graphics), "97807852037A")]   // digits only
        [InlineData(typeof(EAN13Graphics), "97807852037")]    // 12 or 13 digits
        [InlineData(typeof(EAN13Graphics), "9780785203736")]  // given check digit must match
        [InlineData(typeof(EAN8Graphics), "123432")]          // 7 or 8 digits
        [InlineData(typeof(EAN8Graphics), "12343219")]
        [InlineData(typeof(UPCAGraphics), "0123451234500")]   // 11 or 12 digits
        [InlineData(typeof(UPCAGraphics), "012345123451")]
        [InlineData(typeof(UPCEGraphics), "042526")]          // 7, 8, 11 or 12 digits
        [InlineData(typeof(UPCEGraphics), "2425261")]         // number system 0 or 1
        [InlineData(typeof(UPCEGraphics), "04252613")]
        [InlineData(typeof(UPCEGraphics), "042100005265")]
        [InlineData(typeof(UPCEGraphics), "01234512345")]     // UPC-A without a UPC-E form
        public void RefusesData(Type type, string data)
        {
            // Cast to BarcodeGraphics, since only IsValidData is called.
            Assert.False(((BarcodeGraphics)Activator.CreateInstance(type)).IsValidData(data));
        }

        [Theory]
        [InlineData(UPCSupplement.None, "abc", true)]
        [InlineData(UPCSupplement.Supplement_2_Digit, "12", true)]
        [InlineData(UPCSupplement.Supplement_2_Digit, "123", false)]
        [InlineData(UPCSupplement.Supplement_5_Digit, "1234", false)]
        [InlineData(UPCSupplement.Supplement_5_Digit, "1234a", false)]
        [InlineData(UPCSupplement.Supplement_2_Digit, null, false)]
        public void ChecksSupplement(UPCSupplement supplement, string text, bool valid)
        {
            // IsValidSupplement is static, so the check needs no barcode instance. With None any
            // text passes, but a set supplement requires exactly that many digits, and null fails.
            Assert.Equal(valid, EAN13Graphics.IsValidSupplement(supplement, text));
        }
    }
}
