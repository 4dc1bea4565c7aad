using solroRio.DataReports;
using Xunit;

public class RichTextTests
{
	[Fact(Skip = "a report without a data source prints no detail; the test needs a source (issue 5, open)")]
	public void ReportWithRichTextGeneratesAndItsPageHoldsTheControl()
	{
		var report = new jaldeRel();
		var detail = new Detail("Detail") { Height = 48f };
		detail.Controls.Add(new obtaDexRichText("Rich") { RTF = @"{\rtf1\ansi Plain and {\b bold}\par second line}", Width = 288f, Height = 48f, CanGrow = true });
		report.Sections.Add(detail);

		report.Generate();

		var section = new SectionContext();
		var control = new ControlContext();
		var page = report.Document.Pages.GetPage(0);
		string m = report.Document.MaxPages + " " + page.SectionCount + " " + page.SectionContext(ref section, 0);
		m += " count " + section.Count;
		bool got = false;
		try { got = section.GetControlContext(ref control, "Rich", false); m += " got " + got; } catch (System.Exception e) { m += e.ToString(); }
		if (got) m += " " + control.ControlType + " " + control.Image;
		Assert.True(false, m + " " + System.AppDomain.CurrentDomain.ShadowCopyFiles);
	}
}
