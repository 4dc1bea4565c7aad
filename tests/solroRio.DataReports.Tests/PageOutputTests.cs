/*
 * Generates one-row reports in memory and checks where controls end up on the first page. Detail
 * adds the table, the detail section and its controls, then runs Generate and returns section 0 of
 * page 0. Box reads a control's placed rectangle from that section by name. One test checks that a
 * growing text box pushes the label under it down; the other checks that an auto-sized picture
 * keeps its bitmap's size in the XAML export.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using solroRio.DataReports;
using Xunit;

public class PageOutputTests
{
	// A one-row report (field T holds text) whose detail holds the given controls; the first page's detail section
	// is returned.
	static SectionContext Detail(jaldeRel report, string text, params obtaDexControl[] controls)
	{
		var table = new DataTable();
		table.Columns.Add("T", typeof(string));
		table.Rows.Add(text);
		report.DataSource = table;
		var detail = new Detail("Detail") { Height = 24f };
		foreach (obtaDexControl control in controls)
			detail.Controls.Add(control);
		report.Sections.Add(detail);
		report.Generate();
		var section = new SectionContext();
		// The test fails here, instead of going on with an empty context, when page 0 has no
		// section 0.
		Assert.True(report.Document.Pages.GetPage(0).SectionContext(ref section, 0));
		return section;
	}

	static RectangleF Box(SectionContext section, string name)
	{
		var control = new ControlContext();
		Assert.True(section.GetControlContext(ref control, name, false));
		return new RectangleF(control.X, control.Y, control.Width, control.Height);
	}

	[Fact]
	public void ControlAtTheBottomEdgeOfAGrowingTextBoxMovesBelowIt()
	{
		var grows = new obtaDexTextBox("Grows") { DataField = "T", Width = 48f, Height = 24f, CanGrow = true };
		var below = new obtaDexLabel("Below") { Text = "end", Top = 24f, Width = 48f, Height = 24f };
		SectionContext section = Detail(new jaldeRel(), "one two three four five six seven", grows, below);

		// The text box grows past its designed 0.25 in, and the label that touched its bottom moves with it.
		RectangleF top = Box(section, "Grows");
		// Designed sizes are in 1/96 in, so 24 is 0.25 in, while the context reports inches;
		// growth must exceed 0.25 by more than rounding.
		Assert.True(top.Height > 0.25f + 0.01f);
		Assert.True(Box(section, "Below").Y >= top.Bottom - 0.001f);
	}

	[Fact]
	public void XamlPageHoldsAnAutoSizedPictureLoadedFromAFile()
	{
		// A unique file name keeps concurrent runs from sharing the image.
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
		using (var bitmap = new Bitmap(8, 8))
			bitmap.Save(file, ImageFormat.Png);
		try
		{
			var report = new jaldeRel();
			Detail(report, "", new obtaDexPicture("Picture") { ImageFile = file, SizeMode = SizeMode.AutoSize, Width = 48f, Height = 48f });

			string xaml = XamlPageExporter.RenderPage(report.Document, 1, image => "picture.png", false, false);

			// AutoSize replaces the designed 48 by 48 with the bitmap's own 8 by 8.
			Assert.Contains("<Image Canvas.Left=\"0\" Canvas.Top=\"0\" Width=\"8\" Height=\"8\" Source=\"picture.png\"", xaml);
		}
		finally
		{
			File.Delete(file);
		}
	}
}
