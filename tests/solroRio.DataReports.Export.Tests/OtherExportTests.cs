/*
 * Exports the shared two-page report through the MHT, image, XLSX, DOCX and XPS exporters and
 * reads each output back. MHT is split by hand into its MIME parts, images are checked through
 * System.Drawing pixels, and the Office files are opened with the Open XML SDK. Every test builds
 * a fresh report with TwoPageReport.Generate, and page ranges are checked against the whole-report
 * output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using DocumentFormat.OpenXml.Packaging;
using solroRio.DataReports;
using solroRio.DataReports.HTMLExport;
using solroRio.DataReports.ImageExport;
using solroRio.DataReports.XLSExport;
using solroRio.DataReports.XPSExport;
using Xunit;
using S = DocumentFormat.OpenXml.Spreadsheet;
using W = DocumentFormat.OpenXml.Wordprocessing;

public class OtherExportTests
{
	/// <summary>
	/// The texts of both pages in reading order, five per page, so the page-two export is compared
	/// with PageTexts.Skip(5).
	/// </summary>
	private static readonly string[] PageTexts = { "Cities & Sales", "Oslo", "\u2611 Done", "Skis", "End of page", "Cities & Sales", "Rome", "\u2610 Done", "Skis", "End of page" };

	// The MHT file: a multipart/related MIME message whose first part is the HTML and whose other parts are the PNG
	// pictures that it names by Content-ID.
	[Fact]
	public void MhtHoldsTheHtmlAndEachPictureAsAPart()
	{
		Document document = TwoPageReport.Generate();
		var stream = new MemoryStream();

		new MhtExporter().Export(stream, document, "Cities", 1, 2);

		string mime = Encoding.ASCII.GetString(stream.ToArray());
		string boundary = Regex.Match(mime, "boundary=\"([^\"]+)\"").Groups[1].Value;
		// The piece before the first boundary is the message header and the piece after the
		// closing boundary is "--\r\n", so Skip(1) and Take(Length - 2) keep only the parts: the
		// HTML and three pictures give six pieces.
		string[] parts = mime.Split(new[] { "--" + boundary }, StringSplitOptions.None);
		Assert.Equal("--\r\n", parts.Last());
		var bodies = new Dictionary<string, byte[]>();
		string html = null;
		foreach (string part in parts.Skip(1).Take(parts.Length - 2))
		{
			// The part's headers end at its first blank line; the base64 body starts 4 characters
			// later, after that CRLF CRLF.
			int split = part.IndexOf("\r\n\r\n");
			string headers = part.Substring(0, split);
			byte[] body = Convert.FromBase64String(part.Substring(split + 4).Trim());
			Assert.Contains("Content-Transfer-Encoding: base64", headers);
			if (headers.Contains("Content-Type: text/html"))
				html = Encoding.UTF8.GetString(body);
			else
			{
				Assert.Contains("Content-Type: image/png", headers);
				bodies.Add(Regex.Match(headers, "Content-ID: <([^>]+)>").Groups[1].Value, body);
			}
		}
		// Oslo must be found past index 0 and before Rome, so page one's text comes first.
		Assert.True(html.IndexOf(">Oslo<") < html.IndexOf(">Rome<") && html.IndexOf(">Oslo<") > 0);
		// Each src is "cid:" plus the Content-ID; Substring(4) strips the prefix, and Distinct
		// merges a picture used on both pages.
		string[] cids = HtmlExportTests.Parse(html).Descendants("img").Select(i => ((string)i.Attribute("src")).Substring(4)).Distinct().ToArray();
		Assert.Equal(3, cids.Length);
		Assert.Equal(cids.OrderBy(c => c), bodies.Keys.OrderBy(c => c));
		using (Image image = Image.FromStream(new MemoryStream(bodies[cids[0]])))
			Assert.Equal(8, image.Width);
	}

	[Fact]
	public void ImageExportDrawsPagesAtTheScreenResolution()
	{
		Document document = TwoPageReport.Generate();
		float scale = 96f * ReportDrawing.GetScaleDpi();
		// Page inches times pixels per inch: with a scale of 96, a page 8.5 inches wide gives 816
		// px.
		var size = new Size((int)Math.Round(document.PageWidth * scale), (int)Math.Round(document.PageHeight * scale));
		var png = new MemoryStream();
		var tiff = new MemoryStream();
		var second = new MemoryStream();

		new ImageDocument().Export(png, ImageFormat.Png, document, 1, 2);
		new ImageDocument().Export(tiff, ImageFormat.Tiff, document, 1, 2);
		new ImageDocument().Export(second, ImageFormat.Png, document, 2, 5);

		// One picture with the two pages one under the other.
		using (var image = new Bitmap(png))
		{
			Assert.Equal(new Size(size.Width, size.Height * 2), image.Size);
			// The picture of page one (red, at 1 inch + 48 px from the top) on each page.
			Assert.Equal(Color.Red.ToArgb(), image.GetPixel((int)(scale + 24), (int)(scale * 1.5f + 72)).ToArgb());
			// The same point as above, moved down by one page height into page two.
			Assert.Equal(Color.Red.ToArgb(), image.GetPixel((int)(scale + 24), size.Height + (int)(scale * 1.5f + 72)).ToArgb());
		}
		using (var image = Image.FromStream(tiff))
		{
			Assert.Equal(2, image.GetFrameCount(FrameDimension.Page));
			Assert.Equal(size, image.Size);
		}
		using (var image = new Bitmap(second))
		using (var first = new Bitmap(new MemoryStream(png.ToArray())))
		{
			Assert.Equal(size, image.Size);
			// The range 2..5 gives the second page alone, drawn as in the two-page picture.
			int differences = 0;
			// Every second pixel in each direction is compared with the lower half of the two-page
			// picture, where page two lies.
			for (int x = 0; x < size.Width; x += 2)
				for (int y = 0; y < size.Height; y += 2)
					if (image.GetPixel(x, y).ToArgb() != first.GetPixel(x, y + size.Height).ToArgb())
						differences++;
			Assert.Equal(0, differences);
		}
	}

	private static string[] Cells(Stream stream)
	{
		// Reads the single worksheet (Single throws if there are more) and flattens its cells, row
		// after row, into their texts.
		using (var workbook = SpreadsheetDocument.Open(stream, false))
		{
			var sheet = workbook.WorkbookPart.WorksheetParts.Single().Worksheet;
			return sheet.Descendants<S.Row>().SelectMany(r => r.Elements<S.Cell>()).Select(c => c.InnerText).ToArray();
		}
	}

	// The XPS export needs WPF, which Mono lacks: the failure reaches the caller instead of an empty stream returned as
	// if written.
	[Fact]
	public void XpsExportThatFailsThrowsToTheCaller()
	{
		Document document = TwoPageReport.Generate();
		var stream = new MemoryStream();

		Assert.Throws<FileNotFoundException>(() => new XPSDocument().ExportUsingSTAThread(document, stream, 1, 2, 5));
	}

	[Fact]
	public void XlsxHoldsThePageTextsInCellsByPosition()
	{
		Document document = TwoPageReport.Generate();
		string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
		var second = new MemoryStream();

		new XLSDocument().Export(document, file);
		// Only page two goes to the stream; the file gets the whole report.
		new XLSDocument().Export(document, second, 2, 2);

		using (var stream = File.OpenRead(file))
			Assert.Equal(PageTexts, Cells(stream));
		using (var workbook = SpreadsheetDocument.Open(file, false))
		{
			// The city (left edge 1 inch) and the check box (1 inch + 216 px) stand in one row, in columns A and B.
			var row = workbook.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<S.Row>().ElementAt(1);
			// ElementAt(1) is the sheet's second row, Oslo's row.
			Assert.Equal(new[] { "A2", "B2" }, row.Elements<S.Cell>().Select(c => c.CellReference.Value).ToArray());
		}
		Assert.Equal(PageTexts.Skip(5), Cells(second));
	}

	[Fact]
	public void DocxHoldsThePageTextsAsParagraphsPageAfterPage()
	{
		Document document = TwoPageReport.Generate();
		string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".docx");
		var first = new MemoryStream();

		new MSWordDocument().Export(document, file);
		new MSWordDocument().Export(document, first, 1, 1);

		using (var word = WordprocessingDocument.Open(file, false))
		{
			W.Paragraph[] paragraphs = word.MainDocumentPart.Document.Body.Elements<W.Paragraph>().ToArray();
			// The city and the check box's text share a line, so they form one paragraph.
			Assert.Equal(new[] { "Cities & Sales", "Oslo\u2611 Done", "Skis", "End of page", "Cities & Sales", "Rome\u2610 Done", "Skis", "End of page" }, paragraphs.Select(p => p.InnerText).ToArray());
			// The second page starts a page of its own; the check box's text stands on a tab stop at its left edge.
			Assert.Equal(new[] { 4 }, paragraphs.Select((p, i) => p.ParagraphProperties.PageBreakBefore != null ? i : -1).Where(i => i >= 0).ToArray());
			// Word positions are in twips, 1440 per inch or 15 per 96-dpi pixel: 216 px gives
			// 3240.
			Assert.Equal(216 * 15, paragraphs[1].ParagraphProperties.Tabs.Elements<W.TabStop>().Single().Position.Value);
			var page = word.MainDocumentPart.Document.Body.Elements<W.SectionProperties>().Single().GetFirstChild<W.PageSize>();
			// Page width in inches times 1440 twips: 8.5 inches would give 12240.
			Assert.Equal((uint)Math.Round(document.PageWidth * 1440), page.Width.Value);
		}
		using (var word = WordprocessingDocument.Open(first, false))
			Assert.Equal(4, word.MainDocumentPart.Document.Body.Elements<W.Paragraph>().Count());
	}
}
