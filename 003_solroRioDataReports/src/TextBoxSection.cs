/*
 * Holds one text box item: text style with output format, colours, layout binding and the value to
 * print. CreateForPage takes the value straight from the control and re-reads style or colours
 * when the DefaultStyles flags say so. DrawTextBox prints the laid-out spans if there are any;
 * otherwise it prints the value formatted with the style's output format.
 */
using System;
using System.Drawing;

namespace solroRio.DataReports
{
	internal class TextBoxSection : ReportItem
	{
		internal TextStyle Format;

		internal ColorPair Colors;

		internal TextBoxLayout Renderer;

		/// <summary>
		/// Raw value; formatting happens only at draw time in DrawTextBox.
		/// </summary>
		private object value;

		private LayoutSpan[] spans;

		internal TextBoxSection()
		{
		}


		internal TextBoxSection(ref obtaDexControl control) :
			base(ref control)
		{
			obtaDexTextBox textBox = (obtaDexTextBox)control;
			this.Format = new TextStyle(textBox.TextFont, textBox.TextAlign, textBox.WordWrap, textBox.OutputFormat, textBox.RightToLeft, textBox.Angle);
			this.Colors = new ColorPair(textBox.ForeColor, textBox.BackColor);
			this.Renderer = new TextBoxLayout(ref textBox);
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

		internal static TextBoxSection CreateForPage(ref ReportItem2 report, int index)
		{
			TextBoxSection source = report.TextBox;
			DefaultStyles changes = report.Changes;
			obtaDexTextBox textBox = source.Renderer.TextBox;
			TextBoxSection section = new TextBoxSection();
			section.Index = index;
			section.Control = source.Control;
			section.Visible = textBox.Visible;
			section.Border = textBox.Border;
			section.Renderer = source.Renderer;
			section.SetValue(textBox.Value);
			if ((int)(changes.FillDefault) != 0)
			{
				section.Bounds = new Bounds2(textBox.Left, textBox.Top, textBox.Width, textBox.Height, true);
			}
			else
			{
				// Index 0 or below, or no Elements, keeps the source bounds; otherwise the page's
				// stored bounds at that index are used.
				section.Bounds = ((index <= 0 || report.Elements == null) ? source.Bounds : report.Elements[index]);
			}

			if ((int)(changes.LineDefault) != 0)
			{
				section.Format = new TextStyle(textBox.TextFont, textBox.TextAlign, textBox.WordWrap, textBox.OutputFormat, textBox.RightToLeft, textBox.Angle);
			}
			else
			{
				section.Format = source.Format;
			}

			if ((int)(changes.StrokeDefault) != 0)
			{
				section.Colors = new ColorPair(textBox.ForeColor, textBox.BackColor);
			}
			else
			{
				section.Colors = source.Colors;
			}

			return section;
		}

		/// <summary>
		/// Copies the section with cloned bounds and the same value, and marks it IsCloned.
		/// </summary>
		internal static TextBoxSection Clone(ref TextBoxSection source)
		{
			TextBoxSection section = new TextBoxSection();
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

		internal static void DrawTextBox(Graphics graphics, TextBoxSection section, RectangleF bounds)
		{
			TextStyle format = section.Format;
			string text = string.Empty;
			LayoutSpan[] spans = section.Spans();
			// Non-empty spans are drawn with null text. Otherwise TextBoxLayout.FormatValue
			// formats the value, and spans is set to null so an empty array is not passed on.
			if (spans != null && spans.Length != 0)
			{
				text = null;
			}
			else
			{
				text = TextBoxLayout.FormatValue(section.Value(), format.Text);
				spans = null;
			}

			ReportDrawing.DrawTextCell(ref graphics, bounds, section.Colors.Foreground, text, spans, section.Colors.Background, ref format.Font, format.Format(), format.Angle, ref section.Border);
		}
	}
}
