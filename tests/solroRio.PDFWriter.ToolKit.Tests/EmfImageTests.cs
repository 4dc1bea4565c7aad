using System;
using System.Drawing;
using System.IO;
using System.Linq;
using solroRio.PDFWriter;
using solroRio.PDFWriter.ToolKit;
using Xunit;

// Pictures and sizes: BitBlt and 32-bit DIBs placed at their destinations, EMF+ pen widths and font sizes in
// physical units; metafiles made byte by byte with EmfJobTests' builders, drawn at (50, 50) on a page and looked at in
// poppler's picture.
public partial class EmfJobTests
{
	static byte[] ImagePageOf(byte[] metafile, Action<Page> more = null)
	{
		var doc = new Document();
		doc.Compress = false;
		var page = new Page(400, 300);
		doc.Pages.Add(page);
		var form = new EmfGraphics(200, 100, doc, false);
		Assert.True(form.ReadEmf(new MemoryStream(metafile)));
		IPageTemplate box = form;
		page.Graphics.DrawXObject(form, 50, 50, box.Width, box.Height);
		if (more != null)
			more(page);
		return doc.Generate();
	}

	// EMR_BITBLT of a 40 x 30 DIB (BGRA pixels, or 8-bit indices into a palette) at (x, y): the record, its
	// BITMAPINFOHEADER, then the bits.
	static byte[] BitBltOf(int x, int y, int bitCount, byte[] palette, byte[] bits)
	{
		byte[] header = Data(40u, 40u, 30u, (uint)(bitCount << 16 | 1), 0u, (uint)bits.Length, 0u, 0u, (uint)palette.Length / 4, 0u);
		return Record(76, new[] { x, y, x + 39, y + 29, x, y, 40, 30, 0x00CC0020, 0, 0 },
			Data(1f, 0f, 0f, 1f, 0f, 0f, 0u, 0u, 100u, 40u + (uint)palette.Length, 140u + (uint)palette.Length, (uint)bits.Length)
				.Concat(header).Concat(palette).Concat(bits).ToArray());
	}

	// The rows and columns of the region's dark pixels (below 128): top, bottom, left, right. The form's trial mark lies
	// above y = 66.
	static int[] DarkBox(byte[] gray, int width, int left, int top, int right, int bottom)
	{
		var dark = (from y in Enumerable.Range(top, bottom - top) from x in Enumerable.Range(left, right - left)
					where gray[y * width + x] < 128 select new[] { y, x }).ToArray();
		Assert.NotEmpty(dark);
		return new[] { dark.Min(p => p[0]), dark.Max(p => p[0]), dark.Min(p => p[1]), dark.Max(p => p[1]) };
	}

	// A box of dark pixels within a pixel of the expected edges (poppler may paint the pixel an edge falls on).
	static void AssertNearBox(int[] expected, int[] ink)
	{
		for (int i = 0; i < 4; i++)
			Assert.True(Math.Abs(ink[i] - expected[i]) <= 1, string.Join(" ", ink));
	}

	// A BitBlt picture (an 8-bit DIB, all blue) is drawn at its destination, (20, 20) 40 x 30, not as a
	// one-unit square at the form's corner.
	[Fact]
	public void EmfBitBltIsDrawnAtItsDestination()
	{
		byte[] pdf = ImagePageOf(Emf(BitBltOf(20, 20, 8, new byte[] { 255, 0, 0, 0, 0, 255, 0, 0 }, new byte[40 * 30])));
		Assert.Matches(@"40 0 0 30 20 -50 cm\s+/I\w+ Do", FormContent(pdf));

		int width;
		byte[] gray = Render(pdf, out width);
		AssertNearBox(new[] { 70, 99, 70, 109 }, DarkBox(gray, width, 50, 66, 250, 150));
	}

