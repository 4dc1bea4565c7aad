/*
 * Tests that annotations of each kind and AcroForm fields of each kind are added through
 * page.Graphics.Elements, written by Document.Generate into a temporary file, and then checked
 * twice: by poppler's command-line tools (pdfinfo, pdftotext, pdfdetach) and by reading them back
 * through PDFEditor. Tool runs the external programs. Save writes the bytes to disk. Dict renders
 * one object's dictionary as flat text, and Load follows an indirect reference found in that text,
 * so assertions can match written keys with regular expressions. WriteForm builds one form that
 * two tests share. Written assembles a raw file from dictionary strings, so the reader can be fed
 * a form laid out differently from the library's own. Bounds are given top-down in points and come
 * back bottom-up on a 842-point-high A4 page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Form;
using solroRio.PDFWriter.Graphics;
using Xunit;

// Annotations of each kind and AcroForm fields of each kind with their actions, placed on a
// page as the library places them (page.Graphics.Elements; the fields' constructors are internal, as in the first commit),
// written, listed by poppler and re-read through the library's own reader; a form read back, filled and saved by the editor.
public class FormJobTests
{
	/// <summary>
	/// Code page 28591 maps each byte to one character and back, so string lengths and indices
	/// equal byte offsets; Written relies on this for its cross-reference offsets.
	/// </summary>
	static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
	static readonly RGBColor Red = new RGBColor(1f, 0f, 0f);

	static string Tool(string name, string args)
	{
		// No shell is used, so the arguments reach the program exactly as formatted; both output
		// streams are captured instead of reaching the console.
		var info = new ProcessStartInfo(name, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
		using (var p = Process.Start(info))
		{
			string output = p.StandardOutput.ReadToEnd();
			// The error output is read and discarded; only standard output and the exit code
			// matter to the callers.
			p.StandardError.ReadToEnd();
			p.WaitForExit();
			// A nonzero exit fails the test, so a bare Tool("pdfinfo", ...) call works as a check
			// that poppler can parse the file.
			Assert.True(p.ExitCode == 0, name + " failed on " + args);
			return output;
		}
	}

	static string Save(byte[] pdf)
	{
		// A fresh GUID in "N" format (32 hex digits) gives each written file its own name in the
		// temp folder; the files are left there.
		string file = Path.Combine(Path.GetTempPath(), "formjob-" + Guid.NewGuid().ToString("N") + ".pdf");
		File.WriteAllBytes(file, pdf);
		return file;
	}

	// The text poppler finds inside a box of page 1 (points, top-left origin, as the fields' bounds are given).
	static string TextIn(string file, RectangleF box)
	{
		// Options -f 1 -l 1 limit pdftotext to page 1; -x -y -W -H crop to the box, truncated to
		// whole units; "-" sends the text to standard output. Trim drops the trailing line and
		// page breaks. For example, NameBox (50, 50, 200, 20) becomes "-x 50 -y 50 -W 200 -H 20".
		return Tool("pdftotext", string.Format("-f 1 -l 1 -x {0} -y {1} -W {2} -H {3} \"{4}\" -", (int)box.X, (int)box.Y, (int)box.Width, (int)box.Height, file)).Trim();
	}

	// An object's dictionary as the library writes it, white space as single spaces (references stay "n 0 R").
	static string Dict(PdfObject obj)
	{
		// The dictionary is written through the library's own writer into memory; Write takes its
		// writer and encryption by ref, so both must be locals, and null means nothing is
		// encrypted.
		PdfStreamWriter writer = new MemoryStreamWriter();
		PdfEncryption none = null;
		obj.dictionary.Write(ref writer, ref none);
		// Collapsing every run of white space to one space lets the patterns below use single
		// spaces, whatever line breaks the writer puts in.
		return Regex.Replace(Latin1.GetString(((MemoryStreamWriter)writer).Content), @"\s+", " ");
	}

	static PdfObject Load(PdfObject owner, string entry)
	{
		// The entry is inserted as a regex fragment, so a caller can pass "OCGs \\[" to reach the
		// first reference inside an array. The digits must follow the name directly, so "/N" does
		// not match "/Name". Only generation-0 references are found, and the first match wins.
		var match = Regex.Match(Dict(owner), "/" + entry + @"\s*(\d+) 0 R");
		Assert.True(match.Success, entry + " is no reference in " + Dict(owner));
		// The object is loaded by number from the document the owner was read from, so the owner
		// must come from a PDFEditor read.
		return XRefReader.LoadObject(int.Parse(match.Groups[1].Value), owner.document);
	}

	static PDFEditor Read(string file)
	{
		var editor = new PDFEditor();
		Assert.True(editor.ReadPdf(file));
		return editor;
	}

	[Fact]
	public void EachAnnotationKindIsWrittenAndReadBack()
	{
		var doc = new Document();
		// Streams are written uncompressed.
		doc.Compress = false;
		var page = new Page(PageSize.A4);
		// The second page is the GoTo link's target and carries the square annotation.
		var page2 = new Page(PageSize.A4);
		doc.Pages.Add(page);
		doc.Pages.Add(page2);
		var g = page.Graphics;
		g.Elements.Add(new PdfTextAnnot(doc, "Note title", "Note body", new RectangleF(50, 50, 20, 20), Red, true, AnnotIcon.Comment));
		g.Elements.Add(new PdfFreeTextAnnot("Free", "Free text body", new PdfRectangle(new RectangleF(100, 50, 150, 40)), Red));
		g.Elements.Add(new PdfCircleAnnot("Circle", "Circle body", new PdfRectangle(new RectangleF(50, 120, 60, 60)), Red, false));
		// Each vertex's y is flipped as 842 - y: (200,200), (300,250), (200,300) are written as
		// 200 642, 300 592, 200 542, as checked below.
		g.Elements.Add(new PdfPolylineAnnot("Polyline", "Polyline body", new PdfRectangle(new RectangleF(200, 200, 100, 100)), new float[] { 200, 200, 300, 250, 200, 300 }, Red, false));
		g.Elements.Add(new PdfPolygonAnnot(AnnotIntent.PolygonCloud, "Cloud", "Cloud body", new PdfRectangle(new RectangleF(50, 200, 100, 100)), new float[] { 50, 200, 150, 200, 100, 300 }, Red, false));
		g.Elements.Add(new PdfRubberStampAnnot(RubberStamp.Approved, "Stamp", "Stamp body", new PdfRectangle(new RectangleF(50, 320, 150, 50)), Red));
		g.Elements.Add(new PdfTextMarkupAnnot(TextMarkup.Highlight, "Mark", "Mark body", new PdfRectangle(new RectangleF(50, 400, 150, 20)), Red, false));
		// A markup over two lines: two quads (16 values), top-down like the rectangles.
		g.Elements.Add(new PdfTextMarkupAnnot(TextMarkup.Underline, "Lines", "Two lines", new PdfRectangle(new RectangleF(50, 600, 150, 40)),
			new float[] { 50, 620, 200, 620, 50, 600, 200, 600, 50, 640, 120, 640, 50, 620, 120, 620 }, Red, false));
		g.Elements.Add(new PdfFileAttachment(doc, new RectangleF(50, 500, 20, 20), new MemoryStream(Encoding.ASCII.GetBytes("attached bytes")), "notes.txt", FileAttachmentIcon.Paperclip));
		g.Elements.Add(new PdfLinkAnnot(doc, new RectangleF(50, 450, 100, 20), Red, 1, new URIAction(doc, "http://example.com/"), HighlightMode.Invert));
		// The destination is page2 at x 0, top 100, zoom 1, which is written as /XYZ 0 742 1 since
		// 842 - 100 = 742.
		g.Elements.Add(new PdfLinkAnnot(doc, new RectangleF(50, 530, 50, 20), Red, 0, new PdfGoToAction(doc, page2, 0, 100, 1), HighlightMode.Outline));
		g.Elements.Add(new PdfLinkAnnot(doc, new RectangleF(50, 560, 50, 20), Red, 0, new LaunchAction(doc, "readme.txt"), HighlightMode.Push));
		g.Elements.Add(new PdfLinkAnnot(doc, new RectangleF(50, 590, 50, 20), Red, 0, new JScriptAction(doc, "app.alert(1);"), HighlightMode.None));
		// A square with the caller's appearance, a dashed border, half opacity, a popup and a layer.
		var square = new PdfSquareAnnot("Square", "Square body", new PdfRectangle(new RectangleF(50, 50, 100, 40)), Red, false);
		// The caller's appearance is a 100 by 40 form drawing; it becomes the square's /AP /N
		// entry, which must load as a /Subtype /Form stream.
		var look = new PdfAppearance(100, 40);
		look.Graphics.DrawRectangle(0, 0, 100, 40, Red, new RGBColor(0f, 1f, 0f), GraphicsMode.fill);
		square.SetAppearance(AppearanceType.Normal, look);
		// Dashed style, width 2 and dash array [3 2] are expected together in one /BS dictionary:
		// /W 2 /S /D /D [3 2].
		square.BorderStyle = BorderStyle.Dashed;
		square.BorderWidth = 2;
		square.BorderDashArray = new float[] { 3, 2 };
		square.Opacity = 0.5f;
		// NoZoom is annotation flag 8; the /F 12 expected below also holds the Print flag, 4.
		square.IsNoZoom = true;
		// The popup is written as a separate annotation whose /Parent points back at the square.
		square.UsePopup = true;
		square.IsOpenPopup = true;
		var layer = new PDFLayer("Notes");
		doc.Layers.Add(layer);
		// Assigning the layer gives the square an /OC entry pointing to an /OCMD dictionary, whose
		// /OCGs array holds the layer named "Notes".
		square.Layers = new List<PDFLayer> { layer };
		page2.Graphics.Elements.Add(square);
		string file = Save(doc.Generate());

		Tool("pdfinfo", "\"" + file + "\"");
		Assert.Contains("notes.txt", Tool("pdfdetach", "-list \"" + file + "\""));
		var editor = Read(file);
		// Every annotation of page 1 is turned into its flattened dictionary text once, so each
		// assertion below is a string match.
		var annots = PDFEditor.GetPageAnnots(editor.GetPage(1)).Select(Dict).ToList();
		// The subtype must be followed by a space or a slash, so one subtype name cannot match a
		// longer one. Single throws when there is none or more than one, which is why the four
		// links are filtered separately below.
		Func<string, string> kind = s => annots.Single(a => a.Contains("/Subtype /" + s + " ") || a.Contains("/Subtype /" + s + "/"));
		// Rectangles are given top-down and written bottom-up (A4: 842 high).
		Assert.Matches(@"/Rect \[50 772 70 792\].*/T \(Note title\).*/Contents \(Note body\)", kind("Text"));
		Assert.Contains("/Name /Comment", kind("Text"));
		Assert.Contains("/Open true", kind("Text"));
		Assert.Contains("/DA (", kind("FreeText"));
		Assert.Contains("/T (Circle)", kind("Circle"));
		Assert.Contains("/Vertices [200 642 300 592 200 542]", kind("PolyLine"));
		Assert.Contains("/IT /PolygonCloud", kind("Polygon"));
		Assert.Contains("/Vertices [50 642 150 642 100 542", kind("Polygon"));
		Assert.Contains("/Name /Approved", kind("Stamp"));
		// With no quads given, the highlight's quad is built from its rectangle (50, 400, 150,
		// 20): the top edge at 842 - 400 = 442 and the bottom at 422.
		Assert.Contains("/QuadPoints [50 442 200 442 50 422 200 422]", kind("Highlight"));
		// The given quads keep their order and only have each y flipped: 620 becomes 222, 600
		// becomes 242, 640 becomes 202.
		Assert.Contains("/QuadPoints [50 222 200 222 50 242 200 242 50 202 120 202 50 222 120 222]", kind("Underline"));
		Assert.Contains("/Name /Paperclip", kind("FileAttachment"));
		Assert.Contains("/C [1 0 0]", kind("Circle"));
		var links = annots.Where(a => a.Contains("/Subtype /Link")).ToList();
		Assert.Contains(links, a => a.Contains("/URI (http://example.com/)") && a.Contains("/H /I") && a.Contains("/BS << /W 1 /S /S"));
		Assert.Contains(links, a => Regex.IsMatch(a, @"/S /GoTo /D \[\d+ 0 R /XYZ 0 742 1\]") && a.Contains("/H /O"));
		Assert.Contains(links, a => a.Contains("/S /Launch /F (readme.txt)") && a.Contains("/H /P"));
		// The parentheses inside the script are escaped, as PDF literal strings require.
		Assert.Contains(links, a => a.Contains("/S /JavaScript /JS (app.alert\\(1\\);)"));

		PdfObject squareRead = PDFEditor.GetPageAnnots(editor.GetPage(2)).Single(a => Dict(a).Contains("/Subtype /Square"));
		string squareDict = Dict(squareRead);
		Assert.Contains("/F 12", squareDict);
		Assert.Contains("/CA 0.5", squareDict);
		Assert.Matches(@"/BS << /W 2 /S /D /D \[3 2\]", squareDict);
		Assert.Contains("/Subtype /Form", Dict(Load(squareRead, "N")));
		// The popup's /Parent must name the square's own object number, so the two annotations
		// refer to each other.
		Assert.Matches(@"/Parent " + squareRead.ObjectNumber + " 0 R", Dict(Load(squareRead, "Popup")));
		PdfObject membership = Load(squareRead, "OC");
		Assert.Contains("/Type /OCMD", Dict(membership));
		// The extra "\\[" makes Load take the first reference inside the /OCGs array.
		Assert.Contains("/Name (Notes)", Dict(Load(membership, "OCGs \\[")));
	}

	// A page with a field of each kind; bounds are top-down points.
	static readonly RectangleF NameBox = new RectangleF(50, 50, 200, 20), AgreeBox = new RectangleF(50, 100, 15, 15),
		SmallBox = new RectangleF(50, 150, 15, 15), LargeBox = new RectangleF(80, 150, 15, 15), ListBox = new RectangleF(50, 200, 100, 60),
		CityBox = new RectangleF(200, 200, 100, 20), SendBox = new RectangleF(50, 300, 80, 25), PinBox = new RectangleF(300, 50, 100, 20);

	/// <summary>
	/// Returns the path of a saved one-page form with seven fields. Values, flags and actions are
	/// set here so the tests can check both the written form and the editor's changes to it.
	/// </summary>
	static string WriteForm()
	{
		var doc = new Document();
		doc.Compress = false;
		var page = new Page(PageSize.A4);
		doc.Pages.Add(page);
		var font = new PDFFont(StandardFonts.Helvetica, FontStyle.Regular);
		var g = page.Graphics;
		var text = new PdfTextField(page, "name", "Jane Roe", NameBox, font, 12);
		g.Elements.Add(text);
		g.Elements.Add(new PdfCheckBox(page, "agree", AgreeBox, true));
		var pin = new PdfTextField(page, "pin", "1234", PinBox, font, 12);
		// A password field's appearance shows one asterisk per character, so "1234" is read back
		// as "****".
		pin.Password = true;
		pin.ReadOnly = true;
		pin.Required = true;
		pin.BorderStyle = FieldBorderStyle.Dashed;
		pin.BorderColor = new RGBColor(1f, 0f, 0f);
		pin.Backcolor = new RGBColor(1f, 1f, 0f);
		g.Elements.Add(pin);
		// The radio group itself is not placed; each button widget in Kids is added on its own,
		// while the group is still one field of the form.
		var radio = new PdfRadioGroup(page, "size");
		radio.AddButton("small", SmallBox);
		radio.AddButton("large", LargeBox);
		// Selecting "large" sets /AS /large on the second widget and /AS /Off on the first; the
		// group carries /Ff 49152, the standard Radio (32768) and NoToggleToOff (16384) flags.
		radio.SelectedValue = "large";
		g.Elements.Add(radio.Kids[0]);
		g.Elements.Add(radio.Kids[1]);
		var list = new PdfListBox(page, "colour", new[] { "red", "green", "blue" }, ListBox, font, 10);
		list.SelectedItem = "green";
		g.Elements.Add(list);
		// A combo box is a choice field with the Combo flag, 131072, as checked below.
		var combo = new PdfComboBox(page, "city", new[] { "Oslo", "Rome" }, CityBox, font, 10);
		combo.SelectedItem = "Rome";
		g.Elements.Add(combo);
		// A push button carries flag 65536 and its caption as /MK /CA (Send).
		var button = new PdfButton(page, "send", "Send", SendBox, font, 12);
		// Each trigger is stored under its additional-actions key: MouseUp as /U, MouseDown as /D,
		// MouseOver as /E, MouseLeave as /X, GotFocus as /Fo, LostFocus as /Bl.
		button.AdditionalActions.AddJavaScript(TriggerEvents.MouseUp, "app.alert('hi');");
		// The export format is expected as /Flags 4, and the field list as the text field's
		// reference.
		button.AdditionalActions.AddSubmitForm(TriggerEvents.MouseDown, "http://example.com/submit", FormSubmitFlags.ExportFormat, text);
		button.AdditionalActions.AddResetForm(TriggerEvents.MouseOver, false, text);
		button.AdditionalActions.AddGotoUri(TriggerEvents.MouseLeave, "http://example.com/");
		// Page top y 0 becomes 842 in the written destination /XYZ 0 842 1.
		button.AdditionalActions.AddGotoPage(TriggerEvents.GotFocus, page, 0, 0, 1);
		button.AdditionalActions.AddNamedAction(TriggerEvents.LostFocus, "NextPage");
		g.Elements.Add(button);
		return Save(doc.Generate());
	}

	[Fact]
	public void EachFieldKindIsWrittenWithItsValueAndAppearance()
	{
		string file = WriteForm();
		// pdfinfo names the form type, so "AcroForm" shows that a form dictionary was written.
		Assert.Contains("AcroForm", Tool("pdfinfo", "\"" + file + "\""));
		// Each value is drawn by the field's appearance, inside the field.
		Assert.Equal("Jane Roe", TextIn(file, NameBox));
		Assert.Equal("Rome", TextIn(file, CityBox));
		Assert.Equal("Send", TextIn(file, SendBox));
		Assert.Contains("green", TextIn(file, ListBox));
		Assert.Equal("****", TextIn(file, PinBox));

		var form = Read(file).Form;
		var fields = form.Fields;
		// Seven fields in all: the radio group counts once, although its two widgets were placed
		// separately.
		Assert.Equal(7, fields.Size);
		// The font each field's /DA names is in the form's /DR.
		string da = Regex.Match(Dict(fields["name"]), @"/DA \(/(\w+) 12 Tf").Groups[1].Value;
		Assert.Matches("/DR << /Font << .*/" + da + @" \d+ 0 R", Dict(form));
		Assert.Equal("Jane Roe", fields["name"].Value);
		Assert.Equal("green", fields["colour"].Value);
		Assert.Equal("Rome", fields["city"].Value);
		Assert.Equal("large", fields["size"].Value);
		Assert.True(((PdfCheckBox)fields["agree"]).Checked);
		Assert.Matches(@"/FT /Tx .*/AP << /N \d+ 0 R", Dict(fields["name"]));
		// Password 8192 + ReadOnly 1 + Required 2; background and border colours; dashed border.
		Assert.Matches(@"/Ff 8195 .*/MK << /BG \[1 1 0\] /BC \[1 0 0\] >> /BS << /W 1 /S /D >>", Dict(fields["pin"]));
		// A checkbox carries no field flags and has two named appearance states, /Yes and /Off.
		Assert.Matches(@"/Ff 0 .*/AP << /N << /Yes \d+ 0 R /Off \d+ 0 R", Dict(fields["agree"]));
		Assert.Contains("/Ff 49152", Dict(fields["size"]));
		Assert.Matches(@"/AS /large .*/AP << /N << /large \d+ 0 R /Off \d+ 0 R", Dict(fields["size"].Kids[1]));
		Assert.Contains("/AS /Off", Dict(fields["size"].Kids[0]));
		Assert.Contains("/Opt [(red) (green) (blue)]", Dict(fields["colour"]));
		Assert.Contains("/Ff 131072", Dict(fields["city"]));
		Assert.Contains("/Subtype /Form", Dict(Load(fields["city"], "N")));
		PdfField send = fields["send"];
		Assert.Contains("/Ff 65536", Dict(send));
		Assert.Contains("/CA (Send)", Dict(send));
		Assert.Contains("/S /JavaScript /JS (app.alert\\('hi'\\);)", Dict(Load(send, "U")));
		// The submit action's /Fields array starts with the text field's reference.
		Assert.Matches(@"/S /SubmitForm /F << /FS /URL /F \(http://example.com/submit\) >> /Flags 4 /Fields \[" + fields["name"].ObjectNumber + " 0 R", Dict(Load(send, "D")));
		Assert.Contains("/S /ResetForm /Flags 1", Dict(Load(send, "E")));
		Assert.Contains("/S /URI /URI (http://example.com/)", Dict(Load(send, "X")));
		Assert.Matches(@"/S /GoTo /D \[\d+ 0 R /XYZ 0 842 1\]", Dict(Load(send, "Fo")));
		Assert.Contains("/S /Named /N /NextPage", Dict(Load(send, "Bl")));
	}

	// A text field with the caller's appearance writes no appearance stream of its own over the next object's number.
	[Fact]
	public void TextFieldWithItsOwnAppearanceWritesEachObjectOnce()
	{
		var doc = new Document();
		doc.Compress = false;
		var page = new Page(PageSize.A4);
		doc.Pages.Add(page);
		var text = new PdfTextField(page, "name", "Jane Roe", NameBox, new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 12);
		text.SetAppearance(AppearanceType.Normal, new PdfAppearance(200, 20));
		page.Graphics.Elements.Add(text);
		// A second field is added so another object follows the first field's appearance.
		page.Graphics.Elements.Add(new PdfTextField(page, "city", "Oslo", CityBox, new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 12));
		// (?m) lets ^ match at every line start, so each "n 0 obj" header is found; comparing the
		// list with its Distinct view fails if any number is written twice.
		var numbers = Regex.Matches(Latin1.GetString(doc.Generate()), @"(?m)^(\d+) 0 obj").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
		Assert.Equal(numbers.Distinct(), numbers);
	}

	[Fact]
	public void FormFilledByTheEditorGetsNewValuesAndAppearances()
	{
		var editor = Read(WriteForm());
		var fields = editor.Form.Fields;
		// The values are changed through the editor's loaded fields and saved in one SavePDF call.
		fields["name"].Value = "John Doe";
		((PdfCheckBox)fields["agree"]).Checked = false;
		// Setting the radio value moves /AS from the second widget to the first, as checked after
		// the reload.
		fields["size"].Value = "small";
		((PdfComboBox)fields["city"]).SelectedItem = "Oslo";
		((PdfListBox)fields["colour"]).SelectedItem = "blue";
		string file = Save(editor.SavePDF());

		// pdftotext finding the new text inside the boxes shows that the saved file has redrawn
		// appearances, not only new /V values.
		Assert.Equal("John Doe", TextIn(file, NameBox));
		Assert.Equal("Oslo", TextIn(file, CityBox));
		Assert.Contains("blue", TextIn(file, ListBox));
		fields = Read(file).Form.Fields;
		Assert.Equal("John Doe", fields["name"].Value);
		Assert.False(((PdfCheckBox)fields["agree"]).Checked);
		Assert.Contains("/AS /small", Dict(fields["size"].Kids[0]));
		Assert.Contains("/AS /Off", Dict(fields["size"].Kids[1]));
		Assert.Equal("blue", fields["colour"].Value);
	}

	// A form another writer made: a non-terminal field (no /FT, no widget) over two text fields without appearances.
	static byte[] GroupedForm()
	{
		// Objects are listed in order and numbered from 1 by Written, so "4 0 R" is the fourth
		// string, the parent field without /FT.
		string[] objects =
		{
			"<< /Type /Catalog /Pages 2 0 R /AcroForm << /Fields [4 0 R] /DR << /Font << /Helv 7 0 R >> >> /DA (/Helv 10 Tf 0 g) >> >>",
			"<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
			"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 200] /Annots [5 0 R 6 0 R] >>",
			"<< /T (person) /Kids [5 0 R 6 0 R] >>",
			"<< /FT /Tx /Parent 4 0 R /T (first) /V (Ann) /DA (/Helv 10 Tf 0 g) /Type /Annot /Subtype /Widget /Rect [10 150 110 170] /P 3 0 R /F 4 >>",
			"<< /FT /Tx /Parent 4 0 R /T (last) /V (Lee) /DA (/Helv 10 Tf 0 g) /Type /Annot /Subtype /Widget /Rect [10 120 110 140] /P 3 0 R /F 4 >>",
			"<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
		};
		return Written(objects);
	}

	// A file of the given objects (numbered from 1, the first the catalog) with its cross-reference table.
	internal static byte[] Written(params string[] objects)
	{
		// The header starts at offset 0, so each object's offset is the builder's length just
		// before that object is appended.
		var pdf = new StringBuilder("%PDF-1.4\n");
		var offsets = new List<int>();
		for (int i = 0; i < objects.Length; i++)
		{
			// Lengths equal byte offsets only because the text is later encoded with Latin1, one
			// byte per character.
			offsets.Add(pdf.Length);
			pdf.Append(string.Format("{0} 0 obj\n{1}\nendobj\n", i + 1, objects[i]));
		}
		int xref = pdf.Length;
		// The subsection covers objects 0 to n; object 0 is the standard free entry with
		// generation 65535.
		pdf.Append(string.Format("xref\n0 {0}\n0000000000 65535 f \n", objects.Length + 1));
		foreach (int offset in offsets)
			pdf.Append(offset.ToString("D10") + " 00000 n \n");
		// /Size is the object count plus one (8 for the seven objects of GroupedForm); startxref
		// gives the offset of the "xref" keyword.
		pdf.Append(string.Format("trailer\n<< /Size {0} /Root 1 0 R >>\nstartxref\n{1}\n%%EOF\n", objects.Length + 1, xref));
		return Latin1.GetBytes(pdf.ToString());
	}

	[Fact]
	public void FieldOfAGroupIsFilledThroughItsParent()
	{
		var editor = Read(Save(GroupedForm()));
		PdfField person = editor.Form.Fields["person"];
		// A field without /FT but with /Kids is read as a PdfFieldGroup, and its children are
		// reached through Kids by their partial names.
		Assert.IsType<PdfFieldGroup>(person);
		Assert.Equal(2, person.Kids.Size);
		Assert.Equal("Ann", person.Kids["first"].Value);
		person.Kids["first"].Value = "Bob";
		string file = Save(editor.SavePDF());

		// The widget /Rect [10 150 110 170] on the 200-point-high page is the top-down box (10,
		// 200 - 170 = 30, 100, 20).
		Assert.Equal("Bob", TextIn(file, new RectangleF(10, 30, 100, 20)));
		PdfField first = Read(file).Form.Fields["person"].Kids["first"];
		Assert.Equal("Bob", first.Value);
		string da = Regex.Match(Dict(first), @"/DA \(/(\w+) 10 Tf").Groups[1].Value;
		// The font named by the rewritten /DA must appear in the new appearance stream's own /Font
		// resources.
		Assert.Contains("/Font << /" + da + " ", Dict(Load(first, "N")));
	}

	[Fact]
	public void TaggedDocumentHoldsItsAnnotationsAndFieldsInTheStructureTree()
	{
		var doc = new Document();
		doc.Title = "Tagged";
		doc.ComformanceLevel = ComformanceLevel.PDFUA;
		var page = new Page(PageSize.A4);
		doc.Pages.Add(page);
		// An embedded TrueType font; it must be installed where the tests run.
		var font = new PDFFont(new Font("DejaVu Sans", 12), true);
		page.Graphics.Elements.Add(new PdfTextAnnot(doc, "Note", "Body", new RectangleF(50, 50, 20, 20), Red, false, AnnotIcon.Note));
		page.Graphics.Elements.Add(new PdfLinkAnnot(doc, new RectangleF(50, 100, 50, 20), Red, 0, new URIAction(doc, "http://example.com/"), HighlightMode.None));
		page.Graphics.Elements.Add(new PdfFileAttachment(doc, new RectangleF(50, 150, 20, 20), new MemoryStream(new byte[] { 1, 2 }), "a.bin", FileAttachmentIcon.Graph));
		page.Graphics.Elements.Add(new PdfTextField(page, "name", "Jane", NameBox, font, 12));
		string file = Save(doc.Generate());

		// pdfinfo -struct prints the structure tree with each element's object reference on the
		// next line; carriage returns are removed so "\n" in the patterns matches.
		string tree = Tool("pdfinfo", "-struct \"" + file + "\"").Replace("\r", "");
		var annots = PDFEditor.GetPageAnnots(Read(file).GetPage(1));
		// Finds the one annotation whose dictionary text contains the fragment and returns its
		// object number, for matching against the tree output.
		Func<string, int> number = s => annots.Single(a => Dict(a).Contains(s)).ObjectNumber;
		Assert.Matches(@"Annot \(inline\)\n\s*Object " + number("/Subtype /Text ") + " 0", tree);
		Assert.Matches(@"Link \(inline\)\n\s*Object " + number("(http://example.com/)") + " 0", tree);
		Assert.Matches(@"Annot \(inline\)\n\s*Object " + number("/Subtype /FileAttachment") + " 0", tree);
		Assert.Matches("Form \"TextField\"\\n\\s*Object " + number("/T (name)") + " 0", tree);
		// The links the page adds itself (outside the caller's elements) are untagged and name no parent tree key.
		Assert.DoesNotContain(annots, a => Dict(a).Contains("/StructParent -1"));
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
		// Both changes are made on the loaded field and then saved, and the result is read again
		// in a single chained line.
		field.ReadOnly = false;
		field.BorderColor = null;
		field = Read(Save(editor.SavePDF())).Form.Fields["pin"];

		Assert.False(field.ReadOnly);
		// The trailing space keeps "/Ff 0" from matching a larger number that begins with 0.
		Assert.Contains("/Ff 0 ", Dict(field));
		Assert.DoesNotContain("/BC", Dict(field));
	}

	// A multi-select list whose items differ only in case: a selected value names each of them, all indices are written.
	[Fact]
	public void MultiSelectListWritesEveryMatchingIndex()
	{
		var doc = new Document();
		doc.Compress = false;
		var page = new Page(PageSize.A4);
		doc.Pages.Add(page);
		// Two items differ only in case, so one selected value can name more than one item.
		var list = new PdfListBox(page, "tags", new[] { "Red", "red", "Blue" }, new RectangleF(50, 50, 100, 60), new PDFFont(StandardFonts.Helvetica, FontStyle.Regular), 10);
		list.MultiSelect = true;
		// Selecting "red" and "Blue" is expected to mark indices 0, 1 and 2: both "Red" and "red"
		// match the first value.
		list.SelectedItems = new[] { "red", "Blue" };
		page.Graphics.Elements.Add(list);

		// The uncompressed output is searched directly; the library writes this array with spaces
		// inside its brackets.
		Assert.Contains("/I [ 0 1 2 ]", Latin1.GetString(doc.Generate()));
	}
}
