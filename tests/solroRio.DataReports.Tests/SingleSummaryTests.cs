using System.Data;
using solroRio.DataReports;
using Xunit;

public class SingleSummaryTests
{
	// Single-precision values near one thousand that differ by tenths: 1000.1, 1000.2, 1000.3 vary by 0.1.
	[Fact]
	public void DeviationOfCloseSingleValues()
	{
		var table = new DataTable();
		table.Columns.Add("v", typeof(float));
		foreach (float value in new[] { 1000.1f, 1000.2f, 1000.3f })
			table.Rows.Add(value);
		var report = new jaldeRel { DataSource = table };
		var footer = new ReportFooter("Footer");
		footer.Controls.Add(new obtaDexTextBox("Total") { DataField = "v", SummaryFunc = AggregateType.StdDev, OutputFormat = "0.###", Width = 96f, Height = 24f });
		report.Sections.Add(new Detail("Detail"));
		report.Sections.Add(footer);

		report.Generate();

		var pages = report.Document.Pages;
		var section = new SectionContext();
		var control = new ControlContext();
		Assert.True(pages.GetPage(pages.Count - 1).SectionContext(ref section, "Footer"));
		Assert.True(section.GetControlContext(ref control, "Total", false));
		Assert.Equal("0.1", control.Text);
	}
}
