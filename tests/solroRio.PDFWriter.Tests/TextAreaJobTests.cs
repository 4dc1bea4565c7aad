using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Graphics;
using Xunit;

// The rich-text area of a TextAreaElement drawn on a page: words wrapped to the area's width, lines past its height left
// out, a link run underlined, highlighted and given a link annotation. Read from the uncompressed file.
public class TextAreaJobTests
{
	[Fact]
	public void TextAreaWrapsClipsAndLinks()
	{
		var doc = new Document();
		doc.Compress = false;
		var page = new Page(PageSize.A4);
		doc.Pages.Add(page);
		var plain = new TextStyle(new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 12, PDFColor.Black);
		var link = new TextStyle(new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 12, PDFColor.Blue);
		link.Underline = true;
		link.Highlight = PDFColor.Yellow;
		// Three lines of text in 200 points; the area is high enough for two.
		var area = new TextArea(72, 100, 200, 30, plain);
		area.AddLink("Visit", link, "http://example.com/");
		area.AddText(" the quick brown fox jumps over the lazy dog and runs far away into the woods.", null);
		page.Graphics.Elements.Add(new TextAreaElement(area).GetDocument());
		string pdf = Encoding.GetEncoding(28591).GetString(doc.Generate());

		var shown = Regex.Matches(pdf, @"1 0 0 1 ([\d.]+) ([\d.]+) Tm\s*\(([^)]*)\) Tj").Cast<Match>()
			.Select(m => new { X = float.Parse(m.Groups[1].Value), Y = float.Parse(m.Groups[2].Value), Text = m.Groups[3].Value })
			.Where(t => t.X >= 72 && t.Y < 842 - 90).ToList();
		string text = string.Concat(shown.Select(t => t.Text));
		Assert.Contains("Visit", text);
		Assert.Contains("lazy", text);
		Assert.DoesNotContain("woods", text);
		Assert.Equal(2, shown.Select(t => t.Y).Distinct().Count());
		Assert.All(shown, t => Assert.True(t.X < 272));
		Assert.Contains("/URI (http://example.com/)", pdf);
		Assert.Matches(@"/Rect \[72 [\d.]+ [\d.]+ [\d.]+\]", pdf);
		Assert.Matches(@"0 0 1 RG\s*\[\] 0 d\s*72 [\d.]+ m", pdf);
		Assert.Matches(@"1 1 0 rg\s*72 [\d.]+ [\d.]+ [\d.]+ re\s*f", pdf);
	}
}
