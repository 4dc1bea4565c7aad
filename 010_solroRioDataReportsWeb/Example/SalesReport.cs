/*
 * Builds the whole report in its constructor: an in-memory sales table becomes the DataSource, and
 * controls in each section pick its columns by DataField name. The sections are then added to
 * Sections in order, and a PageInitialize handler fills the page-footer label for each page. Logo
 * draws the header picture on a bitmap, so the report needs no image file.
 */
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using solroRio.DataReports;
using solroRio.DataReports.Barcodes;

namespace solroRio.DataReports.Web.Example
{
    /// <summary>
    /// The example's report, defined in code over data it makes: sales of four cities, grouped by city with a total
    /// per city and a grand total; a page header with a title and a picture, a barcode of each city's code, a page
    /// footer with the page number, margins of 0.75, 0.5, 1 and 0.75 inch (left, top, right, bottom). Four pages. Design units are 1/96 inch.
    /// </summary>
    public class SalesReport : jaldeRel
    {
        public static readonly string[] Cities = { "Oslo", "Rome", "Lisbon", "Lima" };
        static readonly string[] Products = { "Skis", "Boots", "Poles", "Gloves", "Helmet", "Goggles", "Jacket" };

        public SalesReport()
        {
            DataTable table = new DataTable("Sales");
            table.Columns.Add("City", typeof(string));
            table.Columns.Add("Code", typeof(string));
            table.Columns.Add("Product", typeof(string));
            table.Columns.Add("Amount", typeof(int));
            // Makes 24 rows per city, city by city, so each city's rows are contiguous for the
            // City group. The code is "C", the city's position, "00" and the length of its name:
            // Oslo gives C1004 and Lisbon C3006. Amount is ((c * 24 + i) * 7) % 90 + 10, always
            // between 10 and 99: Oslo's first row gives 10, Rome's first gives 168 % 90 + 10 = 88.
            for (int c = 0; c < Cities.Length; c++)
                for (int i = 0; i < 24; i++)
                    table.Rows.Add(Cities[c], "C" + (c + 1) + "00" + Cities[c].Length, Products[(c + i) % Products.Length] + " " + (i + 1), 10 + (c * 24 + i) * 7 % 90);
            DataSource = table;
            PageSetting.Margins = new Margins(0.75f, 0.5f, 1f, 0.75f);

            PageHeader pageHeader = new PageHeader("PageHeader") { Height = 64f };
            pageHeader.Controls.Add(new obtaDexPicture("Logo") { Image = Logo(), SizeMode = SizeMode.Stretch, Width = 48f, Height = 48f });
            // Left 64 is the logo's width of 48 plus a 16-unit gap.
            pageHeader.Controls.Add(new obtaDexLabel("Title") { Text = "Sales by City", Left = 64f, Width = 384f, Height = 40f, TextFont = new Font("Arial", 20f, FontStyle.Bold), ForeColor = Color.Navy });
            GroupHeader cityHeader = new GroupHeader("CityHeader") { GroupFields = new[] { "City" }, Height = 32f, BackColor = Color.LightSteelBlue };
            cityHeader.Controls.Add(new obtaDexTextBox("City") { DataField = "City", Width = 288f, Height = 32f, TextFont = new Font("Arial", 14f, FontStyle.Bold) });
            Detail detail = new Detail("Detail") { Height = 24f };
            detail.Controls.Add(new obtaDexTextBox("Product") { DataField = "Product", Left = 24f, Width = 288f, Height = 24f });
            detail.Controls.Add(new obtaDexTextBox("Amount") { DataField = "Amount", Left = 336f, Width = 96f, Height = 24f, TextAlign = ContentAlignment.MiddleRight });
            GroupFooter cityFooter = new GroupFooter("CityFooter") { Height = 80f };
            cityFooter.Controls.Add(new obtaDexLabel("CityTotalLabel") { Text = "City total", Left = 24f, Width = 288f, Height = 24f, TextFont = new Font("Arial", 10f, FontStyle.Bold) });
            // Uses the same Amount column as the detail row, with Sum as its summary function.
            cityFooter.Controls.Add(new obtaDexTextBox("CityTotal") { DataField = "Amount", SummaryFunc = AggregateType.Sum, Left = 336f, Width = 96f, Height = 24f, TextAlign = ContentAlignment.MiddleRight, TextFont = new Font("Arial", 10f, FontStyle.Bold) });
            // Reads the Code column, which no other control shows. Top 28 places it under the
            // 24-high total label, and 28 + 48 = 76 stays within the footer's height of 80.
            cityFooter.Controls.Add(new obtaDexBarcode("CityCode") { BarcodeType = BarCodeType.Code39, DataField = "Code", Left = 24f, Top = 28f, Width = 192f, Height = 48f });
            ReportFooter reportFooter = new ReportFooter("ReportFooter") { Height = 32f };
            reportFooter.Controls.Add(new obtaDexLabel("GrandTotalLabel") { Text = "Grand total (all cities)", Left = 24f, Width = 288f, Height = 32f, TextFont = new Font("Arial", 12f, FontStyle.Bold) });
            reportFooter.Controls.Add(new obtaDexTextBox("GrandTotal") { DataField = "Amount", SummaryFunc = AggregateType.Sum, Left = 336f, Width = 96f, Height = 32f, TextAlign = ContentAlignment.MiddleRight, TextFont = new Font("Arial", 12f, FontStyle.Bold) });
            PageFooter pageFooter = new PageFooter("PageFooter") { Height = 24f };
            // Has no text of its own; the handler added at the end of the constructor sets it.
            obtaDexLabel pageNumber = new obtaDexLabel("PageNumber") { Width = 192f, Height = 24f };
            pageFooter.Controls.Add(pageNumber);

            Sections.Add(pageHeader);
            Sections.Add(cityHeader);
            Sections.Add(detail);
            Sections.Add(cityFooter);
            Sections.Add(reportFooter);
            Sections.Add(pageFooter);
            // The lambda captures the local label, so each page gets its own number, such as "Page
            // 3".
            PageInitialize += (sender, e) => pageNumber.Text = "Page " + e.PageNumber;
        }

        /// <summary>A small drawn picture for the page header.</summary>
        static Image Logo()
        {
            Bitmap logo = new Bitmap(48, 48);
            // Only the Graphics is disposed; the bitmap itself is returned to the caller.
            using (Graphics g = Graphics.FromImage(logo))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // A new bitmap starts transparent, so the background is filled first.
                g.Clear(Color.White);
                // Leaves a 2-pixel margin on every side of the 48-pixel square.
                g.FillEllipse(Brushes.SteelBlue, 2, 2, 44, 44);
                g.FillPolygon(Brushes.White, new[] { new Point(10, 36), new Point(24, 10), new Point(38, 36) });
            }
            return logo;
        }
    }
}
