/*
 * Holds one label item of a report: its text style, colours, binding and the value to print.
 * CreateForPage makes the page copy, taking the value from the bound field when there is one and
 * from the label's text otherwise, and re-reads style or colours from the control when the
 * report's DefaultStyles flags ask for it. DrawLabel prints either the laid-out spans or the value
 * as text.
 */
using System;
using System.Drawing;

namespace solroRio.DataReports
{
	internal class LabelSection : ReportItem
	{
		internal TextStyle Format;

		internal ColorPair Colors;

		internal LabelBinding Renderer;

		/// <summary>
		/// Printed when no spans are set; read and written through Value and SetValue.
		/// </summary>
		private object value;

		/// <summary>
		/// Laid-out text pieces set through SetSpans; when non-empty they are drawn in place of the
		/// value.
		/// </summary>
		private LayoutSpan[] spans;

		internal LabelSection()
		{
		}


		internal LabelSection(ref obtaDexControl control) :
			base(ref control)
		{
			obtaDexLabel label = (obtaDexLabel)control;
			this.Format = new TextStyle(label.TextFont, label.TextAlign, label.WordWrap, label.RightToLeft, label.Angle);
			this.Colors = new ColorPair(label.ForeColor, label.BackColor);
			this.Renderer = new LabelBinding(ref label);
			this.Renderer.Item = this;
		}

		internal override LayoutSpan[] Spans()
		{
			return this.spans;
		}

		internal override void SetSpans(LayoutSpan[] spans)
		{
			this.spans = spans;
		}

		internal override object Value()
		{
			return this.value;
		}

		internal override void SetValue(object value)
		{
			this.value = value;
		}

		internal static LabelSection CreateForPage(ref ReportItem2 report, int index)
		{
			LabelSection source = report.Label;
			DefaultStyles changes = report.Changes;
			obtaDexLabel label = source.Renderer.Label;
			LabelSection section = new LabelSection();
			section.Index = index;
			section.Control = source.Control;
			section.Visible = label.Visible;
			section.Border = label.Border;
			section.Renderer = source.Renderer;
			obtaDexField field = source.Renderer.Field;
			// A bound field's value takes precedence over the label's static text.
			if (field != null)
			{
				section.SetValue(field.Value);
			}
			else
			{
				section.SetValue(label.Text);
			}

			if ((int)(changes.FillDefault) != 0)
			{
				section.Bounds = new Bounds2(label.Left, label.Top, label.Width, label.Height, true);
			}
			else
			{
				// Index 0 or below, or no Elements, keeps the source bounds; otherwise the page's
				// stored bounds at that index are used.
				section.Bounds = ((index <= 0 || report.Elements == null) ? source.Bounds : report.Elements[index]);
			}
			if ((int)(changes.LineDefault) != 0)
			{
				section.Format = new TextStyle(label.TextFont, label.TextAlign, label.WordWrap, label.RightToLeft, label.Angle);
			}
			else
			{
				section.Format = source.Format;
			}
			if ((int)(changes.StrokeDefault) != 0)
			{
				section.Colors = new ColorPair(label.ForeColor, label.BackColor);
			}
			else
			{
				section.Colors = source.Colors;
			}

			return section;
		}

		/// <summary>
		/// Copies the section and marks it IsCloned; only the bounds go through Bounds2.Clone, and
		/// the value and settings are assigned as they are.
		/// </summary>
		internal static LabelSection Clone(ref LabelSection source)
		{
			LabelSection section = new LabelSection();
			section.Index = source.Index;
			section.Control = source.Control;
			section.Bounds = Bounds2.Clone(ref source.Bounds);
			section.Format = source.Format;
			section.Colors = source.Colors;
			section.Visible = source.Visible;
			section.Border = source.Border;
			section.IsCloned = true;
			section.Renderer = source.Renderer;
			section.SetValue(source.Value());
			section.State = source.State;
			return section;
		}

		internal static void DrawLabel(Graphics graphics, LabelSection section, RectangleF bounds)
		{
			TextStyle format = section.Format;
			string text = string.Empty;
			LayoutSpan[] spans = section.Spans();
			// Spans and text are exclusive. Non-empty spans pass null text; otherwise
			// Convert.ToString turns the value into text, giving an empty string for null.
			if (spans != null && spans.Length != 0)
			{
				text = null;
			}
			else
			{
				text = Convert.ToString(section.Value());
			}

			ReportDrawing.DrawTextCell(ref graphics, bounds, section.Colors.Foreground, text, spans, section.Colors.Background, ref section.Format.Font, section.Format.Format(), format.Angle, ref section.Border);
		}
	}
}
