using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using solroRio.DataReports;
using Xunit;

public class DocumentTests
{
	// A report over a DataTable grouped by City, with a running sum per group and a page number set in PageInitialize.
	// Design units are 1/96 inch; the pages hold inches.
	private static jaldeRel SalesReport(int rows)
	{
		var table = new DataTable();
		table.Columns.Add("City", typeof(string));
		table.Columns.Add("Amount", typeof(int));
		for (int i = 0; i < rows; i++)
			table.Rows.Add(i < rows / 2 ? "Oslo" : "Rome", i + 1);

		var report = new jaldeRel { DataSource = table };
		var pageHeader = new PageHeader("PageHeader") { Height = 24f };
		pageHeader.Controls.Add(new obtaDexLabel("Title") { Text = "Sales", Width = 192f, Height = 24f });
		var group = new GroupHeader("CityHeader") { GroupFields = new[] { "City" }, Height = 24f };
		group.Controls.Add(new obtaDexTextBox("City") { DataField = "City", Width = 192f, Height = 24f });
		var detail = new Detail("Detail") { Height = 24f };
		detail.Controls.Add(new obtaDexTextBox("Amount") { DataField = "Amount", Width = 96f, Height = 24f });
		detail.Controls.Add(new obtaDexTextBox("Running") { DataField = "Amount", Left = 96f, Width = 96f, Height = 24f,
			SummaryFunc = AggregateType.Sum, SummaryRunning = SummaryRunning.Group });
		var pageFooter = new PageFooter("PageFooter") { Height = 24f };
		var pageNumber = new obtaDexLabel("PageNumber") { Width = 192f, Height = 24f };
		pageFooter.Controls.Add(pageNumber);
		report.Sections.Add(pageHeader);
		report.Sections.Add(group);
		report.Sections.Add(detail);
		report.Sections.Add(new GroupFooter("CityFooter") { Height = 12f });
		report.Sections.Add(pageFooter);
		report.PageInitialize += (sender, e) => pageNumber.Text = "Page " + e.PageNumber;
		return report;
	}

	private static List<string> Texts(Page page, out string header, out string footer)
	{
		var section = new SectionContext();
		var control = new ControlContext();
		var texts = new List<string>();
		header = page.PageHeaderContext(ref section) && section.GetControlContext(ref control, 0, false) ? control.Text : null;
		footer = page.PageFooterContext(ref section) && section.GetControlContext(ref control, 0, false) ? control.Text : null;
		for (int i = 0; page.SectionContext(ref section, i); i++)
			for (int j = 0; section.GetControlContext(ref control, j, false); j++)
				texts.Add(control.Text);
		return texts;
	}

	[Fact]
	public void RowsRunOverPagesWithHeaderFooterGroupsAndRunningSums()
	{
		var report = SalesReport(60);

		report.Generate();

		Document document = report.Document;
		Assert.True(document.MaxPages > 1);
		Assert.Equal(document.MaxPages, report.MaxPages);
		var all = new List<string>();
		for (int p = 0; p < document.Pages.Count; p++)
		{
			// A row cut at the page bottom leaves its emptied remainder on the next page.
			all.AddRange(Texts(document.Pages.GetPage(p), out string header, out string footer).FindAll(t => t != ""));
			Assert.Equal("Sales", header);
			Assert.Equal("Page " + (p + 1), footer);
		}
		// Group header, then amount and running sum per row; the sum starts again in the second group.
		Assert.Equal(new[] { "Oslo", "1", "1", "2", "3", "3", "6" }, all.GetRange(0, 7));
		int rome = all.IndexOf("Rome");
		Assert.Equal(new[] { "31", "31", "32", "63" }, all.GetRange(rome + 1, 4));
		Assert.Equal(1 + 30 * 2 + 1 + 30 * 2, all.Count);
	}

	[Fact]
	public void RowsStartBelowTheHeaderAndStayAboveTheFooter()
	{
		var report = SalesReport(60);
		report.Generate();
		Document document = report.Document;
		var section = new SectionContext();

		for (int p = 0; p < document.Pages.Count; p++)
		{
			Page page = document.Pages.GetPage(p);
			for (int i = 0; page.SectionContext(ref section, i); i++)
			{
				Assert.True(section.Top >= document.TopMargin + 0.25f - 0.001f);
				Assert.True(section.Top + section.Height <= document.PageHeight - document.BottomMargin - 0.25f + 0.001f);
			}
		}
	}

	[Fact]
	public void NewPageAfterTheDetailMovesWhatFollowsToTheNextPage()
	{
		var report = SalesReport(4);
		((Detail)report.Sections["Detail"]).NewPage = NewPage.After;

		report.Generate();

		// Four rows on four pages; the second group's footer follows its last row onto a fifth.
		Assert.Equal(5, report.Document.MaxPages);
	}

	[Fact]
	public void FindReportsThePageOfTheFirstMatchFromTheStartPage()
	{
		var report = SalesReport(60);
		report.Generate();

		int page = 1;
		Assert.True(report.Document.Find("rome", ref page));
		Assert.Equal(1, page);
		// 1365 is the last running sum, on the last page only.
		Assert.True(report.Document.Find("1365", ref page));
		Assert.Equal(report.Document.MaxPages, page);
		Assert.False(report.Document.Find("Oslo", ref page));
	}

	[Fact]
	public void PrintPageDrawsThePageAndThumbnailsShowIt()
	{
		var report = SalesReport(4);
		report.Generate();

		using (var bitmap = new Bitmap(850, 1100))
		using (Graphics g = Graphics.FromImage(bitmap))
		{
			g.Clear(Color.White);
			report.Document.PrintPage(g, 0, 0f);
			Assert.True(HasInk(bitmap));
		}
		Image thumbnail = new ThumbnailGenerator { Document = report.Document }.GetThumbnail(1);
		Assert.True(HasInk((Bitmap)thumbnail));
		Assert.Null(new ThumbnailGenerator { Document = report.Document }.GetThumbnail(2));
	}