	// 32-bit DIBs of StretchDIBits (2 x 2, stretched to 60 x 40 at (20, 20)) and of BitBlt (40 x 30 at
	// (100, 20)) are opaque pictures at their own size, though their fourth bytes are 0; the red rectangle recorded after
	// them is drawn.
	[Fact]
	public void Emf32BitPicturesAreDrawnAndPlayGoesOn()
	{
		byte[] blue = { 255, 0, 0, 0 }, green = { 0, 255, 0, 0 };
		byte[] header = Data(40u, 2u, 2u, 0x00200001u, 0u, 16u, 0u, 0u, 0u, 0u);  // BITMAPINFOHEADER: 32 bits
		byte[] bits = green.Concat(blue).Concat(blue).Concat(green).ToArray();   // bottom-up rows
		byte[] pdf = ImagePageOf(Emf(
			Record(81, new[] { 20, 20, 79, 59, 20, 20, 0, 0, 2, 2, 80, 40, 120, 16, 0, 0x00CC0020, 60, 40 }, header.Concat(bits).ToArray()),
			BitBltOf(100, 20, 32, new byte[0], Enumerable.Repeat(blue, 40 * 30).SelectMany(b => b).ToArray()),
			Record(39, 1, 0, 0x0000FF, 0),         // EMR_CREATEBRUSHINDIRECT 1: solid red
			Record(37, 1),
			Record(37, unchecked((int)0x80000008)), // NULL_PEN
			Record(43, 150, 20, 190, 60)));         // EMR_RECTANGLE

		int width;
		byte[] gray = Render(pdf, out width);
		Assert.InRange(gray[80 * width + 85], 0, 60);      // StretchDIBits, top left: blue
		Assert.InRange(gray[80 * width + 115], 100, 200);  // top right: green
		Assert.InRange(gray[100 * width + 85], 100, 200);  // bottom left: green
		AssertNearBox(new[] { 70, 99, 150, 189 }, DarkBox(gray, width, 140, 66, 195, 150));  // BitBlt: blue
		Assert.InRange(gray[90 * width + 220], 50, 110);   // the rectangle: red
	}

	// A drawing program's WMF: META_STRETCHDIB of a 32-bit 2 x 2 DIB stretched to 60 x 40 at (20, 20) is drawn
	// there, and the red rectangle recorded after it too.
	[Fact]
	public void WmfStretchDibIsDrawnAtItsDestination()
	{
		byte[] blue = { 255, 0, 0, 0 }, green = { 0, 255, 0, 0 };
		byte[] dib = Data(40u, 2u, 2u, 0x00200001u, 0u, 16u, 0u, 0u, 0u, 0u).Concat(green).Concat(blue).Concat(blue).Concat(green).ToArray();
		int[] placement = { 0x0020, 0x00CC, 0, 2, 2, 0, 0, 40, 60, 20, 20 };  // SRCCOPY, DIB_RGB_COLORS, source, destination
		byte[] pdf = ImagePageOf(PlaceableWmf(
			WmfRecord(0x0F43, placement.Concat(Enumerable.Range(0, dib.Length / 2).Select(i => (int)BitConverter.ToUInt16(dib, i * 2))).ToArray()),
			WmfRecord(0x02FA, 5, 0, 0, 0, 0),   // META_CREATEPENINDIRECT 0: PS_NULL
			WmfRecord(0x02FC, 0, 0x00FF, 0, 0), // META_CREATEBRUSHINDIRECT 1: BS_SOLID red
			WmfRecord(0x012D, 0),
			WmfRecord(0x012D, 1),
			WmfRecord(0x041B, 60, 190, 20, 150)));

		int width;
		byte[] gray = Render(pdf, out width);
		Assert.InRange(gray[80 * width + 85], 0, 60);     // top left: blue
		Assert.InRange(gray[80 * width + 115], 100, 200); // top right: green
		Assert.InRange(gray[100 * width + 85], 100, 200); // bottom left: green
		Assert.InRange(gray[90 * width + 220], 50, 110);  // the rectangle: red
	}

