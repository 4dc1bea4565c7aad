using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Graphics;
using Xunit;

// The document jobs through the public API: objects, a document drawn and saved every way, its settings and fonts, re-read by
// the library's own reader and checked with poppler-utils (pdftotext, pdftoppm, pdffonts, pdfinfo). Every page carries the
// trial notice: the text checks expect it beside the drawn text.
public class DocumentJobTests
{
	static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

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

	static string Save(byte[] pdf)
	{
		string file = Path.Combine(Path.GetTempPath(), "pdfjob-" + Guid.NewGuid().ToString("N") + ".pdf");
		File.WriteAllBytes(file, pdf);
		return file;
	}

	static string Text(string file, int page)
	{
		return Tool("pdftotext", string.Format("-f {0} -l {0} \"{1}\" -", page, file));
	}

	// Page n rendered in grey at 18 dpi (a quarter of a point a pixel): width, height, pixels.
	static byte[] Render(string file, int page, out int width, out int height)
	{
		string root = file + "-" + page;
		Tool("pdftoppm", string.Format("-gray -r 18 -singlefile -f {0} -l {0} \"{1}\" \"{2}\"", page, file, root));
		byte[] pgm = File.ReadAllBytes(root + ".pgm");
		string[] head = Latin1.GetString(pgm, 0, 20).Split(new[] { ' ', '\n' }, 5);
		width = int.Parse(head[1]);
		height = int.Parse(head[2]);
		return pgm.Skip(pgm.Length - width * height).ToArray();
	}

	static byte Pixel(byte[] gray, int width, float x, float y)
	{
		return gray[(int)(y / 4) * width + (int)(x / 4)];
	}

	// A one-colour picture in the given format, loaded as the document loads an image stream.
	static PDFImage Picture(Document doc, ImageFormat format, Color color)
	{
		var bitmap = new Bitmap(40, 20);
		using (var canvas = System.Drawing.Graphics.FromImage(bitmap))
			canvas.Clear(color);
		var stream = new MemoryStream();
		bitmap.Save(stream, format);
		stream.Position = 0;
		return doc.objectStore.LoadImage(null, null, stream, solroRio.PDFWriter.ColorSpace.RGB, false, null, 0, false);
	}

	static Document TwoPages(string first, string second)
	{
		var doc = new Document();
		doc.Compress = false;
		var a4 = new Page(PageSize.A4);
		doc.Pages.Add(a4);
		a4.Graphics.DrawString(72, 72, first, new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 12);
		var landscape = new Page(842, 595);
		doc.Pages.Add(landscape);
		landscape.Graphics.DrawString(72, 72, second, new PDFFont(StandardFonts.TimesRoman, FontStyle.Bold), 12);
		return doc;
	}

	// Dictionary, array, name, number and the three string forms, byte for byte.
	[Fact]
	public void ObjectsSerialiseByteForByte()
	{
		var box = new PdfArray();
		box.Add(new PdfNumber(0));
		box.Add(new PdfNumber(612));
		var dict = new PdfDictionary();
		dict.Add("Type", new PdfName("Page"));
		dict.Add("Box", box);
		dict.Add("T", new PdfString("a(b)\\c\r\n"));
		dict.Add("H", new PdfString("0A1B", true));
		dict.Add("U", new PdfString("\u00C4\u20AC", false, false, true));
		PdfStreamWriter writer = new MemoryStreamWriter();
		PdfEncryption encryption = null;
		dict.Write(ref writer, ref encryption);
		Assert.Equal("<<\n/Type /Page\n/Box [0 612]\n/T (a\\(b\\)\\\\c\\r\\n)\n/H <0A1B>\n/U <FEFF00C420AC>\n>>\n",
			Latin1.GetString(((MemoryStreamWriter)writer).Content));
	}

