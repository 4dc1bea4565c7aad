using System.Collections.Generic;
using System.Data;
using System.Drawing;
using solroRio.DataReports;
using solroRio.DataReports.Barcodes;
using Xunit;
using ZXing;

public class ControlsOnPagesTests
{
	// A one-row report whose detail holds one control of each kind; a box and a line cross from the group header to
	// the group footer, and a watermark text lies under the page. Design units are 1/96 inch.
	private static jaldeRel ControlsReport()
	{
		var table = new DataTable();
		table.Columns.Add("Code", typeof(string));
		table.Columns.Add("Done", typeof(bool));
		table.Rows.Add("12345", true);
		var report = new jaldeRel { DataSource = table };
		report.WaterMark.Text = "DRAFT";
		var header = new GroupHeader("Header") { GroupFields = new[] { "Code" }, Height = 24f };
		var detail = new Detail("Detail") { Height = 192f };
		var footer = new GroupFooter("Footer") { Height = 24f };
		var picture = new Bitmap(8, 8);
		using (Graphics g = Graphics.FromImage(picture))
			g.Clear(Color.Navy);
		detail.Controls.Add(new obtaDexBarcode("Barcode") { BarcodeType = BarCodeType.Code39, DataField = "Code", Left = 24f, Top = 8f, Width = 192f, Height = 72f });
		detail.Controls.Add(new obtaDexPicture("Picture") { Image = picture, SizeMode = SizeMode.Stretch, Left = 240f, Top = 8f, Width = 72f, Height = 72f });
		detail.Controls.Add(new obtaDexShape("Shape") { Style = ShapeStyle.Ellipse, LineWeight = 3f, Left = 336f, Top = 8f, Width = 72f, Height = 72f });
		detail.Controls.Add(new obtaDexLine("Line") { X1 = 432f, Y1 = 80f, X2 = 504f, Y2 = 8f, LineWeight = 3f });
		detail.Controls.Add(new obtaDexCheckBox("Check") { DataField = "Done", Text = "Done", Left = 24f, Top = 104f, Width = 96f, Height = 24f });
		// Mono's chart library draws nothing (its Chart methods throw NotImplementedException), and the user32 stand-in
		// draws no rich text: a border shows these two. The rich text keeps its transparent default back colour.
		detail.Controls.Add(Framed(new obtaDexChart("Chart") { Chart = new ChartEx(), Left = 144f, Top = 104f, Width = 144f, Height = 80f }));
		detail.Controls.Add(Framed(new obtaDexRichText("Rich") { RTF = @"{\rtf1\ansi Rich}", Left = 312f, Top = 104f, Width = 144f, Height = 48f }));
		report.Sections.Add(header);
		report.Sections.Add(detail);
		report.Sections.Add(footer);
		report.CrossSectionControls.Add(new CrossSectionBox("Frame") { StartSection = header, EndSection = footer, StartPointX = 4f, StartPointY = 12f, EndPointY = 12f, Width = 560f, LineWeight = 2f });
		report.CrossSectionControls.Add(new CrossSectionLine("Rule") { StartSection = header, EndSection = footer, StartPointX = 12f, StartPointY = 12f, EndPointX = 12f, EndPointY = 12f, LineWeight = 2f });
		return report;
	}

