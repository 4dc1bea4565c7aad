/*
 * Measures text box content for report layout. On construction it works out, from the control's
 * font and size, a line height, an approximate count of characters per line and a count of lines
 * per box. Height uses these figures to decide whether a section needs measuring, and then grows
 * or shrinks its bounds. FormatValue turns a raw value into display text. Padding is a fixed 2
 * points per side, shared by all instances.
 */
#region Imports

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using solroRio;

#endregion
#region << USINGS >>

using solroRio.DataReports;
#endregion
namespace solroRio.DataReports
{
    internal class TextBoxLayout
    {
        private static int padding;
        internal int CharsPerLine;
        internal int LinesPerPage;
        internal float LineHeight;
        internal obtaDexField Field;
        internal object Value2;
        internal obtaDexTextBox TextBox;
        internal TextBoxSection Item;

        static TextBoxLayout()
        {
            padding = 2;
        }

        internal TextBoxLayout()
        {
        }
        internal TextBoxLayout(ref obtaDexTextBox textBox)
        {
            this.TextBox = textBox;
            var state = this;
            setUpLayout(ref state);
        }

        internal object Value()
        {
            return TextBox.Value;
        }


        internal AggregateType SummaryFunc()
        {
            return TextBox.SummaryFunc;
        }


        internal string OutputFormat()
        {
            return TextBox.OutputFormat;
        }


        private static void setUpLayout(ref TextBoxLayout layout)
        {
            Font font = layout.TextBox.TextFont;

            bool SetTextToFitWidth = layout.TextBox.WordWrap;
            // Width times 72 gives points, and the padding comes off both sides. Height stays in
            // the control's units, so its padding is converted by dividing by 72. Example: a width
            // of 2 with padding 2 gives 144 - 4 = 140 points.
            float widthScrap = (layout.TextBox.Width * 72f) - (2 * padding);
            float heightScrap = layout.TextBox.Height - (2f * (padding / 72f));

            FontFamily fontfamly = font.FontFamily;
            float emMult = font.SizeInPoints;
            // The line height is the font's line spacing scaled from design units to its point
            // size, then divided by 72 to match the control's units.
            layout.LineHeight = fontfamly.GetLineSpacing(font.Style) * emMult / (fontfamly.GetEmHeight(font.Style) * 72f);
            // Characters per line assumes about one em per character: 140 points with a 10-point
            // font gives 14.
            layout.CharsPerLine = (int)Math.Floor(widthScrap / emMult);
            // Without word wrap only one line is counted. With word wrap, e.g., a usable height of
            // 0.444 and a line height of 0.16 give floor(2.78) = 2 lines.
            if (SetTextToFitWidth) {
                layout.LinesPerPage = (int)Math.Floor(heightScrap / layout.LineHeight);
            }
            else {
                layout.LinesPerPage = 1;
            }
        }


        internal static float Height(ref TextBoxSection section, ref Bounds2 available)
        {
            // Nothing changes for a null value or when CanGrow is off; CanShrink on its own never
            // resizes.
            if (section.Value() != null) {
                float result;
                Bounds2 originalSize = section.Bounds;
                TextBoxLayout metrics = section.Renderer;
                obtaDexTextBox txt = metrics.TextBox;
                if (txt.CanGrow) {
                    string str = FormatValue(section.Value(), metrics.OutputFormat());
                    if (txt.MultiLine) {
                        StringFormat st = section.Format.Format();
                        // Multi-line text is measured with the section's format, and half a line
                        // height is taken off. The result shrinks the bounds only with CanShrink,
                        // and grows them otherwise.
                        result = ReportDrawing.MeasureTextHeight(ref st, ref section.Format.Font, ref str, originalSize.Right, padding) - metrics.LineHeight / 2f;
                        if (result < section.Bounds.Bottom) {
                            if (txt.CanShrink) {
                                Bounds2.SetBottom(ref section.Bounds, result);
                            }
                        }
                        else {
                            Bounds2.SetBottom(ref section.Bounds, result);
                        }
                    }
                    else {
                        // Single-line text is measured when the available space is smaller than
                        // the box, when the text exceeds CharsPerLine times LinesPerPage, or when
                        // one line is taller than the box. For example, 30 characters with 14 per
                        // line and 2 lines exceeds 28. The non-short-circuit | evaluates every
                        // test.
                        if (available.Right < originalSize.Right | available.Bottom < originalSize.Bottom | str.Length > (metrics.CharsPerLine * metrics.LinesPerPage) | metrics.LineHeight > section.Bounds.Bottom) {
                            result = getHeight(ref section.Format, originalSize.Right, ref str);
                            if (result < section.Bounds.Bottom) {
                                if (txt.CanShrink) {
                                    Bounds2.SetBottom(ref section.Bounds, result);
                                }
                            }
                            else {
                                Bounds2.SetBottom(ref section.Bounds, result);
                            }
                        }
                        else if (txt.CanShrink && str.Length <= metrics.CharsPerLine && (metrics.LinesPerPage > 1)) {
                            result = getHeight(ref section.Format, originalSize.Right, ref str);
                            if (result < section.Bounds.Bottom) {
                                Bounds2.SetBottom(ref section.Bounds, result);
                            }
                        }
                    }

                }
            }
            return section.Bounds.Top + section.Bounds.Bottom;

        }

        /// <summary>
        /// Measures in points: the width becomes points less both paddings, and the measured height
        /// plus padding is turned back into the control's units by dividing by 72.
        /// </summary>
        private static float getHeight(ref TextStyle txtState, float width, ref string str)
        {
            Graphics g = ReportDrawing.GetMeasureGraphics();
            // The shared measuring Graphics has its PageUnit restored in finally, so other callers
            // keep their unit.
            var pageReset = g.PageUnit;
            float result = 0f;
            try {
                int pad = 2 * padding;
                g.PageUnit = GraphicsUnit.Point;
                result = (g.MeasureString(str, txtState.Font, (int)(width * 72f) - pad, txtState.Format()).Height + pad) / 72f;
            }
            finally {
                g.PageUnit = pageReset;
            }
            return result;

        }

        /// <summary>
        /// Null and DBNull give an empty string, strings pass through without formatting, and
        /// anything else goes through ReportLayouter.FormatValue with the given format.
        /// </summary>
        internal static string FormatValue(object value, string format)
        {
            if (value != null && value != System.DBNull.Value) {
                if (value is string) {
                    return Convert.ToString(value);
                }
                return ReportLayouter.FormatValue(ref value, ref format);
            }
            return string.Empty;
        }
    }
}