	// Two pages of two sizes with text (standard and embedded TrueType), shapes, paths, a spot colour, a
	// tiling pattern, a shading and a layer; Generate() gives a file whose xref points at each object, that the library's
	// reader re-opens, and that poppler reads and renders.
	[Fact]
	public void DrawnDocumentReadsBackAndRenders()
	{
		var doc = new Document();
		doc.Compress = false;
		doc.Title = "Drawn";
		var helvetica = new PDFFont(StandardFonts.Helvetica, FontStyle.Regular);
		var sans = new PDFFont(new Font("Liberation Sans", 12f), true);
		var layer = new PDFLayer("Notes");
		doc.Layers.Add(layer);

		var page = new Page(PageSize.A4);
		doc.Pages.Add(page);
		PDFGraphics g = page.Graphics;
		g.DrawString(72, 72, "Standard Helvetica line", helvetica, 12);
		g.DrawString(72, 100, "Embedded Liberation line", PDFColor.Blue, sans, 12);
		g.DrawRectangle(300, 100, 100, 100, PDFColor.Black, PDFColor.Black, GraphicsMode.fill);
		g.DrawRectangle(300, 240, 100, 60, PDFColor.Transparent, new SpotColor("Gold", new CMYKColor(0f, 0.2f, 0.8f, 0f)), GraphicsMode.fill);
		var pattern = new PDFTilingPattern(8, 8, 8, 8, TilingType.ConstantSpacing);
		pattern.Graphics.DrawRectangle(0, 0, 4, 4, PDFColor.Red, PDFColor.Red, GraphicsMode.fill);
		g.DrawRectangle(300, 320, 100, 60, PDFColor.Black, new PatternColor(pattern), GraphicsMode.fill);
		g.DrawPolygon(new[] { new PointF(72, 300), new PointF(200, 300), new PointF(136, 380) }, PDFColor.Green, PDFColor.Transparent, GraphicsMode.stroke);
		var curve = new PathElement(72, 420) { LineColor = PDFColor.Red, GraphicsMode = GraphicsMode.stroke };
		curve.SubPaths.Add(new CurveToSubPath(200, 420, 136, 360));
		g.Elements.Add(curve);
		g.Elements.Add(new solroRio.PDFWriter.Graphics.Pen(2f, LineStyle.Solid, PDFColor.Blue, "pen"));
		g.Elements.Add(new LinePath(72, 450, 500, 450, "line"));
		g.Elements.Add(new EllipsePath(72, 470, 120, 60, "ellipse"));
		g.Elements.Add(new BezierPath(220, 470, 260, 530, 320, 470, 360, 530, "bezier"));
		g.Elements.Add(new PDFGraphics.PaintPath(GraphicsMode.stroke));
		// A JPEG and a PNG placed by the image element (its box in PDF coordinates: y up).
		g.Elements.Add(new ImageGraphicsElement(420, 142, 100, 100, Picture(doc, ImageFormat.Jpeg, Color.Red)));
		g.Elements.Add(new ImageGraphicsElement(420, 42, 100, 80, Picture(doc, ImageFormat.Png, Color.Blue)));
		g.StartLayer(layer);
		g.DrawString(72, 600, "Layered note", helvetica, 12);
		g.EndLayer();

		var landscape = new Page(842, 595);
		doc.Pages.Add(landscape);
		var function = new PDFType2Function(new[] { 0f, 1f }, null, new[] { 1f, 0f, 0f }, new[] { 0f, 0f, 1f }, 1f);
		landscape.Graphics.Elements.Add(new PDFType2Shading(new RGBColor(0f, 0f, 0f), new[] { 0f, 0f, 842f, 0f }, new[] { 0f, 1f }, function, new[] { true, true }));
		landscape.Graphics.DrawString(72, 72, "Landscape page", helvetica, 12);

		byte[] pdf = doc.Generate();
		string raw = Latin1.GetString(pdf);
		Assert.StartsWith("%PDF-", raw);

		// Classic xref: every in-use entry's offset starts that object's "n 0 obj" line; the trailer's /Size covers them.
		int xref = int.Parse(Regex.Match(raw, @"startxref\s+(\d+)\s+%%EOF\s*$").Groups[1].Value);
		Assert.Equal("xref", raw.Substring(xref, 4));
		string table = raw.Substring(xref, raw.IndexOf("trailer", xref) - xref);
		int number = 0, used = 0;
		foreach (string line in table.Split('\n').Skip(1).Select(l => l.Trim()).Where(l => l.Length > 0))
		{
			string[] parts = line.Split(' ');
			if (parts.Length == 2) { number = int.Parse(parts[0]); continue; }
			if (parts[2] == "n")
			{
				Assert.StartsWith(number + " 0 obj", raw.Substring(int.Parse(parts[0]), 20));
				used++;
			}
			number++;
		}
		Assert.True(used > 10);
		Assert.Equal(number, int.Parse(Regex.Match(raw.Substring(xref), @"/Size (\d+)").Groups[1].Value));
		Assert.Contains("/Root", raw.Substring(xref));

		// Resources of the fonts, colours, patterns, layers and images in the file.
		Assert.Contains("/BaseFont /Helvetica", raw);
		Assert.Contains("/FontFile2", raw);
		Assert.Contains("/Separation /Gold", raw);
		Assert.Contains("/PatternType 1", raw);
		Assert.Contains("/ShadingType 2", raw);
		Assert.Contains(" sh", raw);
		Assert.Contains("/OCProperties", raw);
		Assert.Contains("BDC", raw);
		Assert.Contains("/DCTDecode", raw);
		Assert.Equal(2, Regex.Matches(raw, "/Subtype /Image").Count);

		// The library's own reader.
		var editor = new PDFEditor();
		Assert.True(editor.ReadPdf(new MemoryStream(pdf)));
		Assert.Equal(2, editor.PageCount);
		Assert.Equal(595f, editor.GetPage(1).Width, 0);
		Assert.Equal(842f, editor.GetPage(2).Width, 0);
		Assert.Equal("Drawn", editor.Title);
		// Its fonts as the reader loads them: Helvetica a standard Type1; the TrueType a Type0 whose CID font has /W widths
		// and a descriptor with the embedded /FontFile2.
		solroRio.PDFWriter.Element.PdfObject loaded;
		PdfDictionary resources = Helper.ResolveDictionary(editor.GetPage(1).dictionary["Resources"], editor, out loaded);
		PdfDictionary fontList = Helper.ResolveDictionary(resources["Font"], editor, out loaded);
		var fontDicts = fontList.Items.Values.Select(f => Helper.ResolveDictionary(f, editor, out loaded)).ToList();
		Func<PdfDictionary, string, string> name = (d, key) => d[key] == null ? "" : d[key].RawData.TrimStart('/');
		Assert.Contains(fontDicts, d => name(d, "BaseFont") == "Helvetica" && name(d, "Subtype") == "Type1");
		PdfDictionary type0 = fontDicts.First(d => name(d, "BaseFont").EndsWith("+LiberationSans"));
		Assert.Equal("Type0", name(type0, "Subtype"));
		PdfDictionary cidFont = Helper.ResolveDictionary(Helper.ResolveArray(type0["DescendantFonts"], editor, out loaded).Items[0], editor, out loaded);
		Assert.NotNull(cidFont["W"]);
		Assert.NotNull(Helper.ResolveDictionary(cidFont["FontDescriptor"], editor, out loaded)["FontFile2"]);

		string file = Save(pdf);
		string text1 = Text(file, 1);
		foreach (string s in new[] { "Standard Helvetica line", "Embedded Liberation line", "Layered note" })
		{
			Assert.Contains(s, text1);
			text1 = text1.Replace(s, "");
		}
		string text2 = Text(file, 2);
		Assert.Contains("Landscape page", text2);
		// The trial notice is on every page beside the drawn text.
		Assert.Matches("[A-Za-z]", text1);
		Assert.Matches("[A-Za-z]", text2.Replace("Landscape page", ""));

		string fonts = Tool("pdffonts", "\"" + file + "\"");
		Assert.Contains("Helvetica", fonts);
		Assert.Matches(@"[A-Z]{6}\+LiberationSans\s+CID TrueType.*yes\s+yes", fonts);

		int w, h;
		byte[] gray = Render(file, 1, out w, out h);
		Assert.True(h > w);
		Assert.True(Pixel(gray, w, 350, 150) < 64);   // the black rectangle
		Assert.True(Pixel(gray, w, 350, 270) < 250);  // the spot colour
		Assert.True(Pixel(gray, w, 500, 150) > 200);  // paper beside it
		Assert.True(Pixel(gray, w, 300, 450) < 250);  // the line the pen strokes
		Assert.True(Pixel(gray, w, 470, 650) < 128);  // the JPEG
		Assert.True(Pixel(gray, w, 470, 760) < 128);  // the PNG
		gray = Render(file, 2, out w, out h);
		Assert.True(w > h);
		Assert.True(Pixel(gray, w, 800, 550) < 200);  // the shading fills the page
	}