	[Fact]
	public void EveryControlKindAppearsOnThePageAndIsDrawnUnderTheWatermark()
	{
		var report = ControlsReport();
		report.Generate();

		Document document = report.Document;
		Page page = document.Pages.GetPage(0);
		var section = new SectionContext();
		var control = new ControlContext();
		float scale = 96f * ReportDrawing.GetScaleDpi();
		var boxes = new List<RectangleF>();
		var kinds = new List<ControlType>();
		for (int i = 0; page.SectionContext(ref section, i); i++)
		{
			for (int j = 0; section.GetControlContext(ref control, j, false) || section.GetCrossSectionControlContext(ref control, j - section.Count); j++)
			{
				kinds.Add(control.ControlType);
				boxes.Add(new RectangleF((document.LeftMargin + control.X) * scale, (section.Top + control.Y) * scale, control.Width * scale, control.Height * scale));
				if (control.ControlType == ControlType.Line)
					Assert.Equal(new[] { 4.5f, 0.083f, 0.75f, 0.75f }, new[] { control.X, control.Y, control.Width, control.Height }, new Near());
				if (control.ControlType == ControlType.Picture || control.ControlType == ControlType.Barcode || control.ControlType == ControlType.RichTextField)
					Assert.NotNull(control.Image);
			}
		}
		Assert.Equal(new[] { ControlType.CrossSectionBox, ControlType.CrossSectionLine,
			ControlType.Barcode, ControlType.Picture, ControlType.Shape, ControlType.Line, ControlType.CheckBox, ControlType.Chart, ControlType.RichTextField, ControlType.CrossSectionBox, ControlType.CrossSectionLine,
			ControlType.CrossSectionBox, ControlType.CrossSectionLine }, kinds.ToArray());
		Assert.True(page.ShowWaterMark);

		using (var bitmap = new Bitmap(850, 1100))
		using (Graphics g = Graphics.FromImage(bitmap))
		{
			g.Clear(Color.White);
			document.PrintPage(g, 0, 0f);
			foreach (RectangleF box in boxes)
				Assert.True(HasInk(bitmap, Rectangle.Inflate(Rectangle.Round(box), 1, 1)), kinds[boxes.IndexOf(box)] + " at " + box);
			// The watermark crosses the page's middle, far below the sections.
			Assert.True(HasInk(bitmap, new Rectangle(325, 450, 200, 200)));
		}
	}

	// The page draws the barcode in its own colours, dark bars on light, so it reads back (with its check character).
	[Fact]
	public void BarcodeOnThePageReadsBack()
	{
		var report = ControlsReport();
		report.Generate();
		var section = new SectionContext();
		var control = new ControlContext();

		Assert.True(report.Document.Pages.GetPage(0).SectionContext(ref section, "Detail"));
		Assert.True(section.GetControlContext(ref control, "Barcode", false));
		var reader = new BarcodeReader { Options = { PossibleFormats = new[] { BarcodeFormat.CODE_39 } } };
		Assert.Equal("12345F", reader.Decode((Bitmap)control.Image)?.Text);
	}

	// The page barcode keeps each of its margins on its own side: a left margin moves the bars right and leaves their
	// top at the image's top. A left margin set while the detail is laid out is drawn as well.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void BarcodeOnThePageKeepsItsMarginsOnTheirSides(bool setOnInitialize)
	{
		var report = ControlsReport();
		var barcode = (obtaDexBarcode)report.Sections["Detail"].Controls[0];
		barcode.TopMargin = barcode.RightMargin = barcode.BottomMargin = 0f;
		barcode.LeftMargin = setOnInitialize ? 0f : 40f;
		if (setOnInitialize)
			report.Sections["Detail"].Initialize += (sender, e) => barcode.LeftMargin = 40f;
		report.Generate();
		var section = new SectionContext();
		var control = new ControlContext();

		Assert.True(report.Document.Pages.GetPage(0).SectionContext(ref section, "Detail"));
		Assert.True(section.GetControlContext(ref control, "Barcode", false));
		var image = (Bitmap)control.Image;
		Assert.False(HasInk(image, new Rectangle(0, 0, 100, image.Height)));
		Assert.True(HasInk(image, new Rectangle(100, 0, image.Width - 100, 1)));
	}

