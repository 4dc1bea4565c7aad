/*
 * Builds one report page as a string of WPF XAML markup. RenderPage is the entry point. It opens a
 * clipped root Canvas, adds an underlay watermark, the page header, the page footer, the body
 * sections and an overlay watermark, then a notice block, and closes the Canvas. AppendSection
 * gives each visible section its own clipped Canvas and hands each visible control to a per-type
 * Append method. AppendSubReport recurses back into AppendSection for nested sections. Text boxes,
 * pictures and check boxes are wrapped through the BeginBorder/EndBorder pair. Every coordinate is
 * multiplied by 96 to get WPF units, and the numbers are written under the invariant culture.
 */
using System;
using System.Text;
using System.Drawing;
using System.Threading;
using System.Globalization;

namespace solroRio.DataReports
{
	public class XamlPageExporter
	{
        /// <summary>
        /// Encoded characters of the notice text; AppendTrialNotice turns them into text through
        /// Helper.DecodeXorString.
        /// </summary>
        private static int[] trialNoticeCodes;
        public static string ErrorMarker;
        /// <summary>
        /// Converts a font size in points to WPF units (96 per inch against 72 points per inch); a
        /// 12 pt font becomes FontSize 16.
        /// </summary>
        private static float PointsToPixels;

        /// <summary>
        /// Sets the static fields once, before any member of the class is first used.
        /// </summary>
        static XamlPageExporter()
        {
            trialNoticeCodes = new[] { 197, 224, 245, 224, 172, 211, 228, 241, 238, 243, 245, 242, 175, 207, 196, 213, 161, 196, 247, 224, 237, 244, 224, 245, 232, 238, 239, 161, 215, 228, 243, 242, 232, 238, 239, 175 };
            ErrorMarker = "%ERROR%";
            PointsToPixels = 4f / 3f;
        }

        #region XPS Writing Methods

        /// <summary>
        /// Writes a fixed 175 by 24 white box at (25,25) with a 9-point Arial text block.
        /// RenderPage appends it after all page content, so it is drawn above everything else on
        /// the page.
        /// </summary>
        private static void AppendTrialNotice(ref StringBuilder builder)
		{
            builder.Append("<Border Canvas.Left=\"25\" Canvas.Top=\"25\" Width=\"175\" Height=\"24\" Background=\"White\" IsHitTestVisible=\"False\" ><TextBlock Text=\"" + Helper.DecodeXorString(trialNoticeCodes) + "\" TextAlignment=\"Left\" FontFamily=\"Arial\" FontSize=\"9\" Foreground=\"Black\" Padding=\"2\" IsHitTestVisible=\"False\" /></Border>");
        }

