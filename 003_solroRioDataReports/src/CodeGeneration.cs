/*
 * Converts one report page into a XAML string. Render checks the 1-based page number and opens a
 * clipped root Canvas the size of the page. It then renders the page header, page footer and each
 * body section through RenderSection, which opens a clipped child Canvas per section and hands
 * each visible control to a renderer for its type. Text boxes, images and check boxes are wrapped
 * by BeginBorder and EndBorder, which emit a Border element and, when the border can't be written
 * as attributes, extra Rectangle or Line elements after it. Sizes arrive in inches and are
 * multiplied by 96, and sub-reports recurse back into RenderSection for their child sections.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace solroRio.DataReports
{
    public class CodeGeneration
    {
        /// <summary>
        /// String fragments set once in the static constructor; Key, Cipher and the notice markup
        /// are all assembled from fixed indexes of this array, so reordering it changes all three.
        /// </summary>
        private static string[] Parts;
        /// <summary>
        /// Key given to StringCipher.Decrypt by DecodeString.
        /// </summary>
        private static string Key;
        private static string Cipher;
        /// <summary>
        /// Cache for the decoded notice text, filled through the ref parameter of DecodeString on
        /// first use or whenever its length is not the expected one.
        /// </summary>
        private static string Plain;
        public static string ErrorText;
        /// <summary>
        /// Multiplier from points to WPF font units used by GetFontAttributes; it equals 96/72, so
        /// a 9 pt font becomes a FontSize of 12.
        /// </summary>
        private static float FontScale;
        /// <summary>
        /// Runs once before the first use of the class; Parts must be assigned before Key and
        /// Cipher are built, because both index into it.
        /// </summary>
        static CodeGeneration()
        {
            ErrorText = "%ERROR%";
            FontScale = 1.3333334F;
            string[] parts = new string[15] { "J*", "bVrAz0OA0V", " FontSize=\"9\" Foreground=\"Black\" Padding=\"2\"", "oDL8yeinLmyGeQ==", "mUfWsCpvlA", ".%", "KW9T1kScZy", " IsHitTestVisible=\"False\" /></Border>", " IsHitTestVisible=\"False\" ><TextBlock Text=\"", "<Border Canvas.Left=\"25\" Canvas.Top=\"25\"", "@~", "7b", "CwaUY5fuP2", "\" TextAlignment=\"Left\" FontFamily=\"Arial\"", " Width=\"175\" Height=\"24\" Background=\"White\"" };
            Parts = parts;
            // Key joins fragments 11, 10, 5 and 0 in that order.
            Key = Parts[11] + Parts[10] + Parts[5] + Parts[0];
            // Cipher joins fragments 6, 1, 12, 4 and 3 in that order.
            string[] cipherParts = new string[5] { Parts[6], Parts[1], Parts[12], Parts[4], Parts[3] };
            Cipher = string.Concat(cipherParts);
        }
        /// <summary>
        /// Decrypts only when the cache is empty or its length differs from kl, storing the
        /// transformed result in val; every call, cached or not, returns Transform applied to the
        /// cached value.
        /// </summary>
        private static string DecodeString(string cipher, ref string val, int kl)
        {
            if (StringCipher.IsEmpty(val) || val.Length != kl) {
                val = StringCipher.Transform(StringCipher.Decrypt(Key, cipher, kl));
            }
            return StringCipher.Transform(val);
        }
        private static void AppendNotice(ref System.Text.StringBuilder sb)
        {
            // Builds a fixed Border at 25,25 sized 175 by 24 with a white background, holding a
            // TextBlock whose text is the 36-character decoded string; the fragments supply the
            // opening tag, size, text attribute, font and closing tags in that order.
            string[] noticeParts = new string[7] { Parts[9], Parts[14], Parts[8], DecodeString(Cipher, ref Plain, 36), Parts[13], Parts[2], Parts[7] };
            sb.Append(string.Concat(noticeParts));
        }
        internal static void RenderTextBox(ref System.Text.StringBuilder sb, ControlContext tb)
        {
            // Inches to device-independent units at 96 per inch; for example X = 1.5 gives 144.
            float x = tb.X * 96, y = tb.Y * 96, wd = tb.Width * 96, ht = tb.Height * 96;
            Border bdr = tb.Border;
            // Decides whether BeginBorder may try to write the border as Border attributes or
            // EndBorder must draw each side.
            bool sameBorder = IsSameBorder(bdr);
            bool inCss = BeginBorder(ref sb, x, y, wd, ht, sameBorder, tb);
            // The TextBlock sits inside the Border from BeginBorder, so it carries no Canvas
            // position; text is XML-encoded, and Foreground is written only for non-black colors.
            // Every argument is already a string, so no culture is passed here.
            sb.Append(string.Format("<TextBlock Text=\"{0}\"{1}{2}{3}{4}{5} Padding=\"2\" IsHitTestVisible=\"False\" />",
                Helper.IsNullString(tb.Text) ? "" : Helper.XmlEncode(tb.Text),
                GetAlignment(tb.TextAlign),
                (tb.WordWrap ? " TextWrapping=\"Wrap\"" : ""),
                (tb.RightToLeft ? " FlowDirection=\"RightToLeft\"" : ""),
                GetFontAttributes(tb.Font, true),
                (tb.ForeColor != System.Drawing.Color.Black ? " Foreground=\"" + ToHtmlColor(tb.ForeColor) + "\"" : "")));
            // EndBorder closes the Border and may append lines after it, so it has to follow the
            // content.
            EndBorder(ref sb, x, y, wd, ht, sameBorder, inCss, bdr);
        }
        internal static void RenderLine(ref System.Text.StringBuilder sb, ControlContext tb)
        {
            float x1 = tb.X1 * 96, x2 = tb.X2 * 96, y1 = tb.Y1 * 96, y2 = tb.Y2 * 96;
            // Lines are placed straight on the section canvas with no Border wrapper; a Solid
            // style adds no dash attribute.
            sb.Append(string.Format(CultureInfo.InvariantCulture, "<Line X1=\"{0}\" X2=\"{1}\" Y1=\"{2}\" Y2=\"{3}\" Stroke=\"{4}\" StrokeThickness=\"{5}\"{6} IsHitTestVisible=\"False\" /> ",
                x1, x2, y1, y2, ToHtmlColor(tb.LineColor), tb.LineWeight, GetLineDashArray(tb.LineStyle)));
        }
        /// <summary>
        /// bmpPrinter turns the image into a Source string; if that string starts with
        /// "%WPFPRINT%", the rest goes into a Tag attribute and Source is left empty.
        /// </summary>
        internal static void RenderImage(ref System.Text.StringBuilder sb, ControlContext tb, ImagePrinter bmpPrinter)
        {
            bool isfile = false;
            System.Drawing.Image img = null;
            // Without a printer nothing is emitted for the control, not even its border.
            if (bmpPrinter == null) {
                return;
            }
            // An in-memory image takes precedence over a file path.
            if (tb.Image != null) {
                isfile = false;
                img = tb.Image;
            } else if (!Helper.IsNullString(tb.ImageFilePath)) {
                isfile = true;
                img = Helper.GetImage(tb.ImageFilePath);
            }
            if (img == null) {
                return;
            }
            string ts = bmpPrinter(img);
            string tag = string.Empty;
            // The marker has 10 characters, so Substring(10) drops exactly the marker:
            // "%WPFPRINT%abc" gives tag "abc". A match at a later position does not count.
            if (ts.IndexOf("%WPFPRINT%") == 0) {
                tag = ts.Substring(10);
                ts = string.Empty;
            }
            // Only an image loaded from a file here is disposed, and only after bmpPrinter has
            // used it; tb.Image is left to its owner.
            if (isfile) {
                img.Dispose();
            }
            float x = tb.X * 96, y = tb.Y * 96, wd = tb.Width * 96, ht = tb.Height * 96;
            Border bdr = tb.Border;
            bool sameBorder = IsSameBorder(bdr);
            bool inCss = BeginBorder(ref sb, x, y, wd, ht, sameBorder, tb);
            // Zoom maps to Stretch Uniform and Stretch maps to Fill; any other size mode writes no
            // Stretch attribute.
            sb.Append(string.Format(CultureInfo.InvariantCulture, "<Image Canvas.Left=\"{0}\" Canvas.Top=\"{1}\" Width=\"{2}\" Height=\"{3}\" Source=\"{4}\" {5} {6} HorizontalAlignment=\"Center\" VerticalAlignment=\"Center\" IsHitTestVisible=\"False\" />",
                x, y, wd, ht, ts,
                (tb.SizeMode == SizeMode.Zoom ? "Stretch=\"Uniform\"" : (tb.SizeMode == SizeMode.Stretch ? "Stretch=\"Fill\"" : "")),
                (tag.Length > 0 ? "Tag=\"" + tag + "\"" : "")));
            EndBorder(ref sb, x, y, wd, ht, sameBorder, inCss, bdr);
        }
        /// <summary>
        /// Uses the same border wrapping as text boxes, but passes false to GetFontAttributes so an
        /// underlined font is not underlined on the check box.
        /// </summary>
        internal static void RenderCheckBox(ref System.Text.StringBuilder sb, ControlContext tb)
        {
            float x = tb.X * 96, y = tb.Y * 96, wd = tb.Width * 96, ht = tb.Height * 96;
            Border bdr = tb.Border;
            bool sameBorder = IsSameBorder(bdr);
            bool inCss = BeginBorder(ref sb, x, y, wd, ht, sameBorder, tb);
            sb.Append(string.Format(CultureInfo.InvariantCulture, "<CheckBox Canvas.Left=\"{0}\" Canvas.Top=\"{1}\" Width=\"{2}\" Height=\"{3}\" Content=\"{8}\" IsChecked=\"{4}\"{5}{6}{7} HorizontalAlignment=\"Center\" VerticalAlignment=\"Center\" IsHitTestVisible=\"False\" />",
                x, y, wd, ht,
                (tb.Checked ? "True" : "False"),
                (tb.RightToLeft ? " FlowDirection=\"RightToLeft\"" : ""),
                (tb.ForeColor != System.Drawing.Color.Black ? " Foreground=\"" + ToHtmlColor(tb.ForeColor) + "\"" : ""),
                GetFontAttributes(tb.Font, false),
                Helper.IsNullString(tb.Text) ? "" : Helper.XmlEncode(tb.Text)));
            EndBorder(ref sb, x, y, wd, ht, sameBorder, inCss, bdr);
        }
        /// <summary>
        /// Only Rectangle and Ellipse produce markup; the stroke comes from ForeColor and Fill is
        /// written only when BackColor is not Transparent. No Border wrapper is used.
        /// </summary>
        internal static void RenderShape(ref System.Text.StringBuilder sb, ControlContext tb)
        {
            if (tb.ShapeStyle == ShapeStyle.Rectangle || tb.ShapeStyle == ShapeStyle.Ellipse) {
                float x = tb.X * 96, y = tb.Y * 96, wd = tb.Width * 96, ht = tb.Height * 96;
                sb.Append(string.Format(CultureInfo.InvariantCulture, "<{0} Canvas.Left=\"{1}\" Canvas.Top=\"{2}\" Width=\"{3}\" Height=\"{4}\" Stroke=\"{5}\" StrokeThickness=\"{6}\"{7} IsHitTestVisible=\"False\" />",
                    (tb.ShapeStyle == ShapeStyle.Rectangle ? "Rectangle" : "Ellipse"), x, y, wd, ht, ToHtmlColor(tb.ForeColor), tb.LineWeight,
                    tb.BackColor != System.Drawing.Color.Transparent ? string.Format(" Fill=\"{0}\"", ToHtmlColor(tb.BackColor)) : ""));
            }
        }
        /// <summary>
        /// Adds the XAML markup for positioning of control as border.
        /// </summary>
        /// <param name="sb">Code as string builder.</param>
        /// <param name="x">The Left position.</param>
        /// <param name="y">The Top position.</param>
        /// <param name="wd">The Width of control.</param>
        /// <param name="ht">The Height of control.</param>
        /// <param name="sameBrdr">Determines whether border is same on all sides.</param>
        /// <param name="c">The source control.</param>
        /// <returns>True if the border needs no further drawing, else false.</returns>
        private static bool BeginBorder(ref System.Text.StringBuilder sb, float x, float y, float wd, float ht, bool sameBrdr, ControlContext c)
        {
            // Stays false unless the border is uniform and either fits in Border attributes or has
            // top style None; a non-uniform border always returns false, so EndBorder draws each
            // side.
            bool inCss = false;
            Border bdr = c.Border;
            // The tag is left open so border attributes can be appended before it is closed.
            sb.Append(string.Format(CultureInfo.InvariantCulture, "<Border Canvas.Left=\"{0}\" Canvas.Top=\"{1}\" Width=\"{2}\" Height=\"{3}\"{4}",
                x, y, wd, ht, c.BackColor != System.Drawing.Color.Transparent ? string.Format(" Background=\"{0}\"", ToHtmlColor(c.BackColor)) : ""));
            if (sameBrdr) {
                inCss = AppendBorderAttributes(ref sb, bdr);
                // A uniform None border needs no drawing at all, so it is reported as handled.
                if (!inCss && bdr.BorderTopStyle == BorderLineStyle.None) {
                    inCss = true;
                }
            }
            // Closes the opening tag; the caller appends the content, then EndBorder closes the
            // element.
            sb.Append(" IsHitTestVisible=\"False\" >");
            return inCss;
        }
        /// <summary>
        /// Adds the XAML markup for ending of related borders.
        /// </summary>
        /// <param name="sb">String Builder</param>
        /// <param name="x">Left of control</param>
        /// <param name="y">Top of control</param>
        /// <param name="wd">Width of control</param>
        /// <param name="ht">Height of control</param>
        /// <param name="sameBrdr">Whether the border is all same all around.</param>
        /// <param name="inCss">Whether border was printed as attributes.</param>
        /// <param name="bdr">Border object</param>
        private static void EndBorder(ref System.Text.StringBuilder sb, float x, float y, float wd, float ht, bool sameBrdr, bool inCss, Border bdr)
        {
            // Border lines are appended after the closing tag, so they are siblings on the section
            // canvas using the same x and y and are drawn over the Border.
            sb.Append("</Border>");
            if (!inCss) {
                // A uniform border that is not solid, such as dashed or dotted, becomes one
                // Rectangle; a uniform Double goes to per-side lines, which draw two strokes per
                // side.
                if (sameBrdr && bdr.BorderTopStyle != BorderLineStyle.Double) {
                    AppendRectangleBorder(ref sb, x, y, wd, ht, bdr);
                } else {
                    AppendBorderLines(ref sb, x, y, wd, ht, bdr);
                }
            }
        }
        /// <summary>
        /// Maps only Solid, ThickSolid and ExtraThickSolid on the top side to thickness 1, 2 or 3,
        /// with BorderBrush from the top color; any other style appends nothing and returns false.
        /// </summary>
        private static bool AppendBorderAttributes(ref System.Text.StringBuilder sb, Border b)
        {
            bool inCss = false;
            if (b.BorderTopStyle == BorderLineStyle.Solid) {
                sb.Append(" BorderThickness=\"1,1,1,1\"");
                inCss = true;
            } else if (b.BorderTopStyle == BorderLineStyle.ThickSolid) {
                sb.Append(" BorderThickness=\"2,2,2,2\"");
                inCss = true;
            } else if (b.BorderTopStyle == BorderLineStyle.ExtraThickSolid) {
                sb.Append(" BorderThickness=\"3,3,3,3\"");
                inCss = true;
            }
            if (inCss) {
                sb.Append(string.Format(" BorderBrush=\"{0}\"", ToHtmlColor(b.BorderTopColor)));
            }
            return inCss;
        }
        private static void AppendRectangleBorder(ref System.Text.StringBuilder sb, float x, float y, float wd, float ht, Border b)
        {
            BorderLineStyle a1 = b.BorderTopStyle;
            if (a1 != BorderLineStyle.None) {
                string a2 = a1.ToString();
                // Thickness comes from the enum name: names starting with "ExtraThick" give 3,
                // "Thick" gives 2, and others give 1. For example, ThickDot gives 2 with dash
                // pattern "1,1".
                float lw = a2.StartsWith("ExtraThick") ? 3 : a2.StartsWith("Thick") ? 2 : 1;
                sb.Append(string.Format(CultureInfo.InvariantCulture, "<Rectangle Canvas.Left=\"{0}\" Canvas.Top=\"{1}\" Width=\"{2}\" Height=\"{3}\" Stroke=\"{4}\" StrokeThickness=\"{5}\"{6} />",
                    x, y, wd, ht, ToHtmlColor(b.BorderTopColor), lw, GetBorderDashArray(b.BorderTopStyle)));
            }
        }
        /// <summary>
        /// Adds the XAML markup for printing border.
        /// </summary>
        /// <param name="sb">String Builder.</param>
        /// <param name="x">Left of control.</param>
        /// <param name="y">Top of control.</param>
        /// <param name="wd">Width of control.</param>
        /// <param name="ht">Height of control.</param>
        /// <param name="b">Border property.</param>
        private static void AppendBorderLines(ref System.Text.StringBuilder sb, float x, float y, float wd, float ht, Border b)
        {
            // Sides are drawn top, left, bottom, right, using the side codes 1 to 4 that
            // AppendBorderLine expects.
            AppendBorderLine(ref sb, 1, x, y, wd, ht, b.BorderTopStyle, b.BorderTopColor);
            AppendBorderLine(ref sb, 2, x, y, wd, ht, b.BorderLeftStyle, b.BorderLeftColor);
            AppendBorderLine(ref sb, 3, x, y, wd, ht, b.BorderBottomStyle, b.BorderBottomColor);
            AppendBorderLine(ref sb, 4, x, y, wd, ht, b.BorderRightStyle, b.BorderRightColor);
        }
        /// <summary>
        /// Adds the XAML markup for printing border line.
        /// </summary>
        /// <param name="sb">String Builder</param>
        /// <param name="side">Line Number (1=Top, 2=Left, 3=Bottom, 4=Right)</param>
        /// <param name="x">Left Position</param>
        /// <param name="y">Top Position</param>
        /// <param name="wd">Width</param>
        /// <param name="ht">Height</param>
        /// <param name="ls">Border Line Style</param>
        /// <param name="c">Color</param>
        private static void AppendBorderLine(ref System.Text.StringBuilder sb, int side, float x, float y, float wd, float ht,
            BorderLineStyle ls, System.Drawing.Color c)
        {
            System.Drawing.PointF p1, p2;
            p1 = p2 = System.Drawing.PointF.Empty;
            // A side with style None or a Transparent color emits nothing, which lets borders show
            // only some sides.
            if (ls == BorderLineStyle.None || c == System.Drawing.Color.Transparent) {
                return;
            }
            if (side == 1) {
                p1.X = x;
                p1.Y = y;
                p2.X = x + wd;
                p2.Y = y;
            } else if (side == 2) {
                p1.X = x;
                p1.Y = y;
                p2.X = x;
                p2.Y = y + ht;
            } else if (side == 3) {
                p1.X = x;
                p1.Y = y + ht;
                p2.X = x + wd;
                p2.Y = y + ht;
            } else {
                // Any side code other than 1 to 3 is treated as the right side, drawn from bottom
                // to top.
                p1.X = x + wd;
                p1.Y = y + ht;
                p2.X = x + wd;
                p2.Y = y;
            }
            float lw;
            string sline, cs;
            string lineFormat = "<Line X1=\"{0}\" X2=\"{1}\" Y1=\"{2}\" Y2=\"{3}\" Stroke=\"{4}\" StrokeThickness=\"{5}\"{6} IsHitTestVisible=\"False\" /> ";
            // Double styles draw two lines: one on the edge and a second offset outward by twice
            // the line width.
            if (ls == BorderLineStyle.Double || ls == BorderLineStyle.ThickDouble) {
                sline = ls.ToString();
                lw = sline.StartsWith("Thick") ? 2 : 1;
                cs = ToHtmlColor(c);
                sline = GetBorderDashArray(ls);
                sb.Append(string.Format(CultureInfo.InvariantCulture, lineFormat, p1.X, p2.X, p1.Y, p2.Y, cs, lw, sline));
                // With ThickDouble, lw is 2 and wg is 4, so the top edge (x,y)-(x+wd,y) becomes
                // (x-4,y-4)-(x+wd+4,y-4); the outer lines reach past the corners so adjacent sides
                // meet.
                float wg = 2 * lw;
                if (side == 1) {
                    p1.X -= wg;
                    p1.Y -= wg;
                    p2.X += wg;
                    p2.Y -= wg;
                } else if (side == 2) {
                    p1.X -= wg;
                    p1.Y -= wg;
                    p2.X -= wg;
                    p2.Y += wg;
                } else if (side == 3) {
                    p1.X -= wg;
                    p1.Y += wg;
                    p2.X += wg;
                    p2.Y += wg;
                } else if (side == 4) {
                    p1.X += wg;
                    p1.Y += wg;
                    p2.X += wg;
                    p2.Y -= wg;
                }
                sb.Append(string.Format(CultureInfo.InvariantCulture, lineFormat, p1.X, p2.X, p1.Y, p2.Y, cs, lw, sline));
                return;
            }
            sline = ls.ToString();
            // Same name-prefix rule as AppendRectangleBorder: ExtraThick gives 3, Thick gives 2,
            // and others give 1.
            lw = sline.StartsWith("ExtraThick") ? 3 : sline.StartsWith("Thick") ? 2 : 1;
            sb.Append(string.Format(CultureInfo.InvariantCulture, lineFormat, p1.X, p2.X, p1.Y, p2.Y, ToHtmlColor(c), lw, GetBorderDashArray(ls)));
        }
        /// <summary>
        /// Dash lengths are in multiples of the stroke thickness, as WPF StrokeDashArray defines
        /// them; Solid returns an empty string.
        /// </summary>
        private static string GetLineDashArray(LineStyle ls)
        {
            string ss = " StrokeDashArray=";
            if (ls == LineStyle.Dash) {
                ss += "\"4,1\"";
            } else if (ls == LineStyle.DashDot) {
                ss += "\"4,1,1,1\"";
            } else if (ls == LineStyle.DashDotDot) {
                ss += "\"4,1,1,1,1,1\"";
            } else if (ls == LineStyle.Dot) {
                ss += "\"1,1\"";
            } else if (ls == LineStyle.Solid) {
                ss = string.Empty;
            }
            return ss;
        }
        /// <summary>
        /// Thick variants share the pattern of their thin forms, since thickness is set separately
        /// through StrokeThickness; solid, double and None styles return an empty string.
        /// </summary>
        private static string GetBorderDashArray(BorderLineStyle ls)
        {
            string ss = " StrokeDashArray=";
            if (ls == BorderLineStyle.Dash || ls == BorderLineStyle.ThickDash) {
                ss += "\"4,1\"";
            } else if (ls == BorderLineStyle.DashDot || ls == BorderLineStyle.ThickDashDot) {
                ss += "\"4,1,1,1\"";
            } else if (ls == BorderLineStyle.DashDotDot || ls == BorderLineStyle.ThickDashDotDot) {
                ss += "\"4,1,1,1,1,1\"";
            } else if (ls == BorderLineStyle.Dot || ls == BorderLineStyle.ThickDot) {
                ss += "\"1,1\"";
            } else if (ls == BorderLineStyle.None || ls == BorderLineStyle.Solid || ls == BorderLineStyle.ThickSolid || ls == BorderLineStyle.ExtraThickSolid ||
                ls == BorderLineStyle.Double || ls == BorderLineStyle.ThickDouble) {
                ss = string.Empty;
            }
            return ss;
        }
        private static string ToHtmlColor(System.Drawing.Color c)
        {
            // Named colors come out by name and other colors as #RRGGBB.
            return System.Drawing.ColorTranslator.ToHtml(c);
        }
        /// <summary>
        /// Returns Controls alignment mode.
        /// </summary>
        /// <param name="ca">Content Alignment.</param>
        /// <returns>Alignment.</returns>
        private static string GetAlignment(System.Drawing.ContentAlignment ca)
        {
            // Covers eight of the nine alignments explicitly; BottomRight, and any value not
            // matched, falls through to bottom-right.
            if (ca == System.Drawing.ContentAlignment.TopLeft) {
                return " HorizontalAlignment=\"Left\" VerticalAlignment=\"Top\" TextAlignment=\"Left\"";
            } else if (ca == System.Drawing.ContentAlignment.MiddleLeft) {
                return " HorizontalAlignment=\"Left\" VerticalAlignment=\"Center\" TextAlignment=\"Left\"";
            } else if (ca == System.Drawing.ContentAlignment.BottomLeft) {
                return " HorizontalAlignment=\"Left\" VerticalAlignment=\"Bottom\" TextAlignment=\"Left\"";
            } else if (ca == System.Drawing.ContentAlignment.TopCenter) {
                return " HorizontalAlignment=\"Center\" VerticalAlignment=\"Top\" TextAlignment=\"Center\"";
            } else if (ca == System.Drawing.ContentAlignment.MiddleCenter) {
                return " HorizontalAlignment=\"Center\" VerticalAlignment=\"Center\" TextAlignment=\"Center\"";
            } else if (ca == System.Drawing.ContentAlignment.BottomCenter) {
                return " HorizontalAlignment=\"Center\" VerticalAlignment=\"Bottom\" TextAlignment=\"Center\"";
            } else if (ca == System.Drawing.ContentAlignment.TopRight) {
                return " HorizontalAlignment=\"Right\" VerticalAlignment=\"Top\" TextAlignment=\"Right\"";
            } else if (ca == System.Drawing.ContentAlignment.MiddleRight) {
                return " HorizontalAlignment=\"Right\" VerticalAlignment=\"Center\" TextAlignment=\"Right\"";
            }
            return " HorizontalAlignment=\"Right\" VerticalAlignment=\"Bottom\" TextAlignment=\"Right\"";
        }
        /// <summary>
        /// A null font returns an empty string, so the element keeps its default font; tdec decides
        /// whether underline becomes TextDecorations.
        /// </summary>
        private static string GetFontAttributes(System.Drawing.Font f, bool tdec)
        {
            if (f != null) {
                // FontSize is SizeInPoints times FontScale, so 10 pt gives about 13.33; the Bold
                // text needs no leading space because the format string puts one before it.
                object[] fontArgs = new object[5] { f.FontFamily.Name, f.SizeInPoints * FontScale, (f.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold ? "FontWeight=\"Bold\"" : "", (f.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic ? " FontStyle=\"Italic\"" : "", tdec && (f.Style & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline ? " TextDecorations=\"Underline\"" : "" };
                return string.Format(CultureInfo.InvariantCulture, " FontFamily=\"{0}\" FontSize=\"{1}\" {2}{3}{4}", fontArgs);
            }
            return string.Empty;
        }
        private static bool IsSameBorder(Border b)
        {
            // True only when all four side styles and all four side colors equal those of the top
            // side.
            if (b.BorderTopStyle == b.BorderLeftStyle && b.BorderTopStyle == b.BorderBottomStyle && b.BorderTopStyle == b.BorderRightStyle) {
                if (b.BorderTopColor == b.BorderLeftColor && b.BorderTopColor == b.BorderBottomColor && b.BorderTopColor == b.BorderRightColor) {
                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Prints the controls for single section according to its context.
        /// </summary>
        /// <param name="x">Section Left.</param>
        /// <param name="y">Section Top.</param>
        /// <param name="w">Section Width.</param>
        /// <param name="sc">Section Context.</param>
        /// <param name="sb">Code stream.</param>
        /// <param name="bmpPrinter">Bitmap Printer Code.</param>
        private static void RenderSection(float x, float y, float w, SectionContext sc, ref System.Text.StringBuilder sb, ImagePrinter bmpPrinter)
        {
            // An invisible section writes nothing; callers also check Visible before calling.
            if (!sc.Visible) {
                return;
            }
            // A single ControlContext is refilled by GetControlContext for each index and rendered
            // before the next one overwrites it.
            ControlContext ctrl = new ControlContext();
            // The section Top, in inches, is added to the passed y; callers pass 0, so each
            // section is placed at its own Top inside its parent canvas.
            y += sc.Top * 96;
            float h = sc.Height * 96;
            // The clip rectangle reuses width and height arguments {2} and {3}, so controls
            // outside the section are cut off.
            sb.Append(string.Format(CultureInfo.InvariantCulture, "<Canvas Canvas.Left=\"{0}\" Canvas.Top=\"{1}\" Width=\"{2}\" Height=\"{3}\"{4} IsHitTestVisible=\"False\" ><Canvas.Clip><RectangleGeometry Rect=\"0, 0, {2}, {3}\" /></Canvas.Clip>",
                x, y, w, h, sc.BackColor != System.Drawing.Color.Transparent ? string.Format(" Background=\"{0}\"", ToHtmlColor(sc.BackColor)) : ""));
            int i;
            for (i = 0; i < sc.Count; i++) {
                if (sc.GetControlContext(ref ctrl, i) && ctrl.Visible) {
                    if (ctrl.ControlType == ControlType.TextBox || ctrl.ControlType == ControlType.Label) {
                        RenderTextBox(ref sb, ctrl);
                    } else if (ctrl.ControlType == ControlType.Line) {
                        RenderLine(ref sb, ctrl);
                    } else if (ctrl.ControlType == ControlType.Shape) {
                        RenderShape(ref sb, ctrl);
                    } else if (ctrl.ControlType == ControlType.Picture || ctrl.ControlType == ControlType.Barcode || ctrl.ControlType == ControlType.RichTextField
                        || ctrl.ControlType == ControlType.Chart) {
                        RenderImage(ref sb, ctrl, bmpPrinter);
                    } else if (ctrl.ControlType == ControlType.CheckBox) {
                        RenderCheckBox(ref sb, ctrl);
                    } else if (ctrl.ControlType == ControlType.SubReport) {
                        // Sub-reports nest a canvas and call back into RenderSection for their
                        // child sections.
                        RenderSubReport(ref sb, ctrl, bmpPrinter);
                    }
                }
            }
            sb.Append("</Canvas>");
        }
        /// <summary>
        /// Print Child Section in XAML.
        /// </summary>
        /// <param name="sb">String builder.</param>
        /// <param name="tb">Sub report control context.</param>
        /// <param name="bmpPrinter">Bitmap Printer Method.</param>
        private static void RenderSubReport(ref System.Text.StringBuilder sb, ControlContext tb, ImagePrinter bmpPrinter)
        {
            // A single SectionContext is reused for every child section; each is drawn at x 0 and
            // y 0 inside the sub-report canvas, so its own Top positions it, at the sub-report
            // width.
            SectionContext css = new SectionContext();
            float x = tb.X * 96, y = tb.Y * 96, w = tb.Width * 96, h = tb.Height * 96;
            sb.Append(string.Format(CultureInfo.InvariantCulture, "<Canvas Canvas.Left=\"{0}\" Canvas.Top=\"{1}\" Width=\"{2}\" Height=\"{3}\"{4} IsHitTestVisible=\"False\" ><Canvas.Clip><RectangleGeometry Rect=\"0, 0, {2}, {3}\" /></Canvas.Clip>",
                x, y, w, h, tb.BackColor != System.Drawing.Color.Transparent ? string.Format(" Background=\"{0}\"", ToHtmlColor(tb.BackColor)) : ""));
            for (int i = 0; i < tb.ChildSectionCount; i++) {
                if (tb.ChildSectionContext(css, i) && css.Visible) {
                    RenderSection(0, 0, w, css, ref sb, bmpPrinter);
                }
            }
            sb.Append("</Canvas>");
        }
        /// <summary>
        /// Renders the XAML markup of one page of the document.
        /// </summary>
        /// <param name="doc">Document to be printed.</param>
        /// <param name="pageNumber">Page number to print.</param>
        /// <param name="bmpPrinter">The instance of bitmap printer.</param>
        /// <param name="useImageLoader">True to declare the image source loader resource.</param>
        /// <param name="printPageInfo">Determines whether to print the page number and page count.</param>
        public static string Render(Document doc, int pageNumber, ImagePrinter bmpPrinter, bool useImageLoader, bool printPageInfo)
        {
            // Returns an empty string when doc is null, the page number is outside 1..MaxPages, or
            // GetPage returns null.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (doc != null && pageNumber > 0 && pageNumber <= doc.MaxPages) {
                // GetPage is zero-based, so page 1 reads index 0; the page info below adds the 1
                // back.
                pageNumber--;
                Page page = doc.Pages.GetPage(pageNumber);
                if (page != null) {
                    if (printPageInfo) {
                        // The page info marker comes before the root Canvas, so in that case the
                        // result is not plain XAML; for page 3 of 10 it reads
                        // "%PISTART%3|10%PIEND%".
                        sb.Append(string.Format("%PISTART%{0}|{1}%PIEND%", pageNumber + 1,
                                doc.Pages.Count));
                    }
                    float x = doc.LeftMargin * 96;
                    float ht = doc.PageHeight * 96;
                    // Printable width is the page width minus both margins, capped at the report
                    // width. For example, an 8.5 in page with 1 in margins gives 816 - 96 - 96 =
                    // 624, and a 6 in report narrows it to 576.
                    float w = doc.PageWidth * 96 - x - doc.RightMargin * 96;
                    float wm = doc.ReportWidth * 96;
                    if (wm < w) {
                        w = wm;
                    }
                    SectionContext sc = new SectionContext();
                    string nsLocal, resources;
                    nsLocal = resources = string.Empty;
                    // Adds the clr namespace and a Canvas resource that declares ImageSourceLoader
                    // under that key.
                    if (useImageLoader) {
                        nsLocal = "xmlns:local='clr-namespace:solroRio.DataReports.XPSExport;assembly=solroRio.DataReports.Export'";
                        resources = "<Canvas.Resources><local:ImageSourceLoader x:Key=\"ImageSourceLoader\" /></Canvas.Resources>";
                    }
                    // The root canvas uses the full page width and height, not the printable
                    // width, and clips to them.
                    sb.Append(string.Format(CultureInfo.InvariantCulture, "<Canvas xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" xmlns:d=\"http://schemas.microsoft.com/expression/blend/2008\" xmlns:mc=\"http://schemas.openxmlformats.org/markup-compatibility/2006\" mc:Ignorable=\"d\" {0} Width=\"{2}\" Height=\"{3}\" HorizontalAlignment=\"Left\" VerticalAlignment=\"Top\" IsHitTestVisible=\"False\" >{1}<Canvas.Clip><RectangleGeometry Rect=\"0, 0, {2}, {3}\" /></Canvas.Clip>",
                        nsLocal, resources, doc.PageWidth * 96, ht));
                    // Header, footer and body sections all pass y 0 and rely on their own Top; the
                    // shared sc is refilled by each context call.
                    if (page.PageHeaderContext(ref sc) && sc.Visible) {
                        RenderSection(x, 0, w, sc, ref sb, bmpPrinter);
                    }
                    if (page.PageFooterContext(ref sc) && sc.Visible) {
                        RenderSection(x, 0, w, sc, ref sb, bmpPrinter);
                    }
                    int j;
                    for (j = 0; j < page.SectionCount; j++) {
                        if (page.SectionContext(ref sc, j) && sc.Visible) {
                            RenderSection(x, 0, w, sc, ref sb, bmpPrinter);
                        }
                    }
                    // The notice is appended after every section, so it is drawn on top of them,
                    // and before the root canvas closes.
                    AppendNotice(ref sb);
                    sb.Append("</Canvas>");
                }
            }
            return sb.ToString();
        }
    }
}
