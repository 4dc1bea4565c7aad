/*
 * Checks the report's design model without data. A layout saved to a stream and loaded into a new
 * report must keep sections, each control kind, a cross-section box and page setup. Generation
 * must convert design units to inches and sort controls by position. Borders must paint per side,
 * report width must follow paper size and orientation, and a bound check box must turn field
 * values into a checked state.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using solroRio.DataReports;
using Xunit;

public class DesignModelTests
{
	// Geometry is in design units of 1/96 inch; layouts keep it to 0.001 inch, so the values are whole thousandths.
	[Fact]
	public void LayoutRoundTripKeepsSectionsControlsCrossSectionsAndPageSetup()
	{
		var report = new jaldeRel();
		// Two group fields, so the round trip has to keep an array and its order.
		var group = new GroupHeader("Group") { GroupFields = new[] { "Country", "City" }, RepeatAllPages = true, Height = 48f, BackColor = Color.LightGray };
		var detail = new Detail("Detail") { KeepTogether = true, CanShrink = true };
		detail.MultiColumn.ColumnCount = 2;
		detail.MultiColumn.ColumnSpacing = 12f;
		// Only the top and left sides get styles here. Comparing Border.ToString after loading
		// checks the whole border at once.
		var border = new Border { BorderTopStyle = BorderLineStyle.ThickDash, BorderTopColor = Color.FromArgb(10, 20, 30), BorderLeftStyle = BorderLineStyle.Double };
		detail.Controls.Add(new obtaDexTextBox("Amount") { DataField = "Amount", OutputFormat = "#,##0.00", SummaryFunc = AggregateType.Sum, Left = 96f, Border = border });
		detail.Controls.Add(new obtaDexLabel("Caption") { Text = "Total \"net\"", Angle = Angle.Angle90, TextAlign = ContentAlignment.MiddleRight });
		detail.Controls.Add(new obtaDexLine("Rule") { X1 = 12f, Y2 = 36f, LineStyle = LineStyle.Dot });
		detail.Controls.Add(new obtaDexPicture("Logo") { Image = new Bitmap(3, 2), SizeMode = SizeMode.Zoom });
		detail.Controls.Add(new obtaDexShape("Box") { Style = ShapeStyle.Ellipse, LineWeight = 2f });
		detail.Controls.Add(new obtaDexCheckBox("Paid") { Checked = true, CheckAlignment = ContentAlignment.TopRight, Text = "paid" });
		detail.Controls.Add(new obtaDexRichText("Note") { RTF = @"{\rtf1 x}", DataBound = true });
		detail.Controls.Add(new obtaDexPageBreak("Break") { Enabled = false, Top = 48f });
		detail.Controls.Add(new obtaDexSubReport("Sub") { ReportUrl = "~/sub.xml" });
		report.Sections.Add(group);
		report.Sections.Add(detail);
		report.Sections.Add(new GroupFooter("GroupEnd") { PrintAtBottom = true });
		report.CrossSectionControls.Add(new CrossSectionBox("Frame") { StartSection = group, EndSection = detail, EndPointY = 24f, LineColor = Color.Red });
		report.PaperKind = PaperKind.Letter;
		report.Orientation = PageOrientation.Landscape;
		report.Margins.Left = 0.5f;
		// SaveLayout takes the stream by ref. Rewinding to 0 lets LoadLayout read what was just
		// written.
		Stream stream = new MemoryStream();
		report.SaveLayout(ref stream);
		stream.Position = 0;

		var loaded = new jaldeRel();
		loaded.LoadLayout(ref stream);

		var loadedGroup = (GroupHeader)loaded.Sections["Group"];
		Assert.Equal(new[] { "Country", "City" }, loadedGroup.GroupFields);
		Assert.True(loadedGroup.RepeatAllPages);
		Assert.Equal(48f, loadedGroup.Height);
		Assert.Equal(Color.LightGray, loadedGroup.BackColor);
		var loadedDetail = (Detail)loaded.Sections["Detail"];
		Assert.True(loadedDetail.KeepTogether && loadedDetail.CanShrink);
		Assert.Equal(2, loadedDetail.MultiColumn.ColumnCount);
		Assert.Equal(12f, loadedDetail.MultiColumn.ColumnSpacing);
		Assert.True(((GroupFooter)loaded.Sections["GroupEnd"]).PrintAtBottom);
		var controls = loadedDetail.Controls;
		// The nine controls come back in the order they were added, so the casts below pick them
		// by position.
		Assert.Equal(9, controls.Count);
		var text = (obtaDexTextBox)controls[0];
		Assert.Equal(new object[] { "Amount", "Amount", "#,##0.00", AggregateType.Sum, 96f, border.ToString() },
			new object[] { text.Name, text.DataField, text.OutputFormat, text.SummaryFunc, text.Left, text.Border.ToString() });
		var label = (obtaDexLabel)controls[1];
		Assert.Equal(new object[] { "Total \"net\"", Angle.Angle90, ContentAlignment.MiddleRight }, new object[] { label.Text, label.Angle, label.TextAlign });
		var line = (obtaDexLine)controls[2];
		// X2 was never set and comes back as 96.
		Assert.Equal(new object[] { 12f, 0f, 96f, 36f, LineStyle.Dot }, new object[] { line.X1, line.Y1, line.X2, line.Y2, line.LineStyle });
		var picture = (obtaDexPicture)controls[3];
		Assert.Equal(new Size(3, 2), picture.Image.Size);
		Assert.Equal(SizeMode.Zoom, picture.SizeMode);
		Assert.Equal(ShapeStyle.Ellipse, ((obtaDexShape)controls[4]).Style);
		Assert.Equal(2f, ((obtaDexShape)controls[4]).LineWeight);
		var check = (obtaDexCheckBox)controls[5];
		Assert.Equal(new object[] { true, ContentAlignment.TopRight, "paid" }, new object[] { check.Checked, check.CheckAlignment, check.Text });
		Assert.Equal(@"{\rtf1 x}", ((obtaDexRichText)controls[6]).RTF);
		Assert.True(((obtaDexRichText)controls[6]).DataBound);
		Assert.False(((obtaDexPageBreak)controls[7]).Enabled);
		Assert.Equal(48f, controls[7].Top);
		Assert.Equal("~/sub.xml", ((obtaDexSubReport)controls[8]).ReportUrl);
		var frame = loaded.CrossSectionControls[0];
		Assert.Equal(new object[] { ControlType.CrossSectionBox, loadedGroup, loadedDetail, 24f, Color.Red },
			new object[] { frame.Type, frame.StartSection, frame.EndSection, frame.EndPointY, frame.LineColor });
		// The right margin was never set and reads 1 inch, while the left keeps the 0.5 set above.
		Assert.Equal(new object[] { PaperKind.Letter, PageOrientation.Landscape, 0.5f, 1f },
			new object[] { loaded.PaperKind, loaded.Orientation, loaded.Margins.Left, loaded.Margins.Right });
	}

	[Fact]
	public void GenerationTurnsDesignUnitsIntoInchesOnceAndOrdersControlsTopDown()
	{
		var report = new jaldeRel();
		var detail = new Detail("Detail") { Height = 96f };
		// Lower is added first but lies below Upper.
		detail.Controls.Add(new obtaDexLabel("Lower") { Text = "b", Left = 48f, Top = 48f });
		detail.Controls.Add(new obtaDexLabel("Upper") { Text = "a", Left = 96f, Top = 0f });
		report.Sections.Add(detail);

		report.Generate();
		Stream stream = new MemoryStream();
		report.SaveLayout(ref stream);
		// A second Generate, after a layout save, must leave the inch values as they are instead
		// of dividing by 96 again.
		report.Generate();

		// Generation reorders controls by Top and renumbers their Index to match.
		Assert.Equal(new[] { "Upper", "Lower" }, new[] { detail.Controls[0].Name, detail.Controls[1].Name });
		Assert.Equal(new[] { 0, 1 }, new[] { detail.Controls[0].Index, detail.Controls[1].Index });
		// 96 design units become 1 inch: the section's Height and Upper's unset Width. Lower's Top
		// of 48 becomes 0.5.
		Assert.Equal(new[] { 1f, 0.5f, 1f }, new[] { detail.Height, detail.Controls[1].Top, detail.Controls[0].Width });
	}

	[Fact]
	public void BorderDrawsOnlyStyledVisibleSidesAndDoubleSidesTwice()
	{
		// The left side gets no style and must not be drawn. The right side has a style, but its
		// colour is Transparent.
		var border = new Border
		{
			BorderTopStyle = BorderLineStyle.Solid, BorderTopColor = Color.Red,
			BorderBottomStyle = BorderLineStyle.ThickDouble, BorderBottomColor = Color.Blue,
			BorderRightStyle = BorderLineStyle.ThickSolid, BorderRightColor = Color.Transparent
		};
		using (var bitmap = new Bitmap(40, 40))
		using (var g = Graphics.FromImage(bitmap))
		{
			g.Clear(Color.White);
			// The 20 by 20 box spans 10 to 30 on both axes.
			border.Render(g, new RectangleF(10, 10, 20, 20));

			// The top line is red around y 10.
			Assert.True(Painted(bitmap, 20, 9, 11, Color.Red));
			// The ThickDouble bottom shows blue near y 30, a gap at y 32 and a second blue line
			// within 33 to 35.
			Assert.True(Painted(bitmap, 20, 29, 31, Color.Blue));
			Assert.False(Painted(bitmap, 20, 32, 32, Color.Blue));
			Assert.True(Painted(bitmap, 20, 33, 35, Color.Blue));
			// No black pixel along the unstyled left edge.
			Assert.False(Painted(bitmap, 10, 15, 25, Color.Black));
			// x 30 lies on the right edge, which stays white because its transparent colour paints
			// nothing.
			Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(30, 20).ToArgb());
		}
	}

	static bool Painted(Bitmap bitmap, int x, int fromY, int toY, Color color)
	{
		// The range is inclusive and the match is exact ARGB, so a pixel of a nearby shade does
		// not count.
		for (int y = fromY; y <= toY; y++)
			if (bitmap.GetPixel(x, y).ToArgb() == color.ToArgb())
				return true;
		return false;
	}

	[Theory]
	[InlineData(PaperKind.A4, PageOrientation.Portrait, 210 / 25.4f - 2f)]
	[InlineData(PaperKind.Letter, PageOrientation.Landscape, 9f)]
	public void ReportWidthIsThePaperWidthInItsOrientationLessTheSideMargins(PaperKind kind, PageOrientation orientation, float width)
	{
		var report = new jaldeRel { PaperKind = kind, Orientation = orientation };

		// The precision of 3 compares to three decimal places.
		Assert.Equal(width, report.ReportWidth, 3);
	}

	[Fact]
	public void CustomPaperStartsAtTheSizeOfThePreviousKind()
	{
		var report = new jaldeRel { PaperKind = PaperKind.Letter };
		report.PaperKind = PaperKind.Custom;
		// Switching to Custom keeps Letter's size, 850 by 1100 in hundredths of an inch.
		Assert.Equal(new[] { 850f, 1100f }, new[] { report.PaperWidth, report.PaperHeight });

		report.PaperWidth = 500f;

		// 500 hundredths is 5 inches, and less 2 inches of side margins that leaves 3.
		Assert.Equal(3f, report.ReportWidth, 3);
	}

	/// <summary>
	/// True, the strings True and 1, and a non-zero number such as 2.5 check the box. The string
	/// no, zero and null leave it clear.
	/// </summary>
	[Theory]
	[InlineData(true, true)]
	[InlineData("True", true)]
	[InlineData("1", true)]
	[InlineData("no", false)]
	[InlineData(2.5, true)]
	[InlineData(0, false)]
	[InlineData(null, false)]
	public void BoundCheckBoxIsCheckedByTrueOneAndNonZeroValues(object value, bool expected)
	{
		// The field's Value is set directly, with no data source or generation, and Checked reads
		// it at once.
		var box = new obtaDexCheckBox("Paid") { Field = new obtaDexField("Paid", TypeCode.Object) { Value = value } };

		Assert.Equal(expected, box.Checked);
	}
}