	// A barcode setting a section event changes is drawn, in each group obtaDexBarcode sends: the page's barcode differs
	// from the designed one.
	[Theory]
	[InlineData("Appearance")]
	[InlineData("Bar")]
	[InlineData("General")]
	[InlineData("Caption")]
	[InlineData("CodeText")]
	public void BarcodeSettingChangedWhileLaidOutIsDrawn(string group)
	{
		System.Func<System.Action<obtaDexBarcode>, Bitmap> draw = change =>
		{
			var report = ControlsReport();
			var barcode = (obtaDexBarcode)report.Sections["Detail"].Controls[0];
			barcode.CaptionText = "Caption";
			report.Sections["Detail"].Initialize += (sender, e) => change(barcode);
			report.Generate();
			var section = new SectionContext();
			var control = new ControlContext();
			Assert.True(report.Document.Pages.GetPage(0).SectionContext(ref section, "Detail"));
			Assert.True(section.GetControlContext(ref control, "Barcode", false));
			return (Bitmap)control.Image;
		};
		var changes = new Dictionary<string, System.Action<obtaDexBarcode>>
		{
			{ "Appearance", b => b.ForeColor = Color.Red },
			{ "Bar", b => b.Module *= 2f },
			{ "General", b => b.Orientation = Orientation.Angle90 },
			{ "Caption", b => b.CaptionType = CaptionType.Top },
			{ "CodeText", b => b.CodeTextVisible = !b.CodeTextVisible },
		};
		Bitmap designed = draw(b => { }), changed = draw(changes[group]);
		bool same = designed.Size == changed.Size;
		for (int x = 0; same && x < designed.Width; x++)
			for (int y = 0; same && y < designed.Height; y++)
				same = designed.GetPixel(x, y) == changed.GetPixel(x, y);
		Assert.False(same);
	}

	// The auto-sized barcode grows the detail; the box and line parts that run on below a section still reach its bottom.
	[Fact]
	public void CrossSectionPartsReachTheBottomOfAGrownSection()
	{
		var report = ControlsReport();
		report.Generate();
		Page page = report.Document.Pages.GetPage(0);
		var section = new SectionContext();
		var control = new ControlContext();

		Assert.True(page.SectionContext(ref section, "Detail") && section.Height > 2f);
		for (int i = 0; page.SectionContext(ref section, i); i++)
			for (int j = 0; section.GetCrossSectionControlContext(ref control, j); j++)
				if (control.ContentKind == BorderSide.None || control.ContentKind == BorderSide.Top)
					Assert.Equal(section.Height, control.Y + control.Height, 4);
	}

	// A detail taller than the page is cut at the page bottom; the box part that starts below the cut is drawn on the
	// next page only.
	[Fact]
	public void CrossSectionPartBelowAPageCutMovesToTheNextPageOnly()
	{
		var report = ControlsReport();
		Section detail = report.Sections["Detail"];
		detail.Height = 1200f;
		report.CrossSectionControls[0].StartSection = detail;
		report.CrossSectionControls[0].StartPointY = 1000f;
		report.Generate();
		var section = new SectionContext();
		var control = new ControlContext();

		Assert.True(report.Document.Pages.GetPage(0).SectionContext(ref section, "Detail"));
		Assert.False(section.GetCrossSectionControlContext(ref control, "Frame"));
		Assert.True(report.Document.Pages.GetPage(1).SectionContext(ref section, "Detail"));
		Assert.True(section.GetCrossSectionControlContext(ref control, "Frame"));
	}

	private static obtaDexControl Framed(obtaDexControl control)
	{
		control.BorderTopStyle = control.BorderBottomStyle = control.BorderLeftStyle = control.BorderRightStyle = BorderLineStyle.Solid;
		return control;
	}

	private class Near : IEqualityComparer<float>
	{
		public bool Equals(float a, float b) => System.Math.Abs(a - b) < 0.001f;
		public int GetHashCode(float value) => 0;
	}

	private static bool HasInk(Bitmap bitmap, Rectangle box)
	{
		for (int x = System.Math.Max(box.Left, 0); x < System.Math.Min(box.Right, bitmap.Width); x++)
			for (int y = System.Math.Max(box.Top, 0); y < System.Math.Min(box.Bottom, bitmap.Height); y++)
				if (bitmap.GetPixel(x, y).GetBrightness() < 0.8f)
					return true;
		return false;
	}
}
