using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using solroRio.DataReports;
using solroRio.DataReports.PDFExport;
using SecurityManager = solroRio.PDFWriter.SecurityManager;
using Encryption = solroRio.PDFWriter.Encryption;
using PDFEditor = solroRio.PDFWriter.PDFEditor;
using Xunit;

// The PDF export of the two-page report, read back with poppler (pdftotext, pdfinfo, pdffonts, pdftoppm) and the PDF
// writer's own reader.
public class PdfExportTests
{
	private static string Run(string tool, string arguments, out int exitCode)
	{
		var info = new ProcessStartInfo(tool, arguments) { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		using (Process process = Process.Start(info))
		{
			string output = process.StandardOutput.ReadToEnd();
			process.StandardError.ReadToEnd();
			process.WaitForExit();
			exitCode = process.ExitCode;
			return output;
		}
	}

	private static string Run(string tool, string arguments)
	{
		int exitCode;
		string output = Run(tool, arguments, out exitCode);
		Assert.Equal(0, exitCode);
		return output;
	}

	private static string Save(byte[] pdf)
	{
		string file = Path.Combine(Path.GetTempPath(), "drpdf_" + Guid.NewGuid().ToString("N") + ".pdf");
		File.WriteAllBytes(file, pdf);
		return file;
	}

	private static byte[] Export(PDFDocument exporter, Document document, int from, int to, string script)
	{
		var stream = new MemoryStream();
		exporter.Export(document, stream, from, to, script);
		return stream.ToArray();
	}

	// Job: the whole report to a file. The pages in order with their texts, of the report's size, titled; the
	// picture, the shape, the line and the barcode drawn where the report places them.
	[Fact]
	public void FileExportHasEachPageWithItsTextsAndDrawings()
	{
		Document document = TwoPageReport.Generate();
		string file = Path.Combine(Path.GetTempPath(), "drpdf_" + Guid.NewGuid().ToString("N") + ".pdf");
		new PDFDocument { Title = "Cities" }.Export(document, file);

		string info = Run("pdfinfo", "\"" + file + "\"");
		Assert.Matches(@"Pages:\s+2\b", info);
		Assert.Matches(@"Title:\s+Cities", info);
		Match size = Regex.Match(info, @"Page size:\s+([\d.]+) x ([\d.]+) pts");
		Assert.Equal(document.PageWidth * 72f, float.Parse(size.Groups[1].Value), 0);
		Assert.Equal(document.PageHeight * 72f, float.Parse(size.Groups[2].Value), 0);

		string[] pages = Run("pdftotext", "-layout \"" + file + "\" -").Split('\f');
		string[][] expected = { new[] { "Cities & Sales", "Oslo", "Done", "Skis", "End of page" }, new[] { "Cities & Sales", "Rome", "Done", "Skis", "End of page" } };
		for (int i = 0; i < 2; i++)
		{
			int at = -1;
			foreach (string text in expected[i])
			{
				int found = pages[i].IndexOf(text, at + 1, StringComparison.Ordinal);
				Assert.True(found > at, text + " in order on page " + (i + 1) + ":\n" + pages[i]);
				at = found;
			}
		}
		Assert.DoesNotContain("Rome", pages[0]);

		// The first page at 96 dpi: report pixels are picture pixels. The detail starts under the page header (48 px)
		// below the top margin; the picture (red, 48 px square) at its left, the line from (144, 48) to (240, 96).
		string prefix = Path.Combine(Path.GetTempPath(), "drpdf_" + Guid.NewGuid().ToString("N"));
		Run("pdftoppm", "-r 96 -f 1 -l 1 -png \"" + file + "\" \"" + prefix + "\"");
		string png = Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(prefix) + "*.png").Single();
		using (var bitmap = new Bitmap(png))
		{
			int left = (int)Math.Round(document.LeftMargin * 96f), top = (int)Math.Round(document.TopMargin * 96f) + 48;
			Color red = bitmap.GetPixel(left + 24, top + 48 + 24);
			Assert.True(red.R > 200 && red.G < 60 && red.B < 60, "picture: " + red);
			// The ellipse (72..120 across, 48..96 down): its outline dark at the left end of its middle, white inside.
			int outline = Enumerable.Range(left + 70, 5).Count(x => bitmap.GetPixel(x, top + 48 + 24).GetBrightness() < 0.5f);
			Assert.True(outline > 0, "ellipse outline");
			Assert.True(bitmap.GetPixel(left + 96, top + 48 + 24).GetBrightness() > 0.9f, "ellipse inside");
			Color line = bitmap.GetPixel(left + 192, top + 48 + 24);
			Assert.True(line.R < 100 && line.G < 100 && line.B < 100, "line: " + line);
			// The barcode's bars: dark and light columns across its middle.
			int dark = Enumerable.Range(left + 264, 192).Count(x => bitmap.GetPixel(x, top + 48 + 36).GetBrightness() < 0.5f);
			Assert.InRange(dark, 20, 170);
		}
	}

