/*
 * Generates a one-row report whose detail holds a rich text control, then checks that the first
 * page keeps that control, typed as rich text, together with a rendered image.
 */
using System.Data;
using System.Drawing;
using solroRio.DataReports;
using Xunit;

public class RichTextTests
{
	// Under Mono the rich text is measured and drawn through the user32 stand-in (stubs/User32).
	[Fact]
	public void ReportWithRichTextGeneratesAndItsPageHoldsTheControl()
	{
		var table = new DataTable();
		table.Columns.Add("N", typeof(int));
		table.Rows.Add(1);
		var report = new jaldeRel { DataSource = table };
		var detail = new Detail("Detail") { Height = 48f };
		detail.Controls.Add(new obtaDexRichText("Rich") { RTF = @"{\rtf1\ansi Plain and {\b bold}\par second line}", Width = 288f, Height = 48f, CanGrow = true, BackColor = Color.White });
		report.Sections.Add(detail);

		report.Generate();

		var section = new SectionContext();
		var control = new ControlContext();
		Assert.True(report.Document.Pages.GetPage(0).SectionContext(ref section, 0));
		Assert.True(section.GetControlContext(ref control, "Rich", false));
		Assert.Equal(ControlType.RichTextField, control.ControlType);
		// The rich text is kept on the page as an image, and this checks that one was produced.
		Assert.NotNull(control.Image);
	}
}