	// The same document through Generate(file), Generate(Stream), Generate(HttpResponse, name, inline), and through the
	// single-pass writer. Each output re-reads with both pages and their text.
	[Fact]
	public void SavesEveryWayAndSinglePass()
	{
		string file = Path.Combine(Path.GetTempPath(), "pdfjob-" + Guid.NewGuid().ToString("N") + ".pdf");
		TwoPages("Saved to file", "Second page").Generate(file);
		var stream = new MemoryStream();
		TwoPages("Saved to stream", "Second page").Generate(stream);

		var request = new CapturingRequest();
		var context = new HttpContext(request);
		context.ApplicationInstance = new HttpApplication();
		HttpContext.Current = context;
		TwoPages("Sent as response", "Second page").Generate(context.Response, "report", true);
		Assert.Equal("application/pdf", context.Response.ContentType);
		context.Response.Flush();
		HttpContext.Current = null;

		var single = new MemoryStream();
		var doc = new Document();
		doc.SetSinglePassWriter(single);
		var first = new Page(PageSize.Letter);
		doc.Pages.Add(first);
		first.Graphics.DrawString(72, 72, "Written in one pass", new PDFFont(StandardFonts.Courier, FontStyle.Regular), 12);
		var second = new Page(PageSize.A5);
		doc.Pages.Add(second);
		second.Graphics.DrawString(72, 72, "Second page", new PDFFont(StandardFonts.Courier, FontStyle.Regular), 12);
		doc.Close();

		var outputs = new[]
		{
			Tuple.Create(File.ReadAllBytes(file), "Saved to file"),
			Tuple.Create(stream.ToArray(), "Saved to stream"),
			Tuple.Create(request.Body.ToArray(), "Sent as response"),
			Tuple.Create(single.ToArray(), "Written in one pass"),
		};
		foreach (var output in outputs)
		{
			var editor = new PDFEditor();
			Assert.True(editor.ReadPdf(new MemoryStream(output.Item1)), output.Item2);
			Assert.Equal(2, editor.PageCount);
			string saved = Save(output.Item1);
			Assert.Contains(output.Item2, Text(saved, 1));
			Assert.Contains("Second page", Text(saved, 2));
			AssertXrefPointsAtObjects(Latin1.GetString(output.Item1));
		}
		Assert.Contains("inline", request.Headers);
	}

