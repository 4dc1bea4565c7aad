using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Graphics;
using solroRio.PDFWriter.ToolKit;
using Xunit;

// The PDF writer's documents share static state (its default fonts among it): two documents must not be written at the
// same time, so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// EMF, placeable WMF and EMF+ files made byte by byte, converted into form XObjects (EmfGraphics.ReadEmf),
// drawn on a page (PDFGraphics.DrawXObject), saved, and checked in the file and in poppler's picture. The EMF and WMF
// forms carry the converter's trial mark; the checks look beside it.
public partial class EmfJobTests
{
	static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

	// One EMF record: type, size, then the 32-bit fields.
	static byte[] Record(int type, params int[] fields)
	{
		var bytes = new List<byte>();
		bytes.AddRange(BitConverter.GetBytes(type));
		bytes.AddRange(BitConverter.GetBytes(8 + 4 * fields.Length));
		foreach (int field in fields)
			bytes.AddRange(BitConverter.GetBytes(field));
		return bytes.ToArray();
	}

	// One EMF record of 32-bit fields followed by raw bytes (padded to four).
	static byte[] Record(int type, int[] fields, byte[] tail)
	{
		var body = new List<byte>(Record(type, fields).Skip(8));
		body.AddRange(tail);
		while (body.Count % 4 != 0)
			body.Add(0);
		var bytes = new List<byte>(BitConverter.GetBytes(type));
		bytes.AddRange(BitConverter.GetBytes(8 + body.Count));
		bytes.AddRange(body);
		return bytes.ToArray();
	}

	// UTF-16 text in a field of the given number of characters.
	static byte[] Wide(string text, int chars)
	{
		var bytes = new byte[2 * chars];
		Encoding.Unicode.GetBytes(text, 0, text.Length, bytes, 0);
		return bytes;
	}

	// A 200 x 100 pixel EMF (at 96 dpi on a 1024 x 768 pixel, 270 x 203 mm device) whose records follow its header and
	// end with EMR_EOF.
	static byte[] Emf(params byte[][] records)
	{
		byte[] eof = Record(14, 0, 16, 20);
		int size = 88 + records.Sum(r => r.Length) + eof.Length;
		byte[] header = Record(1,
			0, 0, 199, 99,                   // bounds (device pixels)
			0, 0, 5291, 2646,                // frame (0.01 mm)
			0x464D4520, 0x10000, size,       // " EMF", version, file size
			records.Length + 2, 4,           // records, handles (+ reserved 0)
			0, 0, 0,                         // description, palette
			1024, 768, 270, 203);            // device pixels and millimetres
		var file = new List<byte>(header);
		foreach (byte[] record in records)
			file.AddRange(record);
		file.AddRange(eof);
		return file.ToArray();
	}

	// One WMF record: size in 16-bit words, function, then the 16-bit parameters.
	static byte[] WmfRecord(int function, params int[] parameters)
	{
		var bytes = new List<byte>(BitConverter.GetBytes(3 + parameters.Length));
		bytes.AddRange(BitConverter.GetBytes((ushort)function));
		foreach (int parameter in parameters)
			bytes.AddRange(BitConverter.GetBytes((ushort)parameter));
		return bytes.ToArray();
	}

	// A placeable WMF, 200 x 100 units at 96 units an inch: the placeable header (with its checksum), META_HEADER, the
	// records and META_EOF.
	static byte[] PlaceableWmf(params byte[][] records)
	{
		var body = new List<byte>();
		foreach (byte[] record in records)
			body.AddRange(record);
		body.AddRange(WmfRecord(0));
		ushort[] placeable = { 0xCDD7, 0x9AC6, 0, 0, 0, 200, 100, 96, 0, 0 };
		ushort checksum = 0;
		foreach (ushort word in placeable)
			checksum ^= word;
		var file = new List<byte>();
		foreach (ushort word in placeable)
			file.AddRange(BitConverter.GetBytes(word));
		file.AddRange(BitConverter.GetBytes(checksum));
		int words = (18 + body.Count) / 2;
		int largest = records.Concat(new[] { WmfRecord(0) }).Max(r => r.Length) / 2;
		foreach (ushort word in new ushort[] { 1, 9, 0x0300, (ushort)words, (ushort)(words >> 16), 2, (ushort)largest, (ushort)(largest >> 16), 0 })
			file.AddRange(BitConverter.GetBytes(word));
		file.AddRange(body);
		return file.ToArray();
	}

