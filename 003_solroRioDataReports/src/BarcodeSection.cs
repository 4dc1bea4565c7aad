/*
 * Holds the settings of one barcode item in a report and turns them into a drawn image. The
 * constructor reads every settings group from a barcode control. CreateForPage builds a per-page
 * copy that either re-reads each group from the control or reuses the source item's group,
 * depending on the report's DefaultStyles flags. CreateGenerator maps the chosen symbology to a
 * BarcodeGraphics1D and copies the settings onto it. DrawBarcode renders that generator's bitmap
 * into the target rectangle, and MeasureHeight uses it once per section to size auto-sized bounds
 * with a shared static Graphics.
 */
using System;
using System.Drawing;
using solroRio.DataReports.Barcodes;

namespace solroRio.DataReports
{
	internal class BarcodeSection : ReportItem
	{
		internal ColorPair Colors;

		internal LayoutSettings Barcode;

		internal CaptionSettings CaptionFormat;

		internal BarcodeSettings Layout;

		internal CodeTextSettings CodeTextFormat;

		internal SupplementSettings DigitSet;

		internal EdgeInsets Margins;

		internal string CodeText;

		internal string CaptionText;

		/// <summary>
		/// Set once MeasureHeight has sized an auto-size section, so later calls return the stored
		/// bounds without measuring again; sections built by the constructor and by CreateForPage
		/// start false.
		/// </summary>
		private bool measured;

		internal BarcodeBinding Owner;

		/// <summary>
		/// Created once by the static constructor and used only as the measuring surface for
		/// CalculateSize, so measuring does not need a page Graphics.
		/// </summary>
		private static Graphics measureGraphics;

		static BarcodeSection()
		{
			measureGraphics = Helper.CreateGraphics();
		}

		/// <summary>
		/// Empty constructor used by CreateForPage and Clone, which fill in the fields themselves.
		/// </summary>
		internal BarcodeSection()
		{
		}


		/// <summary>
		/// The control must be an obtaDexBarcode or the cast throws; the binding is linked back to
		/// this item through Owner.Item.
		/// </summary>
		internal BarcodeSection(ref obtaDexControl control) :
			base(ref control)
		{
			obtaDexBarcode barcode = (obtaDexBarcode)control;
			this.Colors = new ColorPair(barcode.ForeColor, barcode.BackColor);
			this.Barcode = new LayoutSettings(ref barcode);
			this.CaptionFormat = new CaptionSettings(ref barcode);
			this.Layout = new BarcodeSettings(ref barcode);
			this.CodeTextFormat = new CodeTextSettings(ref barcode);
			this.DigitSet = new SupplementSettings(ref barcode);
			this.Margins = new EdgeInsets(barcode.LeftMargin, barcode.TopMargin, barcode.RightMargin, barcode.BottomMargin);
			this.measured = false;
			this.Owner = new BarcodeBinding(ref barcode);
			this.Owner.Item = this;
		}

