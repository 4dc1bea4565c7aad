/*
 * Checks that a report layout can be saved to XML and loaded back, or written by hand, and still
 * generates the same pages. PageTexts flattens a generated Document into one list of control texts
 * per page and walks into sub-report sections through AddTexts, so whole runs can be compared with
 * one assertion. Sales gives the tests a shared two-city data set. Other tests confirm that a
 * failed save leaves an existing file untouched, that comma decimals load, and that inch values in
 * a layout become 1/96-inch design units while the generated pages hold inches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using solroRio.DataReports;
using Xunit;

public class LayoutJobTests
{
	/// <summary>
	/// Forty rows with amounts 1 to 40: the first twenty are Oslo and the rest Rome, so grouping on
	/// City yields two groups of twenty.
	/// </summary>
	static DataTable Sales()
	{
		var table = new DataTable();
		table.Columns.Add("City", typeof(string));
		table.Columns.Add("Amount", typeof(int));
		for (int i = 0; i < 40; i++)
			table.Rows.Add(i < 20 ? "Oslo" : "Rome", i + 1);
		return table;
	}

	// The texts of every control of every page (page header and footer first), with the sections of
	// sub-reports inside their control.
	internal static List<List<string>> PageTexts(Document document)
	{
		var pages = new List<List<string>>();
		var section = new SectionContext();
		for (int p = 0; p < document.Pages.Count; p++)
		{
			Page page = document.Pages.GetPage(p);
			var texts = new List<string>();
			if (page.PageHeaderContext(ref section))
				AddTexts(section, texts);
			if (page.PageFooterContext(ref section))
				AddTexts(section, texts);
			// SectionContext returns false after the last body section, which ends the loop; page
			// header and footer are read separately above.
			for (int i = 0; page.SectionContext(ref section, i); i++)
				AddTexts(section, texts);
			pages.Add(texts);
		}
		return pages;
	}

	static void AddTexts(SectionContext section, List<string> texts)
	{
		var control = new ControlContext();
		for (int j = 0; section.GetControlContext(ref control, j, false); j++)
		{
			texts.Add(control.Text);
			var child = new SectionContext();
			// The child sections of a sub-report control are read in order until
			// ChildSectionContext returns false, and each one is flattened recursively right after
			// its control's own text.
			for (int k = 0; control.ChildSectionContext(child, k); k++)
				AddTexts(child, texts);
		}
	}

	[Fact]
	public void SavedLayoutOfAGeneratedReportLoadsAndGeneratesTheSamePages()
	{
		var report = new jaldeRel { DataSource = Sales() };
		var pageHeader = new PageHeader("PageHeader") { Height = 24f };
		pageHeader.Controls.Add(new obtaDexLabel("Title") { Text = "Sales", Width = 192f, Height = 24f });
		var group = new GroupHeader("CityHeader") { GroupFields = new[] { "City" }, Height = 24f };
		group.Controls.Add(new obtaDexTextBox("City") { DataField = "City", Width = 192f, Height = 24f });
		var detail = new Detail("Detail") { Height = 36f };
		detail.Controls.Add(new obtaDexLabel("Row") { Text = "Row", Width = 48f });
		detail.Controls.Add(new obtaDexTextBox("Amount") { DataField = "Amount", Left = 48f, Width = 96f, Height = 30f });
		detail.Controls.Add(new obtaDexTextBox("Running") { DataField = "Amount", Left = 192f, Width = 96f, Height = 30f,
			SummaryFunc = AggregateType.Sum, SummaryRunning = SummaryRunning.Group });
		report.Sections.Add(pageHeader);
		report.Sections.Add(group);
		report.Sections.Add(detail);
		// The page total binds to the detail text box of its field, past the label.
		var pageFooter = new PageFooter("PageFooter");
		pageFooter.Controls.Add(new obtaDexTextBox("PageTotal") { DataField = "Amount", SummaryFunc = AggregateType.Sum });
		report.Sections.Add(pageFooter);
		report.Generate();
		// The first run's texts are captured before saving, so the loaded report's run is compared
		// against output that the save cannot have touched.
		var pages = PageTexts(report.Document);

		// Saving after Generate must still write design units, not the run's inches.
		string file = Path.GetTempFileName();
		report.SaveLayout(file);
		// The loaded report is given fresh rows with the same values, so any difference in its
		// pages comes from the layout alone.
		var loaded = new jaldeRel { DataSource = Sales() };
		loaded.LoadLayout(file);
		File.Delete(file);
		loaded.Generate();

		// Requiring several pages means page breaks and the per-page footer total are also part of
		// the comparison.
		Assert.True(pages.Count > 1);
		Assert.Equal(pages, PageTexts(loaded.Document));
		var amount = new ControlContext();
		var original = new ControlContext();
		var section = new SectionContext();
		// The first control on page 2 is checked for matching position and size as well, since
		// equal texts alone would not reveal a layout loaded at the wrong scale.
		Assert.True(loaded.Document.Pages.GetPage(1).SectionContext(ref section, 0) && section.GetControlContext(ref amount, 0, false));
		report.Document.Pages.GetPage(1).SectionContext(ref section, 0);
		section.GetControlContext(ref original, 0, false);
		Assert.Equal(new[] { original.X, original.Y, original.Width, original.Height }, new[] { amount.X, amount.Y, amount.Width, amount.Height });
	}

	// A layout that cannot be written (a label holding half of a surrogate pair) fails the save to a stream and to a
	// file, and the file keeps what was saved before.
	[Fact]
	public void FailedSaveThrowsAndKeepsThePreviousFile()
	{
		var report = new jaldeRel();
		var detail = new Detail("Detail");
		detail.Controls.Add(new obtaDexLabel("Half") { Text = "\uD83D" });
		report.Sections.Add(detail);
		Stream stream = new MemoryStream();
		// The save to a stream fails with ArgumentException rather than writing a partial layout.
		Assert.Throws<ArgumentException>(() => report.SaveLayout(ref stream));
		string file = Path.GetTempFileName();
		// Known content is written first, so the check after the failed save shows that the file
		// was not truncated or overwritten.
		File.WriteAllText(file, "saved before");
		Assert.Throws<ArgumentException>(() => report.SaveLayout(file));
		Assert.Equal("saved before", File.ReadAllText(file));
		File.Delete(file);
	}

	// A layout of an old version (before 7) may hold a decimal comma; a cross-section line's weight is read as a
	// section control's is.
	[Fact]
	public void OldLayoutWithDecimalCommasLoads()
	{
		string file = Path.GetTempFileName();
		File.WriteAllText(file,
			"<DataReports xmlns=\"www.solroRio.com\" Version=\"6.0.0.0\">\n" +
			"  <Section Type=\"Detail\" Name=\"Detail\" Height=\"0.5 in\">\n" +
			"    <Control Type=\"Line\" Name=\"Rule\" LineWeight=\"1,5\" />\n" +
			"  </Section>\n" +
			"  <CrossSectionControls>\n" +
			"    <Control Type=\"CrossSectionLine\" Name=\"Frame\" StartSection=\"Detail\" EndSection=\"Detail\" LineWeight=\"2,5\" />\n" +
			"  </CrossSectionControls>\n" +
			"</DataReports>");
		var report = new jaldeRel();
		report.LoadLayout(file);
		File.Delete(file);
		// The comma is read as a decimal separator: "1,5" becomes 1.5 and "2,5" becomes 2.5.
		Assert.Equal(1.5f, ((obtaDexLine)report.Sections["Detail"].Controls[0]).LineWeight);
		Assert.Equal(2.5f, report.CrossSectionControls[0].LineWeight);
	}

	[Fact]
	public void HandWrittenLayoutLoadsItsControlsAndGeneratesThem()
	{
		string file = Path.GetTempFileName();
		File.WriteAllText(file,
			"<DataReports xmlns=\"www.solroRio.com\" Version=\"7.5.0.0\">\n" +
			"  <Section Type=\"Detail\" Name=\"Detail\" Height=\"0.5 in\">\n" +
			"    <Control Type=\"Label\" Name=\"Caption\" Text=\"Name:\" />\n" +
			"    <Control Type=\"TextBox\" Name=\"Name\" DataField=\"Name\" Left=\"1.5 in\" Width=\"2 in\" />\n" +
			"  </Section>\n" +
			"  <PageSettings MarginLeft=\"0.5\" />\n" +
			"</DataReports>");
		var report = new jaldeRel();
		report.LoadLayout(file);
		File.Delete(file);
		// Once the file is deleted, loading the same path throws FileNotFoundException instead of
		// leaving an empty report.
		Assert.Throws<FileNotFoundException>(() => new jaldeRel().LoadLayout(file));
		var table = new DataTable();
		table.Columns.Add("Name", typeof(string));
		table.Rows.Add("Ann");
		table.Rows.Add("Bob");
		report.DataSource = table;

		Section detail = report.Sections["Detail"];
		// Inch values become design units at 96 per inch: 0.5 in gives 48, 1.5 in gives 144 and 2
		// in gives 192.
		Assert.Equal(48f, detail.Height);
		var name = Assert.IsType<obtaDexTextBox>(detail.Controls[1]);
		Assert.Equal(new object[] { "Name", 144f, 192f }, new object[] { name.DataField, name.Left, name.Width });
		Assert.Equal("Name:", ((obtaDexLabel)detail.Controls[0]).Text);
		// MarginLeft carries no unit and keeps its value of 0.5.
		Assert.Equal(0.5f, report.Margins.Left);

		report.Generate();

		// Both rows fit on a single page, each contributing its label and then its bound name.
		Assert.Equal(new[] { new List<string> { "Name:", "Ann", "Name:", "Bob" } }, PageTexts(report.Document));
		var section = new SectionContext();
		var control = new ControlContext();
		report.Document.Pages.GetPage(0).SectionContext(ref section, 0);
		float firstBottom = section.Top + section.Height;
		report.Document.Pages.GetPage(0).SectionContext(ref section, 1);
		// Control index 1 of the second row is the Name text box, whose generated X and Width are
		// in inches: 1.5 and 2.
		section.GetControlContext(ref control, 1, false);
		// The 0.5 in row keeps its designed gap below the text box, which grows to its line height.
		Assert.Equal(new[] { 1.5f, 2f, firstBottom }, new[] { control.X, control.Width, section.Top });
		Assert.True(section.Height > 0.5f);
	}
}