	[Fact]
	public void PrintDocumentPrintsThePageRangeAsPreviewImages()
	{
		var report = SalesReport(90);
		// Printing draws in inches, where libgdiplus draws no text into a layout box; the rule shows the page.
		report.Sections["PageHeader"].Controls.Add(new obtaDexLine("Rule") { X1 = 0f, Y1 = 23f, X2 = 192f, Y2 = 23f, LineWeight = 3f });
		report.Generate();
		Assert.Equal(3, report.Document.MaxPages);
		PrintDocument print = report.Document.PrintDocument;
		var preview = new PreviewPrintController();
		print.PrintController = preview;
		print.PrinterSettings.FromPage = 2;

		print.Print();

		PreviewPageInfo[] pages = preview.GetPreviewPageInfo();
		Assert.Equal(2, pages.Length);
		Assert.True(HasInk((Bitmap)pages[0].Image));
	}

	// A 50-pixel row with a bound check box, a line down its whole height and a picture falls across the bottom of
	// page 1. Each page draws its part clipped to the section: nothing right of the labels shows over the page header
	// or below the body, in pixels (image) and in inches (printing).
	[Fact]
	public void ARowCutAtThePageBottomDrawsEachPartInsideItsSection()
	{
		var table = new DataTable();
		table.Columns.Add("Name", typeof(string));
		table.Columns.Add("Done", typeof(bool));
		for (int i = 0; i < 60; i++)
			table.Rows.Add("Row " + i, true);
		var report = new jaldeRel { DataSource = table };
		var pageHeader = new PageHeader("PageHeader") { Height = 48f };
		pageHeader.Controls.Add(new obtaDexLabel("Title") { Text = "Header", Width = 192f, Height = 24f });
		var detail = new Detail("Detail") { Height = 50f };
		detail.Controls.Add(new obtaDexTextBox("Name") { DataField = "Name", Width = 192f, Height = 24f });
		detail.Controls.Add(new obtaDexCheckBox("Check") { DataField = "Done", Text = "Done", Left = 200f, Width = 96f, Height = 50f });
		detail.Controls.Add(new obtaDexLine("Line") { X1 = 320f, Y1 = 0f, X2 = 320f, Y2 = 50f, LineWeight = 3f });
		// A picture in its default Clip size mode sets a clip of its own, within the section's.
		var picture = new Bitmap(8, 8);
		using (Graphics g = Graphics.FromImage(picture))
			g.Clear(Color.Navy);
		detail.Controls.Add(new obtaDexPicture("Picture") { Image = picture, Left = 360f, Width = 48f, Height = 50f });
		report.Sections.Add(pageHeader);
		report.Sections.Add(detail);
		report.Sections.Add(new PageFooter("PageFooter") { Height = 48f });
		report.Generate();
		Document document = report.Document;
		var section = new SectionContext();
		Assert.True(document.Pages.GetPage(1).SectionContext(ref section, 0) && section.Height < 0.5f);

		foreach (GraphicsUnit unit in new[] { GraphicsUnit.Display, GraphicsUnit.Inch })
		{
			for (int p = 0; p < 2; p++)
			{
				using (var bitmap = new Bitmap(850, 1123))
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
					g.PageUnit = unit;
					float scale = unit == GraphicsUnit.Inch ? g.DpiX : 96f * ReportDrawing.GetScaleDpi();
					document.PrintPage(g, p, 0f);
					Page page = document.Pages.GetPage(p);
					Assert.True(page.PageHeaderContext(ref section));
					float top = (section.Top + section.Height) * scale;
					Assert.True(page.PageFooterContext(ref section));
					float bottom = section.Top * scale;
					// The line's part shows at the body's bottom on page 1 and at its top on page 2.
					int edge = (int)(p == 0 ? bottom - 2f : top + 2f);
					bool linePart = false;
					for (int x = 192; x < bitmap.Width; x++)
					{
						for (int y = 0; y < bitmap.Height; y++)
						{
							if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f)
							{
								Assert.True(y + 1 > top && y < bottom, unit + " page " + (p + 1) + ": ink at " + x + "," + y);
								linePart |= y == edge && x > 400 && x < 430;
							}
						}
					}
					Assert.True(linePart, unit + " page " + (p + 1));
				}
			}
		}
	}

	[Fact]
	public void XamlPageCarriesThePageInfoTheSectionsAndTheTrialNotice()
	{
		var report = SalesReport(4);
		report.Generate();

		string xaml = XamlPageExporter.RenderPage(report.Document, 1, image => "", false, true);

		Assert.StartsWith("%PISTART%1|1%PIEND%<Canvas", xaml);
		Assert.Contains("<TextBlock Text=\"Sales\"", xaml);
		// The notice box closes the page while the document is unlicensed.
		Assert.EndsWith("</Border></Canvas>", xaml);
		Assert.Contains("<Border Canvas.Left=\"25\" Canvas.Top=\"25\" Width=\"175\"", xaml);
		Assert.Equal(string.Empty, XamlPageExporter.RenderPage(report.Document, 2, image => "", false, true));
	}

	private static bool HasInk(Bitmap bitmap)
	{
		for (int x = 0; x < bitmap.Width; x++)
			for (int y = 0; y < bitmap.Height; y++)
				if (bitmap.GetPixel(x, y).GetBrightness() < 0.8f)
					return true;
		return false;
	}
}
