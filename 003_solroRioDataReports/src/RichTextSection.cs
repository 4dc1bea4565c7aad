/*
 * Holds one rich-text item as RTF, string values for its fields, and a character range to draw so
 * the item can run over several pages. CreateForPage snapshots the bound fields' values.
 * SplitAtHeight measures how much text fits a height and returns a section for the rest.
 * DrawRichText loads the RTF into a fresh RichTextBox, inserts the field values and draws the
 * range. StartIndex 0 with EndIndex -1 means the whole text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace solroRio.DataReports
{
	internal class RichTextSection : ReportItem
	{
		internal ColorPair Colors;

		internal RichTextBinding Renderer;

		/// <summary>
		/// Values as strings, in the same order as Renderer.Fields; ReplaceFields looks them up by
		/// that position.
		/// </summary>
		internal string[] FieldValues;

		internal string Rtf;

		internal bool RightToLeft;

		internal int StartIndex;

		/// <summary>
		/// Last position to draw, or -1 for through the end of the text.
		/// </summary>
		internal int EndIndex;

		static RichTextSection()
		{
		}


		internal RichTextSection()
		{
			this.StartIndex = 0;
			this.EndIndex = -1;
		}

		/// <summary>
		/// Makes a RichTextBox without scroll bars; each caller creates and disposes its own.
		/// </summary>
		internal static RichTextBox Type()
		{
			return new RichTextBox
			{
				ScrollBars = RichTextBoxScrollBars.None
			};
		}

		internal RichTextSection(ref obtaDexControl control) :
			base(ref control)
		{
			obtaDexRichText richText = (obtaDexRichText)control;
			this.Colors = new ColorPair(richText.ForeColor, richText.BackColor);
			this.FieldValues = null;
			this.StartIndex = 0;
			this.EndIndex = -1;
			this.Renderer = new RichTextBinding(ref richText);
			this.Renderer.Item = this;
		}

		internal RichTextSection(ref obtaDexControl control, ref FieldsCollection fields) :
			base(ref control)
		{
			obtaDexRichText richText = (obtaDexRichText)control;
			this.Colors = new ColorPair(richText.ForeColor, richText.BackColor);
			this.Renderer = new RichTextBinding(ref richText, ref fields);
			this.FieldValues = null;
			this.StartIndex = 0;
			this.EndIndex = -1;
		}

		internal static RichTextSection CreateForPage(ref ReportItem2 report, int index)
		{
			RichTextSection source = report.RichText;
			DefaultStyles changes = report.Changes;
			obtaDexRichText richText = source.Renderer.RichText;
			obtaDexField[] fields = source.Renderer.Fields;
			RichTextSection section = new RichTextSection();
			section.Index = index;
			section.Renderer = source.Renderer;
			section.Control = source.Control;
			section.Visible = richText.Visible;
			section.Border = richText.Border;
			section.Rtf = richText.RTF;
			section.RightToLeft = richText.RightToLeft;
			// Null and DBNull values are stored as empty strings.
			if (fields != null)
			{
				section.FieldValues = new string[fields.Length];
				int fieldIndex = 0;
				foreach (obtaDexField field in fields)
				{
					object value = field.Value;
					if (value != null && !(value is DBNull))
					{
						section.FieldValues[fieldIndex] = field.Value.ToString();
					}
					else
					{
						section.FieldValues[fieldIndex] = string.Empty;
					}

					fieldIndex++;
				}
			}

			if ((int)(changes.FillDefault) != 0)
			{
				section.Bounds = new Bounds2(richText.Left, richText.Top, richText.Width, richText.Height, true);
			}
			else
			{
				section.Bounds = ((index <= 0 || report.Elements == null) ? source.Bounds : report.Elements[index]);
			}
			if ((int)(changes.StrokeDefault) != 0)
			{
				section.Colors = new ColorPair(richText.ForeColor, richText.BackColor);
			}
			else
			{
				section.Colors = source.Colors;
			}

			return section;
		}

		/// <summary>
		/// Splits source at height. MeasureRichTextLines advances position from source.StartIndex,
		/// and when it comes back above -1, source ends one character before it. Source takes the
		/// given height. The returned section starts at position, runs to the end, sits at top 0
		/// and is as tall as the measured rest. It shares FieldValues and Rtf with source.
		/// </summary>
		internal static RichTextSection SplitAtHeight(ref RichTextSection source, float height)
		{
			RichTextSection section = new RichTextSection();
			section.Index = source.Index;
			section.Control = source.Control;
			section.Bounds = Bounds2.Clone(ref source.Bounds);
			section.Colors = source.Colors;
			section.Visible = source.Visible;
			section.Border = source.Border;
			section.IsCloned = true;
			section.Renderer = source.Renderer;
			section.FieldValues = source.FieldValues;
			section.RightToLeft = source.RightToLeft;
			section.Rtf = source.Rtf;
			RichTextBox richTextBox = RichTextSection.Type();
			richTextBox.Rtf = source.Rtf;
			richTextBox.ForeColor = source.Colors.Background;
			if (source.Colors.Foreground.A == 255)
				richTextBox.BackColor = source.Colors.Foreground;
			// The split is measured on the text with its field values, as DrawRichText draws it.
			RichTextSection.ReplaceFields(richTextBox, source);
			int position = source.StartIndex;
			float measuredHeight = 0f;
			float measuredWidth = 0f;
			ReportDrawing.MeasureRichTextLines(richTextBox.Handle, richTextBox.TextLength, section.Bounds.Right, section.Bounds.Bottom, height, ref position, out measuredHeight, out measuredWidth);
			if (position > -1)
			{
				source.EndIndex = position - 1;
			}

			source.SetHeight(height);
			section.StartIndex = position;
			section.EndIndex = -1;
			richTextBox.Dispose();
			section.SetTop(0f);
			section.SetHeight(measuredHeight);
			section.State = source.State;
			return section;
		}

		internal static Image DrawRichText(Graphics graphics, RichTextSection section, RectangleF bounds, bool firstFlag, bool secondFlag)
		{
			RichTextBox richTextBox = RichTextSection.Type();
			richTextBox.Rtf = section.Rtf;
			richTextBox.ForeColor = section.Colors.Background;
			// A RichTextBox rejects a back colour that is not opaque (ArgumentException); the cell below fills any
			// back colour itself.
			if (section.Colors.Foreground.A == 255)
				richTextBox.BackColor = section.Colors.Foreground;
			RichTextSection.ReplaceFields(richTextBox, section);

			// EndIndex -1 draws through TextLength; any other value is passed on as it is.
			int length = (section.EndIndex == -1) ? richTextBox.TextLength : section.EndIndex;
			return ReportDrawing.DrawRichTextCell(graphics, richTextBox.Handle, section.Colors.Foreground, section.Border, bounds, false, section.RightToLeft, section.StartIndex, length, firstFlag, secondFlag);
		}

		/// <summary>
		/// Replaces every [!Name] placeholder of each field with its stored value, or with [Null]
		/// when Helper.IsNullString says so. Find selects each match and assigning SelectedText
		/// overwrites it; the search repeats until no copy is left. fieldIndex advances for every
		/// field, found or not, to stay aligned with FieldValues.
		/// </summary>
		private static void ReplaceFields(RichTextBox richTextBox, RichTextSection section)
		{
			obtaDexField[] fields = section.Renderer.Fields;
			if (fields != null)
			{
				int fieldIndex = 0;
				foreach (obtaDexField field in fields)
				{
					string placeholder = string.Format("[!{0}]", field.Name);
					string fieldText = string.Empty;
					int position = richTextBox.Find(placeholder);
					if (position != -1)
					{
						fieldText = section.FieldValues[fieldIndex];
					}

					fieldIndex++;
					while (position != -1)
					{
						richTextBox.SelectionLength = placeholder.Length;
						if (!Helper.IsNullString(fieldText))
						{
							richTextBox.SelectedText = fieldText;
						}
						else
						{
							richTextBox.SelectedText = "[Null]";
						}

						position = richTextBox.Find(placeholder);
					}
				}
			}
		}
	}
}