        /// <summary>
        /// The picture and the text of a watermark are written independently, so a watermark that
        /// has both emits an Image followed by text. pageWidth and pageHeight are unscaled page
        /// sizes, used only to find the page centre for the rotation.
        /// </summary>
        private static void AppendWaterMark(ref StringBuilder builder, WaterMark waterMark, float pageWidth, float pageHeight, RectangleF bounds, ImageStringConverter imageConverter)
        {
            if (waterMark.Image != null)
            {
                var wmContext = new WMContext(waterMark, bounds);
                AppendPicture(ref builder, wmContext, imageConverter);
            }
            if (!Helper.IsNullString(waterMark.Text))
            {
                // When SimpleWatermark is set, the text is drawn as an ordinary text box inside the bounds
                // and the method returns. A picture appended above stays in the output.
                if (waterMark.SimpleWatermark)
                {
                    var wmContext = new WMContext(waterMark, bounds);
                    AppendTextBox(ref builder, wmContext);
                    return;
                }

                // ClipRect is scaled by 96 to give the Border's position and size on the page
                // canvas.
                var x = waterMark.ClipRect.X * 96f;
                var y = waterMark.ClipRect.Y * 96f;
                var width = waterMark.ClipRect.Width * 96f;
                var height = waterMark.ClipRect.Height * 96f;
                // The angle is written as 360 minus TextAngle. WPF rotates clockwise for positive
                // angles, so a TextAngle of 45 gives Angle 315, which tilts the text 45 degrees
                // the other way.
                var num = 360 - waterMark.TextAngle;
                // RotateTransform centres are in the Border's own coordinates, so the page centre
                // is shifted by the Border's origin. On an 8.5-inch page with ClipRect.X = 1,
                // CenterX = 408 - 96 = 312.
                var num2 = pageWidth * 96f / 2f - x;
                var num3 = pageHeight * 96f / 2f - y;
                // Transparency is turned into opacity only for values from 1 to 100; for example,
                // 40 becomes Opacity 0.4. Any other value leaves the Opacity attribute out.
                var num4 = waterMark.TextTransparency > 0 && waterMark.TextTransparency <= 100 ? waterMark.TextTransparency / 100f : 0;
                builder.Append($"<Border IsHitTestVisible=\"False\" Canvas.Left=\"{x}\" Canvas.Top=\"{y}\" Width=\"{width}\" Height=\"{height}\">");
                builder.Append($"<Border.RenderTransform><RotateTransform CenterX=\"{num2}\" CenterY=\"{num3}\" Angle=\"{num}\"/></Border.RenderTransform>");
                builder.Append($"<TextBlock Text=\"{Helper.EscapeXml(waterMark.Text)}\"{(waterMark.RightToLeft ? " FlowDirection=\"RightToLeft\"" : "")}{GetFontAttributes(waterMark.Font, true)}{((num4 > 0) ? $" Opacity=\"{num4}\"" : "")}{((waterMark.ForeColor != Color.Black) ? " Foreground=\"" + ToXamlColor(waterMark.ForeColor) + "\"" : "")} TextWrapping=\"Wrap\" HorizontalAlignment=\"Center\" VerticalAlignment=\"Center\" TextAlignment=\"Center\" IsHitTestVisible=\"False\" />");
                builder.Append("</Border>");
            }
        }

        /// <summary>
        /// Draws a control that spans sections. Which element is written depends on ControlType and
        /// ContentKind.
        /// </summary>
        private static void AppendCrossSectionControl(ref StringBuilder builder, ControlContext context)
        {
            var x = context.X * 96f;
            var y = context.Y * 96f;
            var width = context.Width * 96f;
            var height = context.Height * 96f;
            // num is the bottom edge and num2 is the right edge, both in WPF units.
            var num = y + height;
            var num2 = x + width;
            var color = ToXamlColor(context.LineColor);
            var style = GetDashArray(context.LineStyle);
            var color2 = (context.BackColor != Color.Transparent) ? ToXamlColor(context.BackColor) : string.Empty;
            // A CrossSectionLine is a single vertical line along the left edge, the full height of
            // the box.
            if (context.ControlType == ControlType.CrossSectionLine)
            {
                builder.Append($"<Line X1=\"{x}\" Y1=\"{y}\" X2=\"{x}\" Y2=\"{y + height}\" Stroke=\"{color}\" StrokeThickness=\"{context.LineWeight}\"{style} IsHitTestVisible=\"False\" /> ");
                return;
            }
            // Both means the whole frame lies in this section, so a full stroked (and, where a
            // colour is set, filled) rectangle is enough.
            if (context.ContentKind == BorderSide.Both)
            {
                builder.Append($"<Rectangle Canvas.Left=\"{x}\" Canvas.Top=\"{y}\" Width=\"{width}\" Height=\"{height}\" Stroke=\"{color}\" StrokeThickness=\"{context.LineWeight}\"{style}{((context.BackColor != Color.Transparent) ? $" Fill=\"{color2}\"" : "")} IsHitTestVisible=\"False\" />");
                return;
            }
            var array = null as PointF[];
            // Top is drawn as an open-bottomed frame: up the left side, across the top, down the
            // right side. Bottom is the mirror image: down the left, across the bottom, up the
            // right.
            if (context.ContentKind == BorderSide.Top)
            {
                array = new[]
                {
                    new PointF(x, num),
                    new PointF(x, y),
                    new PointF(num2, y),
                    new PointF(num2, num)
                };
            }
            else if (context.ContentKind == BorderSide.Bottom)
            {
                array = new[]
                {
                    new PointF(x, y),
                    new PointF(x, num),
                    new PointF(num2, num),
                    new PointF(num2, y)
                };
            }
            // The fill rectangle is appended before the polyline or side lines, so it is drawn
            // beneath them.
            if (context.BackColor != Color.Transparent)
            {
                builder.Append($"<Rectangle Canvas.Left=\"{x}\" Canvas.Top=\"{y}\" Width=\"{width}\" Height=\"{height}\" Fill=\"{color2 }\" IsHitTestVisible=\"False\" />");
            }
            if (array != null)
            {
                // Points become "x,y" pairs joined by commas, for example
                // "10,50,10,20,110,20,110,50".
                builder.Append($"<Polyline Stroke=\"{color}\" StrokeThickness=\"{context.LineWeight}\"{style} Points=\"");
                for (var i = 0; i < array.Length; i++)
                {
                    var pointF2 = array[i];
                    builder.Append($"{((i == 0) ? string.Empty : ",")}{pointF2.X},{pointF2.Y}");
                }
                builder.Append("\" IsHitTestVisible=\"False\" />");
                return;
            }
            // Any other ContentKind draws only the left and right sides, top to bottom.
            builder.Append($"<Line X1=\"{x}\" Y1=\"{y}\" X2=\"{x}\" Y2=\"{num}\" Stroke=\"{color}\" StrokeThickness=\"{context.LineWeight}\"{style} IsHitTestVisible=\"False\" /> ");
            builder.Append($"<Line X1=\"{num2}\" Y1=\"{y}\" X2=\"{num2}\" Y2=\"{num}\" Stroke=\"{color}\" StrokeThickness=\"{context.LineWeight}\"{style} IsHitTestVisible=\"False\" /> ");
        }

        /// <summary>
        /// Writes a text control inside a Border that carries the position, background and, where
        /// possible, the frame. Unrotated text goes inside that Border. Rotated text goes into a
        /// second Border that is appended after the first one closes.
        /// </summary>
        private static void AppendTextBox(ref StringBuilder builder, ControlContext context)
		{
            var x = context.X * 96f;
            var y = context.Y * 96f;
            var width = context.Width * 96f;
            var height = context.Height * 96f;
            var num = context.TextTransparency > 0 && context.TextTransparency <= 100 ? context.TextTransparency / 100f : 0;
            var border = context.Border;
            var num2 = HasUniformBorder(border);
            var flag = BeginBorder(ref builder, x, y, width, height, num2, context);
            var angle = context.TextAngle;
            // The TextBlock markup is built once and then placed in one of two spots, depending on
            // the angle.
            var text = $"<TextBlock Text=\"{(Helper.IsNullString(context.Text) ? "" : Helper.EscapeXml(context.Text))}\"{GetAlignment(context.TextAlign, context.RightToLeft, context.TextAngle)}{(context.WordWrap ? " TextWrapping=\"Wrap\"" : "")}{(context.RightToLeft ? " FlowDirection=\"RightToLeft\"" : "")}{GetFontAttributes(context.Font, true)}{((num > 0) ? $" Opacity=\"{num}\"" : "")}{((context.ForeColor != Color.Black) ? " Foreground=\"" + ToXamlColor(context.ForeColor) + "\"" : "")} Padding=\"2\" IsHitTestVisible=\"False\" />";
            if (angle == Angle.Angle0)
            {
                builder.Append(text);
            }
            EndBorder(ref builder, x, y, width, height, num2, flag, border);
            // The rotated Border swaps width and height for 90 and 270 degrees, then rotates about
            // its top-left corner and shifts back into the box. For a 96 by 48 box at Angle90, the
            // Border is 48 by 96, is rotated 270 degrees and is moved down 48, so it covers the
            // original 96 by 48 area again.
            if (angle > 0)
            {
                var num3 = 0f;
                var num4 = 0f;
                var num5 = 0f;
                var num6 = 0f;
                var num7 = 0f;
                if (angle == Angle.Angle90)
                {
                    num3 = height;
                    num4 = width;
                    num5 = 0f;
                    num6 = height;
                    num7 = 270f;
                }
                else if (angle == Angle.Angle180)
                {
                    num3 = width;
                    num4 = height;
                    num5 = width;
                    num6 = height;
                    num7 = 180f;
                }
                else if (angle == Angle.Angle270)
                {
                    num3 = height;
                    num4 = width;
                    num5 = width;
                    num6 = 0f;
                    num7 = 90f;
                }
                builder.Append($"<Border IsHitTestVisible=\"False\" RenderTransformOrigin=\"0,0\" Canvas.Left=\"{x}\" Canvas.Top=\"{y}\" Width=\"{num3}\" Height=\"{num4}\">");
                builder.Append($"<Border.RenderTransform><TransformGroup><RotateTransform Angle=\"{num7}\"/><TranslateTransform X=\"{num5}\" Y=\"{num6}\" /></TransformGroup></Border.RenderTransform>");
                builder.Append(text);
                builder.Append("</Border>");
            }
        }

        /// <summary>
        /// Scales both endpoints by 96; a line may run in any direction.
        /// </summary>
        private static void AppendLine(ref StringBuilder builder, ControlContext context)
        {
            var x = context.X1 * 96f;
            var x2 = context.X2 * 96f;
            var y = context.Y1 * 96f;
            var y2 = context.Y2 * 96f;
            builder.Append($"<Line X1=\"{x}\" X2=\"{x2}\" Y1=\"{y}\" Y2=\"{y2}\" Stroke=\"{ToXamlColor(context.LineColor)}\" StrokeThickness=\"{context.LineWeight}\"{GetDashArray(context.LineStyle)} IsHitTestVisible=\"False\" /> ");
        }

		/// <summary>
		/// Writes an image control from either an in-memory image or a file path. The
		/// imageConverter delegate turns the image into the Source string; without a converter,
		/// nothing is written.
		/// </summary>
		private static void AppendPicture(ref StringBuilder builder, ControlContext context, ImageStringConverter imageConverter)
        {
            var containsInternalImage = false;
            var image = null as Image;
            if (imageConverter == null)
            {
                return;
            }
            // An image taken from the context belongs to the caller and is left open. An image
            // loaded from ImageFilePath is owned here and is disposed at the end.
            if (context.Image != null)
            {
                containsInternalImage = false;
                image = context.Image;
            }
            else if (!Helper.IsNullString(context.ImageFilePath))
            {
                containsInternalImage = true;
                image = Helper.GetImage(context.ImageFilePath);
            }
            if (image == null)
            {
                return;
            }
            var text = imageConverter(image);
            var text2 = string.Empty;
            // A converter result that begins with the 10-character "%WPFPRINT%" marker does not go
            // into Source. The rest of the string goes into Tag, and Source is left empty.
            if (text.IndexOf("%WPFPRINT%") == 0)
            {
                text2 = text.Substring(10);
                text = string.Empty;
            }
            var x = context.X * 96f;
            var y = context.Y * 96f;
            var w = context.Width * 96f;
            var h = context.Height * 96f;
            var num = context.ImageTransparency > 0 && context.ImageTransparency <= 100 ? context.ImageTransparency / 100f : 0;
            var border = context.Border;
            var num2 = HasUniformBorder(border);
            var flag = BeginBorder(ref builder, x, y, w, h, num2, context);
            var num3 = w;
            var num4 = h;
            var pictureAlignment = context.PictureAlignment;
            var text3 = " HorizontalAlignment=\"Center\" VerticalAlignment=\"Center\"";
            // AutoSize shrinks the Image to the bitmap's pixel size when that is smaller than the
            // box. For example, in a 2-inch (192) wide box, a 100-pixel-wide image gets Width 100,
            // placed according to PictureAlignment.
            if (context.SizeMode == SizeMode.AutoSize)
            {
                if (image.Width < w)
                {
                    num3 = image.Width;
                }
                if (image.Height < h)
                {
                    num4 = image.Height;
                }
                // Every alignment other than Center and the three listed corners falls through to
                // bottom-right.
                if (pictureAlignment != PictureAlignment.Center)
                {
                    if (pictureAlignment == PictureAlignment.TopLeft)
                    {
                        text3 = " HorizontalAlignment=\"Left\" VerticalAlignment=\"Top\"";
                    }
                    else if (pictureAlignment == PictureAlignment.TopRight)
                    {
                        text3 = " HorizontalAlignment=\"Right\" VerticalAlignment=\"Top\"";
                    }
                    else if (pictureAlignment == PictureAlignment.BottomLeft)
                    {
                        text3 = " HorizontalAlignment=\"Left\" VerticalAlignment=\"Bottom\"";
                    }
                    else
                    {
                        text3 = " HorizontalAlignment=\"Right\" VerticalAlignment=\"Bottom\"";
                    }
                }
            }
            // Zoom maps to Stretch Uniform and Stretch maps to Stretch Fill; other size modes
            // write no Stretch attribute.
            builder.Append($"<Image Canvas.Left=\"{x}\" Canvas.Top=\"{y}\" Width=\"{num3}\" Height=\"{num4}\" Source=\"{text}\"{((context.SizeMode != SizeMode.Zoom) ? ((context.SizeMode != SizeMode.Stretch) ? "" : " Stretch=\"Fill\"") : " Stretch=\"Uniform\"")}{((text2.Length > 0) ? (" Tag=\"" + text2 + "\"") : "")}{((num > 0) ? $" Opacity=\"{num}\"" : "")}{text3} IsHitTestVisible=\"False\" />");
            EndBorder(ref builder, x, y, w, h, num2, flag, border);
            if (containsInternalImage)
            {
                image.Dispose();
            }
        }

		private static void AppendCheckBox(ref StringBuilder builder, ControlContext context)
        {
            var x = context.X * 96f;
            var y = context.Y * 96f;
            var w = context.Width * 96f;
            var h = context.Height * 96f;
            var border = context.Border;
            // The check box reuses the same border pair as text boxes, so its background and frame
            // are drawn in the same way.
            var num = HasUniformBorder(border);
            var flag = BeginBorder(ref builder, x, y, w, h, num, context);
            // The check box writes no Stretch attribute. Its text is the control's own, and
            // underline is never applied.
            builder.Append($"<CheckBox Canvas.Left=\"{x}\" Canvas.Top=\"{y}\" Width=\"{w}\" Height=\"{h}\" Content=\"{(Helper.IsNullString(context.Text) ? "" : Helper.EscapeXml(context.Text))}\" IsChecked=\"{(context.Checked ? "True" : "False")}\"{(context.RightToLeft ? " FlowDirection=\"RightToLeft\"" : "")}{((context.ForeColor != Color.Black) ? " Foreground=\"" + ToXamlColor(context.ForeColor) + "\"" : "")}{GetFontAttributes(context.Font, false)} HorizontalAlignment=\"Center\" VerticalAlignment=\"Center\" IsHitTestVisible=\"False\" />");
            EndBorder(ref builder, x, y, w, h, num, flag, border);
        }

		/// <summary>
		/// Only rectangles, rounded rectangles and ellipses produce output; other shape styles add
		/// nothing. EdgeRadius is written as given, without the 96 scale used for position and
		/// size.
		/// </summary>
		private static void AppendShape(ref StringBuilder builder, ControlContext context)
        {
            if (context.ShapeStyle == ShapeStyle.Rectangle || context.ShapeStyle == ShapeStyle.RoundRectangle || context.ShapeStyle == ShapeStyle.Ellipse)
            {
                var x = context.X * 96f;
                var y = context.Y * 96f;
                var width = context.Width * 96f;
                var height = context.Height * 96f;
                builder.Append($"<{((context.ShapeStyle == ShapeStyle.Ellipse) ? "Ellipse" : "Rectangle")} Canvas.Left=\"{x}\" Canvas.Top=\"{y}\" Width=\"{width}\" Height=\"{height}\" Stroke=\"{ToXamlColor(context.LineColor)}\" StrokeThickness=\"{context.LineWeight}\"{GetDashArray(context.LineStyle)}{((context.BackColor != Color.Transparent) ? $" Fill=\"{ToXamlColor(context.BackColor)}\"" : "")}{((context.ShapeStyle == ShapeStyle.RoundRectangle && context.EdgeRadius > 0f) ? $" RadiusX=\"{context.EdgeRadius}\" RadiusY=\"{context.EdgeRadius}\"" : "")} IsHitTestVisible=\"False\" />");
            }
        }

        /// <summary>
        /// Opens a positioned Border and returns true when no separate frame has to be drawn later.
        /// That is the case when there is no Border object, or when a uniform border is either
        /// expressible as BorderThickness or has no line at all. The return value must be passed on
        /// to EndBorder.
        /// </summary>
        private static bool BeginBorder(ref StringBuilder builder, float x, float y, float width, float height, bool uniformBorder, ControlContext context)
		{
            var result = false;
            var border = context.Border;
            builder.Append($"<Border Canvas.Left=\"{x}\" Canvas.Top=\"{y}\" Width=\"{width}\" Height=\"{height}\"{((context.BackColor != Color.Transparent) ? $" Background=\"{ToXamlColor(context.BackColor)}\"" : "")}");
            if (border == null)
            {
                result = true;
            }
            else if (uniformBorder)
            {
                // Only a uniform Solid, ThickSolid or ExtraThickSolid border can be shown through
                // the Border's own thickness; dashed and double styles return false here.
                result = AppendBorderThickness(ref builder, border);
                if (!result && border.BorderTopStyle == BorderLineStyle.NoBorder)
                {
                    result = true;
                }
            }
            builder.Append(" IsHitTestVisible=\"False\" >");
            return result;
        }

		/// <summary>
		/// Closes the Border opened by BeginBorder and, when the frame was not drawn there, draws
		/// it as separate elements. A null border always arrives with borderDrawn true, so border
		/// is not read in that case.
		/// </summary>
		private static void EndBorder(ref StringBuilder builder, float x, float y, float width, float height, bool uniformBorder, bool borderDrawn, Border border)
        {
            builder.Append("</Border>");
            if (!borderDrawn)
            {
                // A uniform border can be one stroked Rectangle, except for Double, which needs
                // two parallel lines per side.
                if (uniformBorder && border.BorderTopStyle != BorderLineStyle.Double)
                {
                    AppendBorderRectangle(ref builder, x, y, width, height, border);
                    return;
                }
                AppendBorderSides(ref builder, x, y, width, height, border);
            }
        }

        /// <summary>
        /// Maps the three solid styles to thicknesses 1, 2 and 3 and adds the top colour as
        /// BorderBrush. For any other style, nothing is appended and the method returns false.
        /// </summary>
        private static bool AppendBorderThickness(ref StringBuilder builder, Border border)
        {
            var result = false;
            if (border.BorderTopStyle == BorderLineStyle.Solid)
            {
                builder.Append(" BorderThickness=\"1,1,1,1\"");
                result = true;
            }
            else if (border.BorderTopStyle == BorderLineStyle.ThickSolid)
            {
                builder.Append(" BorderThickness=\"2,2,2,2\"");
                result = true;
            }
            else if (border.BorderTopStyle == BorderLineStyle.ExtraThickSolid)
            {
                builder.Append(" BorderThickness=\"3,3,3,3\"");
                result = true;
            }
            if (result)
            {
                builder.Append($" BorderBrush=\"{ToXamlColor(border.BorderTopColor)}\"");
            }
            return result;
        }

        private static void AppendBorderRectangle(ref StringBuilder builder, float x, float y, float width, float height, Border border)
        {
            var borderTopStyle = border.BorderTopStyle;
            if (borderTopStyle != BorderLineStyle.NoBorder)
            {
                var text = borderTopStyle.ToString();
                // Thickness comes from the enum name's prefix: "ExtraThick..." gives 3, "Thick..."
                // gives 2 and anything else gives 1. ThickDot, for example, becomes
                // StrokeThickness 2 with a "1,1" dash.
                var value = (float)(text.StartsWith("ExtraThick") ? 3 : (text.StartsWith("Thick") ? 2 : 1));
                builder.Append(string.Format("<Rectangle Canvas.Left=\"{0}\" Canvas.Top=\"{1}\" Width=\"{2}\" Height=\"{3}\" Stroke=\"{4}\" StrokeThickness=\"{5}\"{6} />", x, y, width, height, ToXamlColor(border.BorderTopColor), value, GetDashArray(border.BorderTopStyle)));
            }
        }

		/// <summary>
		/// Sides are numbered 1 top, 2 left, 3 bottom and 4 right, with each side's own style and
		/// colour.
		/// </summary>
		private static void AppendBorderSides(ref StringBuilder builder, float x, float y, float width, float height, Border border)
        {
            AppendBorderSide(ref builder, 1, x, y, width, height, border.BorderTopStyle, border.BorderTopColor);
            AppendBorderSide(ref builder, 2, x, y, width, height, border.BorderLeftStyle, border.BorderLeftColor);
            AppendBorderSide(ref builder, 3, x, y, width, height, border.BorderBottomStyle, border.BorderBottomColor);
            AppendBorderSide(ref builder, 4, x, y, width, height, border.BorderRightStyle, border.BorderRightColor);
        }

		/// <summary>
		/// Draws one side as a Line; sides with NoBorder or a transparent colour are skipped. The
		/// right side (4) runs from bottom to top.
		/// </summary>
		private static void AppendBorderSide(ref StringBuilder builder, int side, float x, float y, float width, float height, BorderLineStyle style, Color color)
		{
			var p = PointF.Empty;
			var p2 = PointF.Empty;
            if (style != BorderLineStyle.NoBorder && color != Color.Transparent)
            {
                if (side == 1)
                {
                    p.X = x;
                    p.Y = y;
                    p2.X = x + width;
                    p2.Y = y;
                }
                else if (side == 2)
                {
                    p.X = x;
                    p.Y = y;
                    p2.X = x;
                    p2.Y = y + height;
                }
                else if (side == 3)
                {
                    p.X = x;
                    p.Y = y + height;
                    p2.X = x + width;
                    p2.Y = y + height;
                }
                else
                {
                    p.X = x + width;
                    p.Y = y + height;
                    p2.X = x + width;
                    p2.Y = y;
                }
                // A double style draws the side once, then again shifted outward by twice the
                // thickness. For a Double top side (thickness 1) at y = 20, the second line is at
                // y = 18, and it reaches 2 units past both ends.
                if (style == BorderLineStyle.Double || style == BorderLineStyle.ThickDouble)
                {
                    var text = style.ToString();
					var num = (float)(text.StartsWith("Thick") ? 2 : 1);
					var text2 = ToXamlColor(color);
					var text3 = GetDashArray(style);
                    builder.Append($"<Line X1=\"{p.X}\" X2=\"{p2.X}\" Y1=\"{p.Y}\" Y2=\"{p2.Y}\" Stroke=\"{text2}\" StrokeThickness=\"{num}\"{text3} IsHitTestVisible=\"False\" /> ");
					var num2 = 2f * num;
                    if (side == 1)
                    {
                        p.X -= num2;
                        p.Y -= num2;
                        p2.X += num2;
                        p2.Y -= num2;
                    }
                    else if (side == 2)
                    {
                        p.X -= num2;
                        p.Y -= num2;
                        p2.X -= num2;
                        p2.Y += num2;
                    }
                    else if (side == 3)
                    {
                        p.X -= num2;
                        p.Y += num2;
                        p2.X += num2;
                        p2.Y += num2;
                    }
                    else if (side == 4)
                    {
                        p.X += num2;
                        p.Y += num2;
                        p2.X += num2;
                        p2.Y -= num2;
                    }
                    builder.Append($"<Line X1=\"{p.X}\" X2=\"{p2.X}\" Y1=\"{p.Y}\" Y2=\"{p2.Y}\" Stroke=\"{text2}\" StrokeThickness=\"{num}\"{text3} IsHitTestVisible=\"False\" /> ");
                    return;
                }
                var text4 = style.ToString();
				var value = text4.StartsWith("ExtraThick") ? 3 : (text4.StartsWith("Thick") ? 2 : 1);
                builder.Append($"<Line X1=\"{p.X}\" X2=\"{p2.X}\" Y1=\"{p.Y}\" Y2=\"{p2.Y}\" Stroke=\"{ToXamlColor(color)}\" StrokeThickness=\"{value}\"{GetDashArray(style)} IsHitTestVisible=\"False\" /> ");
            }
		}

		/// <summary>
		/// WPF measures dash lengths in multiples of StrokeThickness, so "4,1" is a dash four
		/// strokes long followed by a one-stroke gap. Solid gives an empty string, so no attribute
		/// is written.
		/// </summary>
		private static string GetDashArray(LineStyle style)
        {
            var result = " StrokeDashArray=";
            if (style == LineStyle.Dash)
            {
                result += "\"4,1\"";
            }
            else if (style == LineStyle.DashDot)
            {
                result += "\"4,1,1,1\"";
            }
            else if (style == LineStyle.DashDotDot)
            {
                result += "\"4,1,1,1,1,1\"";
            }
            else if (style == LineStyle.Dot)
            {
                result += "\"1,1\"";
            }
            else if (style == LineStyle.Solid)
            {
                result = string.Empty;
            }
            return result;
        }

		/// <summary>
		/// Thick variants share the dash pattern of their thin form, because only the thickness
		/// differs. Solid, double and NoBorder styles write no dash array.
		/// </summary>
		private static string GetDashArray(BorderLineStyle style)
        {
            var result = " StrokeDashArray=";
            if (style == BorderLineStyle.Dash || style == BorderLineStyle.ThickDash)
            {
                result += "\"4,1\"";
            }
            else if (style == BorderLineStyle.DashDot || style == BorderLineStyle.ThickDashDot)
            {
                result += "\"4,1,1,1\"";
            }
            else if (style == BorderLineStyle.DashDotDot || style == BorderLineStyle.ThickDashDotDot)
            {
                result += "\"4,1,1,1,1,1\"";
            }
            else if (style == BorderLineStyle.Dot || style == BorderLineStyle.ThickDot)
            {
                result += "\"1,1\"";
            }
            else if (style == BorderLineStyle.NoBorder || style == BorderLineStyle.Solid || style == BorderLineStyle.ThickSolid || style == BorderLineStyle.ExtraThickSolid || style == BorderLineStyle.Double || style == BorderLineStyle.ThickDouble)
			{
                result = string.Empty;
			}
			return result;
		}

		/// <summary>
		/// Light gray is returned as the literal WPF name LightGray instead of what
		/// ColorTranslator.ToHtml gives for it. Every other colour goes through ToHtml, which
		/// yields a colour name or a "#RRGGBB" value.
		/// </summary>
		private static string ToXamlColor(Color color)
        {
            if (color == Color.LightGray)
			{
				return "LightGray";
			}
			return ColorTranslator.ToHtml(color);
        }

		/// <summary>
		/// Turns a ContentAlignment into WPF alignment attributes for the text block. The alignment
		/// is first remapped for right-to-left text or for rotation, because a rotated block's own
		/// axes are turned relative to the box.
		/// </summary>
		private static string GetAlignment(ContentAlignment alignment, bool rightToLeft, Angle angle)
		{
            // Right-to-left mirroring of left and right is applied only to unrotated text; centre
            // alignments are left as they are.
            if (angle == 0)
			{
				if (rightToLeft)
				{
					if (alignment == ContentAlignment.TopLeft)
					{
						alignment = ContentAlignment.TopRight;
					}
					else if (alignment == ContentAlignment.TopRight)
					{
						alignment = ContentAlignment.TopLeft;
					}
					else if (alignment == ContentAlignment.MiddleLeft)
					{
						alignment = ContentAlignment.MiddleRight;
					}
					else if (alignment == ContentAlignment.MiddleRight)
					{
						alignment = ContentAlignment.MiddleLeft;
					}
					else if (alignment == ContentAlignment.BottomLeft)
					{
						alignment = ContentAlignment.BottomRight;
					}
					else if (alignment == ContentAlignment.BottomRight)
					{
						alignment = ContentAlignment.BottomLeft;
					}
				}
			}
			else if (angle == Angle.Angle90)
			{
				if (alignment == ContentAlignment.BottomLeft)
				{
					alignment = ContentAlignment.TopLeft;
				}
				else if (alignment == ContentAlignment.MiddleLeft)
				{
					alignment = ContentAlignment.TopCenter;
				}
				else if (alignment == ContentAlignment.TopLeft)
				{
					alignment = ContentAlignment.TopRight;
				}
				else if (alignment == ContentAlignment.BottomCenter)
				{
					alignment = ContentAlignment.MiddleLeft;
				}
				else if (alignment == ContentAlignment.MiddleCenter)
				{
					alignment = ContentAlignment.MiddleCenter;
				}
				else if (alignment == ContentAlignment.TopCenter)
				{
					alignment = ContentAlignment.MiddleRight;
				}
				else if (alignment == ContentAlignment.BottomRight)
				{
					alignment = ContentAlignment.BottomLeft;
				}
				else if (alignment == ContentAlignment.MiddleRight)
				{
					alignment = ContentAlignment.BottomCenter;
				}
				else if (alignment == ContentAlignment.TopRight)
				{
					alignment = ContentAlignment.BottomRight;
				}
			}
			else if (angle == Angle.Angle180)
			{
				if (alignment == ContentAlignment.BottomRight)
				{
					alignment = ContentAlignment.TopLeft;
				}
				else if (alignment == ContentAlignment.BottomCenter)
				{
					alignment = ContentAlignment.TopCenter;
				}
				else if (alignment == ContentAlignment.BottomLeft)
				{
					alignment = ContentAlignment.TopRight;
				}
				else if (alignment == ContentAlignment.MiddleRight)
				{
					alignment = ContentAlignment.MiddleLeft;
				}
				else if (alignment == ContentAlignment.MiddleCenter)
				{
					alignment = ContentAlignment.MiddleCenter;
				}
				else if (alignment == ContentAlignment.MiddleLeft)
				{
					alignment = ContentAlignment.MiddleRight;
				}
				else if (alignment == ContentAlignment.TopRight)
				{
					alignment = ContentAlignment.BottomLeft;
				}
				else if (alignment == ContentAlignment.TopCenter)
				{
					alignment = ContentAlignment.BottomCenter;
				}
				else if (alignment == ContentAlignment.TopLeft)
				{
					alignment = ContentAlignment.BottomRight;
				}
			}
			else if (angle == Angle.Angle270)
			{
				if (alignment == ContentAlignment.TopRight)
				{
					alignment = ContentAlignment.TopLeft;
				}
				else if (alignment == ContentAlignment.MiddleRight)
				{
					alignment = ContentAlignment.TopCenter;
				}
				else if (alignment == ContentAlignment.BottomRight)
				{
					alignment = ContentAlignment.TopRight;
				}
				else if (alignment == ContentAlignment.TopCenter)
				{
					alignment = ContentAlignment.MiddleLeft;
				}
				else if (alignment == ContentAlignment.MiddleCenter)
				{
					alignment = ContentAlignment.MiddleCenter;
				}
				else if (alignment == ContentAlignment.BottomCenter)
				{
					alignment = ContentAlignment.MiddleRight;
				}
				else if (alignment == ContentAlignment.TopLeft)
				{
					alignment = ContentAlignment.BottomLeft;
				}
				else if (alignment == ContentAlignment.MiddleLeft)
				{
					alignment = ContentAlignment.BottomCenter;
				}
				else if (alignment == ContentAlignment.BottomLeft)
				{
					alignment = ContentAlignment.BottomRight;
				}
			}
			if (alignment == ContentAlignment.TopLeft)
			{
				return " HorizontalAlignment=\"Left\" VerticalAlignment=\"Top\" TextAlignment=\"Left\"";
			}
			if (alignment == ContentAlignment.MiddleLeft)
			{
				return " HorizontalAlignment=\"Left\" VerticalAlignment=\"Center\" TextAlignment=\"Left\"";
			}
			if (alignment == ContentAlignment.BottomLeft)
			{
				return " HorizontalAlignment=\"Left\" VerticalAlignment=\"Bottom\" TextAlignment=\"Left\"";
			}
			if (alignment == ContentAlignment.TopCenter)
			{
				return " HorizontalAlignment=\"Center\" VerticalAlignment=\"Top\" TextAlignment=\"Center\"";
			}
			if (alignment == ContentAlignment.MiddleCenter)
			{
				return " HorizontalAlignment=\"Center\" VerticalAlignment=\"Center\" TextAlignment=\"Center\"";
			}
			if (alignment == ContentAlignment.BottomCenter)
			{
				return " HorizontalAlignment=\"Center\" VerticalAlignment=\"Bottom\" TextAlignment=\"Center\"";
			}
			if (alignment == ContentAlignment.TopRight)
			{
				return " HorizontalAlignment=\"Right\" VerticalAlignment=\"Top\" TextAlignment=\"Right\"";
			}
			if (alignment == ContentAlignment.MiddleRight)
			{
				return " HorizontalAlignment=\"Right\" VerticalAlignment=\"Center\" TextAlignment=\"Right\"";
			}
			// BottomRight, and any value not matched above, ends here.
			return " HorizontalAlignment=\"Right\" VerticalAlignment=\"Bottom\" TextAlignment=\"Right\"";
		}

		/// <summary>
		/// Writes family, size, bold and italic as attributes, and also underline when
		/// allowUnderline is true; a null font writes nothing. A 10 pt bold Arial gives FontFamily
		/// "Arial", FontSize 13.333333 (10 × 4/3) and FontWeight Bold.
		/// </summary>
		private static string GetFontAttributes(System.Drawing.Font font, bool allowUnderline)
		{
			if (font != null)
			{
				return string.Format(" FontFamily=\"{0}\" FontSize=\"{1}\" {2}{3}{4}", new object[]
				{
					font.FontFamily.Name,
					font.SizeInPoints * PointsToPixels,
                    (font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold ? "FontWeight=\"Bold\"" : "",
                    (font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic ? " FontStyle=\"Italic\"" : "",
                    allowUnderline && (font.Style & System.Drawing.FontStyle.Underline) == System.Drawing.FontStyle.Underline ? " TextDecorations=\"Underline\"" : ""
				});
			}
			return string.Empty;
		}

		/// <summary>
		/// A border counts as uniform only when all four sides share the same style and the same
		/// colour. A null border counts as not uniform.
		/// </summary>
		private static bool HasUniformBorder(Border border)
		{
			if (border == null)
			{
				return false;
			}
            if (border.BorderTopStyle == border.BorderLeftStyle && border.BorderTopStyle == border.BorderBottomStyle && border.BorderTopStyle == border.BorderRightStyle)
            {
                if (border.BorderTopColor == border.BorderLeftColor && border.BorderTopColor == border.BorderBottomColor && border.BorderTopColor == border.BorderRightColor)
                {
                    return true;
                }
                return false;
            }
            return false;
		}

        #endregion

        /// <summary>
        /// Writes one visible section as a Canvas clipped to its own width and height. The
        /// section's Top (scaled by 96) is added to the given top offset. Cross-section controls
        /// are appended first, so later ordinary controls draw over them.
        /// </summary>
        private static void AppendSection(float left, float top, float width, SectionContext section, ref StringBuilder builder, ImageStringConverter imageConverter)
		{
            if (!section.Visible)
			{
				return;
			}
			// One ControlContext is filled again for every control through the Get...Context
			// calls. A call that returns false, or a control that is not visible, is skipped.
			var controlContext = new ControlContext();
            top += section.Top * 96f;
			var height = section.Height * 96f;
            builder.Append($"<Canvas Canvas.Left=\"{left}\" Canvas.Top=\"{top}\" Width=\"{width}\" Height=\"{height}\"{((section.BackColor != Color.Transparent) ? $" Background=\"{ToXamlColor(section.BackColor)}\"" : "")} IsHitTestVisible=\"False\" ><Canvas.Clip><RectangleGeometry Rect=\"0, 0, {width}, {height}\" /></Canvas.Clip>");
            for (var i = 0; i < section.CrossSectionControlCount; i++)
            {
                if (section.GetCrossSectionControlContext(ref controlContext, i) && controlContext.Visible)
                {
                    AppendCrossSectionControl(ref builder, controlContext);
                }
            }
            for (var j = 0; j < section.Count; j++)
            {
                if (section.GetControlContext(ref controlContext, j, false) && controlContext.Visible)
                {
                    // Text boxes and labels share one writer. Picture, barcode, rich text and
                    // chart all go through AppendPicture as images, and any other control type
                    // adds nothing.
                    if (controlContext.ControlType == ControlType.TextBox || controlContext.ControlType == ControlType.Label)
                    {
                        AppendTextBox(ref builder, controlContext);
                    }
                    else if (controlContext.ControlType == ControlType.Line)
                    {
                        AppendLine(ref builder, controlContext);
                    }
                    else if (controlContext.ControlType == ControlType.Shape)
                    {
                        AppendShape(ref builder, controlContext);
                    }
                    else if (controlContext.ControlType == ControlType.Picture || controlContext.ControlType == ControlType.Barcode || controlContext.ControlType == ControlType.RichTextField || controlContext.ControlType == ControlType.Chart)
                    {
                        AppendPicture(ref builder, controlContext, imageConverter);
                    }
                    else if (controlContext.ControlType == ControlType.CheckBox)
                    {
                        AppendCheckBox(ref builder, controlContext);
                    }
                    else if (controlContext.ControlType == ControlType.SubReport)
                    {
                        AppendSubReport(ref builder, controlContext, imageConverter);
                    }
                }
            }
            builder.Append("</Canvas>");
        }

		/// <summary>
		/// Writes a sub-report as its own clipped Canvas at the control's position. Its child
		/// sections are laid out by AppendSection relative to that Canvas, so nested sub-reports
		/// recurse through the same pair of methods.
		/// </summary>
		private static void AppendSubReport(ref StringBuilder builder, ControlContext context, ImageStringConverter imageConverter)
        {
            var subContext = new SectionContext();
            var x = context.X * 96f;
            var y = context.Y * 96f;
            var width = context.Width * 96f;
            var height = context.Height * 96f;
            builder.Append($"<Canvas Canvas.Left=\"{x}\" Canvas.Top=\"{y}\" Width=\"{width}\" Height=\"{height}\"{((context.BackColor != Color.Transparent) ? $" Background=\"{ToXamlColor(context.BackColor)}\"" : "")} IsHitTestVisible=\"False\" ><Canvas.Clip><RectangleGeometry Rect=\"0, 0, {width}, {height}\" /></Canvas.Clip>");
            for (var i = 0; i < context.ChildSectionCount; i++)
            {
                if (context.ChildSectionContext(subContext, i) && subContext.Visible)
                {
                    AppendSection(0f, 0f, width, subContext, ref builder, imageConverter);
                }
            }
            builder.Append("</Canvas>");
        }

		/// <summary>
		/// pageNumber is 1-based. A null document, a page number out of range or a missing page
		/// gives an empty string. Any exception is caught, and an empty string is returned after
		/// the culture has been restored.
		/// </summary>
		public static string RenderPage(Document doc, int pageNumber, ImageStringConverter imageConverter, bool useImageLoader, bool includePageInfo)
		{
			var cultureInfo = Thread.CurrentThread.CurrentCulture;
			// The invariant culture makes every float in the interpolated XAML use a dot as the
			// decimal separator. The finally block puts the caller's culture back whatever
			// happens.
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			try
			{
                var stringBuilder = new StringBuilder();
				if (doc != null && pageNumber > 0 && pageNumber <= doc.MaxPages)
				{
					pageNumber--;
					var page = doc.Pages.GetPage(pageNumber);
					if (page != null)
					{
						if (includePageInfo)
						{
							// When requested, a page marker of the form %PISTART%3|10%PIEND% is
							// written before the XAML root element.
							stringBuilder.Append($"%PISTART%{(pageNumber + 1)}|{doc.Pages.Count}%PIEND%");
						}
						var x = doc.LeftMargin * 96f;
						var height = doc.PageHeight * 96f;
						// The content width is the page width minus both margins, capped at the
						// report width. For example, an 8.5-inch page with 1-inch margins gives
						// 816 - 96 - 96 = 624, which drops to 576 for a 6-inch report.
						var num = doc.PageWidth * 96f - x - doc.RightMargin * 96f;
						var reportWidth = doc.ReportWidth * 96f;
						if (reportWidth < num)
						{
							num = reportWidth;
						}
						var sectionContext = new SectionContext();
                        var text = "";
                        var text2 = "";
						// The image loader option declares a CLR namespace on the root and
						// registers an ImageSourceLoader resource with the key ImageSourceLoader.
						if (useImageLoader)
						{
                            text = "xmlns:local='clr-namespace:solroRio.DataReports.XPSExport;assembly=solroRio.DataReports.Export'";
                            text2 = "<Canvas.Resources><local:ImageSourceLoader x:Key=\"ImageSourceLoader\" /></Canvas.Resources>";
						}
                        stringBuilder.Append($"<Canvas xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" xmlns:d=\"http://schemas.microsoft.com/expression/blend/2008\" xmlns:mc=\"http://schemas.openxmlformats.org/markup-compatibility/2006\" mc:Ignorable=\"d\" {text} Width=\"{(doc.PageWidth * 96f)}\" Height=\"{height}\" HorizontalAlignment=\"Left\" VerticalAlignment=\"Top\" IsHitTestVisible=\"False\" >{text2}<Canvas.Clip><RectangleGeometry Rect=\"0, 0, {(doc.PageWidth * 96f)}, {height}\" /></Canvas.Clip>");
                        var waterMark = doc.Report.WaterMark;
						// The watermark bounds stay in inches: left and top margins, content width
						// converted back by dividing by 96, and the page height less the top and
						// bottom margins.
						var rectangleF = new RectangleF(doc.LeftMargin, doc.TopMargin, num / 96f, doc.PageHeight - (doc.TopMargin + doc.BottomMargin));
						// SetupWatermark is called only while RenderedCount is -1.
						if (waterMark != null && waterMark.RenderedCount == -1)
						{
							var graphics = ReportDrawing.GetMeasureGraphics();
							var scaleDpi = ReportDrawing.GetScaleDpi();
							var rectangleF2 = rectangleF;
							// The copy is scaled by 96 and by the drawing scale DPI before it is
							// handed to SetupWatermark. The inch-based rectangleF is left unchanged.
							rectangleF2.X *= 96f * scaleDpi;
							rectangleF2.Y *= 96f * scaleDpi;
							rectangleF2.Width *= 96f * scaleDpi;
							rectangleF2.Height *= 96f * scaleDpi;
							waterMark.SetupWatermark(ref graphics, rectangleF2);
						}
						// A watermark that is not an overlay is appended before any section, so
						// the page content draws over it. An overlay watermark is appended after
						// the sections.
						if (page.showWaterMark && waterMark != null && waterMark.Visible && !waterMark.IsOverlay)
						{
                            AppendWaterMark(ref stringBuilder, waterMark, doc.PageWidth, doc.PageHeight, rectangleF, imageConverter);
						}
						// Header, footer and body sections are all placed at the left margin with
						// a top offset of 0, so each one's vertical position comes only from its
						// own Top value.
						if (page.PageHeaderContext(ref sectionContext) && sectionContext.Visible)
						{
                            AppendSection(x, 0f, num, sectionContext, ref stringBuilder, imageConverter);
						}
						if (page.PageFooterContext(ref sectionContext) && sectionContext.Visible)
						{
                            AppendSection(x, 0f, num, sectionContext, ref stringBuilder, imageConverter);
						}
						for (var i = 0; i < page.SectionCount; i++)
						{
							if (page.SectionContext(ref sectionContext, i) && sectionContext.Visible)
							{
                                AppendSection(x, 0f, num, sectionContext, ref stringBuilder, imageConverter);
							}
						}
						if (page.showWaterMark && waterMark != null && waterMark.Visible && waterMark.IsOverlay)
						{
                            AppendWaterMark(ref stringBuilder, waterMark, doc.PageWidth, doc.PageHeight, rectangleF, imageConverter);
						}
						// The notice block is added for every value of a232 other than
						// PdfVersion.PDF15.
						if (doc.a232 != PdfVersion.PDF15)
						{
                            AppendTrialNotice(ref stringBuilder);
						}
                        stringBuilder.Append("</Canvas>");
					}
				}
				return stringBuilder.ToString();
			}
			catch
			{
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = cultureInfo;
			}
			return string.Empty;
		}
    }
}