	// A page range exports only those pages; the open-action script (the web viewer's print route) is in the catalog.
	[Fact]
	public void PageRangeExportsOnlyThosePagesWithTheOpenScript()
	{
		Document document = TwoPageReport.Generate();
		string file = Save(Export(new PDFDocument { Compress = false }, document, 2, 2, "this.print({bUI:true});"));
		Assert.Matches(@"Pages:\s+1\b", Run("pdfinfo", "\"" + file + "\""));
		string text = Run("pdftotext", "\"" + file + "\" -");
		Assert.Contains("Rome", text);
		Assert.DoesNotContain("Oslo", text);
		Assert.Contains("/S /JavaScript /JS (this.print\\({bUI:true}\\);)", File.ReadAllText(file, System.Text.Encoding.GetEncoding(28591)));
	}

	// With a user password the file opens only with it: poppler and the PDF writer's own reader.
	[Fact]
	public void UserPasswordIsNeededToOpenTheFile()
	{
		var security = new SecurityManager { UserPassword = "secret", OwnerPassword = "owner", Encryption = Encryption.STANDARD_128Bit };
		string file = Save(Export(new PDFDocument { SecurityManager = security }, TwoPageReport.Generate(), 1, 2, null));
		int exitCode;
		Run("pdftotext", "\"" + file + "\" -", out exitCode);
		Assert.NotEqual(0, exitCode);
		Assert.Contains("Oslo", Run("pdftotext", "-upw secret \"" + file + "\" -"));
		Assert.False(new PDFEditor().ReadPdf(file, "wrong"));
		var editor = new PDFEditor();
		Assert.True(editor.ReadPdf(file, "secret"));
		Assert.Equal(2, editor.PageCount);
	}

	// Fonts: standard fonts by default; EmbedFont embeds the installed files; a family listed in FontFileInfoList is
	// embedded from its file under ResourcePath (the style's file, else Regular).
	[Fact]
	public void FontsAreStandardEmbeddedOrTakenFromTheGivenFiles()
	{
		Document document = TwoPageReport.Generate();
		string fonts = Run("pdffonts", "\"" + Save(Export(new PDFDocument(), document, 1, 1, null)) + "\"");
		Assert.Contains("Helvetica-Bold", fonts);
		Assert.DoesNotMatch(@"\byes\s+yes", fonts);

		fonts = Run("pdffonts", "\"" + Save(Export(new PDFDocument { EmbedFont = true }, document, 1, 1, null)) + "\"");
		Assert.Matches(@"CID TrueType\s+Identity-H\s+yes\s+yes\s+yes", fonts);

		string folder = Path.Combine(Path.GetTempPath(), "drpdf_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		File.Copy("/usr/share/fonts/truetype/dejavu/DejaVuSerif.ttf", Path.Combine(folder, "serif.ttf"));
		var list = new FontFileInfos { new FontFileInfo("Arial") { Regular = "serif.ttf" } };
		fonts = Run("pdffonts", "\"" + Save(Export(new PDFDocument { ResourcePath = folder, FontFileInfoList = list }, document, 1, 1, null)) + "\"");
		Assert.Matches(@"DejaVuSerif\s+CID TrueType\s+Identity-H\s+yes", fonts);
		Assert.DoesNotContain("Helvetica-Bold", fonts);
	}

	// Each section is clipped to its area and each control to its own box: a label taller than its section shows
	// only the section's height; a text wider than its box (no wrapping) ends at the box.
	[Fact]
	public void EachSectionAndControlIsClippedToItsBox()
	{
		var table = new System.Data.DataTable();
		table.Columns.Add("City", typeof(string));
		table.Rows.Add("Oslo");
		var report = new jaldeRel { DataSource = table };
		var detail = new Detail("Detail") { Height = 24f };
		detail.Controls.Add(new obtaDexLabel("Tall") { Text = "", Width = 48f, Height = 48f, BackColor = Color.Gray });
		detail.Controls.Add(new obtaDexLabel("Wide") { Text = "WWWWWWWWWWWWWWWWWWWW", WordWrap = false, Left = 96f, Width = 40f, Height = 24f, TextFont = new Font("Arial", 14f) });
		report.Sections.Add(detail);
		report.Generate();
		Document document = report.Document;
		string file = Save(Export(new PDFDocument(), document, 1, 1, null));
		string prefix = Path.Combine(Path.GetTempPath(), "drpdf_" + Guid.NewGuid().ToString("N"));
		Run("pdftoppm", "-r 96 -png \"" + file + "\" \"" + prefix + "\"");
		string png = Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(prefix) + "*.png").Single();
		using (var bitmap = new Bitmap(png))
		{
			int left = (int)Math.Round(document.LeftMargin * 96f), top = (int)Math.Round(document.TopMargin * 96f);
			int gray = Enumerable.Range(top - 4, 60).Count(y => Math.Abs(bitmap.GetPixel(left + 24, y).R - Color.Gray.R) < 8);
			Assert.InRange(gray, 22, 26);
			int inside = Enumerable.Range(left + 96, 40).Sum(x => Enumerable.Range(top, 24).Count(y => bitmap.GetPixel(x, y).GetBrightness() < 0.5f));
			Assert.True(inside > 0, "text in its box");
			int outside = Enumerable.Range(left + 140, 160).Sum(x => Enumerable.Range(top, 24).Count(y => bitmap.GetPixel(x, y).GetBrightness() < 0.5f));
			Assert.Equal(0, outside);
		}
	}
}
