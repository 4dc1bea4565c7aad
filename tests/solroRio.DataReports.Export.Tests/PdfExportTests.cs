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
	// picture, the line and the barcode drawn where the report places them.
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
			Color line = bitmap.GetPixel(left + 192, top + 48 + 24);
			Assert.True(line.R < 100 && line.G < 100 && line.B < 100, "line: " + line);
			// The barcode's bars: dark and light columns across its middle.
			int dark = Enumerable.Range(left + 264, 192).Count(x => bitmap.GetPixel(x, top + 48 + 36).GetBrightness() < 0.5f);
			Assert.InRange(dark, 20, 170);
		}
	}
}
