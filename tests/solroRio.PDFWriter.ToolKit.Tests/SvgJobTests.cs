using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Svg;
using Xunit;

// An SVG file made here converted into a form XObject (SvgGraphics.ReadSvg over the SvgEngine stand-in),
// drawn on a page (PDFGraphics.DrawXObject), saved, and checked in the form's content and in poppler's picture.
public class SvgJobTests
{
	static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

	// A 300 x 200 picture: one shape of each kind in its own place, on a white page at (50, 50).
	static string Picture()
	{
		string png, escaped;
		using (var bitmap = new Bitmap(4, 4))
		using (var stream = new MemoryStream())
		{
			using (var g = Graphics.FromImage(bitmap))
				g.Clear(Color.Blue);
			bitmap.Save(stream, ImageFormat.Png);
			png = Convert.ToBase64String(stream.ToArray());
			escaped = string.Concat(stream.ToArray().Select(b => "%" + b.ToString("X2")));
		}
		return @"<svg xmlns='http://www.w3.org/2000/svg' xmlns:xlink='http://www.w3.org/1999/xlink' width='300' height='200'>
  <defs>
    <rect id='box' width='20' height='20' fill='#00ff00'/>
    <marker id='dot' markerWidth='6' markerHeight='6' refX='3' refY='3' markerUnits='userSpaceOnUse'>
      <circle cx='3' cy='3' r='3' fill='black'/>
    </marker>
  </defs>
  <rect x='10' y='10' width='40' height='30' fill='red'/>
  <circle cx='80' cy='25' r='15' fill='blue'/>
  <ellipse cx='130' cy='25' rx='20' ry='10' fill='black'/>
  <line x1='160' y1='10' x2='200' y2='40' stroke='black' stroke-width='4'/>
  <polyline points='210,40 230,10 250,40' fill='none' stroke='black' stroke-width='3' marker-end='url(#dot)'/>
  <polygon points='260,40 280,10 295,40' fill='black'/>
  <path d='M10,60 L40,60 A15,15 0 0 1 40,90 C30,100 20,100 10,90 Z' fill='black'/>
  <g transform='translate(60,60) scale(2)'><rect width='10' height='10' fill='black'/></g>
  <use xlink:href='#box' x='100' y='60'/>
  <switch>
    <rect systemLanguage='xx' x='140' y='60' width='20' height='20' fill='red'/>
    <rect x='140' y='60' width='20' height='20' fill='black'/>
  </switch>
  <rect x='180' y='60' width='20' height='20' fill='red' visibility='hidden'/>
  <rect x='210' y='60' width='20' height='20' fill='red' style='display:none'/>
  <image x='10' y='120' width='30' height='30' xlink:href='data:image/png;base64," + png + @"'/>
  <image x='10' y='160' width='30' height='30' xlink:href='data:image/png," + escaped + @"'/>
  <a xlink:href='#box'><rect x='240' y='60' width='20' height='20' fill='black'/></a>
  <text x='60' y='150' font-family='DejaVu Sans' font-size='30' fill='black'>SVG</text>
</svg>";
	}

	// The (Flate-encoded) content stream of the form XObject in the file.
	static string FormContent(byte[] pdf)
	{
		string raw = Latin1.GetString(pdf);
		int form = raw.IndexOf("/Subtype /Form", StringComparison.Ordinal);
		Assert.True(form > 0, "no form XObject");
		int start = raw.IndexOf("stream\n", form, StringComparison.Ordinal) + 7;
		int end = raw.IndexOf("endstream", start, StringComparison.Ordinal);
		using (var inflate = new DeflateStream(new MemoryStream(pdf, start + 2, end - start - 2), CompressionMode.Decompress))
		using (var reader = new StreamReader(inflate, Latin1))
			return reader.ReadToEnd();
	}

