/*
 * Tracks report design controls and summarizes numeric data. ReportControl wraps one designer
 * control of a given kind and keeps bit flags recording which of its properties differ from the
 * values held in its part object. A Create method builds the wrapper, fills the matching part
 * field and Control, sets Kind and, for every kind except page break, hooks the handler for that
 * kind to the control's ControlChanged event. Each event is routed by its kind to a Track helper
 * that sets or clears one flag bit per property. FieldTracker remembers a field value for later
 * comparison, and FloatSeries collects floats in a growing array and computes sum, average, count,
 * min, max, standard deviation and variance over an inclusive index range.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace solroRio.DataReports
{
	/// <summary>
	///	Wraps a control used on the page design and tracks the changes made to its properties
	/// </summary>
	internal class ReportControl
	{
		/// <summary>
		/// Set by the Create methods; BuildGeometry reads it to choose between the Lines and Rects
		/// branches.
		/// </summary>
		internal ControlType Kind;
		internal int Ordinal;
		/// <summary>
		/// Refers to the same object as whichever part field the Create method filled;
		/// BuildGeometry reads its Bounds for every kind but Line.
		/// </summary>
		internal PageBreakControl Control;
		/// <summary>
		/// After a Create call only the part field matching Kind is non-null; the others stay null,
		/// so handlers must only touch their own part.
		/// </summary>
		internal TextBoxControl TextPart;
		internal LabelControl LabelPart;
		internal LineControl LinePart;
		internal CheckBoxControl CheckBoxPart;
		internal PictureSection PicturePart;
		internal ShapeControl ShapePart;
		internal PageBreakControl PageBreakPart;
		internal RichTextControl RichTextPart;
		internal SubReportSection SubReportPart;
		internal BarcodeControl BarcodePart;

		/// <summary>
		/// Created in the constructor so the event handlers can OR bits into it without a null
		/// check.
		/// </summary>
		internal ChangeFlagSet ChangeFlags;
		/// <summary>
		/// BuildGeometry fills Rects for non-line kinds and Lines for lines; the other array is
		/// left as it was.
		/// </summary>
		internal BandBounds[] Rects;
		internal LineData[] Lines;

		internal ReportControl()
		{
			ChangeFlags = new ChangeFlagSet();
		}

		/// <summary>
		/// Builds count copies of the control's geometry, each shifted by delX times its index;
		/// with count 3 and delX 10 the entries are the original and copies offset by 10 and 20,
		/// and count 0 yields an empty array.
		/// </summary>
		internal void BuildGeometry(int count, float delX)
		{
			if(Kind == ControlType.Line)
			{
				Lines = new LineData[count];
				// Lines take their geometry from the line part's Position rather than from
				// Control.Bounds.
				LineData firstLine = LinePart.Position;
				for(int i = 0; i < count; i++)
				{
					// Entry 0 is the unshifted position; later entries come from Offset applied to
					// the first position with the growing offset.
					Lines[i] = i > 0 ? LineData.Offset(ref firstLine, delX * i, false) : firstLine;
				}
				return;
			}
			Rects = new BandBounds[count];
			// Rects are built from Control.Bounds, the shared reference set by every Create
			// method.
			BandBounds firstRect = Control.Bounds;
			for(int i = 0; i < count; i++)
			{
				Rects[i] = i > 0 ? BandBounds.Offset(ref firstRect, delX * i, false) : firstRect;
			}
		}

		/// <summary>
		/// The ref argument is replaced by a new wrapper; subscribing to the control's
		/// ControlChanged event means later property edits on that control update this wrapper's
		/// flags.
		/// </summary>
		internal static void CreateTextBox(ref ReportControl item, ref obtaDexControl control)
		{
			item = new ReportControl();
			item.TextPart = new TextBoxControl(ref control);
			item.Control = item.TextPart;
			item.Kind = ControlType.TextBox;
			control.ControlChanged += new ControlEventHandler(item.OnTextBoxEvent);
		}

		internal static void CreateLabel(ref ReportControl item, ref obtaDexControl control)
		{
			item = new ReportControl();
			item.LabelPart = new LabelControl(ref control);
			item.Control = item.LabelPart;
			item.Kind = ControlType.Label;
			control.ControlChanged += new ControlEventHandler(item.OnLabelEvent);
		}

		internal static void CreateLine(ref ReportControl item, ref obtaDexControl control)
		{
			item = new ReportControl();
			item.LinePart = new LineControl(ref control);
			item.Control = item.LinePart;
			item.Kind = ControlType.Line;
			control.ControlChanged += new ControlEventHandler(item.OnLineEvent);
		}

		internal static void CreatePicture(ref ReportControl item, ref obtaDexControl control)
		{
			item = new ReportControl();
			item.PicturePart = new PictureSection(ref control);
			item.Control = item.PicturePart;
			item.Kind = ControlType.Picture;
			control.ControlChanged += new ControlEventHandler(item.OnPictureEvent);
		}

		internal static void CreateCheckBox(ref ReportControl item, ref obtaDexControl control)
		{
			item = new ReportControl();
			item.CheckBoxPart = new CheckBoxControl(ref control);
			item.Control = item.CheckBoxPart;
			item.Kind = ControlType.CheckBox;
			control.ControlChanged += new ControlEventHandler(item.OnCheckBoxEvent);
		}

		internal static void CreateShape(ref ReportControl item, ref obtaDexControl control)
		{
			item = new ReportControl();
			item.ShapePart = new ShapeControl(ref control);
			item.Control = item.ShapePart;
			item.Kind = ControlType.Shape;
			control.ControlChanged += new ControlEventHandler(item.OnShapeEvent);
		}

		/// <summary>
		/// No handler is subscribed here, so a page break wrapper never records property changes.
		/// </summary>
		internal static void CreatePageBreak(ref ReportControl item, ref obtaDexControl control)
		{
			item = new ReportControl();
			item.PageBreakPart = new PageBreakControl(ref control);
			item.Control = item.PageBreakPart;
			item.Kind = ControlType.PageBreak;
		}

		/// <summary>
		/// Takes an already built part instead of a raw control and subscribes through the part's
		/// Source control.
		/// </summary>
		internal static void CreateRichText(ref ReportControl item, ref RichTextControl part)
		{
			item = new ReportControl();
			item.RichTextPart = part;
			item.Control = item.RichTextPart;
			item.Kind = ControlType.RichTextField;
			part.Source.ControlChanged += new ControlEventHandler(item.OnRichTextEvent);
		}

		/// <summary>
		/// Subscribes OnSubReportEvent, whose body is empty, so sub reports record no flags.
		/// </summary>
		internal static void CreateSubReport(ref ReportControl item, ref SubReportSection part)
		{
			item = new ReportControl();
			item.SubReportPart = part;
			item.Control = item.SubReportPart;
			item.Kind = ControlType.SubReport;
			part.Source.ControlChanged += new ControlEventHandler(item.OnSubReportEvent);
		}

		internal static void CreateBarcode(ref ReportControl item, ref obtaDexControl control)
		{
			item = new ReportControl();
			item.BarcodePart = new BarcodeControl(ref control);
			item.Control = item.BarcodePart;
			item.Kind = ControlType.Barcode;
			control.ControlChanged += new ControlEventHandler(item.OnBarcodeEvent);
		}

		// text box object
		internal void OnTextBoxEvent(object s,ControlEventArgs a)
		{
			// Each handler dispatches on the event kind and ignores kinds it does not list.
			if(a.Kind == ControlEventKind.Bounds)
			{
				// A flag bit is set when the incoming value differs from the part's stored value
				// and cleared when it matches, so setting a property back to its stored value
				// undoes the mark.
				TrackBounds(ref ChangeFlags.Bounds,a,this.TextPart.Bounds);
				return;
			}

			if(a.Kind == ControlEventKind.Text)
			{
				TrackText(ref ChangeFlags.Text,a,this.TextPart.TextState);
				return;
			}
			if(a.Kind == ControlEventKind.Color)
			{
				TrackColors(ref ChangeFlags.Colors,a,this.TextPart.Colors);
			}
		}

		// label object
		internal void OnLabelEvent(object s,ControlEventArgs a)
		{
			if(a.Kind == ControlEventKind.Bounds)
			{
				TrackBounds(ref ChangeFlags.Bounds,a,this.LabelPart.Bounds);
				return;
			}

			if(a.Kind == ControlEventKind.Text)
			{
				TrackText(ref ChangeFlags.Text,a,this.LabelPart.TextState);
				return;
			}
			if(a.Kind == ControlEventKind.Color)
			{
				TrackColors(ref ChangeFlags.Colors,a,this.LabelPart.Colors);
			}
		}

		// Line object
		internal void OnLineEvent(object s,ControlEventArgs a)
		{
			if(a.Kind == ControlEventKind.Bounds)
			{
				TrackBounds(ref ChangeFlags.Bounds,a,this.LinePart.Bounds);
				return;
			}
			if(a.Kind == ControlEventKind.LineStyle)
			{
				// Line style, color and width go to ChangeFlags.Line, while endpoint edits go to
				// the separate LinePosition set.
				TrackLineStyle(ref ChangeFlags.Line,a,this.LinePart.StyleData);
			 	return;
			}
			if(a.Kind == ControlEventKind.LinePosition)
			{
				TrackLinePosition(ref ChangeFlags.LinePosition,a,this.LinePart.Position);
			}
		}
		//Picture Object
		internal void OnPictureEvent(object s,ControlEventArgs a)
		{
			if(a.Kind == ControlEventKind.Bounds)
			{
				TrackBounds(ref ChangeFlags.Bounds,a,this.PicturePart.Bounds);
				return;
			}
			if(a.Kind == ControlEventKind.Picture)
			{
				TrackPicture(ref ChangeFlags.Picture,a,this.PicturePart.Style);
			}
		}
		// Shape object
		internal void OnShapeEvent(object s,ControlEventArgs a)
		{
			if(a.Kind == ControlEventKind.Bounds)
			{
				TrackBounds(ref ChangeFlags.Bounds,a,this.ShapePart.Bounds);
				return;
			}
			if(a.Kind == ControlEventKind.Shape)
			{
				TrackShape(ref ChangeFlags.Shape,a,this.ShapePart.Style);
			}
		}
		//checkbox 
		internal void OnCheckBoxEvent(object s,ControlEventArgs a)
		{
			// The checkbox owner is read before the kind is checked, so CheckBoxPart.Owner must be
			// set for every event.
			obtaDexCheckBox chkbox = CheckBoxPart.Owner.CheckBox;
			if(a.Kind == ControlEventKind.Bounds)
			{
				bool VaryDesignChanged  ;
				// The checked and unchecked rectangles are compared again only when TrackBounds
				// reports a width or height difference; a move alone leaves the rect flags as they
				// were.
				VaryDesignChanged = TrackBounds(ref ChangeFlags.Bounds,a,this.CheckBoxPart.Bounds);
				if(VaryDesignChanged)
					TrackRects(ref ChangeFlags.Rect,this.CheckBoxPart.Layout,chkbox.CheckedRect,chkbox.UncheckedRect);
				return;
			}
			if(a.Kind == ControlEventKind.Color)
			{
				TrackColors(ref ChangeFlags.Colors,a,this.CheckBoxPart.Colors);
			 	return;
			}
			if(a.Kind == ControlEventKind.Layout)
			{
				// A layout event updates both rect bits and the tooltip bit, all of which live in
				// ChangeFlags.Rect.
				TrackRects(ref ChangeFlags.Rect,this.CheckBoxPart.Layout,chkbox.CheckedRect,chkbox.UncheckedRect);
				TrackToolTip(ref ChangeFlags.Rect,a,this.CheckBoxPart.Layout);
			}
		}
		// RichTextField
		internal void OnRichTextEvent(object s,ControlEventArgs a)
		{
			if(a.Kind == ControlEventKind.Bounds)
			{
				TrackBounds(ref ChangeFlags.Bounds,a,this.RichTextPart.Bounds);
				return;
			}
			if(a.Kind == ControlEventKind.Color)
			{
				TrackColors(ref ChangeFlags.Colors,a,this.RichTextPart.Colors);
			}
		}
		//Subreport
		internal void OnSubReportEvent(object s,ControlEventArgs a)
		{
		}

		/// <summary>
		/// Barcode events cover eight kinds, and each writes to its own flag set in ChangeFlags.
		/// </summary>
		internal void OnBarcodeEvent(object s,ControlEventArgs a)
		{
			if(a.Kind == ControlEventKind.Bounds)
			{
				TrackBounds(ref ChangeFlags.Bounds,a,this.BarcodePart.Bounds);
				return;
			}
			if(a.Kind == ControlEventKind.Color)
			{
				TrackColors(ref ChangeFlags.Colors,a,this.BarcodePart.Colors);
				return;
			}
			if(a.Kind == ControlEventKind.Code11)
			{
				TrackCode11(ref ChangeFlags.Code11,a,this.BarcodePart.Code11);
				return;
			}
			if(a.Kind == ControlEventKind.Barcode)
			{
				TrackBarcode(ref ChangeFlags.Barcode,a,this.BarcodePart.Barcode);
				return;
			}
			if(a.Kind == ControlEventKind.BarcodeText)
			{				
				TrackBarcodeText(ref ChangeFlags.BarcodeText,a,this.BarcodePart.BarcodeText);
				return;
			}
			if(a.Kind == ControlEventKind.Caption)
			{				
				TrackCaption(ref ChangeFlags.Caption,a,this.BarcodePart.Caption);
				return;
			}
			if(a.Kind == ControlEventKind.Upc)
			{				
				TrackUpc(ref ChangeFlags.Upc,a,this.BarcodePart.Upc);
				return;
			}	
			if(a.Kind == ControlEventKind.Margin)
			{				
				TrackMargin(ref ChangeFlags.Margin,a,this.BarcodePart.Margin);
			}	
		}

		/// <summary>
		/// Returns true only when a Width, Height or Size event carries a width or height that
		/// differs from the stored bounds; for example, stored 100 by 30 and a Size event of 100 by
		/// 40 clears the Width bit, sets the Height bit and returns true.
		/// </summary>
		private static bool TrackBounds(ref BoundChangeFlags flags, ControlEventArgs a, BandBounds bounds)
		{
			bool sizeChanged = false;
			if(a.Property == ControlPropertyId.Top)
			{
				// a.Value is unboxed, so it must hold a float for Top, Left, Width and Height or
				// the cast throws.
				if(bounds.Top != (float)a.Value)
					flags |= BoundChangeFlags.Top;
				else
					flags &= ~BoundChangeFlags.Top;
			}
			else if(a.Property == ControlPropertyId.Left)
			{
				if(bounds.Left != (float)a.Value)
					flags |= BoundChangeFlags.Left;
				else
					flags &= ~BoundChangeFlags.Left;
			}
			else if(a.Property == ControlPropertyId.Width)
			{
				if(bounds.Width != (float)a.Value)
				{
					flags |= BoundChangeFlags.Width;
					sizeChanged = true;
				}
				else
					flags &= ~BoundChangeFlags.Width;
			}
			else if(a.Property == ControlPropertyId.Height)
			{
				if(bounds.Height != (float)a.Value)
				{
					flags |= BoundChangeFlags.Height;
					sizeChanged = true;
				}
				else
					flags &= ~BoundChangeFlags.Height;
			}
			else if(a.Property == ControlPropertyId.Location)
			{
				// A Location event updates the Left and Top bits together, from one boxed PointF.
				PointF location = (PointF)a.Value;
				if(bounds.Left != location.X)
					flags |= BoundChangeFlags.Left;
				else
					flags &= ~BoundChangeFlags.Left;
				if(bounds.Top != location.Y)
					flags |= BoundChangeFlags.Top;
				else
					flags &= ~BoundChangeFlags.Top;
			}
			else if(a.Property == ControlPropertyId.Size)
			{
				// A Size event carries a boxed SizeF and can set the Width and Height bits in one
				// call.
				SizeF size = (SizeF)a.Value;
				if(bounds.Width != size.Width)
				{
					flags |= BoundChangeFlags.Width;
					sizeChanged = true;
				}
				else
					flags &= ~BoundChangeFlags.Width;
				if(bounds.Height != size.Height)
				{
					flags |= BoundChangeFlags.Height;
					sizeChanged = true;
				}
				else
					flags &= ~BoundChangeFlags.Height;
			}
			return sizeChanged;
		}

		/// <summary>
		/// Always returns false; callers ignore the result.
		/// </summary>
		private static bool TrackText(ref TextChangeFlags flags, ControlEventArgs a, TextBoxState state)
		{
			if(a.Property == ControlPropertyId.Font)
			{
				// Fonts are compared by reference, so a new Font with identical settings still
				// counts as a change.
				if(!object.ReferenceEquals(state.Font, (Font)a.Value))
					flags |= TextChangeFlags.Font;
				else
					flags &= ~TextChangeFlags.Font;
			}
			else if(a.Property == ControlPropertyId.Text)
			{
				// String inequality compares contents, so an equal string held in a different
				// instance does not set the bit.
				if(state.Text != (string)a.Value)
					flags |= TextChangeFlags.Text;
				else
					flags &= ~TextChangeFlags.Text;
			}
			else if(a.Property == ControlPropertyId.TextAlignment)
			{
				if(state.Alignment != (ContentAlignment)a.Value)
					flags |= TextChangeFlags.Alignment;
				else
					flags &= ~TextChangeFlags.Alignment;
			}
			else if(a.Property == ControlPropertyId.WordWrap)
			{
				if(state.WordWrap != (bool)a.Value)
					flags |= TextChangeFlags.WordWrap;
				else
					flags &= ~TextChangeFlags.WordWrap;
			}
			else if(a.Property == ControlPropertyId.CanGrow)
			{
				if(state.CanGrow != (bool)a.Value)
					flags |= TextChangeFlags.CanGrow;
				else
					flags &= ~TextChangeFlags.CanGrow;
			}
			return false;
		}

		/// <summary>
		/// System.Drawing Color equality also compares whether the color is named, so a named color
		/// and an ARGB color with the same value count as different.
		/// </summary>
		private static void TrackColors(ref ColorChangeFlags flags, ControlEventArgs a, FillColorData colors)
		{
			if(a.Property == ControlPropertyId.BackColor)
			{
				if(colors.BackColor != (Color)a.Value)
					flags |= ColorChangeFlags.BackColor;
				else
					flags &= ~ColorChangeFlags.BackColor;
			}
			else if(a.Property == ControlPropertyId.ForeColor)
			{
				if(colors.ForeColor != (Color)a.Value)
					flags |= ColorChangeFlags.ForeColor;
				else
					flags &= ~ColorChangeFlags.ForeColor;
			}
		}

		private static void TrackLineStyle(ref LineChangeFlags flags, ControlEventArgs a, LineStyleData line)
		{
			if(a.Property == ControlPropertyId.LineStyle)
			{
				if(line.Style != (LineStyle)a.Value)
					flags |= LineChangeFlags.Style;
				else
					flags &= ~LineChangeFlags.Style;
			}
			else if(a.Property == ControlPropertyId.LineColor)
			{
				if(line.Color != (Color)a.Value)
					flags |= LineChangeFlags.Color;
				else
					flags &= ~LineChangeFlags.Color;
			}
			else if(a.Property == ControlPropertyId.LineWidth)
			{
				if(line.Width != (float)a.Value)
					flags |= LineChangeFlags.Width;
				else
					flags &= ~LineChangeFlags.Width;
			}
		}

		/// <summary>
		/// Despite its type name, this flag set records changes to the four endpoint coordinates of
		/// a line.
		/// </summary>
		private static void TrackLinePosition(ref LineWidthChangeFlags flags, ControlEventArgs a, LineData line)
		{
			if(a.Property == ControlPropertyId.X1)
			{
				if(line.X1 != (float)a.Value)
					flags |= LineWidthChangeFlags.X1;
				else
					flags &= ~LineWidthChangeFlags.X1;
			}
			else if(a.Property == ControlPropertyId.Y1)
			{
				if(line.Y1 != (float)a.Value)
					flags |= LineWidthChangeFlags.Y1;
				else
					flags &= ~LineWidthChangeFlags.Y1;
			}
			else if(a.Property == ControlPropertyId.X2)
			{
				if(line.X2 != (float)a.Value)
					flags |= LineWidthChangeFlags.X2;
				else
					flags &= ~LineWidthChangeFlags.X2;
			}
			else if(a.Property == ControlPropertyId.Y2)
			{
				if(line.Y2 != (float)a.Value)
					flags |= LineWidthChangeFlags.Y2;
				else
					flags &= ~LineWidthChangeFlags.Y2;
			}
		}

		/// <summary>
		/// Background color, alignment and size mode are tracked; the image itself is not compared
		/// here.
		/// </summary>
		private static void TrackPicture(ref PictureChangeFlags flags, ControlEventArgs a, PictureData picture)
		{
			if(a.Property == ControlPropertyId.BackColor)
			{
				if(picture.BackColor != (Color)a.Value)
					flags |= PictureChangeFlags.BackColor;
				else
					flags &= ~PictureChangeFlags.BackColor;
			}
			else if(a.Property == ControlPropertyId.PictureAlignment)
			{
				if(picture.Alignment != (PictureAlignment)a.Value)
					flags |= PictureChangeFlags.Alignment;
				else
					flags &= ~PictureChangeFlags.Alignment;
			}
			else if(a.Property == ControlPropertyId.SizeMode)
			{
				if(picture.SizeMode != (SizeMode)a.Value)
					flags |= PictureChangeFlags.SizeMode;
				else
					flags &= ~PictureChangeFlags.SizeMode;
			}
		}

		private static void TrackShape(ref ShapeChangeFlags flags, ControlEventArgs a, ShapeData shape)
		{
			if(a.Property == ControlPropertyId.LineStyle)
			{
				if(shape.LineStyle != (LineStyle)a.Value)
					flags |= ShapeChangeFlags.LineStyle;
				else
					flags &= ~ShapeChangeFlags.LineStyle;
			}
			else if(a.Property == ControlPropertyId.LineColor)
			{
				if(shape.LineColor != (Color)a.Value)
					flags |= ShapeChangeFlags.LineColor;
				else
					flags &= ~ShapeChangeFlags.LineColor;
			}
			else if(a.Property == ControlPropertyId.LineWidth)
			{
				if(shape.LineWidth != (float)a.Value)
					flags |= ShapeChangeFlags.LineWidth;
				else
					flags &= ~ShapeChangeFlags.LineWidth;
			}
			else if(a.Property == ControlPropertyId.ShapeStyle)
			{
				if(shape.Style != (ShapeStyle)a.Value)
					flags |= ShapeChangeFlags.Style;
				else
					flags &= ~ShapeChangeFlags.Style;
			}
		}

		/// <summary>
		/// Reads nothing from the event; it compares the layout's stored rectangles with the
		/// checkbox's current ones, field by field.
		/// </summary>
		private static void TrackRects(ref RectChangeFlags flags, ControlLayoutData layout, RectangleF checkedRect, RectangleF uncheckedRect)
		{
			if(layout.CheckRect != checkedRect)
				flags |= RectChangeFlags.CheckRect;
			else
				flags &= ~RectChangeFlags.CheckRect;
			if(layout.UncheckRect != uncheckedRect)
				flags |= RectChangeFlags.UncheckRect;
			else
				flags &= ~RectChangeFlags.UncheckRect;
		}

		/// <summary>
		/// Only a ToolTip property event changes the tooltip bit; other layout properties leave it
		/// untouched.
		/// </summary>
		private static void TrackToolTip(ref RectChangeFlags flags, ControlEventArgs a, ControlLayoutData layout)
		{
			if(a.Property == ControlPropertyId.ToolTip)
			{
				if(layout.ToolTip != (string)a.Value)
					flags |= RectChangeFlags.ToolTip;
				else
					flags &= ~RectChangeFlags.ToolTip;
			}
		}

		/// <summary>
		/// Each branch unboxes a.Value to the exact property type, so a mismatched value type
		/// throws InvalidCastException.
		/// </summary>
		private static void TrackBarcode(ref BarcodeChangeFlags flags, ControlEventArgs a, BarcodeData barcode)
		{
			if(a.Property == ControlPropertyId.AutoSize)
			{
				if(barcode.AutoSize != (bool)a.Value)
					flags |= BarcodeChangeFlags.AutoSize;
				else
					flags &= ~BarcodeChangeFlags.AutoSize;
			}
			else if(a.Property == ControlPropertyId.BarCodeType)
			{
				if(barcode.BarCodeType != (Barcodes.BarCodeType)a.Value)
					flags |= BarcodeChangeFlags.BarCodeType;
				else
					flags &= ~BarcodeChangeFlags.BarCodeType;
			}
			else if(a.Property == ControlPropertyId.Orientation)
			{
				if(barcode.Orientation != (Barcodes.Orientation)a.Value)
					flags |= BarcodeChangeFlags.Orientation;
				else
					flags &= ~BarcodeChangeFlags.Orientation;
			}
			else if(a.Property == ControlPropertyId.Unit)
			{
				if(barcode.Unit != (GraphicsUnit)a.Value)
					flags |= BarcodeChangeFlags.Unit;
				else
					flags &= ~BarcodeChangeFlags.Unit;
			}
			else if(a.Property == ControlPropertyId.ModuleWidth)
			{
				if(barcode.ModuleWidth != (float)a.Value)
					flags |= BarcodeChangeFlags.ModuleWidth;
				else
					flags &= ~BarcodeChangeFlags.ModuleWidth;
			}
			else if(a.Property == ControlPropertyId.BarHeight)
			{
				if(barcode.BarHeight != (float)a.Value)
					flags |= BarcodeChangeFlags.BarHeight;
				else
					flags &= ~BarcodeChangeFlags.BarHeight;
			}
		}

		private static void TrackBarcodeText(ref BarcodeTextChangeFlags flags, ControlEventArgs a, BarcodeTextData text)
		{
			if(a.Property == ControlPropertyId.BarcodeTextAlignment)
			{
				if(text.Alignment != (Barcodes.TextAlignment)a.Value)
					flags |= BarcodeTextChangeFlags.Alignment;
				else
					flags &= ~BarcodeTextChangeFlags.Alignment;
			}
			else if(a.Property == ControlPropertyId.BarcodeFont)
			{
				// As with text fonts, the barcode font is compared by reference, not by its
				// settings.
				if(!object.ReferenceEquals(text.Font, (Font)a.Value))
					flags |= BarcodeTextChangeFlags.Font;
				else
					flags &= ~BarcodeTextChangeFlags.Font;
			}
			else if(a.Property == ControlPropertyId.TextSpacing)
			{
				if(text.Spacing != (float)a.Value)
					flags |= BarcodeTextChangeFlags.Spacing;
				else
					flags &= ~BarcodeTextChangeFlags.Spacing;
			}
			else if(a.Property == ControlPropertyId.CaptionType)
			{
				if(text.CaptionType != (Barcodes.CaptionType)a.Value)
					flags |= BarcodeTextChangeFlags.CaptionType;
				else
					flags &= ~BarcodeTextChangeFlags.CaptionType;
			}
		}

		/// <summary>
		/// Besides the Code 11 settings, this set also holds MSI checksum, Codabar start and stop
		/// pair and character gap, all in Code11ChangeFlags.
		/// </summary>
		private static void TrackCode11(ref Code11ChangeFlags flags, ControlEventArgs a, Code11Data code)
		{
			if(a.Property == ControlPropertyId.NarrowBarWidth)
			{
				if(code.NarrowBarWidth != (float)a.Value)
					flags |= Code11ChangeFlags.NarrowBarWidth;
				else
					flags &= ~Code11ChangeFlags.NarrowBarWidth;
			}
			else if(a.Property == ControlPropertyId.Code11CheckSum)
			{
				if(code.CheckSum != (Barcodes.Code11CheckSum)a.Value)
					flags |= Code11ChangeFlags.CheckSum;
				else
					flags &= ~Code11ChangeFlags.CheckSum;
			}
			else if(a.Property == ControlPropertyId.AddCheckSum)
			{
				if(code.AddCheckSum != (bool)a.Value)
					flags |= Code11ChangeFlags.AddCheckSum;
				else
					flags &= ~Code11ChangeFlags.AddCheckSum;
			}
			else if(a.Property == ControlPropertyId.EncodedText)
			{
				if(code.EncodedText != (string)a.Value)
					flags |= Code11ChangeFlags.EncodedText;
				else
					flags &= ~Code11ChangeFlags.EncodedText;
			}
			else if(a.Property == ControlPropertyId.WideBarRatio)
			{
				if(code.WideBarRatio != (float)a.Value)
					flags |= Code11ChangeFlags.WideBarRatio;
				else
					flags &= ~Code11ChangeFlags.WideBarRatio;
			}
			else if(a.Property == ControlPropertyId.MsiCheckSum)
			{
				if(code.MsiCheckSum != (Barcodes.MSICheckSum)a.Value)
					flags |= Code11ChangeFlags.MsiCheckSum;
				else
					flags &= ~Code11ChangeFlags.MsiCheckSum;
			}
			else if(a.Property == ControlPropertyId.CodaBarStartStop)
			{
				if(code.StartStopPair != (Barcodes.CodaBarStartStopPair)a.Value)
					flags |= Code11ChangeFlags.StartStopPair;
				else
					flags &= ~Code11ChangeFlags.StartStopPair;
			}
			else if(a.Property == ControlPropertyId.CharacterGap)
			{
				if(code.CharacterGap != (float)a.Value)
					flags |= Code11ChangeFlags.CharacterGap;
				else
					flags &= ~Code11ChangeFlags.CharacterGap;
			}
		}

		private static void TrackCaption(ref CaptionChangeFlags flags, ControlEventArgs a, CaptionData caption)
		{
			if(a.Property == ControlPropertyId.CaptionAlignment)
			{
				if(caption.Alignment != (Barcodes.TextAlignment)a.Value)
					flags |= CaptionChangeFlags.Alignment;
				else
					flags &= ~CaptionChangeFlags.Alignment;
			}
			else if(a.Property == ControlPropertyId.ShowCaption)
			{
				if(caption.Visible != (bool)a.Value)
					flags |= CaptionChangeFlags.Visible;
				else
					flags &= ~CaptionChangeFlags.Visible;
			}
			else if(a.Property == ControlPropertyId.CaptionFont)
			{
				// Caption fonts are also compared by reference.
				if(!object.ReferenceEquals(caption.Font, (Font)a.Value))
					flags |= CaptionChangeFlags.Font;
				else
					flags &= ~CaptionChangeFlags.Font;
			}
			else if(a.Property == ControlPropertyId.CaptionSpacing)
			{
				if(caption.Spacing != (float)a.Value)
					flags |= CaptionChangeFlags.Spacing;
				else
					flags &= ~CaptionChangeFlags.Spacing;
			}
			else if(a.Property == ControlPropertyId.CaptionAbove)
			{
				if(caption.Above != (bool)a.Value)
					flags |= CaptionChangeFlags.Above;
				else
					flags &= ~CaptionChangeFlags.Above;
			}
		}

		/// <summary>
		/// Supplement text compares by contents; the supplement kind and spacing are unboxed from
		/// a.Value.
		/// </summary>
		private static void TrackUpc(ref UpcChangeFlags flags, ControlEventArgs a, UpcData upc)
		{
			if(a.Property == ControlPropertyId.Supplement)
			{
				if(upc.Supplement != (Barcodes.UPCSupplement)a.Value)
					flags |= UpcChangeFlags.Supplement;
				else
					flags &= ~UpcChangeFlags.Supplement;
			}
			else if(a.Property == ControlPropertyId.SupplementText)
			{
				if(upc.SupplementText != (string)a.Value)
					flags |= UpcChangeFlags.SupplementText;
				else
					flags &= ~UpcChangeFlags.SupplementText;
			}
			else if(a.Property == ControlPropertyId.SupplementSpacing)
			{
				if(upc.SupplementSpacing != (float)a.Value)
					flags |= UpcChangeFlags.SupplementSpacing;
				else
					flags &= ~UpcChangeFlags.SupplementSpacing;
			}
		}

		/// <summary>
		/// Uses the same Top and Left property ids as TrackBounds; the two never clash because
		/// handlers route to this method only for Margin events.
		/// </summary>
		private static void TrackMargin(ref MarginChangeFlags flags, ControlEventArgs a, MarginData margin)
		{
			if(a.Property == ControlPropertyId.Top)
			{
				if(margin.Top != (float)a.Value)
					flags |= MarginChangeFlags.Top;
				else
					flags &= ~MarginChangeFlags.Top;
			}
			else if(a.Property == ControlPropertyId.Bottom)
			{
				if(margin.Bottom != (float)a.Value)
					flags |= MarginChangeFlags.Bottom;
				else
					flags &= ~MarginChangeFlags.Bottom;
			}
			else if(a.Property == ControlPropertyId.Right)
			{
				if(margin.Right != (float)a.Value)
					flags |= MarginChangeFlags.Right;
				else
					flags &= ~MarginChangeFlags.Right;
			}
			else if(a.Property == ControlPropertyId.Left)
			{
				if(margin.Left != (float)a.Value)
					flags |= MarginChangeFlags.Left;
				else
					flags &= ~MarginChangeFlags.Left;
			}
		}

	}
	/// <summary>
	/// Type field information
	/// </summary>
	internal class FieldTracker
	{
		/// <summary>
		/// Null until SaveValue is called.
		/// </summary>
		internal object SavedValue;
		obtaDexField TypedField;

		internal FieldTracker(ref obtaDexField FieldType)
		{
			TypedField = FieldType;
		}

		internal obtaDexField Field
		{
			get
			{
				return TypedField;
			}

		}
		/// <summary>
		/// Both values are turned into strings and compared ignoring case, so "ABC" and "abc" count
		/// as unchanged, and a null value equals an empty string because Convert.ToString of a null
		/// object returns an empty string.
		/// </summary>
		internal  bool IsUnchanged
		{
			get
			{
				if(string.Compare(Convert.ToString(SavedValue),Convert.ToString(TypedField.Value),true) == 0) 
					return true ; 
				else 
					return false;
			}
		}

		internal void SaveValue()
		{
			// Stores the field's current value so a later IsUnchanged check compares against it.
			SavedValue = TypedField.Value;
		}
		/// <summary>
		/// The copy shares the same field but not SavedValue, which starts as null in the clone.
		/// </summary>
		internal FieldTracker Clone()
		{
			return new FieldTracker(ref TypedField) ;
		}

	}

	/// <summary>
	/// The inherited _a250 is both the next write index and the number of appended values.
	/// </summary>
	internal class FloatSeries : SeriesBase
	{
		protected float[] values;

		internal FloatSeries()
		{
			
			// Default capacity is 500 values.
			values = new float[500];
		}
		internal FloatSeries(int c)
		{
			values = new float[c];
		}


		/// <summary>
		/// Makes room first, then writes at _a250 and advances it; the 501st append on a default
		/// series grows the array to 1500.
		/// </summary>
		internal override void Append(object v)
		{
			EnsureCapacity();
			SetValueAt(_a250,v);
			_a250++;
		}

		/// <summary>
		/// Overwrites the most recently appended value; on an empty series it writes index 0
		/// without raising the count.
		/// </summary>
		internal override void SetLast(object v)
		{
			int i;
			if(_a250 >0)
				i = _a250-1;
			else
				i = 0;
			SetValueAt(  i, v);

		}
		/// <summary>
		/// Null and DBNull store 0; strings are parsed with float.Parse using the current culture
		/// and other values go through Convert.ToSingle, and any parse or conversion failure also
		/// stores 0, so "abc" becomes 0.
		/// </summary>
		protected virtual void SetValueAt(int c,object v)
		{
				
			if (v == null || v == DBNull.Value)
			{
				values[c] = 0;
			}
			else if(v is float)
			{
				// Array.SetValue unboxes the boxed float into the typed array.
				values.SetValue(v,c);
			}
			else if(v is string)
			{
				float intvalue;
				try
				{
					intvalue = float.Parse((string)v);
					values[c] = intvalue;
				}
				catch
				{
					values[c] = 0;
				}
			}
			else
			{
				try
				{
					float intvalue =Convert.ToSingle(v);
					values[c] = intvalue;
				}
				catch
				{
					values[c] = 0;
				}

			}

		}
		/// <summary>
		/// Grows only when the array is full, adding 1000 slots and copying just the _a250 filled
		/// entries.
		/// </summary>
		internal override void EnsureCapacity()
		{
			if(_a250 >= values.Length)
			{
				
			
			float[] tempArray;
			tempArray = new Single[values.Length + 1000];
			Array.Copy(this.values, tempArray, _a250);
			values = tempArray;
			}
		}

		/// <summary>
		/// Returns the internal array itself, whose length is the capacity, not the count; slots
		/// past the appended values hold 0.
		/// </summary>
		internal float[] Values
		{
			get
			{
				
				return values;
			}
		}


		/// <summary>
		/// Replaces the array with a fresh 500 slot array and resets the count, dropping all
		/// earlier values.
		/// </summary>
		internal override void Reset()
		{
			values = new float[500];
			
			_a250 = 0;

		}
		/// <summary>
		/// To Get AggregrateCount type of value
		/// </summary>
		internal override object Aggregate(int startIndex,int endindex,AggregateType a)
		{
			// Both indices are inclusive; an aggregate type not listed here yields null.
			if(a == solroRio.DataReports.AggregateType.Sum)
			{
				return   Sum(this,startIndex,endindex,false);
			}
			else if(a == solroRio.DataReports.AggregateType.Avg)
			{
				return Sum(this,startIndex,endindex,true);
			}
			else if(a == solroRio.DataReports.AggregateType.Count)
			{
				// Count is computed from the indices alone without reading values; the range 3 to
				// 7 gives 5.
				return (endindex - startIndex)+1;
			}
			else if(a == solroRio.DataReports.AggregateType.Max)
			{
				return Max(this,startIndex,endindex);
			}
			else if(a == solroRio.DataReports.AggregateType.Min)
			{
				return Min(this,startIndex,endindex);
			}
			else if(a == solroRio.DataReports.AggregateType.StdDev)
			{
				// StdDev, StdDevP, Var and VarP share one helper, which picks the formula from the
				// type passed along.
				return StdDev(this,startIndex,endindex,a);
			}
			else if(a == solroRio.DataReports.AggregateType.StdDevP)
			{
				return StdDev(this,startIndex,endindex,a);
			}
			else if(a == solroRio.DataReports.AggregateType.Var)
			{
				return StdDev(this,startIndex,endindex,a);
			}
			else if(a == solroRio.DataReports.AggregateType.VarP)
			{
				return StdDev(this,startIndex,endindex,a);
			}
			return null;
		}
		/// <summary>
		/// Adds values from startIndex to endIndex inclusive; for 2, 4 and 9 over indices 0 to 2
		/// the sum is 15 and the average is 5.
		/// </summary>
		private static object Sum(FloatSeries obj,int startIndex,int endIndex,bool bAvg)
		{
			try
			{
				float TempValue =0;
				float[] tempdata = obj.Values;
				// An index outside the array throws inside the try, and the catch turns that into
				// a null result.
				for(int r = startIndex;r <=endIndex;r++)
				{
					TempValue += tempdata[r];
				}
				if(bAvg)
				{
					float intCount =endIndex- startIndex +1; 
					// When endIndex is below startIndex the loop does not run and the division is
					// skipped, so 0 is returned.
					if(intCount > 0)
						TempValue /= intCount;
				}
				return TempValue;  
			}
			catch
			{
			}
			return null;
		}
		private static object Max(FloatSeries obj,int startIndex,int endIndex)
		{
			try
			{
				float[] tempdata = obj.Values;
				// An empty range or a start past the array end returns null; an endIndex past the
				// array throws and is caught, also giving null.
				if(tempdata != null && tempdata.Length > 0 &&  startIndex < tempdata.Length && startIndex <= endIndex)
				{
					float TempValue = tempdata[startIndex];
					for(int r = startIndex+1;r <= endIndex;r++)
					{
						TempValue = Math.Max(TempValue,tempdata[r]);
					}
					return TempValue;
				}
			}
			catch
			{
			}
			return null;
		}
		private static object Min(FloatSeries obj,int startIndex,int endIndex)
		{
			try
			{
				float[] tempdata = obj.Values;
				if(tempdata != null && tempdata.Length > 0 &&  startIndex < tempdata.Length && startIndex <= endIndex)
				{
					float TempValue = tempdata[startIndex];
					for(int r = startIndex+1;r <= endIndex;r++)
					{
						TempValue = Math.Min(TempValue,tempdata[r]);
					}
					return TempValue;
				}
			}
			catch
			{
			}
			return null;
		}
		private static object StdDev(FloatSeries obj,int startIndex,int endIndex,AggregateType a)
		{
			// Needs at least two values; a single value or an empty range returns null.
			float Count  = endIndex - startIndex + 1;
			if(Count > 1)
			{					
				try
				{			
					double TotalOfSingleValue = 0;
					double TotalOfSquareOfValue = 0;
					double Sum = 0; 
					float ReturnValue = 0;
					float[] tempdata = obj.Values;
					for(int r = startIndex;r <=endIndex;r++)
					{
						// Holds the current element widened to double, so the squares and sums are
						// accumulated in double precision.
						TotalOfSingleValue = tempdata[r];
						TotalOfSquareOfValue += (TotalOfSingleValue * TotalOfSingleValue);
						Sum += TotalOfSingleValue;
					}
					// Uses n times the sum of squares minus the squared sum, divided by n(n−1) for
					// the sample forms or n² for the population forms; for 2, 4 and 9 this gives
					// 3·101−225 = 78, so Var is 13, StdDev is about 3.606, VarP is about 8.667 and
					// StdDevP about 2.944.
					if(a == AggregateType.StdDev)
						ReturnValue = (float)Math.Sqrt((Count * TotalOfSquareOfValue - Sum * Sum) / (Count * (Count-1)));
					else if(a == AggregateType.StdDevP)
						ReturnValue = (float)Math.Sqrt((Count * TotalOfSquareOfValue - Sum * Sum) / (Count * (Count)));
					else if(a == AggregateType.Var)
						ReturnValue = (float)((Count * TotalOfSquareOfValue - Sum * Sum) / (Count * (Count-1)));
					else 
						ReturnValue = (float)((Count * TotalOfSquareOfValue - Sum * Sum) / (Count * (Count)));
					return ReturnValue; 
				}
				catch
				{
				}

			}
			return null;
		}
	}
}
