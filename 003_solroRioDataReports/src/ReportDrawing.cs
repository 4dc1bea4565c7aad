/*
 * Static GDI+ helpers for drawing and measuring report cells: padded and rotated text, pictures,
 * lines and shapes, borders, check box fields, barcodes, and rich text rendered through a native
 * control window by SendMessage. Most drawing methods accept a Graphics whose PageUnit is either
 * Inch or a pixel-like unit. They switch it to Point or Pixel for text and images, then restore
 * the saved unit and clip. Measuring uses one lazily created shared Graphics from
 * GetMeasureGraphics, whose DPI also fixes the cached factor behind ScaleToDpi. Rich text is
 * measured and painted by marshalling a FormatRange to unmanaged memory, sending it to the
 * control, and then clearing the control's format state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using solroRio.DataReports.Barcodes;

namespace solroRio.DataReports;

public class ReportDrawing
{
  /// <summary>
  /// Created on first read of CheckBoxImage and then reused for every checked field, so callers
  /// must not dispose it.
  /// </summary>
  private static Bitmap checkBoxImage;
  /// <summary>
  /// Shared measuring surface created once by GetMeasureGraphics; its DPI drives all screen scaling
  /// and rich text pixel conversions.
  /// </summary>
  private static Graphics measureGraphics;
  /// <summary>
  /// Cached ratio of the measure surface's horizontal DPI to 96. Zero means not yet computed, so
  /// GetScaleDpi fills it on first use.
  /// </summary>
  private static float scaleDpi;
  /// <summary>
  /// Message number sent with a marshalled FormatRange to make the control measure or render a
  /// character range.
  /// </summary>
  private const int EmFormatRange = 1081;

  [DllImport("user32.dll", EntryPoint = "SendMessage")]
  internal static extern int SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);

  /// <summary>
  /// Lazily builds the shared 12 by 12 check bitmap through CreateCheckBitmap. The size matches the
  /// 12 by 12 check boxes laid out in DrawFieldCell.
  /// </summary>
  public static Bitmap CheckBoxImage
  {
    get
    {
      if (checkBoxImage == null)
      {
        CreateCheckBitmap(ref checkBoxImage);
      }
      return checkBoxImage;
    }
  }

  internal static StringFormat CreateStringFormat(ControlType controlType)
  {
    // Clones GenericTypographic so that later alignment and flag changes do not alter the shared
    // framework instance.
    StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone();
    if (controlType == ControlType.CheckBox)
    {
      // Check box text is centered vertically and left aligned. Other controls use top-left
      // alignment, and LineLimit keeps only whole lines that fit the box.
      format.LineAlignment = StringAlignment.Center;
      format.Alignment = StringAlignment.Near;
    }
    else
    {
      format.LineAlignment = StringAlignment.Near;
      format.Alignment = StringAlignment.Near;
      format.FormatFlags = StringFormatFlags.LineLimit;
    }
    return format;
  }

  internal static void DrawTextCell(ref Graphics graphics, RectangleF bounds, Color backColor, string text, LayoutSpan[] spans, Color foreColor, ref Font font, StringFormat format, Angle angle, ref Border border)
  {
    // Records whether coordinates were switched from inches to points, so the span loop below
    // picks the matching line height conversion.
    bool inPoints = false;
    float padding = 2f;
    // The clip and page unit are saved before any change and restored after drawing, because the
    // unit is switched to Point for inch pages.
    Region clip = graphics.Clip;
    GraphicsUnit pageUnit = graphics.PageUnit;
    RectangleF textBounds = bounds;
    using (SolidBrush backBrush = new SolidBrush(backColor))
    {
      // The background fills the unpadded bounds in the caller's original unit, before any unit
      // switch.
      graphics.FillRectangle(backBrush, bounds);
    }
    // On inch pages the text box is converted to points at 72 per inch and inset by 2 points on
    // the left, top and right. For example, X 1 inch becomes 74 points, and width 2 inches becomes
    // 144 - 4 = 140 points. The height is not reduced.
    if (graphics.PageUnit == GraphicsUnit.Inch)
    {
      inPoints = true;
      graphics.PageUnit = GraphicsUnit.Point;
      textBounds.X = bounds.X * 72f + padding;
      textBounds.Y = bounds.Y * 72f + padding;
      textBounds.Width = bounds.Width * 72f - 2f * padding;
      textBounds.Height = bounds.Height * 72f;
    }
    else
    {
      // On other units the 2-unit padding is scaled by the screen DPI factor, so at 144 DPI it
      // becomes 3.
      padding = ScaleToDpi(padding);
      textBounds.X = bounds.X + padding;
      textBounds.Y = bounds.Y + padding;
      textBounds.Width = bounds.Width - 2f * padding;
      textBounds.Height = bounds.Height;
    }
    using (SolidBrush textBrush = new SolidBrush(foreColor))
    {
      // Without spans the whole string is drawn in one box, optionally rotated. With spans each
      // span's substring is drawn on its own line and no rotation applies.
      if (spans == null)
      {
        GraphicsState state = null;
        if (angle == Angle.Angle90)
        {
          // For 90 degrees the origin moves to the bottom-left corner of the box and rotates by
          // 270, so text runs upward. Width and height swap because the box now lies on its side.
          state = graphics.Save();
          graphics.TranslateTransform(textBounds.X, textBounds.Y + textBounds.Height);
          graphics.RotateTransform(270f);
          textBounds.X = 0f;
          textBounds.Y = 0f;
          float height = textBounds.Height;
          textBounds.Height = textBounds.Width;
          textBounds.Width = height;
        }
        else if (angle == Angle.Angle180)
        {
          // For 180 degrees the origin moves to the bottom-right corner, so the text box keeps its
          // size but is drawn upside down.
          state = graphics.Save();
          graphics.TranslateTransform(textBounds.X + textBounds.Width, textBounds.Y + textBounds.Height);
          graphics.RotateTransform(180f);
          textBounds.X = 0f;
          textBounds.Y = 0f;
        }
        else if (angle == Angle.Angle270)
        {
          // For 270 degrees the origin moves to the top-right corner and rotates by 90, so text
          // runs downward, and the box dimensions swap.
          state = graphics.Save();
          graphics.TranslateTransform(textBounds.X + textBounds.Width, textBounds.Y);
          graphics.RotateTransform(90f);
          textBounds.X = 0f;
          textBounds.Y = 0f;
          float height = textBounds.Height;
          textBounds.Height = textBounds.Width;
          textBounds.Width = height;
        }
        graphics.DrawString(text, font, textBrush, textBounds, format);
        if (state != null)
        {
          // Restores the transform saved before rotation; when the angle is Angle0 no state was
          // saved.
          graphics.Restore(state);
        }
      }
      else
      {
        for (int i = 0; i < spans.Length; i++)
        {
          LayoutSpan span = spans[i];
          // The span's Width() value is treated as a line height in inches. It becomes points on
          // inch pages, or 96-per-inch pixels scaled to the screen DPI otherwise.
          float lineHeight = inPoints ? span.Width() * 72f : ScaleToDpi(span.Width() * 96f);
          // Each span is drawn in a box two line heights tall, but the next span starts only one
          // line height lower.
          textBounds.Height = lineHeight * 2f;
          // Empty spans, or spans with no text, still advance the vertical position, which keeps
          // blank lines in the layout.
          if (!span.IsEmpty() && span.Text() != null)
          {
            graphics.DrawString(span.Text().Substring(span.StartIndex(), span.Length()), font, textBrush, textBounds, format);
          }
          textBounds.Y += lineHeight;
        }
      }
    }
    graphics.PageUnit = pageUnit;
    graphics.Clip = clip;
    // Border is optional here and is drawn over the original bounds after the unit and clip are
    // restored.
    if (border != null)
    {
      border.Render(graphics, bounds);
    }
  }

  /// <summary>
  /// Maps a ContentAlignment to a StringFormat so that it still holds after rotation. Unrotated,
  /// vertical goes to LineAlignment and horizontal to Alignment. For Angle90 with TopLeft, Near and
  /// Near give LineAlignment Near and Alignment Far. Unknown alignments leave the format untouched.
  /// </summary>
  internal static void ApplyAlignment(ContentAlignment alignment, Angle angle, ref StringFormat format)
  {
    StringAlignment horizontal;
    StringAlignment vertical;
    if (!TrySplitAlignment(alignment, out horizontal, out vertical))
    {
      return;
    }
    if (angle == Angle.Angle0)
    {
      format.LineAlignment = vertical;
      format.Alignment = horizontal;
    }
    else if (angle == Angle.Angle90)
    {
      format.LineAlignment = horizontal;
      format.Alignment = Reverse(vertical);
    }
    else if (angle == Angle.Angle180)
    {
      format.LineAlignment = Reverse(vertical);
      format.Alignment = Reverse(horizontal);
    }
    else if (angle == Angle.Angle270)
    {
      format.LineAlignment = Reverse(horizontal);
      format.Alignment = vertical;
    }
  }

  private static bool TrySplitAlignment(ContentAlignment alignment, out StringAlignment horizontal, out StringAlignment vertical)
  {
    // Defaults both outputs to Far, so any value outside the nine listed cases returns false with
    // Far and Far.
    horizontal = StringAlignment.Far;
    vertical = StringAlignment.Far;
    switch (alignment)
    {
      case ContentAlignment.TopLeft: vertical = StringAlignment.Near; horizontal = StringAlignment.Near; return true;
      case ContentAlignment.TopCenter: vertical = StringAlignment.Near; horizontal = StringAlignment.Center; return true;
      case ContentAlignment.TopRight: vertical = StringAlignment.Near; horizontal = StringAlignment.Far; return true;
      case ContentAlignment.MiddleLeft: vertical = StringAlignment.Center; horizontal = StringAlignment.Near; return true;
      case ContentAlignment.MiddleCenter: vertical = StringAlignment.Center; horizontal = StringAlignment.Center; return true;
      case ContentAlignment.MiddleRight: vertical = StringAlignment.Center; horizontal = StringAlignment.Far; return true;
      case ContentAlignment.BottomLeft: vertical = StringAlignment.Far; horizontal = StringAlignment.Near; return true;
      case ContentAlignment.BottomCenter: vertical = StringAlignment.Far; horizontal = StringAlignment.Center; return true;
      case ContentAlignment.BottomRight: vertical = StringAlignment.Far; horizontal = StringAlignment.Far; return true;
    }
    return false;
  }

  /// <summary>
  /// Swaps Near and Far; Center maps to itself, so centered alignment survives every rotation.
  /// </summary>
  private static StringAlignment Reverse(StringAlignment alignment)
  {
    if (alignment == StringAlignment.Near)
    {
      return StringAlignment.Far;
    }
    if (alignment == StringAlignment.Far)
    {
      return StringAlignment.Near;
    }
    return StringAlignment.Center;
  }

  internal static void ApplyFormatFlags(bool wordWrap, bool rightToLeft, ref StringFormat format)
  {
    // Assigns the flags rather than adding to them, so any flags set earlier on the format are
    // replaced. LineLimit keeps wrapping with whole lines; NoWrap keeps a single line.
    if (wordWrap)
    {
      format.FormatFlags = StringFormatFlags.LineLimit;
    }
    else
    {
      format.FormatFlags = StringFormatFlags.NoWrap;
    }
    if (rightToLeft)
    {
      format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
    }
  }

  /// <summary>
  /// Returns the wrapped text height in inches. The layout width is the inch width converted to
  /// whole points minus padding on both sides, and the height is left practically unbounded.
  /// </summary>
  internal static float MeasureTextHeight(ref StringFormat format, ref Font font, ref string text, float width, float padding)
  {
    Graphics graphics = GetMeasureGraphics();
    GraphicsUnit pageUnit = graphics.PageUnit;
    RectangleF bounds = RectangleF.Empty;
    // Measures the text with a line break and a dot appended, so the result always covers one
    // extra line after the text, even when the text is empty or ends in a newline.
    string measured = text + measureSuffix;
    try
    {
      graphics.PageUnit = GraphicsUnit.Point;
      CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, measured.Length) };
      RectangleF layout = new RectangleF(0f, 0f, (int)(width * 72f) - 2f * padding, 999999f);
      // SetMeasurableCharacterRanges changes the caller's format, which is one reason the format
      // is passed by reference.
      format.SetMeasurableCharacterRanges(ranges);
      bounds = graphics.MeasureCharacterRanges(measured, font, layout, format)[0].GetBounds(graphics);
    }
    finally
    {
      // The shared measure surface's page unit is restored even when measuring throws, because
      // other methods reuse that Graphics.
      graphics.PageUnit = pageUnit;
    }
    // The measured bounds are in points, so dividing by 72 gives inches.
    return bounds.Height / 72f;
  }

  private static void DrawImageInPixels(Graphics graphics, Image image, RectangleF bounds)
  {
    // Inch bounds are multiplied by the device DPI so the image is placed in pixels, which avoids
    // GDI+ rescaling by the image's own resolution.
    if (graphics.PageUnit == GraphicsUnit.Inch)
    {
      ScaleRectangle(ref bounds, graphics.DpiX, graphics.DpiY);
    }
    Region clip = graphics.Clip;
    GraphicsUnit pageUnit = graphics.PageUnit;
    graphics.PageUnit = GraphicsUnit.Pixel;
    graphics.DrawImage(image, bounds.X, bounds.Y, bounds.Width, bounds.Height);
    graphics.PageUnit = pageUnit;
    graphics.Clip = clip;
  }

  internal static void ScaleRectangle(ref RectangleF rectangle, float scaleX, float scaleY)
  {
    rectangle.X *= scaleX;
    rectangle.Y *= scaleY;
    rectangle.Width *= scaleX;
    rectangle.Height *= scaleY;
  }

  /// <summary>
  /// Clip draws the image at its natural size at an aligned point, cut to the bounds. Stretch fills
  /// the bounds exactly. Zoom keeps the aspect ratio and centers the image. Any other mode draws
  /// nothing.
  /// </summary>
  internal static void DrawPicture(Graphics graphics, RectangleF bounds, ref Image image, PictureAlignment alignment, SizeMode sizeMode)
  {
    if (sizeMode == SizeMode.Clip)
    {
      // The clip is narrowed to the bounds only for this draw and the previous clip is put back
      // afterwards.
      PointF location = GetAlignedLocation(graphics.PageUnit, image, bounds, alignment);
      Region clip = graphics.Clip;
      graphics.IntersectClip(bounds);
      graphics.DrawImage(image, location.X, location.Y);
      graphics.Clip = clip;
      return;
    }
    if (sizeMode == SizeMode.Stretch)
    {
      graphics.DrawImage(image, bounds);
      return;
    }
    if (sizeMode == SizeMode.Zoom)
    {
      RectangleF zoomed = GetZoomRectangle(image, bounds);
      zoomed.X += bounds.X;
      zoomed.Y += bounds.Y;
      graphics.DrawImage(image, zoomed);
    }
  }

  /// <summary>
  /// Fits the image into the bounds at its aspect ratio and returns a rectangle offset from the
  /// bounds' origin. For bounds 200x100 and an image 400x100, the first width is 400, which exceeds
  /// 200, so the width becomes 200, the height 50, Y 25 and X 0.
  /// </summary>
  private static RectangleF GetZoomRectangle(Image image, RectangleF bounds)
  {
    RectangleF result = default(RectangleF);
    result.Height = bounds.Height;
    result.Width = bounds.Height * image.Width / image.Height;
    if (result.Width > bounds.Width)
    {
      result.Width = bounds.Width;
      result.Height = bounds.Width * image.Height / image.Width;
      result.Y = (bounds.Height - result.Height) / 2f;
      result.X = 0f;
    }
    else
    {
      result.X = (bounds.Width - result.Width) / 2f;
      result.Y = 0f;
    }
    return result;
  }

  private static PointF GetAlignedLocation(GraphicsUnit pageUnit, Image image, RectangleF bounds, PictureAlignment alignment)
  {
    // Natural image size in inches, taken from pixel counts and embedded resolution. For example,
    // 300 pixels at 150 DPI gives 2 inches.
    float width = image.Width / image.HorizontalResolution;
    float height = image.Height / image.VerticalResolution;
    PointF location = new PointF(bounds.X, bounds.Y);
    // For Display pages the inch size becomes 96-per-inch units scaled by the screen factor, so 2
    // inches at factor 1.25 gives 240. Other units keep inches.
    if (pageUnit == GraphicsUnit.Display)
    {
      float scale = GetScaleDpi();
      width *= 96f * scale;
      height *= 96f * scale;
    }
    // TopLeft and any other unlisted alignment leave the location at the bounds' top-left corner.
    if (alignment == PictureAlignment.TopRight)
    {
      location.X += bounds.Width - width;
    }
    else if (alignment == PictureAlignment.Center)
    {
      location.X += (bounds.Width - width) / 2f;
      location.Y += (bounds.Height - height) / 2f;
    }
    else if (alignment == PictureAlignment.BottomLeft)
    {
      location.Y += bounds.Height - height;
    }
    else if (alignment == PictureAlignment.BottomRight)
    {
      location.X += bounds.Width - width;
      location.Y += bounds.Height - height;
    }
    return location;
  }

  /// <summary>
  /// Returns a new bitmap whose alpha is scaled by opacity, so 0.5 halves every pixel's alpha. The
  /// source image is not changed, and the caller owns the result.
  /// </summary>
  internal static Bitmap CreateFadedBitmap(ref Image image, float opacity)
  {
    Bitmap bitmap = new Bitmap(image.Width, image.Height);
    Graphics graphics = Graphics.FromImage(bitmap);
    ColorMatrix matrix = new ColorMatrix();
    // Matrix33 multiplies the alpha channel, while the identity diagonal keeps the color channels
    // unchanged.
    matrix.Matrix33 = opacity;
    ImageAttributes attributes = new ImageAttributes();
    attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
    graphics.DrawImage(image, new Rectangle(0, 0, bitmap.Width, bitmap.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
    graphics.Dispose();
    return bitmap;
  }

  public static void DrawLine(ref Graphics graphics, float x1, float y1, float x2, float y2, Color lineColor, LineStyle lineStyle, float lineWidth)
  {
    // Pen width comes from GetPenWidth so the same line width setting applies on inch pages and on
    // pixel-like pages.
    using (Pen pen = new Pen(lineColor, GetPenWidth(ref graphics, lineWidth)))
    {
      pen.DashStyle = ToDashStyle(lineStyle);
      graphics.DrawLine(pen, x1, y1, x2, y2);
    }
  }

  public static void DrawPolyline(ref Graphics graphics, PointF[] points, Color lineColor, LineStyle lineStyle, float lineWidth)
  {
    using (Pen pen = new Pen(lineColor, GetPenWidth(ref graphics, lineWidth)))
    {
      pen.DashStyle = ToDashStyle(lineStyle);
      graphics.DrawLines(pen, points);
    }
  }

  public static void DrawShape(ref Graphics graphics, RectangleF bounds, ShapeStyle shapeStyle, Color backColor, Color lineColor, LineStyle lineStyle, float lineWidth, float edgeRadius)
  {
    // Each shape is filled with the back color first and then outlined, so the outline stays
    // visible over the fill. An unlisted shape style draws nothing.
    using (Pen pen = new Pen(lineColor, GetPenWidth(ref graphics, lineWidth)))
    {
      pen.DashStyle = ToDashStyle(lineStyle);
      if (shapeStyle == ShapeStyle.Rectangle)
      {
        using (Brush brush = new SolidBrush(backColor))
        {
          graphics.FillRectangle(brush, bounds);
        }
        graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
        return;
      }
      if (shapeStyle == ShapeStyle.RoundRectangle)
      {
        using (GraphicsPath path = new GraphicsPath())
        {
          // The rounded outline is four quarter arcs in a square of twice the radius. They run
          // clockwise from the top-left corner, and CloseFigure adds the straight edges between
          // them.
          float diameter = edgeRadius * 2f;
          RectangleF corner = new RectangleF(bounds.X, bounds.Y, diameter, diameter);
          path.AddArc(corner, 180f, 90f);
          corner.X = bounds.Right - diameter;
          path.AddArc(corner, 270f, 90f);
          corner.Y = bounds.Bottom - diameter;
          path.AddArc(corner, 0f, 90f);
          corner.X = bounds.Left;
          path.AddArc(corner, 90f, 90f);
          path.CloseFigure();
          using (Brush brush = new SolidBrush(backColor))
          {
            graphics.FillPath(brush, path);
          }
          graphics.DrawPath(pen, path);
          return;
        }
      }
      if (shapeStyle == ShapeStyle.Ellipse)
      {
        using (Brush brush = new SolidBrush(backColor))
        {
          graphics.FillEllipse(brush, bounds);
        }
        graphics.DrawEllipse(pen, bounds);
      }
    }
  }

  public static void DrawBorder(ref Graphics graphics, ControlType controlType, RectangleF bounds, Color backColor, Color lineColor, LineStyle lineStyle, float lineWidth, BorderSide side)
  {
    using (Pen pen = new Pen(lineColor, GetPenWidth(ref graphics, lineWidth)))
    {
      pen.DashStyle = ToDashStyle(lineStyle);
      // A cross-section line draws only the left edge, with no fill and no sides.
      if (controlType == ControlType.CrossSectionLine)
      {
        graphics.DrawLine(pen, bounds.X, bounds.Y, bounds.X, bounds.Y + bounds.Height);
        return;
      }
      // Transparent backgrounds are skipped, so anything already drawn under the cell stays
      // visible.
      if (backColor != Color.Transparent)
      {
        using (Brush brush = new SolidBrush(backColor))
        {
          graphics.FillRectangle(brush, bounds);
        }
      }
      if (side == BorderSide.Both)
      {
        graphics.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
        return;
      }
      // Top draws the left, top and right edges as one open polyline. Bottom draws the left,
      // bottom and right edges. Any other side value falls through to the two vertical edges only.
      if (side == BorderSide.Top)
      {
        PointF[] topLines = new PointF[] { new PointF(bounds.X, bounds.Bottom), new PointF(bounds.X, bounds.Y), new PointF(bounds.Right, bounds.Y), new PointF(bounds.Right, bounds.Bottom) };
        graphics.DrawLines(pen, topLines);
        return;
      }
      if (side == BorderSide.Bottom)
      {
        PointF[] bottomLines = new PointF[] { new PointF(bounds.X, bounds.Y), new PointF(bounds.X, bounds.Bottom), new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Right, bounds.Y) };
        graphics.DrawLines(pen, bottomLines);
        return;
      }
      graphics.DrawLine(pen, new PointF(bounds.X, bounds.Y), new PointF(bounds.X, bounds.Bottom));
      graphics.DrawLine(pen, new PointF(bounds.Right, bounds.Y), new PointF(bounds.Right, bounds.Bottom));
    }
  }

  /// <summary>
  /// Draws a check box field: the background, the shared check image if checked, a one-device-pixel
  /// box frame, the text, and then the border. The border must not be null because it is rendered
  /// without a check.
  /// </summary>
  public static void DrawFieldCell(ref Graphics graphics, RectangleF bounds, ref Font font, StringFormat format, Color backColor, Color foreColor, string text, bool isChecked, RectangleF textArea, RectangleF checkArea, ref Border border, bool alreadyScaled)
  {
    RectangleF checkBounds;
    RectangleF textBounds;
    // On inch pages the check box is one eighth of an inch square and the text box is converted to
    // points. Text and check areas are offsets relative to the cell bounds.
    if (graphics.PageUnit == GraphicsUnit.Inch)
    {
      checkBounds = new RectangleF(checkArea.X + bounds.X, checkArea.Y + bounds.Y, 0.125f, 0.125f);
      textBounds = new RectangleF((textArea.X + bounds.X) * 72f, (textArea.Y + bounds.Y) * 72f, textArea.Width * 72f, textArea.Height * 72f);
    }
    else if (!alreadyScaled)
    {
      checkArea = ScaleRectangleToDpi(checkArea, true);
      textArea = ScaleRectangleToDpi(textArea, true);
      checkBounds = new RectangleF(checkArea.X * 96f + bounds.X, checkArea.Y * 96f + bounds.Y, 12f, 12f);
      textBounds = new RectangleF(textArea.X * 96f + bounds.X, textArea.Y * 96f + bounds.Y, textArea.Width * 96f, textArea.Height * 96f);
    }
    else
    {
      checkBounds = new RectangleF(checkArea.X + bounds.X, checkArea.Y + bounds.Y, 12f, 12f);
      textBounds = new RectangleF(textArea.X + bounds.X, textArea.Y + bounds.Y, textArea.Width, textArea.Height);
    }
    using (SolidBrush backBrush = new SolidBrush(backColor))
    {
      graphics.FillRectangle(backBrush, bounds);
    }
    if (isChecked)
    {
      if (graphics.PageUnit == GraphicsUnit.Inch)
      {
        // The check bitmap is placed in pixels by multiplying the inch position by the device DPI,
        // so it keeps its 12 pixel size on any device.
        Region clip = graphics.Clip;
        graphics.PageUnit = GraphicsUnit.Pixel;
        graphics.DrawImage(CheckBoxImage, checkBounds.X * graphics.DpiX, checkBounds.Y * graphics.DpiX);
        graphics.PageUnit = GraphicsUnit.Inch;
        graphics.Clip = clip;
      }
      else
      {
        graphics.DrawImage(CheckBoxImage, checkBounds.X, checkBounds.Y);
      }
    }
    // A width of one over the DPI gives a frame about one device pixel wide on inch pages.
    using (Pen pen = new Pen(Color.Black, 1f / graphics.DpiX))
    {
      graphics.DrawRectangle(pen, checkBounds.X, checkBounds.Y, checkBounds.Width, checkBounds.Height);
    }
    using (SolidBrush textBrush = new SolidBrush(foreColor))
    {
      if (graphics.PageUnit == GraphicsUnit.Inch)
      {
        Region clip = graphics.Clip;
        // Text is drawn in points on inch pages, which matches the point-based text box built
        // above. The unit and clip are reset afterwards.
        graphics.PageUnit = GraphicsUnit.Point;
        graphics.DrawString(text, font, textBrush, textBounds, format);
        graphics.PageUnit = GraphicsUnit.Inch;
        graphics.Clip = clip;
      }
      else
      {
        graphics.DrawString(text, font, textBrush, textBounds, format);
      }
    }
    border.Render(graphics, bounds);
  }

  /// <summary>
  /// Sends one measure or render request for a character range and returns a pixel height only when
  /// measuring. The rectangles are in twips with a 75-twip margin on the left and right. nextIndex
  /// receives the control's return value, the index of the first character that did not fit.
  /// </summary>
  private static int FormatRangeHeight(IntPtr handle, IntPtr hdc, float dpiY, int width, int height, bool measureOnly, int startIndex, int endIndex, out int nextIndex)
  {
    int leftMargin = 75;
    int pixels = 0;
    CharRange charRange;
    charRange.Min = startIndex;
    charRange.Max = endIndex;
    NativeRect area;
    area.Top = 0;
    area.Bottom = height;
    area.Left = leftMargin;
    area.Right = width - leftMargin;
    NativeRect pageArea;
    pageArea.Top = 0;
    pageArea.Bottom = height;
    pageArea.Left = 0;
    pageArea.Right = width;
    FormatRange range;
    range.Range = charRange;
    range.Hdc = hdc;
    range.HdcTarget = hdc;
    range.Area = area;
    range.PageArea = pageArea;
    // A wParam of zero asks the control only to measure; one asks it to render to the device
    // context.
    int render = measureOnly ? 0 : 1;
    // The structure is copied into unmanaged memory so the control can write to it. The memory is
    // freed after reading it back.
    IntPtr buffer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(FormatRange)));
    Marshal.StructureToPtr(range, buffer, false);
    nextIndex = SendMessage(handle, EmFormatRange, render, buffer);
    if (measureOnly)
    {
      // When measuring, the control writes the bottom actually used back into the rectangle.
      // Converting it from twips to pixels adds one, so 1440 twips at 96 DPI gives 97.
      range = (FormatRange)Marshal.PtrToStructure(buffer, typeof(FormatRange));
      pixels = Convert.ToInt32(range.Area.Bottom * dpiY / 1440f) + 1;
    }
    Marshal.FreeCoTaskMem(buffer);
    return pixels;
  }

  /// <summary>
  /// Same request as FormatRangeHeight, but it returns the index of the next unrendered character
  /// instead of a height.
  /// </summary>
  private static int RenderFormatRange(IntPtr handle, IntPtr hdc, int width, int height, bool measureOnly, int startIndex, int endIndex)
  {
    int leftMargin = 75;
    CharRange charRange;
    charRange.Min = startIndex;
    charRange.Max = endIndex;
    NativeRect area;
    area.Top = 0;
    area.Bottom = height;
    area.Left = leftMargin;
    area.Right = width - leftMargin;
    NativeRect pageArea;
    pageArea.Top = 0;
    pageArea.Bottom = height;
    pageArea.Left = 0;
    pageArea.Right = width;
    FormatRange range;
    range.Range = charRange;
    range.Hdc = hdc;
    range.HdcTarget = hdc;
    range.Area = area;
    range.PageArea = pageArea;
    int render = measureOnly ? 0 : 1;
    IntPtr buffer = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(FormatRange)));
    Marshal.StructureToPtr(range, buffer, false);
    int nextIndex = SendMessage(handle, EmFormatRange, render, buffer);
    Marshal.FreeCoTaskMem(buffer);
    return nextIndex;
  }

  /// <summary>
  /// A request with a zero structure pointer clears the control's cached format state. Any
  /// exception is swallowed so a cleanup failure cannot end a draw.
  /// </summary>
  private static void ClearFormatRange(IntPtr handle)
  {
    try
    {
      SendMessage(handle, EmFormatRange, 0, IntPtr.Zero);
    }
    catch
    {
    }
  }

  /// <summary>
  /// Measures rich text that starts in a first block of firstHeight inches within maxHeight.
  /// startIndex moves to the first character that did not fit the first block, so the caller can
  /// continue from it. totalHeight is the height in inches the remaining text needs, and overflow
  /// is how far that exceeds the space left after the first block.
  /// </summary>
  internal static void MeasureRichTextLines(IntPtr handle, int textLength, float width, float maxHeight, float firstHeight, ref int startIndex, out float totalHeight, out float overflow)
  {
    Graphics graphics = GetMeasureGraphics();
    float dpiY = graphics.DpiY;
    // Inch inputs are converted to twips at 1440 per inch, the unit the FormatRange rectangles
    // use.
    int widthTwips = (int)(width * 1440f);
    int maxHeightTwips = (int)(maxHeight * 1440f);
    int firstHeightTwips = (int)(firstHeight * 1440f);
    IntPtr hdc = graphics.GetHdc();
    int pixels = 0;
    int nextIndex = 0;
    totalHeight = 0f;
    try
    {
      pixels = FormatRangeHeight(handle, hdc, dpiY, widthTwips, firstHeightTwips, true, startIndex, -1, out nextIndex);
      startIndex = nextIndex;
      int from = nextIndex;
      if (nextIndex < textLength)
      {
        // The remaining text is measured against the space left after the first block, as its
        // starting height.
        int heightTwips = maxHeightTwips - firstHeightTwips;
        do
        {
          int previous = 0;
          // Measures again with a box of about twice the last measured height until two passes
          // report the same pixel height. That result is added, and measuring continues from the
          // next unfitted character.
          while (nextIndex < textLength)
          {
            pixels = FormatRangeHeight(handle, hdc, dpiY, widthTwips, heightTwips, true, from, -1, out nextIndex);
            if (pixels == previous)
            {
              from = nextIndex;
              break;
            }
            previous = pixels;
            heightTwips = (int)((pixels * 2 - 1) / dpiY * 1440f);
          }
          totalHeight += pixels;
        }
        while (nextIndex < textLength);
      }
    }
    finally
    {
      graphics.ReleaseHdc(hdc);
    }
    // When the remaining text added no height, the available height is reported, which makes the
    // overflow zero. Otherwise the total pixels are turned into inches.
    if (totalHeight == 0f)
    {
      totalHeight = (maxHeightTwips - firstHeightTwips) / 1440f;
    }
    else
    {
      totalHeight = totalHeight / dpiY;
    }
    overflow = totalHeight - (maxHeightTwips - firstHeightTwips) / 1440f;
    ClearFormatRange(handle);
  }

  public static float MeasureRichTextHeight(Graphics g, IntPtr handle, int textLength, float width, float height)
  {
    return MeasureRichTextHeight(g, handle, 0, textLength, width, height);
  }

  /// <summary>
  /// Returns the height in inches that the characters from startIndex need at the given width. The
  /// height argument only seeds the first measuring pass. A null Graphics falls back to the shared
  /// measure surface.
  /// </summary>
  private static float MeasureRichTextHeight(Graphics g, IntPtr handle, int startIndex, int textLength, float width, float height)
  {
    if (g == null)
    {
      g = GetMeasureGraphics();
    }
    float dpiY = g.DpiY;
    int widthTwips = (int)(width * 1440f);
    int heightTwips = (int)(height * 1440f);
    IntPtr hdc = g.GetHdc();
    int nextIndex = 0;
    int pixels = 0;
    int totalPixels = 0;
    try
    {
      do
      {
        int previous = 0;
        // Same growth loop as MeasureRichTextLines: the box height is reset to about twice the
        // measured pixels, converted to twips, until the measurement stops changing.
        while (nextIndex < textLength)
        {
          pixels = FormatRangeHeight(handle, hdc, dpiY, widthTwips, heightTwips, true, startIndex, -1, out nextIndex);
          if (pixels == previous)
          {
            startIndex = nextIndex;
            break;
          }
          previous = pixels;
          heightTwips = (int)((pixels * 2 - 1) / dpiY * 1440f);
        }
        totalPixels += pixels;
      }
      while (nextIndex < textLength);
    }
    finally
    {
      g.ReleaseHdc(hdc);
    }
    ClearFormatRange(handle);
    return totalPixels / dpiY;
  }

  /// <summary>
  /// Renders a character range of the control into a new bitmap or metafile, and optionally paints
  /// it with the background and border into the cell. A startIndex of -1 skips rendering, so only
  /// the background and border are drawn when draw is set.
  /// </summary>
  internal static Image DrawRichTextCell(Graphics graphics, IntPtr handle, Color backColor, Border border, RectangleF bounds, bool bitmapRequired, bool bitmapRequested, int startIndex, int endIndex, bool allowMetafile, bool draw)
  {
    float screenDpi = GetMeasureGraphics().DpiY;
    float targetDpi = graphics.DpiY;
    Image image = null;
    if (startIndex != -1)
    {
      int widthTwips;
      int heightTwips;
      float top = bounds.Top;
      float left = bounds.Left;
      float width = bounds.Width;
      float height = bounds.Height;
      float unitScale = 1f;
      float dpiScale = 1f;
      // For non-inch pages, unitScale converts pixels to inches at 96 per inch. dpiScale narrows
      // the width on screens above 96 DPI, so 120 DPI gives 0.8.
      if (graphics.PageUnit != GraphicsUnit.Inch)
      {
        unitScale = 0.010416667f;
        dpiScale = screenDpi > 96f ? 96f / screenDpi : 1f;
      }
      widthTwips = (int)(width * dpiScale * unitScale * 1440f);
      heightTwips = (int)(height * unitScale * 1440f);
      if (graphics.PageUnit == GraphicsUnit.Inch)
      {
        // Inch positions and sizes become device pixels for the image surface.
        top *= graphics.DpiX;
        left *= graphics.DpiX;
        width *= graphics.DpiX;
        height *= graphics.DpiY;
      }
      // When the target DPI differs from the screen's, the range is measured again on the target.
      // The render height grows if the text needs more room, and any measuring failure is ignored.
      if (screenDpi != targetDpi)
      {
        try
        {
          float measured = MeasureRichTextHeight(graphics, handle, startIndex, endIndex, widthTwips / 1440f, heightTwips / 1440f);
          measured *= 1440f;
          if (measured > heightTwips)
          {
            heightTwips = (int)measured;
            height = heightTwips / 1440f * graphics.DpiY;
          }
        }
        catch
        {
        }
      }
      // A bitmap is used when one is required or requested, or when metafiles are not allowed, and
      // that case always forces drawing to the target. Otherwise a metafile is recorded against
      // the target's device context.
      if (bitmapRequired | bitmapRequested || !allowMetafile)
      {
        image = new Bitmap((int)width, (int)height);
        draw = true;
      }
      else
      {
        image = CreateMetafile(graphics, width, height);
      }
      Graphics imageGraphics = Graphics.FromImage(image);
      using (Brush backBrush = new SolidBrush(backColor))
      {
        imageGraphics.FillRectangle(backBrush, left, top, width, height);
      }
      IntPtr hdc = imageGraphics.GetHdc();
      try
      {
        // Renders the range into the image's device context. The context is released and the image
        // Graphics is disposed even if rendering fails.
        RenderFormatRange(handle, hdc, widthTwips, heightTwips, false, startIndex, endIndex);
      }
      finally
      {
        imageGraphics.ReleaseHdc(hdc);
        imageGraphics.Dispose();
      }
      ClearFormatRange(handle);
    }
    if (draw)
    {
      using (Brush backBrush = new SolidBrush(backColor))
      {
        graphics.FillRectangle(backBrush, bounds);
      }
      if (image != null)
      {
        DrawImageInPixels(graphics, image, bounds);
        image.Dispose();
      }
      border.Render(graphics, bounds);
    }
    return image;
  }

  /// <summary>
  /// Returns null when no generator exists for the section. Otherwise a bitmap is made of the code
  /// text at the barcode's horizontal and vertical DPI.
  /// </summary>
  internal static Image RenderBarcode(BarcodeSection section)
  {
    Image image = null;
    BarcodeGraphics1D generator = BarcodeSection.CreateGenerator(section);
    if (generator != null)
    {
      float first = section.Barcode.DpiX;
      float second = section.Barcode.DpiY;
      image = generator.SaveAsBitmap(section.CodeText, first, second);
    }
    return image;
  }

  internal static Image RenderReportItem(ref RichTextSection section, bool asImage)
  {
    // The section's size in inches is turned into screen-scaled pixels and rounded up, so a
    // 1.01-inch width at 96 DPI gives 97 pixels.
    float width = ScaleToDpi(section.Width() * 96f);
    float height = ScaleToDpi(section.Height() * 96f);
    Image image = new Bitmap((int)Math.Ceiling((double)width), (int)Math.Ceiling((double)height));
    Image result = RichTextSection.DrawRichText(Graphics.FromImage(image), section, new RectangleF(0f, 0f, width, height), asImage, !asImage);
    // If DrawRichText returns a metafile, the scratch bitmap is disposed and the metafile is
    // returned. Otherwise the bitmap that was drawn into is returned.
    if (result is Metafile)
    {
      if (image != null)
      {
        image.Dispose();
        image = null;
      }
      return result;
    }
    return image;
  }

  /// <summary>
  /// Unlike ApplyAlignment, an unknown alignment still yields outputs, Far and Far, instead of
  /// leaving anything unchanged.
  /// </summary>
  public static void SplitContentAlignment(ContentAlignment alignment, out StringAlignment horizontal, out StringAlignment vertical)
  {
    if (!TrySplitAlignment(alignment, out horizontal, out vertical))
    {
      vertical = StringAlignment.Far;
      horizontal = StringAlignment.Far;
    }
  }

  private static float GetPenWidth(ref Graphics graphics, float width)
  {
    // The line width is multiplied by a fixed factor for inch pages and by a different one for all
    // other page units.
    if (graphics.PageUnit == GraphicsUnit.Inch)
    {
      return width * 0.0138f;
    }
    return width * 1.035f;
  }

  private static DashStyle ToDashStyle(LineStyle lineStyle)
  {
    // Unknown line styles fall back to solid lines instead of failing.
    switch (lineStyle)
    {
      case LineStyle.Solid:
        return DashStyle.Solid;
      case LineStyle.Dash:
        return DashStyle.Dash;
      case LineStyle.DashDot:
        return DashStyle.DashDot;
      case LineStyle.DashDotDot:
        return DashStyle.DashDotDot;
      case LineStyle.Dot:
        return DashStyle.Dot;
      default:
        return DashStyle.Solid;
    }
  }

  internal static void CreateCheckBitmap(ref Bitmap bitmap)
  {
    // A 24-bit bitmap is created, then DrawCheckMark makes its background transparent and sets the
    // mark pixels.
    bitmap = new Bitmap(12, 12, PixelFormat.Format24bppRgb);
    DrawCheckMark(ref bitmap);
  }

  internal static void DrawCheckMark(ref Bitmap bitmap)
  {
    bitmap.MakeTransparent();
    // Values are read in pairs as x and then y coordinates, and each pixel is set to black. The
    // loop steps by two.
    int[] pixels = new int[]
    {
      8, 2, 9, 2, 8, 3, 9, 3, 7, 4, 8, 4, 7, 5, 8, 5,
      3, 6, 4, 6, 6, 6, 7, 6, 3, 7, 4, 7, 6, 7, 7, 7,
      4, 8, 5, 8, 6, 8, 4, 9, 5, 9, 6, 9, 5, 10
    };
    for (int i = 0; i < pixels.Length; i += 2)
    {
      bitmap.SetPixel(pixels[i], pixels[i + 1], Color.Black);
    }
  }

  /// <summary>
  /// When the array is longer than 78 bytes and starts with the two bytes 21 and 28, decoding is
  /// tried from offset 78 first. If that fails, or the bytes don't match, the whole array is
  /// decoded. Null data or undecodable data gives null.
  /// </summary>
  public static Image LoadImage(byte[] data)
  {
    Image image = null;
    if (data == null)
    {
      return null;
    }
    if (data.Length > 78 && data[0] == 21 && data[1] == 28)
    {
      image = LoadImageAt(data, 78);
    }
    if (image == null)
    {
      image = LoadImageAt(data, 0);
    }
    return image;
  }

  private static Image LoadImageAt(byte[] data, int offset)
  {
    Image image = null;
    if (data == null)
    {
      return null;
    }
    try
    {
      // The stream wraps the array segment without copying it and is left open, as the returned
      // image may read from it.
      image = Image.FromStream(new MemoryStream(data, offset, data.Length - offset));
    }
    catch
    {
      image = null;
    }
    return image;
  }

  private static Metafile CreateMetafile(Graphics graphics, float width, float height)
  {
    Metafile metafile;
    IntPtr hdc = graphics.GetHdc();
    try
    {
      // The metafile records into a memory stream with the target device context as reference. Its
      // frame is in pixels, and it accepts only EMF records.
      metafile = new Metafile(new MemoryStream(), hdc, new RectangleF(0f, 0f, width, height), MetafileFrameUnit.Pixel, EmfType.EmfOnly);
    }
    finally
    {
      graphics.ReleaseHdc(hdc);
    }
    return metafile;
  }

  public static Graphics GetMeasureGraphics()
  {
    if (measureGraphics == null)
    {
      measureGraphics = Helper.CreateGraphics();
    }
    return measureGraphics;
  }

  /// <summary>
  /// Example: a 144 DPI measure surface gives 1.5, which is then reused for the whole process.
  /// </summary>
  public static float GetScaleDpi()
  {
    if (scaleDpi == 0f)
    {
      scaleDpi = GetMeasureGraphics().DpiX / 96f;
    }
    return scaleDpi;
  }

  public static float ScaleToDpi(float x)
  {
    return GetScaleDpi() * x;
  }

  /// <summary>
  /// Scales the size always and the location only when asked, so offsets that are already in device
  /// units can be kept.
  /// </summary>
  public static RectangleF ScaleRectangleToDpi(RectangleF r, bool scaleLocation)
  {
    float scale = GetScaleDpi();
    if (scaleLocation)
    {
      r.X *= scale;
      r.Y *= scale;
    }
    r.Width *= scale;
    r.Height *= scale;
    return r;
  }

  /// <summary>
  /// Appended to measured text in MeasureTextHeight to add one line break and a dot.
  /// </summary>
  private static string measureSuffix = "\n" + '.'.ToString();

  public ReportDrawing()
  {
  }

  private struct CharRange
  {
    public int Min;
    public int Max;
  }

  private struct NativeRect
  {
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
  }

  /// <summary>
  /// Field order must match the native layout, because StructureToPtr writes the fields in declared
  /// order: two device context handles, the render rectangle, the page rectangle, and the character
  /// range.
  /// </summary>
  private struct FormatRange
  {
    public IntPtr Hdc;
    public IntPtr HdcTarget;
    public NativeRect Area;
    public NativeRect PageArea;
    public CharRange Range;
  }
}