	// Document settings appear in the file and in pdfinfo; Compress switches the content streams to Flate.
	[Fact]
	public void DocumentSettingsAppearInFile()
	{
		var doc = TwoPages("Settings", "Second page");
		doc.Title = "The title";
		doc.Author = "An author";
		doc.Subject = "A subject";
		doc.Keywords = "one two";
		doc.Creator = "A creator";
		doc.CreationDate = new DateTime(2020, 5, 17, 10, 30, 0);
		doc.AddCustomProperty("Department", "Testing");
		doc.PageMode = PageMode.UseOutlines;
		doc.HideToolbar = true;
		doc.FitWindow = true;
		doc.Version = PDFVersion.PDF15;
		doc.OpenActionJavaScript = "app.alert('opened');";
		byte[] pdf = doc.Generate();
		string raw = Latin1.GetString(pdf);
		Assert.StartsWith("%PDF-1.5", raw);
		Assert.Contains("/PageMode /UseOutlines", raw);
		Assert.Matches(@"/HideToolbar\s+true", raw);
		Assert.Matches(@"/FitWindow\s+true", raw);
		Assert.Contains("/JavaScript", raw);
		Assert.Contains("app.alert", raw);
		Assert.Contains("/CreationDate (D:20200517103000", raw);
		Assert.Contains("/Department (Testing)", raw);
		Assert.DoesNotContain("/FlateDecode", raw);

		string info = Tool("pdfinfo", "\"" + Save(pdf) + "\"");
		foreach (string line in new[] { "The title", "An author", "A subject", "one two", "A creator", "1.5" })
			Assert.Contains(line, info);
		var editor = new PDFEditor();
		Assert.True(editor.ReadPdf(new MemoryStream(pdf)));
		Assert.Equal("An author", editor.Author);

		var compressed = TwoPages("Settings", "Second page");
		compressed.Compress = true;
		byte[] small = compressed.Generate();
		Assert.Contains("/FlateDecode", Latin1.GetString(small));
		Assert.Contains("Settings", Text(Save(small), 1));
	}

	// Standard widths and metrics, a TrueType font measured and embedded, a CJK font written as its CID font.
	[Fact]
	public void FontsMeasureAndEmbed()
	{
		var helvetica = new PDFFont(StandardFonts.Helvetica, FontStyle.Regular);
		Assert.Equal(22.78f, helvetica.GetTextWidth("Hello", 10), 2);   // H 722, e 556, l 222, l 222, o 556
		Assert.Equal(18f, new PDFFont(StandardFonts.Courier, FontStyle.Regular).GetTextWidth("abc", 10), 2);
		Assert.True(new PDFFont(StandardFonts.Helvetica, FontStyle.Bold).GetTextWidth("Hello", 10) > 22.78f);
		Assert.True(helvetica.GetAscent(10) > 6f && helvetica.GetAscent(10) < 8f);
		Assert.True(helvetica.GetDescent(10) > 1.5f && helvetica.GetDescent(10) < 2.5f);

		var sans = new PDFFont(new Font("Liberation Sans", 12f), true);
		Assert.Equal(helvetica.GetTextWidth("Hello", 10), sans.GetTextWidth("Hello", 10), 1);   // metric-compatible faces
		var cjk = new PDFFont(StandardFonts.STSongLight, FontStyle.Regular);
		Assert.True(cjk.GetTextWidth("\u4E2D\u6587", 10) > 0f);

		var doc = new Document();
		var page = new Page(PageSize.A4);
		doc.Pages.Add(page);
		page.Graphics.DrawString(72, 72, "Subset text", sans, 12);
		page.Graphics.DrawString(72, 100, "\u4E2D\u6587", cjk, 12);
		string file = Save(doc.Generate());
		string fonts = Tool("pdffonts", "\"" + file + "\"");
		Assert.Matches(@"[A-Z]{6}\+LiberationSans\s+CID TrueType.*yes\s+yes", fonts);
		Assert.Contains("STSong-Light", fonts);
		Assert.Contains("Subset text", Text(file, 1));
	}