		/// <summary>
		/// Builds the section for one page from report.Barcode. For each settings group, a nonzero
		/// DefaultStyles flag re-reads the group from the control's current properties and zero
		/// reuses the source section's value. Text, visibility and border always come from the
		/// control.
		/// </summary>
		internal static BarcodeSection CreateForPage(ref ReportItem2 report, int index)
		{
			BarcodeSection source = report.Barcode;
			DefaultStyles changes = report.Changes;
			obtaDexBarcode barcode = source.Owner.Barcode;
			BarcodeSection section = new BarcodeSection();
			section.Index = index;
			section.Control = source.Control;
			section.Visible = barcode.Visible;
			section.Border = barcode.Border;
			section.CodeText = barcode.CodeText;
			section.CaptionText = barcode.CaptionText;
			section.Owner = source.Owner;
			section.measured = false;
			if ((int)(changes.FillDefault) != 0)
			{
				section.Bounds = new Bounds2(barcode.Left, barcode.Top, barcode.Width, barcode.Height, true);
			}
			else
			{
				// Index 0 or below, or no Elements array, keeps the source bounds; otherwise the
				// page's stored bounds at that index are used.
				section.Bounds = ((index <= 0 || report.Elements == null) ? source.Bounds : report.Elements[index]);
			}
			if ((int)(changes.StrokeDefault) != 0)
			{
				section.Colors = new ColorPair(barcode.ForeColor, barcode.BackColor);
			}
			else
			{
				section.Colors = source.Colors;
			}
			if ((int)(changes.GradientDefault) != 0)
			{
				section.Layout = new BarcodeSettings(ref barcode);
			}
			else
			{
				section.Layout = source.Layout;
			}
			if ((int)(changes.DashDefault) != 0)
			{
				section.Barcode = new LayoutSettings(ref barcode);
			}
			else
			{
				section.Barcode = source.Barcode;
			}
			if ((int)(changes.CornerDefault) != 0)
			{
				section.CaptionFormat = new CaptionSettings(ref barcode);
			}
			else
			{
				section.CaptionFormat = source.CaptionFormat;
			}
			if ((int)(changes.StyleDefault) != 0)
			{
				section.CodeTextFormat = new CodeTextSettings(ref barcode);
			}
			else
			{
				section.CodeTextFormat = source.CodeTextFormat;
			}
			if ((int)(changes.AlignDefault) != 0)
			{
				section.DigitSet = new SupplementSettings(ref barcode);
			}
			else
			{
				section.DigitSet = source.DigitSet;
			}
			if ((int)(changes.VisibleDefault) != 0)
			{
				section.Margins = new EdgeInsets(barcode.LeftMargin, barcode.TopMargin, barcode.RightMargin, barcode.BottomMargin);
			}
			else
			{
				section.Margins = source.Margins;
			}
			return section;
		}

		/// <summary>
		/// Copies field by field; bounds go through Bounds2.Clone while the other settings and
		/// Owner are assigned as they are, and the measured state is carried over.
		/// </summary>
		internal static BarcodeSection Clone(ref BarcodeSection source)
		{
			return new BarcodeSection
			{
				Index = source.Index,
				Control = source.Control,
				Bounds = Bounds2.Clone(ref source.Bounds),
				Visible = source.Visible,
				Border = source.Border,
				CodeText = source.CodeText,
				CaptionText = source.CaptionText,
				Owner = source.Owner,
				Colors = source.Colors,
				Barcode = source.Barcode,
				CaptionFormat = source.CaptionFormat,
				Layout = source.Layout,
				CodeTextFormat = source.CodeTextFormat,
				DigitSet = source.DigitSet,
				Margins = source.Margins,
				measured = source.measured,
				State = source.State
			};
		}

		/// <summary>
		/// Draws the barcode bitmap at bounds and then the border. The clip region is saved first
		/// and restored in finally, so the caller's clip is back in place even if generation
		/// throws. A null generator or bitmap leaves only the border drawn.
		/// </summary>
		internal static void DrawBarcode(Graphics graphics, BarcodeSection section, RectangleF bounds)
		{
			Region clip = graphics.Clip;

			try
			{
				BarcodeGraphics1D generator = BarcodeSection.CreateGenerator(section);
				if (generator != null)
				{
					float dpiX = section.Barcode.DpiX;
					float dpiY = section.Barcode.DpiY;
					// The bitmap is made at the layout's DPI, so its pixel size depends on both
					// the code text and DpiX/DpiY.
					Bitmap bitmap = generator.SaveAsBitmap(section.CodeText, dpiX, dpiY);
					if (bitmap != null)
					{
						// Pixels divided by DPI give inches, multiplied by 96 on a Display page
						// unit. Example: 300 px at 300 dpi is 1 inch, or 96 before ScaleToDpi on a
						// Display surface.
						float width = ReportDrawing.ScaleToDpi((float)bitmap.Width / dpiX * (float)((graphics.PageUnit == GraphicsUnit.Display) ? 96 : 1));
						float height = ReportDrawing.ScaleToDpi((float)bitmap.Height / dpiY * (float)((graphics.PageUnit == GraphicsUnit.Display) ? 96 : 1));
						// Auto size draws at natural size and sets the local bounds to that size
						// so the border below fits the image; RectangleF is a struct, so the
						// caller's rectangle is unchanged.
						if (section.Barcode.AutoSize)
						{
							bounds.Width = width;
							bounds.Height = height;
							graphics.DrawImage(bitmap, bounds.X, bounds.Y);
						}
						else
						{
							// Only one axis is capped to the bounds: width for 0 and 180 degrees,
							// height for the rotated orientations. The other axis keeps its
							// natural size, and the image is stretched to width by height.
							if (section.Barcode.Orientation == Orientation.Angle0 || section.Barcode.Orientation == Orientation.Angle180)
							{
								if (width > bounds.Width)
								{
									width = bounds.Width;
								}
							}
							else if (height > bounds.Height)
							{
								height = bounds.Height;
							}

							graphics.DrawImage(bitmap, bounds.X, bounds.Y, width, height);
						}

						// A new bitmap is made on every call, so it is released here after
						// drawing.
						bitmap.Dispose();
					}
				}
			}
			finally
			{
				graphics.Clip = clip;
			}

			section.Border.Render(graphics, bounds);
		}

