/*
 * Paints each barcode kind through the report's barcode control onto a white bitmap and checks it
 * two ways. A ZXing reader decodes the image back to its text, check characters included. A scan
 * along one pixel row turns bar and space runs into module widths and compares them with the
 * symbology's table. Paint fixes 2 px modules, so every run is a whole multiple of 2 px.
 */
using System.Drawing;
using System.Text;
using solroRio.DataReports;
using solroRio.DataReports.Barcodes;
using Xunit;
using ZXing;

public class BarcodeTests
{
	// Paints the report control at 96 dpi with 2 px modules, bars from y 10 to 70 and 20 px quiet zones.
	static Bitmap Paint(BarCodeType type, string text)
	{
		var control = new obtaDexBarcode { BarcodeType = type, CodeText = text, CodeTextVisible = true, Unit = GraphicsUnit.Pixel,
			Module = 2, BarHeight = 60, LeftMargin = 20, RightMargin = 20, TopMargin = 10, BottomMargin = 10 };
		var bitmap = new Bitmap(800, 120);
		using (var g = Graphics.FromImage(bitmap))
		{
			g.Clear(Color.White);
			control.OnPaint(control, new PaintEventArgs(g, new Rectangle(0, 0, 800, 120)));
		}
		return bitmap;
	}

	static bool Dark(Bitmap b, int x, int y) => b.GetPixel(x, y).GetBrightness() < 0.5f;

	/// <summary>
	/// Expected reads include the check characters the control appends. For CODE 39 the mod-43 sum
	/// is C12 + O24 + D13 + E14 + space38 + 3 + 9 = 113, and 113 mod 43 = 27, which is R. For
	/// EAN-13 590123412345 the weighted sum 83 gives check digit 7.
	/// </summary>
	[Theory]
	[InlineData(BarCodeType.Code39, "CODE 39", BarcodeFormat.CODE_39, "CODE 39R")]
	[InlineData(BarCodeType.Code39Extended, "Code 39ext!", BarcodeFormat.CODE_39, "Code 39ext!C")]
	[InlineData(BarCodeType.Code93, "CODE 93", BarcodeFormat.CODE_93, "CODE 93")]
	[InlineData(BarCodeType.Code93Extended, "Code 93ext!", BarcodeFormat.CODE_93, "Code 93ext!")]
	[InlineData(BarCodeType.Code128, "Hello 128\t123456x", BarcodeFormat.CODE_128, "Hello 128\t123456x")]
	[InlineData(BarCodeType.EAN128, "0101234567890128#15991231", BarcodeFormat.CODE_128, "]C10101234567890128\u001d15991231")]
	[InlineData(BarCodeType.Codabar, "123456", BarcodeFormat.CODABAR, "123456$")]
	[InlineData(BarCodeType.EAN13, "590123412345", BarcodeFormat.EAN_13, "5901234123457")]
	[InlineData(BarCodeType.EAN8, "9638507", BarcodeFormat.EAN_8, "96385074")]
	[InlineData(BarCodeType.UPCA, "03600029145", BarcodeFormat.UPC_A, "036000291452")]
	[InlineData(BarCodeType.UPCE, "0425261", BarcodeFormat.UPC_E, "04252614")]
	[InlineData(BarCodeType.Interleaved2of5, "1234567", BarcodeFormat.ITF, "12345670")]
	[InlineData(BarCodeType.MSI, "1234567", BarcodeFormat.MSI, "12345674")]
	public void PaintedBarcodeReadsBackWithCheckCharacters(BarCodeType type, string text, BarcodeFormat format, string read)
	{
		// AssumeGS1 makes the reader report the EAN128 symbol with a ]C1 prefix and the '#'
		// separator as the GS character. The ?. turns a failed decode into null, so the assertion
		// fails instead of throwing.
		var reader = new BarcodeReader { Options = { PossibleFormats = new[] { format }, TryHarder = true, AssumeGS1 = true } };
		using (var bitmap = Paint(type, text))
			Assert.Equal(read, reader.Decode(bitmap)?.Text);
	}

	// Bar and space widths in modules along the bars (for PostNet: tall and short bars), '|' between characters.
	[Theory]
	[InlineData(BarCodeType.Code11, "123-45", "11221|1|21112|1|12112|1|22111|1|11211|1|11212|1|21211|1|21211|1|11221")]
	[InlineData(BarCodeType.Industrial2of5, "1234", "313111|3111111131|1131111131|3131111111|1111311131|3111113111|31113")]
	[InlineData(BarCodeType.Matrix2of5, "1234", "31111|1|31113|1|13113|1|33111|1|11313|1|31131|1|31111")]
	[InlineData(BarCodeType.PostNet, "12345", "T|sssTT|ssTsT|ssTTs|sTssT|sTsTs|sTsTs|T")]
	public void BarWidthsFollowTheSymbologyTable(BarCodeType type, string text, string expected)
	{
		var row = new StringBuilder();
		using (var bitmap = Paint(type, text))
		{
			int x = 0;
			// Row 65 lies inside the bars (y 10 to 70) and above the code text. Skipping the
			// quiet-zone white makes the first run a bar.
			while (!Dark(bitmap, x, 65))
				x++;
			while (x < bitmap.Width)
			{
				bool dark = Dark(bitmap, x, 65);
				int start = x;
				while (x < bitmap.Width && Dark(bitmap, x, 65) == dark)
					x++;
				// PostNet bars all end at the same bottom, so only dark runs count, and the pixel
				// at y 15 near the bar tops tells tall from short.
				if (type == BarCodeType.PostNet)
				{
					if (dark)
						row.Append(Dark(bitmap, start, 15) ? 'T' : 's');
				}
				else if (dark || x < bitmap.Width)
					row.Append((x - start) / 2);
			}
		}
		Assert.Equal(expected.Replace("|", ""), row.ToString());
	}
}