	// EMF+ records (type, flags, data) in one EMR_COMMENT "EMF+".
	static byte[] EmfPlus(params Tuple<int, int, byte[]>[] records)
	{
		var data = new List<byte>(BitConverter.GetBytes(0x2B464D45));
		foreach (var record in records)
		{
			data.AddRange(BitConverter.GetBytes((ushort)record.Item1));
			data.AddRange(BitConverter.GetBytes((ushort)record.Item2));
			data.AddRange(BitConverter.GetBytes(12 + record.Item3.Length));
			data.AddRange(BitConverter.GetBytes(record.Item3.Length));
			data.AddRange(record.Item3);
		}
		return Record(70, new[] { data.Count }, data.ToArray());
	}

	static byte[] Data(params object[] values)
	{
		var bytes = new List<byte>();
		foreach (object value in values)
			bytes.AddRange(value is float ? BitConverter.GetBytes((float)value) : BitConverter.GetBytes(Convert.ToUInt32(value)));
		return bytes.ToArray();
	}

	static string Tool(string name, string args)
	{
		var info = new ProcessStartInfo(name, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
		using (var p = Process.Start(info))
		{
			string output = p.StandardOutput.ReadToEnd();
			p.StandardError.ReadToEnd();
			p.WaitForExit();
			Assert.True(p.ExitCode == 0, name + " failed on " + args);
			return output;
		}
	}

	// The (Flate-encoded) content stream of the first form XObject in the file.
	static string FormContent(byte[] pdf)
	{
		string raw = Latin1.GetString(pdf);
		int form = raw.IndexOf("/Subtype /Form", StringComparison.Ordinal);
		Assert.True(form > 0, "no form XObject");
		int start = raw.IndexOf("stream\n", form, StringComparison.Ordinal) + 7;
		int end = raw.IndexOf("endstream", start, StringComparison.Ordinal);
		// Past the two zlib header bytes the data is a raw deflate stream.
		using (var inflate = new DeflateStream(new MemoryStream(pdf, start + 2, end - start - 2), CompressionMode.Decompress))
		using (var reader = new StreamReader(inflate, Latin1))
			return reader.ReadToEnd();
	}

	// Page 1 in grey at 72 dpi (a pixel a point): width and pixels.
	static byte[] Render(byte[] pdf, out int width)
	{
		string file = Path.Combine(Path.GetTempPath(), "emfjob-" + Guid.NewGuid().ToString("N"));
		File.WriteAllBytes(file + ".pdf", pdf);
		Tool("pdftoppm", string.Format("-gray -r 72 -singlefile \"{0}.pdf\" \"{0}\"", file));
		byte[] pgm = File.ReadAllBytes(file + ".pgm");
		string[] head = Latin1.GetString(pgm, 0, 20).Split(new[] { ' ', '\n' }, 5);
		width = int.Parse(head[1]);
		return pgm.Skip(pgm.Length - width * int.Parse(head[2])).ToArray();
	}

	// A red filled rectangle with no pen, drawn at the form's own size on a page: the form holds the
	// rectangle with y turned up, the page draws the form by name, and poppler paints red where the rectangle is.
	[Fact]
	public void EmfBecomesFormOnPage()
	{
		byte[] emf = Emf(
			Record(39, 1, 0, 0x0000FF, 0),         // EMR_CREATEBRUSHINDIRECT 1: solid red (COLORREF 0x00BBGGRR)
			Record(37, 1),                          // EMR_SELECTOBJECT 1
			Record(37, unchecked((int)0x80000008)), // EMR_SELECTOBJECT NULL_PEN
			Record(43, 10, 10, 110, 60));           // EMR_RECTANGLE

		var doc = new Document();
		doc.Compress = false;
		var page = new Page(400, 300);
		doc.Pages.Add(page);
		var form = new EmfGraphics(200, 100, doc, false);
		Assert.True(form.ReadEmf(new MemoryStream(emf)));
		IPageTemplate box = form;
		page.Graphics.DrawXObject(form, 50, 50, box.Width, box.Height);
		byte[] pdf = doc.Generate();

		string raw = Latin1.GetString(pdf);
		Assert.Matches(@"1 0 0 1 50 \d+(\.\d+)? cm\s+1 0 0 1 0 0 cm\s+/X\w+ Do", raw);
		string content = FormContent(pdf);
		Assert.Matches(@"1 0 0 1 0 \d+ cm\s+1 0 0 rg\s+10 -60 100 50 re\s+h f", content);

		int width;
		byte[] gray = Render(pdf, out width);
		Assert.InRange(gray[100 * width + 100], 50, 110);
		Assert.Equal(255, gray[100 * width + 200]);
		Assert.Equal(255, gray[100 * width + 55]);
	}

	// Text in a TrueType face: the form selects the font at the record's height, lists it in its resources, and shows the
	// text, which poppler reads back from the page.
	[Fact]
	public void EmfTextIsShownInItsFont()
	{
		string text = "Hello metafile";
		byte[] emf = Emf(
			// EMR_EXTCREATEFONTINDIRECTW 1: LOGFONT (height -20, weight 400, face) then the rest of the 320-byte LOGFONTPANOSE.
			Record(82, new[] { 1, -20, 0, 0, 0, 400, 0, 0 }, Wide("Liberation Sans", 32).Concat(new byte[320 - 92]).ToArray()),
			Record(37, 1),
			// EMR_EXTTEXTOUTW: bounds, GM_COMPATIBLE, scales, then EMRTEXT at (20, 40) with the string after it and
			// one advance a character.
			Record(84, new[] { 0, 0, 200, 100, 1, 0, 0, 20, 40, text.Length, 76, 0, 0, 0, 200, 100, 76 + 28 },
				Wide(text, text.Length).Concat(Enumerable.Repeat(new byte[] { 10, 0, 0, 0 }, text.Length).SelectMany(b => b)).ToArray()));

		var doc = new Document();
		doc.Compress = false;
		var page = new Page(400, 300);
		doc.Pages.Add(page);
		var form = new EmfGraphics(200, 100, doc, false);
		Assert.True(form.ReadEmf(new MemoryStream(emf)));
		IPageTemplate box = form;
		page.Graphics.DrawXObject(form, 50, 50, box.Width, box.Height);
		byte[] pdf = doc.Generate();

		string content = FormContent(pdf);
		Assert.Matches(@"/F\w+ 20 Tf", content);
		// Top-aligned (the default): the baseline lies an ascent below the reference point, y = 40 down the picture.
		Match start = Regex.Match(content, @"(-?[\d.]+) (-?[\d.]+) Td\s+0 Tc 0 Ts 0 Tr\s+\(Hello metafile\) Tj");
		Assert.True(start.Success, content);
		Assert.Equal(20f, float.Parse(start.Groups[1].Value, CultureInfo.InvariantCulture));
		Assert.InRange(float.Parse(start.Groups[2].Value, CultureInfo.InvariantCulture), -60f, -50f);
		string file = Path.Combine(Path.GetTempPath(), "emfjob-" + Guid.NewGuid().ToString("N") + ".pdf");
		File.WriteAllBytes(file, pdf);
		Assert.Contains(text, Tool("pdftotext", "\"" + file + "\" -"));
	}

	// The same red rectangle from a placeable WMF (a null pen and a red brush created and selected, then the rectangle).
	[Fact]
	public void PlaceableWmfBecomesForm()
	{
		byte[] wmf = PlaceableWmf(
			WmfRecord(0x02FA, 5, 0, 0, 0, 0),        // META_CREATEPENINDIRECT 0: PS_NULL
			WmfRecord(0x02FC, 0, 0x00FF, 0, 0),      // META_CREATEBRUSHINDIRECT 1: BS_SOLID red
			WmfRecord(0x012D, 0),                    // META_SELECTOBJECT 0
			WmfRecord(0x012D, 1),                    // META_SELECTOBJECT 1
			WmfRecord(0x041B, 60, 110, 10, 10));     // META_RECTANGLE bottom, right, top, left

		var doc = new Document();
		doc.Compress = false;
		var page = new Page(400, 300);
		doc.Pages.Add(page);
		var form = new EmfGraphics(200, 100, doc, false);
		Assert.True(form.ReadEmf(new MemoryStream(wmf)));
		IPageTemplate box = form;
		page.Graphics.DrawXObject(form, 50, 50, box.Width, box.Height);
		byte[] pdf = doc.Generate();
		Assert.Matches(@"1 0 0 rg\s+10 -60 100 50 re\s+h f", FormContent(pdf));
		int width;
		byte[] gray = Render(pdf, out width);
		Assert.InRange(gray[100 * width + 100], 50, 110);
		Assert.Equal(255, gray[100 * width + 200]);
	}

	// EMF+ only: a linear gradient brush object (white to black across its rectangle) fills a rectangle, which the form
	// paints with an axial shading pattern; poppler shows light on the left and dark on the right.
	[Fact]
	public void EmfPlusGradientFillsWithShading()
	{
		byte[] emf = Emf(EmfPlus(
			Tuple.Create(0x4001, 0, Data(0xDBC01002u, 0u, 96u, 96u)),                  // EmfPlusHeader (EMF+ only)
			Tuple.Create(0x4008, 0x0100, Data(0xDBC01002u, 4u, 0u, 0u,                 // EmfPlusObject: brush 0, linear gradient
				10f, 10f, 100f, 50f, 0xFFFFFFFFu, 0xFF000000u, 0u, 0u)),
			Tuple.Create(0x400A, 0, Data(0u, 1u, 10f, 10f, 100f, 50f)),                 // EmfPlusFillRects with brush 0
			Tuple.Create(0x4002, 0, new byte[0])));                                     // EmfPlusEndOfFile

		var doc = new Document();
		doc.Compress = false;
		var page = new Page(400, 300);
		doc.Pages.Add(page);
		var form = new EmfGraphics(200, 100, doc, false);
		Assert.True(form.ReadEmf(new MemoryStream(emf)));
		IPageTemplate box = form;
		page.Graphics.DrawXObject(form, 50, 50, box.Width, box.Height);
		byte[] pdf = doc.Generate();
		Assert.Matches(@"/Pattern cs /(Ps\w+) scn\s+10 -10 m\s+110 -10 l\s+110 -60 l\s+10 -60 l\s+h\s+f\*", FormContent(pdf));
		string raw = Latin1.GetString(pdf);
		Assert.Matches(@"/Pattern <<\s+/Ps\w+ \d+ 0 R", raw);
		Assert.Contains("/ShadingType 2", raw);

		// The rectangle at 96 dpi is 0.75 of its pixels: x 57.5 to 132, y 57.5 to 95 on the page.
		int width;
		byte[] gray = Render(pdf, out width);
		Assert.InRange(gray[80 * width + 62], 230, 255);
		Assert.InRange(gray[80 * width + 128], 40, 120);
		Assert.Equal(255, gray[80 * width + 140]);
	}

	// EMF+ hatch brush (a black cross hatch on white): the rectangle is filled with a tiling pattern whose cell the writer's
	// own line drawing makes, so the filled area shows both lines and background.
	[Fact]
	public void EmfPlusHatchFillsWithTilingPattern()
	{
		byte[] emf = Emf(EmfPlus(
			Tuple.Create(0x4001, 0, Data(0xDBC01002u, 0u, 96u, 96u)),
			Tuple.Create(0x4008, 0x0100, Data(0xDBC01002u, 1u, 4u, 0xFF000000u, 0xFFFFFFFFu)), // brush 0: HatchStyleCross
			Tuple.Create(0x400A, 0, Data(0u, 1u, 10f, 10f, 100f, 50f)),
			Tuple.Create(0x4002, 0, new byte[0])));

		var doc = new Document();
		doc.Compress = false;
		var page = new Page(400, 300);
		doc.Pages.Add(page);
		var form = new EmfGraphics(200, 100, doc, false);
		Assert.True(form.ReadEmf(new MemoryStream(emf)));
		IPageTemplate box = form;
		page.Graphics.DrawXObject(form, 50, 50, box.Width, box.Height);
		byte[] pdf = doc.Generate();
		Assert.Matches(@"/Pattern cs /P\w+ scn", FormContent(pdf));
		Assert.Contains("/PatternType 1", Latin1.GetString(pdf));

		int width;
		byte[] gray = Render(pdf, out width);
		byte[] row = Enumerable.Range(60, 70).Select(x => gray[80 * width + x]).ToArray();
		Assert.True(row.Min() < 128 && row.Max() > 230, string.Join(" ", row));
	}

	// EMR_ROUNDRECT is drawn by the writer's rounded-rectangle path: it must land where the rectangle record would (the
	// writer turns y as the records do) with corners of half the record's corner-ellipse size.
	[Fact]
	public void EmfRoundRectLiesWithTheOtherRecords()
	{
		byte[] emf = Emf(Record(39, 1, 0, 0x0000FF, 0), Record(37, 1), Record(44, 10, 10, 110, 60, 20, 20));
		var doc = new Document();
		doc.Compress = false;
		var page = new Page(400, 300);
		doc.Pages.Add(page);
		var form = new EmfGraphics(200, 100, doc, false);
		Assert.True(form.ReadEmf(new MemoryStream(emf)));
		IPageTemplate box = form;
		page.Graphics.DrawXObject(form, 50, 50, box.Width, box.Height);
		byte[] pdf = doc.Generate();
		Assert.Matches(@"10 -20 m\s+10 -50 l\s+10 -60 10 -60 20 -60 c", FormContent(pdf));

		int width;
		byte[] gray = Render(pdf, out width);
		Assert.InRange(gray[100 * width + 100], 50, 110);
		Assert.InRange(gray[109 * width + 60], 200, 255);   // the bottom-left corner is cut off
	}

	// EMR_STRETCHDIBITS with a 2 x 2 palette bitmap (bottom-up rows: green blue / blue green) stretched to 60 x 40 at
	// (20, 20): the form registers the image and draws it by name into the destination rectangle.
	[Fact]
	public void EmfBitmapIsStretchedToItsDestination()
	{
		byte[] header = Data(40u, 2u, 2u, 0x00080001u, 0u, 8u, 0u, 0u, 2u, 0u); // BITMAPINFOHEADER: 8 bits, 2 colours
		byte[] palette = { 0, 255, 0, 0, 255, 0, 0, 0 };                          // green, blue (BGRA)
		byte[] bits = { 0, 1, 0, 0, 1, 0, 0, 0 };                                 // rows padded to four bytes
		byte[] emf = Emf(Record(81, new[] { 20, 20, 79, 59, 20, 20, 0, 0, 2, 2, 80, 48, 128, 8, 0, 0x00CC0020, 60, 40 },
			header.Concat(palette).Concat(bits).ToArray()));
		var doc = new Document();
		doc.Compress = false;
		var page = new Page(400, 300);
		doc.Pages.Add(page);
		var form = new EmfGraphics(200, 100, doc, false);
		Assert.True(form.ReadEmf(new MemoryStream(emf)));
		IPageTemplate box = form;
		page.Graphics.DrawXObject(form, 50, 50, box.Width, box.Height);
		byte[] pdf = doc.Generate();
		Assert.Matches(@"60 0 0 40 20 -60 cm\s+/(I\w+) Do", FormContent(pdf));
		Assert.Matches(@"/XObject <<\s+/I\w+ \d+ 0 R", Latin1.GetString(pdf));

		int width;
		byte[] gray = Render(pdf, out width);
		Assert.InRange(gray[80 * width + 85], 0, 60);      // top left: blue
		Assert.InRange(gray[80 * width + 115], 100, 200);  // top right: green
	}

	[Fact]
	public void NonMetafileIsRefused()
	{
		var form = new EmfGraphics(200, 100, new Document(), false);
		Assert.False(form.ReadEmf(new MemoryStream(Encoding.ASCII.GetBytes("%PDF-1.4 not a metafile"))));
	}
}
