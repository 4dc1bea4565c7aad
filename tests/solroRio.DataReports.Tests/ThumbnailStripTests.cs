using System.Data;
using System.Drawing;
using solroRio.DataReports;
using Xunit;

public class ThumbnailStripTests
{
	// Scrolling the strip one page further down builds the thumbnail of the newly shown page, and a click on it selects it.
	[Fact]
	public void ScrollingOnePageFurtherShowsThatPage()
	{
		var table = new DataTable();
		table.Columns.Add("Amount", typeof(int));
		for (int i = 0; i < 100; i++)
			table.Rows.Add(i);
		var report = new jaldeRel { DataSource = table };
		var detail = new Detail("Detail") { Height = 24f };
		detail.Controls.Add(new obtaDexTextBox("Amount") { DataField = "Amount", Width = 96f, Height = 24f });
		report.Sections.Add(detail);
		report.Generate();
		Assert.True(report.Document.MaxPages >= 3);

		var strip = new PageThumbnail();
		strip.SetDocument(report.Document);
		int slot = strip.Height / (int)report.Document.MaxPages;
		var point = new Point(60, 2 * slot + 60);
		Assert.Null(strip.GetPageThumbnail(point, new Rectangle(0, 0, strip.Width, 2 * slot - 1), true));

		Assert.NotNull(strip.GetPageThumbnail(point, new Rectangle(0, 0, strip.Width, 3 * slot - 1), true));
		Assert.Equal(3, strip.SelectedPageNo);
	}
}
