/*
 * Builds the fixture shared by the HTML and PDF export tests. A two-row table is bound to the
 * report, its controls are bound to that table's columns, and a sub-report carries a one-row child
 * table. The report is then generated and its paged Document returned. Cities lets tests match the
 * city expected on each page.
 */
using System.Data;
using System.Drawing;
using solroRio.DataReports;
using solroRio.DataReports.Barcodes;

// A report built in code: a page header label, a detail row per city with a text box, a check box, a picture, a
// shape, a line, a barcode and a sub-report, a page footer; a page break after each row gives two pages.
// Design units are 1/96 inch.
internal static class TwoPageReport
{
	internal static readonly string[] Cities = { "Oslo", "Rome" };

	internal static Document Generate()
	{
		var table = new DataTable();
		table.Columns.Add("City", typeof(string));
		table.Columns.Add("Done", typeof(bool));
		table.Columns.Add("Code", typeof(string));
		// The rows differ where the pages should differ: Done is checked only for Oslo, and Code
		// gives each page its own barcode data.
		table.Rows.Add(Cities[0], true, "12345");
		table.Rows.Add(Cities[1], false, "67890");
		var report = new jaldeRel { DataSource = table };
		report.WaterMark.Text = "DRAFT";

		var pageHeader = new PageHeader("PageHeader") { Height = 48f };
		// The ampersand in the title is read back by the XML-parsing tests, so it only passes if
		// the export escapes it.
		pageHeader.Controls.Add(new obtaDexLabel("Title") { Text = "Cities & Sales", Width = 288f, Height = 32f, TextFont = new Font("Arial", 16f, FontStyle.Bold), TextAlign = ContentAlignment.MiddleCenter });

		// NewPage.After breaks after each detail row, putting one city on each page.
		var detail = new Detail("Detail") { Height = 288f, NewPage = NewPage.After };
		detail.Controls.Add(new obtaDexTextBox("City") { DataField = "City", Width = 192f, Height = 24f, ForeColor = Color.Navy });
		detail.Controls.Add(new obtaDexCheckBox("Check") { DataField = "Done", Text = "Done", Left = 216f, Width = 96f, Height = 24f });
		// An 8 px red bitmap stretched to 48 px; the PDF test samples red pixels in that square.
		var picture = new Bitmap(8, 8);
		using (Graphics g = Graphics.FromImage(picture))
			g.Clear(Color.Red);
		detail.Controls.Add(new obtaDexPicture("Picture") { Image = picture, SizeMode = SizeMode.Stretch, Top = 48f, Width = 48f, Height = 48f });
		detail.Controls.Add(new obtaDexShape("Shape") { Style = ShapeStyle.Ellipse, Left = 72f, Top = 48f, Width = 48f, Height = 48f });
		detail.Controls.Add(new obtaDexLine("Line") { X1 = 144f, Y1 = 48f, X2 = 240f, Y2 = 96f, LineWeight = 2f });
		detail.Controls.Add(new obtaDexBarcode("Barcode") { BarcodeType = BarCodeType.Code39, DataField = "Code", Left = 264f, Top = 48f, Width = 192f, Height = 72f });

		var child = new DataTable();
		child.Columns.Add("Product", typeof(string));
		child.Rows.Add("Skis");
		var childReport = new jaldeRel { DataSource = child };
		var childDetail = new Detail("ChildDetail") { Height = 24f };
		childDetail.Controls.Add(new obtaDexTextBox("Product") { DataField = "Product", Width = 192f, Height = 24f });
		childReport.Sections.Add(childDetail);
		// The sub-report sits 144 px below the detail's top and binds to its own child table,
		// independent of the outer rows.
		detail.Controls.Add(new obtaDexSubReport("Orders") { Report = childReport, Top = 144f, Width = 288f, Height = 48f });

		var pageFooter = new PageFooter("PageFooter") { Height = 24f };
		pageFooter.Controls.Add(new obtaDexLabel("Footer") { Text = "End of page", Width = 192f, Height = 24f });
		report.Sections.Add(pageHeader);
		report.Sections.Add(detail);
		report.Sections.Add(pageFooter);
		// Generate lays out the pages; report.Document is read only after this call.
		report.Generate();
		return report.Document;
	}
}
