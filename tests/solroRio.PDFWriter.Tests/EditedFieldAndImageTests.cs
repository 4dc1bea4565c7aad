using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Form;
using solroRio.PDFWriter.Graphics;
using Xunit;

// A loaded form field edited and saved, and a picture of a 16-bit pixel format drawn on a page.
public class EditedFieldAndImageTests
{
	static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

	static string Save(byte[] pdf)
	{
		string file = Path.Combine(Path.GetTempPath(), "editjob-" + Guid.NewGuid().ToString("N") + ".pdf");
		File.WriteAllBytes(file, pdf);
		return file;
	}

	static string Dict(PdfObject obj)
	{
		PdfStreamWriter writer = new MemoryStreamWriter();
		PdfEncryption none = null;
		obj.dictionary.Write(ref writer, ref none);
		return Regex.Replace(Latin1.GetString(((MemoryStreamWriter)writer).Content), @"\s+", " ");
	}

	static PDFEditor Read(string file)
	{
		var editor = new PDFEditor();
		Assert.True(editor.ReadPdf(file));
		return editor;
	}

	// A read-only field with a red border, read back: clearing ReadOnly and the border colour (null hides the border)
	// is saved as Ff 0 and no /BC.
	[Fact]
	public void ClearedFlagAndBorderColourOfALoadedFieldAreSaved()
	{
		var doc = new Document();
		doc.Compress = false;
		var page = new Page(PageSize.A4);
		doc.Pages.Add(page);
		var pin = new PdfTextField(page, "pin", "1234", new RectangleF(50, 50, 100, 20), new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 12);
		pin.ReadOnly = true;
		pin.BorderColor = new RGBColor(1f, 0f, 0f);
		page.Graphics.Elements.Add(pin);

		var editor = Read(Save(doc.Generate()));
		PdfField field = editor.Form.Fields["pin"];
		field.ReadOnly = false;
		field.BorderColor = null;
		field = Read(Save(editor.SavePDF())).Form.Fields["pin"];

		Assert.False(field.ReadOnly);
		Assert.Contains("/Ff 0 ", Dict(field));
		Assert.DoesNotContain("/BC", Dict(field));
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
		string file = Save(doc.Generate());

		var info = new ProcessStartInfo("pdftoppm", "-gray -r 18 -singlefile \"" + file + "\" \"" + file + "\"") { UseShellExecute = false };
		using (var p = Process.Start(info))
			p.WaitForExit();
		byte[] pgm = File.ReadAllBytes(file + ".pgm");
		string[] head = Latin1.GetString(pgm, 0, 20).Split(new[] { ' ', '\n' }, 5);
		int width = int.Parse(head[1]);
		byte[] gray = pgm.Skip(pgm.Length - width * int.Parse(head[2])).ToArray();
		// 18 dpi: a quarter of a point a pixel; (100, 100) lies inside the picture, (20, 20) outside it.
		Assert.True(gray[25 * width + 25] < 64, "picture not painted");
		Assert.True(gray[5 * width + 5] > 192);
	}

	// A multi-select list whose items differ only in case: a selected value names each of them, all indices are written.
	[Fact]
	public void MultiSelectListWritesEveryMatchingIndex()
	{
		var doc = new Document();
		doc.Compress = false;
		var page = new Page(PageSize.A4);
		doc.Pages.Add(page);
		var list = new PdfListBox(page, "tags", new[] { "Red", "red", "Blue" }, new RectangleF(50, 50, 100, 60), new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 10);
		list.MultiSelect = true;
		list.SelectedItems = new[] { "red", "Blue" };
		page.Graphics.Elements.Add(list);

		Assert.Contains("/I [ 0 1 2 ]", Latin1.GetString(doc.Generate()));
	}
}