	// An EMF+ pen 1/4 inch wide draws a line 18 points thick, and 36-point EMF+ text is as tall as the
	// writer's own 36-point text in the same face.
	[Fact]
	public void EmfPlusInchesAndPointsKeepTheirSize()
	{
		byte[] face = Wide("Liberation Sans", 15);
		byte[] emf = Emf(EmfPlus(
			Tuple.Create(0x4001, 0, Data(0xDBC01002u, 0u, 96u, 96u)),
			// EmfPlusObject: pen 0, 0.25 inch (UnitTypeInch), with a solid black brush.
			Tuple.Create(0x4008, 0x0200, Data(0xDBC01002u, 0u, 0u, 4u, 0.25f, 0xDBC01002u, 0u, 0xFF000000u)),
			Tuple.Create(0x400D, 0, Data(2u, 100f, 50f, 190f, 50f)),                                   // EmfPlusDrawLines
			// EmfPlusObject: font 1, 36 points (UnitTypePoint), regular.
			Tuple.Create(0x4008, 0x0601, Data(0xDBC01002u, 36f, 3u, 0u, 0u, 15u).Concat(face).ToArray()),
			// EmfPlusDrawString in font 1, black, no string format, at (5, 30).
			Tuple.Create(0x401C, 0x8001, Data(0xFF000000u, 0xFFFFFFFFu, 1u, 5f, 30f, 0f, 0f).Concat(Wide("H", 2)).ToArray()),
			Tuple.Create(0x4002, 0, new byte[0])));
		byte[] pdf = ImagePageOf(emf, page => page.Graphics.DrawString(250, 200, "H", new PDFFont(new Font("Liberation Sans", 12f), true), 36));

		int width;
		byte[] gray = Render(pdf, out width);
		int[] line = DarkBox(gray, width, 140, 66, 190, 150);
		Assert.InRange(line[1] - line[0] + 1, 17, 19);
		int[] text = DarkBox(gray, width, 50, 66, 120, 150), own = DarkBox(gray, width, 200, 120, 400, 300);
		Assert.InRange(text[1] - text[0], own[1] - own[0] - 1, own[1] - own[0] + 1);
	}
	// An EMF+ texture brush that flips its tiles fills two rectangles alike, each with the flipped picture.
	[Fact]
	public void EmfPlusFlippedTextureFillsEveryShapeAlike()
	{
		byte[] png;
		using (var picture = new Bitmap(20, 10))
		using (var stream = new MemoryStream())
		{
			using (Graphics g = Graphics.FromImage(picture))
			{
				g.Clear(Color.White);
				g.FillRectangle(Brushes.Black, 0, 0, 20, 5);
			}
			picture.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
			png = stream.ToArray();
		}
		byte[] emf = Emf(EmfPlus(
			Tuple.Create(0x4001, 0, Data(0xDBC01002u, 0u, 96u, 96u)),
			// EmfPlusObject: brush 0, a texture (TileFlipX) of a PNG bitmap.
			Tuple.Create(0x4008, 0x0100, Data(0xDBC01002u, 2u, 0u, 1u, 0xDBC01002u, 1u, 20u, 10u, 80u, 0x26200Au, 1u).Concat(png).ToArray()),
			Tuple.Create(0x400A, 0, Data(0u, 1u, 10f, 10f, 60f, 30f)),
			Tuple.Create(0x400A, 0, Data(0u, 1u, 100f, 10f, 60f, 30f)),
			Tuple.Create(0x4002, 0, new byte[0])));
		string pdf = Latin1.GetString(ImagePageOf(emf));
		var images = System.Text.RegularExpressions.Regex.Matches(pdf, @"/Subtype\s*/Image.*?stream\r?\n(.*?)endstream", System.Text.RegularExpressions.RegexOptions.Singleline)
			.Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value).ToArray();
		// TileFlipX turns the picture upside down (RotateFlip Rotate180FlipX): each fill's picture starts with a white row.
		Assert.NotEmpty(images);
		foreach (string image in images)
			using (var inflate = new System.IO.Compression.DeflateStream(new MemoryStream(Latin1.GetBytes(image), 2, image.Length - 2), System.IO.Compression.CompressionMode.Decompress))
				Assert.Equal(255, inflate.ReadByte());
	}
}