		/// <summary>
		/// Returns Top plus Bottom of the section's bounds. For auto size, the first call measures
		/// the code text in inches and writes width and height into the bounds' Right and Bottom,
		/// swapped for rotated orientations. A zero dimension leaves the bounds unchanged, and
		/// measured stays true, so the measurement is not retried.
		/// </summary>
		internal static float MeasureHeight(ref BarcodeSection section, ref Bounds2 bounds)
		{
			if (section.Barcode.AutoSize)
			{
				BarcodeGraphics1D generator = BarcodeSection.CreateGenerator(section);
				if (generator != null && !section.measured)
				{
					// Set before measuring, so a CalculateSize that throws is not repeated either.
					section.measured = true;
					SizeF size = generator.CalculateSize(section.CodeText, BarcodeSection.measureGraphics, GraphicsUnit.Inch);
					float width = size.Width;
					float height = size.Height;
					if (width != 0f && height != 0f)
					{
						if (generator.Orientation == Orientation.Angle0 || generator.Orientation == Orientation.Angle180)
						{
							Bounds2.SetRight(ref section.Bounds, width);
							Bounds2.SetBottom(ref section.Bounds, height);
						}
						else
						{
							Bounds2.SetRight(ref section.Bounds, height);
							Bounds2.SetBottom(ref section.Bounds, width);
						}
					}
				}
			}

			return section.Bounds.Top + section.Bounds.Bottom;
		}