	// RC4 and AES encryption; the file opens with the user and the owner password (poppler and the library's reader),
	// not with another; its text is not readable in the raw bytes, and the permissions are those set.
	[Theory]
	[InlineData(Encryption.STANDARD_40Bit, "RC4")]
	[InlineData(Encryption.AES_256Bit, "AES-256")]
	public void EncryptsWithPasswords(Encryption encryption, string algorithm)
	{
		var doc = TwoPages("Encrypted text", "Second page");
		doc.Title = "Secret";
		doc.SecurityManager = new SecurityManager { UseEncryption = true, Encryption = encryption, UserPassword = "user", OwnerPassword = "owner", AllowPrint = false };
		byte[] pdf = doc.Generate();
		Assert.DoesNotContain("Encrypted text", Latin1.GetString(pdf));
		string file = Save(pdf);
		string info = Tool("pdfinfo", "-upw user \"" + file + "\"");
		Assert.Contains("algorithm:" + algorithm + ")", info);
		Assert.Contains("print:no", info);
		Assert.Contains("Secret", info);
		Assert.Contains("Encrypted text", Tool("pdftotext", "-upw user \"" + file + "\" -"));
		Assert.Contains("Encrypted text", Tool("pdftotext", "-opw owner \"" + file + "\" -"));
		foreach (string password in new[] { "user", "owner" })
		{
			var editor = new PDFEditor();
			Assert.True(editor.ReadPdf(new MemoryStream(pdf), password));
			Assert.Equal("Secret", editor.Title);
		}
		Assert.False(new PDFEditor().ReadPdf(new MemoryStream(pdf), "wrong"));
	}

	// Every in-use entry of the (single-section) xref table starts its object's "n 0 obj" line; a number never written is free.
	static void AssertXrefPointsAtObjects(string raw)
	{
		int xref = int.Parse(Regex.Match(raw, @"startxref\s+(\d+)\s+%%EOF\s*$").Groups[1].Value);
		string[] lines = raw.Substring(xref, raw.IndexOf("trailer", xref) - xref).Split('\n');
		for (int number = 0; number + 2 < lines.Length; number++)
		{
			string[] entry = lines[number + 2].Trim().Split(' ');
			if (entry.Length == 3 && entry[2] == "n")
				Assert.StartsWith(number + " 0 obj", raw.Substring(int.Parse(entry[0])));
		}
	}

	// Receives what the response sends.
	class CapturingRequest : SimpleWorkerRequest
	{
		public readonly MemoryStream Body = new MemoryStream();
		public string Headers = "";

		public CapturingRequest() : base("/", Path.GetTempPath(), "report.aspx", "", TextWriter.Null) { }

		public override void SendResponseFromMemory(byte[] data, int length)
		{
			Body.Write(data, 0, length);
		}

		public override void SendUnknownResponseHeader(string name, string value)
		{
			Headers += name + ": " + value + "\n";
		}
	}

	// A black 16-bit (RGB 565) picture drawn on a page is painted: poppler renders its box dark.
	[Fact]
	public void Rgb565PictureIsPainted()
	{
		var doc = new Document();
		doc.Compress = false;
		var page = new Page(200, 200);
		doc.Pages.Add(page);
		page.Graphics.DrawImage(new Bitmap(20, 20, PixelFormat.Format16bppRgb565), 60, 60, 80, 80);
		int width, height;
		byte[] gray = Render(Save(doc.Generate()), 1, out width, out height);
		// 18 dpi: a quarter of a point a pixel; (100, 100) lies inside the picture, (20, 20) outside it.
		Assert.True(gray[25 * width + 25] < 64, "picture not painted");
		Assert.True(gray[5 * width + 5] > 192);
	}
}
