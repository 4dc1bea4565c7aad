/*
 * Prints a report Document through the .NET printing system. LoadPageLayout turns the report's
 * page setting into a paper size in hundredths of an inch and a printable area in inches.
 * ApplyPrinterDefaults copies margins, orientation, collation, duplex, paper size and source onto
 * the printer settings once per instance. OnBeginPrint turns the dialog's page range into
 * zero-based indexes, OnPrintPage has Source draw one page per call, and OnEndPrint resets the
 * counters; the paper size fields stay zero until LoadPageLayout runs.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace solroRio.DataReports
{
    internal class ReportPrintDocument : PrintDocument
	{
		internal ReportPrintDocument(Document document)
		{
			this.Source = document;
			this.printableArea = default(RectangleF);
			this.defaultsApplied = false;
			// With OriginAtMargins off, the Graphics origin is not moved to the margin corner.
			if (this.OriginAtMargins)
			{
				this.OriginAtMargins = false;
			}
		}

		internal int CurrentPage
		{
			get
			{
				return this.currentPage;
			}
			set
			{
				this.currentPage = value;
			}
		}

		internal bool HasInstalledPrinters
		{
			get
			{
				bool result = false;
				// Any exception while listing printers is swallowed and reported as false.
				try
				{
					if (PrinterSettings.InstalledPrinters.Count > 0)
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}
				catch
				{
				}
				return result;
			}
		}

		internal float PaperHeight
		{
			get
			{
				return this.paperHeight;
			}
		}

		internal float PaperWidth
		{
			get
			{
				return this.paperWidth;
			}
		}

		internal int LastPage
		{
			get
			{
				return this.lastPage;
			}
			set
			{
				this.lastPage = value;
			}
		}

		internal RectangleF PrintableArea
		{
			get
			{
				return this.printableArea;
			}
		}

		internal void LoadPageLayout()
		{
			PageSettings pageSetting = this.Source.Report.PageSetting;
			if (pageSetting.PaperKind == System.Drawing.Printing.PaperKind.Custom)
			{
				this.paperHeight = pageSetting.PaperHeight;
				this.paperWidth = pageSetting.PaperWidth;
			}
			else
			{
				// Sizes are scaled by 100: a SizeInInch of 8.5 by 11 gives a width of 850 and a
				// height of 1100.
				SizeF sizeInInch = PageSettings.PaperInfos[pageSetting.PaperKind].SizeInInch;
				this.paperHeight = sizeInInch.Height * 100f;
				this.paperWidth = sizeInInch.Width * 100f;
			}
			if (pageSetting.Orientation == PageOrientation.Landscape)
			{
				float swap = this.paperHeight;
				this.paperHeight = this.paperWidth;
				this.paperWidth = swap;
			}
			this.printableArea.X = pageSetting.Margins.Left;
			this.printableArea.Y = pageSetting.Margins.Top;
			// Dividing by 100 goes back to inches: landscape swaps the above to 1100 by 850, and
			// 1-inch margins all round leave 9 by 6.5 inches.
			this.printableArea.Width = this.paperWidth / 100f - pageSetting.Margins.Left - pageSetting.Margins.Right;
			this.printableArea.Height = this.paperHeight / 100f - pageSetting.Margins.Top - pageSetting.Margins.Bottom;
		}

		internal void ApplyPrinterDefaults()
		{
			// defaultsApplied is set even when no printer is installed or a step throws, so
			// nothing is retried; a failing step leaves the settings made before it in place.
			if (!this.defaultsApplied)
			{
				PageSettings pageSetting = this.Source.Report.PageSetting;
				if (this.HasInstalledPrinters)
				{
					try
					{
						// Margins are in inches here and in hundredths on the printer settings:
						// 0.75 becomes 75, with any finer part truncated.
						DefaultPageSettings.Margins.Left = (int)(pageSetting.Margins.Left * 100f);
						DefaultPageSettings.Margins.Bottom = (int)(pageSetting.Margins.Bottom * 100f);
						DefaultPageSettings.Margins.Right = (int)(pageSetting.Margins.Right * 100f);
						DefaultPageSettings.Margins.Top = (int)(pageSetting.Margins.Top * 100f);
						// Only landscape is pushed; a portrait setting leaves the printer's own
						// orientation.
						if (pageSetting.Orientation == PageOrientation.Landscape)
						{
							DefaultPageSettings.Landscape = true;
						}
						if (pageSetting.Collate == PrinterCollate.Collate)
						{
							PrinterSettings.Collate = true;
						}
						else
						{
							if (pageSetting.Collate == PrinterCollate.DontCollate)
							{
								PrinterSettings.Collate = false;
							}
						}
						if (PrinterSettings.CanDuplex)
						{
							if (pageSetting.Duplex == PrinterDuplex.Default)
							{
								PrinterSettings.Duplex = System.Drawing.Printing.Duplex.Default;
							}
							else
							{
								if (pageSetting.Duplex == PrinterDuplex.Horizontal)
								{
									PrinterSettings.Duplex = System.Drawing.Printing.Duplex.Horizontal;
								}
								else
								{
									if (pageSetting.Duplex == PrinterDuplex.Simplex)
									{
										PrinterSettings.Duplex = System.Drawing.Printing.Duplex.Simplex;
									}
									else
									{
										if (pageSetting.Duplex == PrinterDuplex.Vertical)
										{
											PrinterSettings.Duplex = System.Drawing.Printing.Duplex.Vertical;
										}
									}
								}
							}
						}
						this.ApplyPaperSize(pageSetting);
						this.ApplyPaperSource(pageSetting);
					}
					catch
					{
					}
				}
				this.defaultsApplied = true;
			}
		}

		private void ApplyPaperSize(PageSettings pageSetting)
		{
			if (pageSetting.PaperKind == System.Drawing.Printing.PaperKind.Custom)
			{
				DefaultPageSettings.PaperSize = new PaperSize("Custom", (int)this.paperWidth, (int)this.paperHeight);
			}
			else
			{
				bool flag = false;
				for (int num = 0; num < PrinterSettings.PaperSizes.Count; num++)
				{
					if (PrinterSettings.PaperSizes[num].Kind == pageSetting.PaperKind)
					{
						DefaultPageSettings.PaperSize = PrinterSettings.PaperSizes[num];
						flag = true;
						break;
					}
				}
				// When the printer lists no paper of that kind, a custom size is built from the
				// sizes LoadPageLayout computed.
				if (!flag)
				{
					DefaultPageSettings.PaperSize = new PaperSize("Custom", (int)this.paperWidth, (int)this.paperHeight);
				}
			}
		}

		private void ApplyPaperSource(PageSettings pageSetting)
		{
			// The first printer source of the wanted kind is used; with no match, the printer
			// keeps its default source.
			if (!pageSetting.DefaultPaperSource)
			{
				for (int num = 0; num < DefaultPageSettings.PrinterSettings.PaperSources.Count; num++)
				{
					if (PrinterSettings.PaperSources[num].Kind.Equals(pageSetting.PaperSource))
					{
						DefaultPageSettings.PaperSource = DefaultPageSettings.PrinterSettings.PaperSources[num];
						return;
					}
				}
			}
		}

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			// The dialog's range is one-based: pages 2 to 4 give currentPage 1 and lastPage 3.
			this.currentPage = base.PrinterSettings.FromPage - 1;
			this.lastPage = base.PrinterSettings.ToPage - 1;
			base.OnBeginPrint(e);
		}

		protected override void OnEndPrint(PrintEventArgs e)
		{
			this.currentPage = 0;
			this.lastPage = (int)this.Source.MaxPages;
			base.OnEndPrint(e);
		}

		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			e.HasMorePages = true;
			Graphics graphics = e.Graphics;
			graphics.PageUnit = GraphicsUnit.Inch;
			this.Source.PrintPage(graphics, this.currentPage, 0f);
			this.currentPage++;
			// After page index 3 is drawn, currentPage is 4, past lastPage 3, so printing ends and
			// the counter is reset for the next run.
			if (this.currentPage > this.lastPage)
			{
				e.HasMorePages = false;
				this.currentPage = 0;
			}
			base.OnPrintPage(e);
		}

		private int currentPage;

		private int lastPage;

		private float paperHeight;

		private float paperWidth;

		private RectangleF printableArea;

		private bool defaultsApplied;

		internal Document Source;
	}
}