	[Fact]
	public void SvgBecomesFormOnPage()
	{
		var doc = new Document();
		doc.Compress = false;
		var page = new Page(400, 300);
		doc.Pages.Add(page);
		var form = new SvgGraphics(300, 200, doc, false);
		string file = Path.Combine(Path.GetTempPath(), "svgjob-" + Guid.NewGuid().ToString("N"));
		File.WriteAllText(file + ".svg", Picture());
		Assert.True(form.ReadSvg(file + ".svg"));
		page.Graphics.DrawXObject(form, 50, 50, 300, 200);
		byte[] pdf = doc.Generate();

		// The form is y-up inside its box: user y becomes -y after the opening "1 0 0 1 0 200 cm".
		string content = FormContent(pdf);
		Assert.StartsWith("1 0 0 1 0 200 cm", content.Trim());
		Assert.Matches(@"1 0 0 rg\s+10 -10 m\s+50 -10 l\s+50 -40 l\s+10 -40 l", content);      // rect
		Assert.Matches(@"0 0 1 rg\s+95 -25 m\s+95 -16\.716 88\.284 -10 80 -10 c", content);    // circle
		Assert.Matches(@"4 w\s+0 0 0 RG\s+160 -10 m\s+200 -40 l\s+S", content);              // line
		Assert.Matches(@"40 -60 l\s+48\.284 -60 55 -66\.716 55 -75 c", content);              // path: the arc as curves
		Assert.Matches(@"2 0 0 2 60 -60 cm", content);                                       // group transform
		Assert.Matches(@"1 0 0 1 100 -60 cm\s+q\s+0 1 0 rg", content);                         // use of the green box
		Assert.Matches(@"1 0 0 1 250 -40 cm", content);                                      // marker at the polyline's end
		Assert.Matches(@"30 0 0 30 10 -150 cm\s+/I\w+ Do", content);                          // image
		Assert.DoesNotContain("180 -60 m", content);                                         // hidden
		Assert.DoesNotContain("210 -60 m", content);                                         // display: none
		Assert.DoesNotContain("1 0 0 rg\n140 -60 m", content);                               // switch: the rect for language xx

		// Page 1 in grey at 72 dpi (a pixel a point); the form's user point (x, y) is pixel (50 + x, 50 + y).
		File.WriteAllBytes(file + ".pdf", pdf);
		using (var p = Process.Start(new ProcessStartInfo("pdftoppm", string.Format("-gray -r 72 -singlefile \"{0}.pdf\" \"{0}\"", file)) { UseShellExecute = false }))
			p.WaitForExit();
		byte[] pgm = File.ReadAllBytes(file + ".pgm");
		string[] head = Latin1.GetString(pgm, 0, 20).Split(new[] { ' ', '\n' }, 5);
		int width = int.Parse(head[1]);
		byte[] gray = pgm.Skip(pgm.Length - width * int.Parse(head[2])).ToArray();
		Func<int, int, int> at = (x, y) => gray[(50 + y) * width + 50 + x];
		Assert.InRange(at(30, 25), 50, 110);    // red rect
		Assert.InRange(at(80, 25), 0, 60);      // blue circle
		Assert.InRange(at(57, 25), 250, 255);   // between them
		Assert.InRange(at(130, 25), 0, 40);     // ellipse
		Assert.InRange(at(180, 25), 0, 100);    // line
		Assert.InRange(at(280, 30), 0, 40);     // polygon
		Assert.InRange(at(20, 75), 0, 40);      // path
		Assert.InRange(at(75, 75), 0, 40);      // group: the 10 x 10 rect scaled to (60..80, 60..80)
		Assert.InRange(at(110, 70), 120, 180);  // use: green
		Assert.InRange(at(150, 70), 0, 40);     // switch: the black rect
		Assert.InRange(at(190, 70), 250, 255);  // hidden
		Assert.InRange(at(220, 70), 250, 255);  // display: none
		Assert.InRange(at(25, 135), 0, 60);     // image: blue
		Assert.InRange(at(25, 175), 0, 60);     // image from a percent-encoded data URI: blue
		Assert.InRange(at(250, 70), 0, 40);     // the rect inside a link
		int text = Enumerable.Range(60, 60).SelectMany(x => Enumerable.Range(125, 25).Select(y => at(x, y))).Min();
		Assert.InRange(text, 0, 60);            // text
	}

	[Fact]
	public void NonSvgIsRefused()
	{
		var form = new SvgGraphics(300, 200, new Document(), false);
		Assert.False(form.ReadSvg(new MemoryStream(Encoding.ASCII.GetBytes("%PDF-1.4 not a picture"))));
	}
}
