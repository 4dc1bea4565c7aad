using System;
using System.Data;
using solroRio.DataReports;
using Xunit;

public class AggregateTests
{
	// A report-footer text box summarizes column v over the given rows (2, 4 and 9 if none) of the given type.
	static string FooterTotal(Type columnType, AggregateType func, params object[] values)
	{
		var table = new DataTable();
		table.Columns.Add("v", columnType);
		foreach (object value in values.Length > 0 ? values : new object[] { 2, 4, 9 })
			table.Rows.Add(Convert.ChangeType(value, columnType));
		var report = new jaldeRel();
		var detail = new Detail("Detail");
		detail.Controls.Add(new obtaDexTextBox("Row") { DataField = "v", Width = 96f, Height = 24f });
		var footer = new ReportFooter("Footer");
		footer.Controls.Add(new obtaDexTextBox("Total") { DataField = "v", SummaryFunc = func, OutputFormat = "0.###", Width = 96f, Height = 24f });
		report.Sections.Add(detail);
		report.Sections.Add(footer);
		report.DataSource = table;

		report.Generate();

		var pages = report.Document.Pages;
		var section = new SectionContext();
		var control = new ControlContext();
		Assert.True(pages.GetPage(pages.Count - 1).SectionContext(ref section, "Footer"));
		Assert.True(section.GetControlContext(ref control, "Total", false));
		return control.Text;
	}

	// Whole-number columns aggregate in their own type, so Avg, deviations and variances truncate:
	// n = 3, sum 15, sum of squares 101 gives Var = (3 * 101 - 15 * 15) / 6 = 13 and VarP = 78 / 9 = 8.
	[Theory]
	[InlineData(typeof(int), AggregateType.Sum, "15")]
	[InlineData(typeof(int), AggregateType.Avg, "5")]
	[InlineData(typeof(int), AggregateType.Count, "3")]
	[InlineData(typeof(int), AggregateType.Min, "2")]
	[InlineData(typeof(int), AggregateType.Max, "9")]
	[InlineData(typeof(int), AggregateType.Var, "13")]
	[InlineData(typeof(int), AggregateType.StdDev, "3")]
	[InlineData(typeof(int), AggregateType.VarP, "8")]
	[InlineData(typeof(int), AggregateType.StdDevP, "2")]
	[InlineData(typeof(long), AggregateType.Sum, "15")]
	[InlineData(typeof(long), AggregateType.Min, "2")]
	[InlineData(typeof(long), AggregateType.Max, "9")]
	[InlineData(typeof(long), AggregateType.Var, "13")]
	[InlineData(typeof(long), AggregateType.StdDevP, "2")]
	[InlineData(typeof(double), AggregateType.Avg, "5")]
	[InlineData(typeof(double), AggregateType.Var, "13")]
	[InlineData(typeof(double), AggregateType.StdDev, "3.606")]
	[InlineData(typeof(double), AggregateType.VarP, "8.667")]
	[InlineData(typeof(double), AggregateType.StdDevP, "2.944")]
	public void FooterSummaryOverTheRows(Type columnType, AggregateType func, string expected)
	{
		Assert.Equal(expected, FooterTotal(columnType, func));
	}

	// Text values have no arithmetic: only Count is computed; the other summaries leave the box empty.
	[Theory]
	[InlineData(AggregateType.Count, "3")]
	[InlineData(AggregateType.Sum, "")]
	public void TextColumnsOnlyCount(AggregateType func, string expected)
	{
		Assert.Equal(expected, FooterTotal(typeof(string), func));
	}

	// The sums of values and squares keep their precision: int values in the tens of thousands (n * S2 - S1 * S1 =
	// 4.9e9 lies past the int range, StdDev = sqrt(4.9e9 / 2)), and single values near one thousand that vary by 0.1.
	[Fact]
	public void DeviationOfWideAndOfCloseValues()
	{
		Assert.Equal("49497", FooterTotal(typeof(int), AggregateType.StdDev, 20000, 90000));
		Assert.Equal("0.1", FooterTotal(typeof(float), AggregateType.StdDev, 1000.1f, 1000.2f, 1000.3f));
	}
}