		/// <summary>
		/// Creates the generator for the section's barcode type, applying type-specific options
		/// first and then the settings every type shares. A type not listed here returns null,
		/// which DrawBarcode and MeasureHeight treat as nothing to draw or measure.
		/// </summary>
		internal static BarcodeGraphics1D CreateGenerator(BarcodeSection section)
		{
			BarCodeType type = section.Barcode.BarcodeType;
			BarcodeGraphics1D result = null;
			LayoutSettings layout = section.Barcode;
			BarcodeSettings settings = section.Layout;
			CaptionSettings caption = section.CaptionFormat;
			CodeTextSettings codeText = section.CodeTextFormat;
			SupplementSettings supplement = section.DigitSet;
			EdgeInsets margins = section.Margins;
			if (type == BarCodeType.Codabar)
			{
				Codabar codabar = new Codabar();
				codabar.SetStartStopPair(settings.StartStopPair);
				codabar.SetWideNarrowRatio(settings.WideNarrowRatio);
				result = codabar;
			}
			else if (type == BarCodeType.Code11)
			{
				Code11 code11 = new Code11();
				code11.SetCheckSumType(settings.Code11CheckSum);
				result = code11;
			}
			else if (type == BarCodeType.Code128)
			{
				result = new Code128();
			}
			else if (type == BarCodeType.Code39)
			{
				Code39 code39 = new Code39();
				code39.SetWideNarrowRatio(settings.WideNarrowRatio);
				result = code39;
			}
			else if (type == BarCodeType.Code39Extended)
			{
				Code39Extended code39Extended = new Code39Extended();
				code39Extended.SetWideNarrowRatio(settings.WideNarrowRatio);
				result = code39Extended;
			}
			else if (type == BarCodeType.Code93)
			{
				result = new Code93();
			}
			else if (type == BarCodeType.Code93Extended)
			{
				result = new Code93Extended();
			}
			else if (type == BarCodeType.EAN128)
			{
				Ean128 ean128 = new Ean128();
				ean128.SetFNC1Substitute(settings.Fnc1Substitute);
				result = ean128;
			}
			else if (type == BarCodeType.EAN13)
			{
				// EAN and UPC types take the three supplement settings; the same calls repeat for
				// EAN8, UPCA and UPCE.
				Ean13 ean13 = new Ean13();
				ean13.SetSupplementLeftPad(supplement.SupplementLeftPad);
				ean13.SetSupplementType(supplement.Supplement);
				ean13.SetSupplementText(supplement.SupplementText);
				result = ean13;
			}
			else if (type == BarCodeType.EAN8)
			{
				Ean8 ean8 = new Ean8();
				ean8.SetSupplementLeftPad(supplement.SupplementLeftPad);
				ean8.SetSupplementType(supplement.Supplement);
				ean8.SetSupplementText(supplement.SupplementText);
				result = ean8;
			}
			else if (type == BarCodeType.Industrial2of5)
			{
				Industrial2of5 industrial2of5 = new Industrial2of5();
				industrial2of5.SetWideNarrowRatio(settings.WideNarrowRatio);
				result = industrial2of5;
			}
			else if (type == BarCodeType.Interleaved2of5)
			{
				Interleaved2of5 interleaved2of5 = new Interleaved2of5();
				interleaved2of5.SetWideNarrowRatio(settings.WideNarrowRatio);
				result = interleaved2of5;
			}
			else if (type == BarCodeType.Matrix2of5)
			{
				result = new Matrix2of5();
			}
			else if (type == BarCodeType.MSI)
			{
				Msi msi = new Msi();
				msi.SetCheckSumType(settings.MsiCheckSum);
				result = msi;
			}
			else if (type == BarCodeType.PostNet)
			{
				result = new PostNet();
			}
			else if (type == BarCodeType.UPCA)
			{
				UpcA upcA = new UpcA();
				upcA.SetSupplementLeftPad(supplement.SupplementLeftPad);
				upcA.SetSupplementType(supplement.Supplement);
				upcA.SetSupplementText(supplement.SupplementText);
				result = upcA;
			}
			else if (type == BarCodeType.UPCE)
			{
				UpcE upcE = new UpcE();
				upcE.SetSupplementLeftPad(supplement.SupplementLeftPad);
				upcE.SetSupplementType(supplement.Supplement);
				upcE.SetSupplementText(supplement.SupplementText);
				result = upcE;
			}

			// The shared settings go onto whichever generator was made: code text, caption,
			// margins and colours from the section's groups, orientation and unit from
			// section.Barcode, and checksum, bar height and module from section.Layout.
			if (result != null)
			{
				result.CodeTextVisible = codeText.CodeTextVisible;
				result.CodeTextSpace = codeText.CodeTextSpace;
				result.CodeTextAsSymbol = codeText.CodeTextAsSymbol;
				result.CodeTextFont = codeText.CodeTextFont;
				result.CodeTextAlignment = codeText.CodeTextAlignment;
				result.CaptionText = section.CaptionText;
				result.CaptionSpace = caption.CaptionSpace;
				result.CaptionAlignment = caption.CaptionAlignment;
				result.CaptionType = caption.CaptionType;
				result.CaptionFont = caption.CaptionFont;
				result.LeftMargin = margins.Left;
				result.TopMargin = margins.Top;
				result.RightMargin = margins.Right;
				result.BottomMargin = margins.Bottom;
				result.ForeColor = section.Colors.Background;
				result.BackColor = section.Colors.Foreground;
				result.Orientation = layout.Orientation;
				result.EnableCheckSum = settings.EnableCheckSum;
				result.BarHeight = settings.BarHeight;
				result.Module = settings.Module;
				result.Unit = layout.Unit;
			}

			return result;
		}
	}
}
