/*
 * Gives one view over a single report control at a time. A Load method copies that control's
 * settings objects into fields and nulls the ones its kind lacks, and the properties read from
 * those fields. Type-specific getters fall back to fixed defaults when their settings field is
 * null, and setters write only to whichever settings object is present. Colour, line and image
 * getters return values cached at load, while their setters write to the control's own objects, so
 * those getters show a change only after the control is loaded again. SectionContext picks the
 * Load method by control type and refills the same instance for each control.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using solroRio.DataReports;

using solroRio.DataReports.Barcodes;

namespace solroRio.DataReports
{
	public class ControlContext
	{
			public virtual float X
			{
				get
				{
				return bound_control.Left;
				}
			}

			public virtual float Y
			{
				get
				{
				return bound_control.Top;
				}
			}

			public virtual float Width
			{
				get
				{
				return bound_control.Right;
				}
			}


			public virtual float Height
			{
				get
				{
				return bound_control.Bottom;
				}
			}


			public virtual bool Visible
			{
				get
				{
				return l_control.Visible;
				}
				
				set
				{
				l_control.Visible = value;
				}
			}


			public virtual Border Border
			{
				get
				{
				return l_control.Border;
				}
				
				set
				{
				l_control.Border = value;
				}
			}


			/// <summary>
			/// ForeColor pairs with the colour pair's Background, matching how every Load method
			/// fills fore_color; the setter does nothing for kinds without a colour pair.
			/// </summary>
			public virtual Color ForeColor
			{
				get
				{
				return fore_color;
				}
				
				set
				{
				if (box_info != null)
				box_info.Background = value;
				}
			}


			/// <summary>
			/// BackColor pairs with the colour pair's Foreground; without one, the first present of
			/// picture style or cross-section style takes the value, and kinds with neither ignore
			/// it.
			/// </summary>
			public virtual Color BackColor
			{
				get
				{
				return back_color;
				}
				
				set
				{
				if (box_info != null)
				box_info.Foreground = value;
				else if (picture_info != null)
				picture_info.Color = value;
				else if (cs_ctrl_info != null)
				cs_ctrl_info.BackColor = value;
				}
			}


			public virtual Font Font
			{
				get
				{
					if (text_info != null)
						return text_info.Font;
					return null;
				}
				
				set
				{
					if (text_info != null)
					text_info.Font = value;
				}
			}


			/// <summary>
			/// Ordinary controls report no transparency; WMContext overrides both members to return
			/// the watermark's own values.
			/// </summary>
			public virtual int TextTransparency
			{
				get
				{
				return 0;
				}
			}


			public virtual int ImageTransparency
			{
				get
				{
				return 0;
				}
			}


			/// <summary>
			/// Stays -1 unless the control was loaded as a text box, where LoadTextBox derives it
			/// from the renderer's line height.
			/// </summary>
			public float LineHeight
			{
				get
				{
				return line_h;
				}
			}


			/// <summary>
			/// Reads and writes the text style's Text, which LoadTextBox and the Value setter pass
			/// to TextBoxLayout.FormatValue with the value; null when the control has no text
			/// style.
			/// </summary>
			public string OutputFormat
			{
				get
				{
					if (text_info != null)
						return text_info.Text;
					return null;
				}
				
				set
				{
					if (text_info != null)
					text_info.Text = value;
				}
			}


			public virtual ContentAlignment TextAlign
			{
				get
				{
					if (text_info != null)
						return text_info.Alignment;
					return ContentAlignment.TopLeft;
				}
				
				set
				{
					if (text_info != null)
					text_info.Alignment = value;
				}
			}


			public bool WordWrap
			{
				get
				{
					if (text_info != null)
						return text_info.WordWrap;
					return false;
				}
				
				set
				{
					if (text_info != null)
					text_info.WordWrap = value;
				}
			}


			public virtual bool RightToLeft
			{
				get
				{
					if (text_info != null)
						return text_info.RightToLeft;
					return false;
				}
				
				set
				{
					if (text_info != null)
					text_info.RightToLeft = value;
				}
			}


			public virtual Angle TextAngle
			{
				get
				{
					if (text_info != null)
						return text_info.Angle;
					return Angle.Angle0;
				}
				
				set
				{
					if (text_info != null)
					text_info.Angle = value;
				}
			}


			/// <summary>
			/// Only LoadCheckBox keeps a positioned-text binding, so both rectangles are Empty for
			/// every other kind.
			/// </summary>
			public RectangleF TextRectangle
			{
				get
				{
					if (text_pos != null)
						return text_pos.Box;
					return RectangleF.Empty;
				}
			}


			public RectangleF ClipRectangle
			{
				get
				{
					if (text_pos != null)
						return text_pos.TextBox;
					return RectangleF.Empty;
				}
			}


			/// <summary>
			/// Returns the string cached at load or by the Value setter; assigning goes through
			/// Value, so it takes effect only on labels and text boxes.
			/// </summary>
			public virtual string Text
			{
				get
				{
				return m_rawValue;
				}
				
				set
				{
				Value = value;
				}
			}


			public bool Checked
			{
				get
				{
					if (l_control.Type() == ControlType.CheckBox)
						return ((CheckBoxItem) l_control).IsChecked;
					return false;
				}
				
				set
				{
					if (l_control.Type() == ControlType.CheckBox)
						((CheckBoxItem) l_control).IsChecked = value;
				}
			}


			/// <summary>
			/// Only labels and text boxes accept a value; every other kind ignores the assignment.
			/// Spans are cleared before the value is set because LoadField and LoadTextBox prefer
			/// span text over the value whenever spans exist.
			/// </summary>
			public object Value
			{
				get
				{
				return m_value;
				}
				
				set
				{
					if (ControlType == ControlType.Label || ControlType == ControlType.TextBox)
					{
						l_control.SetSpans(null);
						l_control.SetValue(value);
						m_value = value;
						if (value == null)
						{
						// A null value caches an empty string rather than null.
						m_rawValue = String.Empty;
						}
						else
						{
						// A non-null value is cached as its string form; a text box formats it as
						// LoadTextBox does.
						m_rawValue = ControlType == ControlType.TextBox ? TextBoxLayout.FormatValue(value, text_info.Text) : value.ToString();
						}
					}
				}
			}


			/// <summary>
			/// The three line setters share one order: line settings first, then shape settings,
			/// then cross-section style; a kind with none of these ignores the value.
			/// </summary>
			public Color LineColor
			{
				get
				{
				return line_color;
				}
				
				set
				{
					if (line_info != null)
					line_info.Color = value;
					else if (shape_info != null)
					shape_info.LineColor = value;
					else if (cs_ctrl_info != null)
					cs_ctrl_info.LineColor = value;
				}
			}


			public LineStyle LineStyle
			{
				get
				{
				return line_style;
				}
				
				set
				{
					if (line_info != null)
					line_info.Style = value;
					else if (shape_info != null)
					shape_info.LineStyle = value;
					else if (cs_ctrl_info != null)
					cs_ctrl_info.LineStyle = value;
				}
			}


			public float LineWeight
			{
				get
				{
				return line_weight;
				}
				
				set
				{
					if (line_info != null)
					line_info.Weight = value;
					else if (shape_info != null)
					shape_info.LineWeight = value;
					else if (cs_ctrl_info != null)
					cs_ctrl_info.LineWeight = value;
				}
			}


			/// <summary>
			/// End points exist only for controls loaded through LoadLine; each of X1, X2, Y1 and
			/// Y2 is 0 for every other kind.
			/// </summary>
			public float X1
			{
				get
				{
					if (line_seg != null)
						return line_seg.X1;
					return 0;
				}
			}


			public float X2
			{
				get
				{
					if (line_seg != null)
						return line_seg.X2;
					return 0;
				}
			}


			public float Y1
			{
				get
				{
					if (line_seg != null)
						return line_seg.Y1;
					return 0;
				}
			}


			public float Y2
			{
				get
				{
					if (line_seg != null)
						return line_seg.Y2;
					return 0;
				}
			}


			public virtual PictureAlignment PictureAlignment
			{
				get
				{
					if (picture_info != null)
						return picture_info.Alignment;
					return PictureAlignment.TopLeft;
				}
				
				set
				{
					if (picture_info != null)
					picture_info.Alignment = value;
				}
			}


			public virtual SizeMode SizeMode
			{
				get
				{
					if (picture_info != null)
						return picture_info.SizeMode;
					return SizeMode.Clip;
				}
				
				set
				{
					if (picture_info != null)
					picture_info.SizeMode = value;
				}
			}


			/// <summary>
			/// The getter returns the image cached at load: a picture, rendered rich text, a
			/// barcode bitmap or a chart image. The setter writes only to picture controls.
			/// </summary>
			public virtual Image Image
			{
				get
				{
				return image_data;
				}
				
				set
				{
					if (ControlType == ControlType.Picture)
						((PictureSection) l_control).Picture = value;
				}
			}


			public string ImageFilePath
			{
				get
				{
				return image_file_path;
				}
				
				set
				{
					if (ControlType == ControlType.Picture)
						((PictureSection) l_control).ImageFile = value;
				}
			}


			public ShapeStyle ShapeStyle
			{
				get
				{
					if (shape_info != null)
						return shape_info.Style;
					return ShapeStyle.Rectangle;
				}
				
				set
				{
					if (shape_info != null)
						shape_info.Style = value;
				}
			}


			public float EdgeRadius
			{
				get
				{
					if (shape_info != null)
						return shape_info.EdgeRadius;
					return 0;
				}
				
				set
				{
					if (shape_info != null)
						shape_info.EdgeRadius = value;
				}
			}





		/// <summary>
		/// Settings objects of the loaded control; each Load method sets the ones its kind has and
		/// nulls the rest, and the type-specific properties test them for null to decide whether
		/// they apply.
		/// </summary>
		private Bounds2 bound_control;
		private TextStyle text_info;
		private PositionedText text_pos;
		private LineSettings line_info;
		private LineSegment2 line_seg;
		private PictureStyle picture_info;
		private ShapeSettings shape_info;
		private ColorPair box_info;
		private CrossSectionStyle cs_ctrl_info;
		private BorderSide cs_pos;
		private ReportItem l_control;
		/// <summary>
		/// Values cached at load time; the getters return these instead of reading the control
		/// again.
		/// </summary>
		private Color fore_color;
		private Color back_color;
		private object m_value;
		private Color line_color;
		private LineStyle line_style;
		private float line_weight;
		private Image image_data;
		private String image_file_path;
		private ChildSectionList child_report;
		private String m_rawValue;
		/// <summary>
		/// -1 marks a control not loaded as a text box.
		/// </summary>
		private float line_h;
		private LayoutSettings barcode_info;
		/// <summary>
		/// True only after LoadCrossSectionBox; every other Load method clears it.
		/// </summary>
		private bool isCrossSection;



		public virtual ControlType ControlType
		{
			get
			{
			return l_control.Type();
			}
		}



			/// <summary>
			/// Falls back to 96 when no barcode settings were kept, which includes a barcode whose
			/// generator could not be created.
			/// </summary>
			public float BarcodeDpiX
			{
				get
				{
					if (barcode_info != null)
						return barcode_info.DpiX;
					return 96;
				}
			}


			public float BarcodeDpiY
			{
				get
				{
					if (barcode_info != null)
						return barcode_info.DpiY;
					return 96;
				}
			}


			public bool BarcodeAutoSize
			{
				get
				{
					if (barcode_info != null)
						return barcode_info.AutoSize;
					return true;
				}
			}


			public Orientation BarcodeOrientation
			{
				get
				{
					if (barcode_info != null)
						return barcode_info.Orientation;
					return Orientation.Angle0;
				}
			}


			public BorderSide ContentKind
			{
				get
				{
				return cs_pos;
				}
			}



			public bool IsCrossSectionControl
			{
				get
				{
				return isCrossSection;
				}
			}


			/// <summary>
			/// -1 marks a control that is not a subreport or has no item list, which keeps it apart
			/// from an empty subreport's 0.
			/// </summary>
			public int ChildSectionCount
			{
				get
				{
				if (ControlType == ControlType.SubReport 
					 && child_report != null)
				{
				return child_report.Count;
				}
				return -1;
				}
			}







		/// <summary>
		/// l_control stays null until a Load method runs, so members that read it need a load
		/// first.
		/// </summary>
		public ControlContext()
		{
		line_h = -1;
		}


		/// <summary>
		/// Binds the given SectionContext to the child section at index and returns true. For a
		/// non-subreport, or an index outside 0 to count-1, it leaves the context untouched and
		/// returns false; with 3 child sections, index 2 binds the last and index 3 fails.
		/// </summary>
		public bool ChildSectionContext(SectionContext context, int index)
		{
		if (ChildSectionCount != -1 && index > -1 && index < ChildSectionCount)
		{
		context.Bind(child_report[index]);
		return true;
		}
		return false;
		}





		/// <summary>
		/// Check boxes take their raw text from the positioned-text binding, and m_value stays
		/// null.
		/// </summary>
		internal void LoadCheckBox(CheckBoxItem a)
		{
		isCrossSection = false;

		l_control = a;
		bound_control = a.Bounds;
		text_info = a.Layout;
		text_pos = a.Binding;

		line_info = null;
		line_seg = null;
		picture_info = null;
		shape_info = null;
		box_info = a.Colors;
		child_report = null;
		cs_ctrl_info = null;
		cs_pos = BorderSide.None;

		fore_color = a.Colors.Background;
		back_color = a.Colors.Foreground;
		m_value = null;
		m_rawValue = text_pos.Text;
		line_color = Color.Transparent;
		line_style = LineStyle.Solid;
		line_weight = 0;
		image_data = null;
		image_file_path = null;
		line_h = -1;
		barcode_info = null;
		}


		internal void LoadLine(LineSection a)
		{
		isCrossSection = false;

		l_control = a;
		// A line has no bounds of its own: its box is spanned by the segment's end points.
		bound_control = new Bounds2(a.Left(), a.Top(), a.Width(), a.Height(), true);
		text_info = null;
		line_info = a.Style;
		line_seg = a.Geometry;

		text_pos = null;
		picture_info = null;
		shape_info = null;
		box_info = null;
		child_report = null;
		cs_ctrl_info = null;
		cs_pos = BorderSide.None;
		fore_color = Color.Transparent;
		back_color = Color.Transparent;
		m_value = null;
		m_rawValue = null;
		line_color = line_info.Color;
		line_style = line_info.Style;
		line_weight = line_info.Weight;
		image_data = null;
		image_file_path = null;
		line_h = -1;
		barcode_info = null;
		}


		internal void LoadPicture(PictureSection a)
		{
		isCrossSection = false;

		l_control = a;
		bound_control = a.Bounds;
		text_info = null;
		text_pos = null;
		line_info = null;
		line_seg = null;
		picture_info = a.Layout;

		shape_info = null;
		box_info = null;
		child_report = null;
		cs_ctrl_info = null;
		cs_pos = BorderSide.None;
		fore_color = Color.Transparent;
		back_color = picture_info.Color;
		m_value = null;
		m_rawValue = null;
		line_color = Color.Transparent;
		line_style = LineStyle.Solid;
		line_weight = 0;
		image_data = a.Picture;
		image_file_path = a.ImageFile;
		line_h = -1;
		barcode_info = null;
		}


		/// <summary>
		/// Rich text keeps no text style; its content is rendered to an image at load, and isPages
		/// comes through from the caller's useMetafile flag.
		/// </summary>
		internal void LoadRichText(RichTextSection a, bool isPages)
		{
		isCrossSection = false;

		l_control = a;
		bound_control = a.Bounds;
		text_info = null;
		text_pos = null;
		line_info = null;
		line_seg = null;
		picture_info = null;
		shape_info = null;
		box_info = a.Colors;

		child_report = null;
		cs_ctrl_info = null;
		cs_pos = BorderSide.None;
		fore_color = a.Colors.Background;
		back_color = a.Colors.Foreground;
		m_value = null;
		m_rawValue = null;
		line_color = Color.Transparent;
		line_style = LineStyle.Solid;
		line_weight = 0;
		image_data = ReportDrawing.RenderReportItem(ref a, isPages);
		image_file_path = null;
		line_h = -1;
		barcode_info = null;
		}


		internal void LoadShape(ShapeSection a)
		{
		isCrossSection = false;

		l_control = a;
		bound_control = a.Bounds;
		text_info = null;
		text_pos = null;
		line_info = null;
		line_seg = null;
		picture_info = null;
		shape_info = a.Style;

		box_info = null;
		child_report = null;
		cs_ctrl_info = null;
		cs_pos = BorderSide.None;
		fore_color = Color.Transparent;
		back_color = shape_info.BackColor;
		m_value = null;
		m_rawValue = null;
		line_color = shape_info.LineColor;
		line_style = shape_info.LineStyle;
		line_weight = shape_info.LineWeight;
		image_data = null;
		image_file_path = null;
		line_h = -1;
		barcode_info = null;
		}


		internal void LoadCrossSectionBox(CrossSectionItem a)
		{
		isCrossSection = true;

		l_control = a;
		bound_control = a.Bounds;
		text_info = null;
		text_pos = null;
		line_info = null;
		line_seg = null;
		picture_info = null;
		shape_info = null;
		box_info = null;
		child_report = null;
		cs_ctrl_info = a.Style;

		cs_pos = a.Binding.Style;
		fore_color = Color.Transparent;
		back_color = cs_ctrl_info.BackColor;
		m_value = null;
		m_rawValue = null;
		line_color = cs_ctrl_info.LineColor;
		line_style = cs_ctrl_info.LineStyle;
		line_weight = cs_ctrl_info.LineWeight;
		image_data = null;
		image_file_path = null;
		line_h = -1;
		barcode_info = null;
		}


		/// <summary>
		/// Span text, when present, takes priority; otherwise the label's own value is used, with
		/// both null and DBNull cached as an empty raw string.
		/// </summary>
		internal void LoadField(LabelSection a)
		{
		isCrossSection = false;

		l_control = a;
		bound_control = a.Bounds;
		text_info = a.Format;

		text_pos = null;
		line_info = null;
		line_seg = null;
		picture_info = null;
		shape_info = null;
		box_info = a.Colors;
		child_report = null;
		cs_ctrl_info = null;
		cs_pos = BorderSide.None;
		fore_color = a.Colors.Background;
		back_color = a.Colors.Foreground;
		LayoutSpan[] texts = a.Spans();
		if (!this.SetRawValueByFieldText_(ref texts, ref m_rawValue, ref m_value))
		{
		m_value = a.Value();
			if (m_value != null && m_value != DBNull.Value)
			m_rawValue = m_value.ToString();
			else
			m_rawValue = String.Empty;
		}
		line_color = Color.Transparent;
		line_style = LineStyle.Solid;
		line_weight = 0;
		image_data = null;
		image_file_path = null;
		line_h = -1;
		barcode_info = null;
		}


		/// <summary>
		/// With at least one span, empties both value and raw value, then takes the substring from
		/// the first span's start to the end of the last span when that span has text. For example,
		/// a first start of 2 with a last start of 10 and length 4 gives Substring(2, 12),
		/// characters 2 through 13. Null or empty spans return false so the caller falls back to
		/// the control's value. The substring is written to m_rawValue, which both callers also
		/// pass as rawValue.
		/// </summary>
		private bool SetRawValueByFieldText_(ref LayoutSpan[] texts, ref String rawValue, ref object value)
		{
			if (texts != null && texts.Length > 0)
			{
			value = "";
			rawValue = "";
			LayoutSpan last_text = texts[texts.Length-1];
				if (last_text.Text() != null)
				{ 
				String src = last_text.Text();
				int index = texts[0].StartIndex();
				m_rawValue = src.Substring(index, last_text.StartIndex() + last_text.Length() - index);
				}
			return true;
			}
		return false;
		}


		/// <summary>
		/// Works like LoadField, except that a fallback value goes through
		/// TextBoxLayout.FormatValue with the text style's Text.
		/// </summary>
		internal void LoadTextBox(TextBoxSection a)
		{
		isCrossSection = false;

		l_control = a;
		bound_control = a.Bounds;
		text_info = a.Format;

		text_pos = null;
		line_info = null;
		line_seg = null;
		picture_info = null;
		shape_info = null;
		box_info = a.Colors;
		child_report = null;
		cs_ctrl_info = null;
		cs_pos = BorderSide.None;
		fore_color = a.Colors.Background;
		back_color = a.Colors.Foreground;
		LayoutSpan[] texts = a.Spans();
		if (!this.SetRawValueByFieldText_(ref texts, ref m_rawValue, ref m_value))
		{
		m_value = a.Value();
		m_rawValue = TextBoxLayout.FormatValue(m_value, text_info.Text);
		}
		line_color = Color.Transparent;
		line_style = LineStyle.Solid;
		line_weight = 0;
		image_data = null;
		image_file_path = null;
		// Line height times 72: a renderer height of 0.25 gives 18.
		line_h = a.Renderer.LineHeight * 72;
		barcode_info = null;
		}


		internal void LoadSubReport(SubReportBlock a)
		{
		isCrossSection = false;

		l_control = a;
		bound_control = a.Bounds;
		child_report = a.Items;

		text_info = null;
		text_pos = null;
		line_info = null;
		line_seg = null;
		picture_info = null;
		shape_info = null;
		box_info = null;
		cs_ctrl_info = null;
		cs_pos = BorderSide.None;
		fore_color = Color.Transparent;
		back_color = Color.Transparent;
		m_value = null;
		m_rawValue = null;
		line_color = Color.Transparent;
		line_style = LineStyle.Solid;
		line_weight = 0;
		image_data = null;
		image_file_path = null;
		line_h = -1;
		barcode_info = null;
		}


		/// <summary>
		/// barcode_info is cleared first and set only when a generator is created, so the Barcode
		/// getters return their defaults for a barcode that cannot be drawn.
		/// </summary>
		internal void LoadBarcode(BarcodeSection a)
		{
		isCrossSection = false;

		l_control = a;
		bound_control = a.Bounds;
		box_info = a.Colors;

		text_info = null;
		text_pos = null;
		line_info = null;
		line_seg = null;
		picture_info = null;
		shape_info = null;
		child_report = null;
		cs_ctrl_info = null;
		cs_pos = BorderSide.None;
		fore_color = a.Colors.Background;
		back_color = a.Colors.Foreground;
		m_value = null;
		m_rawValue = null;
		line_color = Color.Transparent;
		line_style = LineStyle.Solid;
		line_weight = 0;
		barcode_info = null;

		BarcodeGraphics1D barcode = BarcodeSection.CreateGenerator(a);
		if (barcode != null)
		{
		barcode_info = a.Barcode;
		float dpiX = barcode_info.DpiX;
		float dpiY = barcode_info.DpiY;
		image_data = barcode.SaveAsBitmap(a.CodeText, dpiX, dpiY);

			// With AutoSize, the bounds take the bitmap's pixel size divided by the dpi. A 192 by
			// 48 pixel bitmap at 96 dpi passes 2 and 0.5 to ReportDrawing.ScaleToDpi.
			if (image_data != null && barcode_info.AutoSize)
			{
			bound_control.Right = ReportDrawing.ScaleToDpi(image_data.Width/dpiX);
			bound_control.Bottom = ReportDrawing.ScaleToDpi(image_data.Height/dpiY);
			}
		}
		else
		image_data = null;

		image_file_path = null;
		line_h = -1;
		}


		internal void LoadChart(ChartSection a)
		{
		isCrossSection = false;

		l_control = a;
		bound_control = a.Bounds;

		text_info = null;
		text_pos = null;
		line_info = null;
		line_seg = null;
		picture_info = null;
		shape_info = null;
		box_info = null;
		child_report = null;
		cs_ctrl_info = null;
		cs_pos = BorderSide.None;
		fore_color = Color.Transparent;
		back_color = Color.Transparent;
		m_value = null;
		m_rawValue = null;
		line_color = Color.Transparent;
		line_style = LineStyle.Solid;
		line_weight = 0;
		image_data = a.Image;
		image_file_path = null;
		line_h = -1;
		barcode_info = null;
		}
	}
}
