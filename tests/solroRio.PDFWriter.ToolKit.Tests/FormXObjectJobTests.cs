using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Graphics;
using Xunit;

// The generic form XObject (013's PdfFormXObject, built into the writer): drawn on through its content and resources
// with 013's PathBuilder, placed on a page (PDFGraphics.DrawXObject), saved, checked in the file and in poppler's picture.
public class FormXObjectJobTests
{
	static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

	[Fact]
	public void FormXObjectDrawnOnAndPlaced()
	{
		var doc = new Document();
		doc.Compress = false;
		var page = new Page(400, 300);
		doc.Pages.Add(page);
		var form = new PdfFormXObject(200, 100, doc, false);

		// A red rectangle and a closed triangle, y measured down from the form's top edge.
		GraphicsElement.à87(new RGBColor(Color.Red), ref form.Ressource, ref form.Content);
		var path = new PathBuilder();
		path.AddRectangle(new RectangleF(10, 10, 100, 50));
		path.StartFigure();
		path.AddPolygon(new[] { new PointF(150, 10), new PointF(190, 10), new PointF(170, 90) });
		path.CloseFigure(true);
		path.GraphicsMode = GraphicsMode.fill;
		path.à55(ref form.Ressource, ref form.Content);

		page.Graphics.DrawXObject(form, 50, 50, 200, 100);
		byte[] pdf = doc.Generate();

		string raw = Latin1.GetString(pdf);
		Assert.Matches(@"/(X\w+) Do", raw);
		int at = raw.IndexOf("/Subtype /Form", StringComparison.Ordinal);
		Assert.True(at > 0, "no form XObject");
		Assert.Contains("/BBox [0 0 200 100]", raw.Substring(at, 200).Replace("  ", " "));
		int start = raw.IndexOf("stream", at, StringComparison.Ordinal) + 7;
		int end = raw.IndexOf("endstream", start, StringComparison.Ordinal);
		string content;
		using (var inflate = new DeflateStream(new MemoryStream(pdf, start + 2, end - start - 2), CompressionMode.Decompress))
		using (var reader = new StreamReader(inflate, Latin1))
			content = reader.ReadToEnd();
		Assert.Matches(@"1 0 0 rg\s+10 40 100 50 re\s+150 90 m\s+190 90 l\s+170 10 l\s+150 90 l\s+h f", content);

		string file = Path.Combine(Path.GetTempPath(), "formjob-" + Guid.NewGuid().ToString("N"));
		File.WriteAllBytes(file + ".pdf", pdf);
		using (var p = Process.Start(new ProcessStartInfo("pdftoppm", string.Format("-gray -r 72 -singlefile \"{0}.pdf\" \"{0}\"", file)) { UseShellExecute = false }))
			p.WaitForExit();
		byte[] pgm = File.ReadAllBytes(file + ".pgm");
		string[] head = Latin1.GetString(pgm, 0, 20).Split(new[] { ' ', '\n' }, 5);
		int width = int.Parse(head[1]);
		byte[] gray = pgm.Skip(pgm.Length - width * int.Parse(head[2])).ToArray();
		// The page places the form's top-left at (50, 50): the rectangle covers (60..160, 60..110), the triangle's top edge
		// runs from (200, 60) to (240, 60).
		Assert.InRange(gray[80 * width + 100], 50, 110);   // red
		Assert.InRange(gray[65 * width + 220], 50, 110);   // triangle, near its top edge
		Assert.Equal(255, gray[130 * width + 100]);        // below the rectangle
		Assert.Equal(255, gray[80 * width + 175]);         // between the shapes
	}
}
