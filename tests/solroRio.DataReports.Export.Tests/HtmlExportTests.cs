/*
 * Exports the shared two-page report and small hand-built reports through HTMLDocument, then
 * parses the markup as XML to check it. The tests cover section and control layout in file export,
 * one file per page, body-only fragments whose picture sources come from an ImageSource, and
 * drawable line svgs with their ends in place. They also cover ASCII-only output under a
 * user-defined character set. Style and Class read inline CSS values and class names from the
 * parsed elements.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using solroRio.DataReports;
using solroRio.DataReports.HTMLExport;
using Xunit;

public class HtmlExportTests
{
	// The export writes well-formed markup (all elements closed, only XML's entities), so XDocument reads it.
	internal static XElement Parse(string html)
	{
		// The doctype is not XML, so it is removed. Fragments may have several top-level nodes,
		// such as a script and a div, so callers wrap them in a dummy root first.
		return XElement.Parse(html.Replace("<!DOCTYPE html>", "").Trim());
	}

	private static string Style(XElement element, string property)
	{
		// A missing style attribute is read as empty. Matching on "name:" assumes declarations
		// have no space before or after the colon.
		foreach (string part in ((string)element.Attribute("style") ?? "").Split(';'))
			if (part.StartsWith(property + ":"))
				return part.Substring(property.Length + 1);
		// Null for an absent property, which an Assert.Equal against a value reports as a
		// mismatch.
		return null;
	}

	private static string Class(XElement element) => (string)element.Attribute("class");

	[Fact]
	public void FileExportPlacesEachControlInItsClippedSectionWithThePicturesBesideIt()
	{
		Document document = TwoPageReport.Generate();
		string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(folder);
		string file = Path.Combine(folder, "Cities.html");

		// Pages 1 to 2 go into a single file because the last argument is false.
		new HTMLDocument { Title = "Cities" }.Export(file, document, 1, 2, false);

		XElement html = Parse(File.ReadAllText(file));
		Assert.Equal("Cities", html.Descendants("title").Single().Value);
		XElement[] pages = html.Descendants("div").Where(d => Class(d) == "drPage").ToArray();
		Assert.Equal(2, pages.Length);
		for (int p = 0; p < 2; p++)
		{
			// Header, footer, detail: each section a box of its own size that hides what runs outside it.
			XElement[] sections = pages[p].Elements("div").Where(d => Class(d) == "drSection").ToArray();
			Assert.Equal(3, sections.Length);
			Assert.Equal("Cities & Sales", sections[0].Elements().Single().Value);
			Assert.Equal("center", Style(sections[0].Elements().Single(), "text-align"));
			Assert.Equal("96px", Style(sections[0], "top"));
			Assert.Equal("24px", Style(sections[1], "height"));
			XElement detail = sections[2];
			// The detail's top of 144px is the header's 96px plus the header's height of 48 px.
			Assert.Equal("144px", Style(detail, "top"));
			// The order is the order of Controls.Add in TwoPageReport; the barcode is written as a
			// picture, which gives the second drPicture.
			Assert.Equal(new[] { "drText", "drCheckBox", "drPicture", "drShape", "drLine", "drPicture", "drSubReport" }, detail.Elements().Select(Class).ToArray());
			XElement city = detail.Elements().First();
			Assert.Equal(TwoPageReport.Cities[p], city.Value);
			Assert.Equal(new[] { "0px", "0px", "192px", "24px", "#000080" }, new[] { "left", "top", "width", "height", "color" }.Select(s => Style(city, s)).ToArray());
			XElement check = detail.Elements().ElementAt(1).Element("input");
			// Done is true for Oslo and false for Rome, so only the first page's box is checked.
			Assert.Equal(p == 0, check.Attribute("checked") != null);
			Assert.Equal("48px", Style(detail.Elements().ElementAt(2), "top"));
			// The sub-report's innermost text is the child table's single row.
			Assert.Equal("Skis", detail.Elements().Last().Descendants("div").Last().Value);
			// The watermark lies under the sections.
			Assert.Equal("DRAFT", pages[p].Elements().First().Value);
		}
		// Picture and two barcodes, each saved once.
		string[] sources = html.Descendants("img").Select(i => (string)i.Attribute("src")).Distinct().ToArray();
		// The red bitmap is shared by both pages and saved once; each page's barcode has its own
		// data, 12345 and 67890, which makes three files.
		Assert.Equal(3, sources.Length);
		foreach (string source in sources)
		{
			Assert.StartsWith("Cities_files/", source);
			using (Image image = Image.FromFile(Path.Combine(folder, source)))
				Assert.True(image.Width > 0);
		}
	}

	[Fact]
	public void MultiPageFileExportWritesAFilePerPage()
	{
		Document document = TwoPageReport.Generate();
		string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(folder);

		// With the last argument true, page 1 keeps the given name and page 2 is written with a _2
		// suffix.
		new HTMLDocument().Export(Path.Combine(folder, "Cities.html"), document, 1, 2, true);

		Assert.Contains(">Oslo<", File.ReadAllText(Path.Combine(folder, "Cities.html")));
		Assert.DoesNotContain(">Rome<", File.ReadAllText(Path.Combine(folder, "Cities.html")));
		Assert.Contains(">Rome<", File.ReadAllText(Path.Combine(folder, "Cities_2.html")));
	}

	private class RecordingSource : ImageSource
	{
		internal readonly List<Image> Asked = new List<Image>();

		public override string GetSource(Image image)
		{
			Asked.Add(image);
			// The &amp; comes back as & after XML parsing, as the later assertion expects, so the
			// exporter writes the returned source into the attribute unchanged.
			return "img.axd?id=" + Asked.Count + "&amp;t=1";
		}
	}

	// The web viewer shows each page as a fragment: body content only, its pictures named by the viewer's source.
	[Fact]
	public void FragmentOfOnePageHasNoHtmlOrHeadAndAsksTheImageSource()
	{
		Document document = TwoPageReport.Generate();
		var source = new RecordingSource();
		var stream = new MemoryStream();

		// Exporting from page 2 to page 2 makes Rome the only city.
		new HTMLDocument { HtmlFragment = true, BeginScriptBlock = "<script>var a = 1;</script>" }.Export(stream, document, source, 2, 2, false);

		string html = Encoding.UTF8.GetString(stream.ToArray());
		Assert.StartsWith("<script>var a = 1;</script>", html);
		Assert.DoesNotContain("<html", html);
		Assert.DoesNotContain("<head", html);
		Assert.DoesNotContain("<body", html);
		XElement fragment = Parse("<x>" + html + "</x>");
		Assert.Single(fragment.Elements("div"));
		// Leaf divs with text, minus the watermark, in document order: header, footer, then the
		// detail's controls and the sub-report row.
		Assert.Equal(new[] { "Cities & Sales", "End of page", "Rome", "Done", "Skis" }, fragment.Descendants("div").Where(d => !d.Elements("div").Any() && d.Value != "" && Class(d) != "drWaterMark").Select(d => d.Value).ToArray());
		// One call per image on the page: the picture and page 2's barcode.
		Assert.Equal(2, source.Asked.Count);
		Assert.Equal(new[] { "img.axd?id=1&t=1", "img.axd?id=2&t=1" }, fragment.Descendants("img").Select(i => (string)i.Attribute("src")).ToArray());
	}

	// A browser draws nothing in an svg of no width or height: a horizontal and a vertical line get a drawable box,
	// their ends staying where the engine placed them (px from the section's corner).
	[Fact]
	public void HorizontalAndVerticalLinesHaveADrawableSvgWithTheirEndsInPlace()
	{
		var table = new DataTable();
		table.Columns.Add("City", typeof(string));
		table.Rows.Add("Oslo");
		var report = new jaldeRel { DataSource = table };
		var detail = new Detail("Detail") { Height = 48f };
		detail.Controls.Add(new obtaDexLine("Horizontal") { X1 = 24f, Y1 = 12f, X2 = 216f, Y2 = 12f, LineWeight = 2f });
		detail.Controls.Add(new obtaDexLine("Vertical") { X1 = 240f, Y1 = 4f, X2 = 240f, Y2 = 44f, LineWeight = 2f });
		report.Sections.Add(detail);
		report.Generate();
		var stream = new MemoryStream();

		new HTMLDocument { HtmlFragment = true }.Export(stream, report.Document, new RecordingSource(), 1, 1, false);

		XElement[] lines = Parse("<x>" + Encoding.UTF8.GetString(stream.ToArray()) + "</x>").Descendants("svg").Where(s => Class(s) == "drLine").ToArray();
		Assert.Equal(2, lines.Length);
		float Px(string value) => float.Parse(value.Replace("px", ""), CultureInfo.InvariantCulture);
		foreach (XElement svg in lines)
			Assert.All(new[] { (string)svg.Attribute("width"), (string)svg.Attribute("height"), Style(svg, "width"), Style(svg, "height") }, size => Assert.True(Px(size) >= 1f, size));
		// An end is the svg's CSS left or top plus the line element's coordinate inside it;
		// sorting on x1 puts the horizontal line (24) before the vertical one (240).
		float[][] ends = lines.Select(s => new[] { "x1", "y1", "x2", "y2" }.Select(a => Px(Style(s, a[0] == 'x' ? "left" : "top")) + Px((string)s.Element("line").Attribute(a))).ToArray()).OrderBy(e => e[0]).ToArray();
		Assert.Equal(new[] { 24f, 12f, 216f, 12f }, ends[0]);
		Assert.Equal(new[] { 240f, 4f, 240f, 44f }, ends[1]);
	}

	// Without the Unicode character set the page declares none and carries only ASCII.
	[Fact]
	public void UserDefinedCharacterSetWritesNumericReferences()
	{
		Document document = TwoPageReport.Generate();
		var unicode = new MemoryStream();
		var ascii = new MemoryStream();

		new HTMLDocument { Title = "Città" }.Export(unicode, document, new RecordingSource(), 1, 1, false);
		// UserDefined drops the charset declaration and writes à as its code point reference, 224.
		new HTMLDocument { Title = "Città", CharSet = HtmlCharacterSet.UserDefined }.Export(ascii, document, new RecordingSource(), 1, 1, false);

		Assert.Contains("charset=utf-8", Encoding.UTF8.GetString(unicode.ToArray()));
		Assert.Contains("<title>Città</title>", Encoding.UTF8.GetString(unicode.ToArray()));
		Assert.DoesNotContain("charset", Encoding.ASCII.GetString(ascii.ToArray()));
		Assert.Contains("<title>Citt&#224;</title>", Encoding.ASCII.GetString(ascii.ToArray()));
		Assert.All(ascii.ToArray(), b => Assert.True(b < 128));
	}
}
