using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace solroRio.DataReports
{
  /// <summary>
  /// The four border lines of a control. Each side has a style and a colour; a new border has no
  /// lines (NoBorder) in black.
  /// </summary>
  [TypeConverter(typeof(BorderConverter))]
  public class Border
  {
    private BorderLineStyle topStyle_;
    private BorderLineStyle leftStyle_;
    private BorderLineStyle bottomStyle_;
    private BorderLineStyle rightStyle_;
    private Color topColor_;
    private Color leftColor_;
    private Color bottomColor_;
    private Color rightColor_;

    public Border()
    {
      topStyle_ = leftStyle_ = bottomStyle_ = rightStyle_ = BorderLineStyle.NoBorder;
      topColor_ = leftColor_ = bottomColor_ = rightColor_ = Color.Black;
    }

    #region properties
    [DefaultValue(typeof(BorderLineStyle), "NoBorder")]
    public BorderLineStyle BorderTopStyle
    {
      get { return topStyle_; }
      set { topStyle_ = value; }
    }

    [DefaultValue(typeof(Color), "Black")]
    public Color BorderTopColor
    {
      get { return topColor_; }
      set { topColor_ = value; }
    }

    [DefaultValue(typeof(BorderLineStyle), "NoBorder")]
    public BorderLineStyle BorderLeftStyle
    {
      get { return leftStyle_; }
      set { leftStyle_ = value; }
    }

    [DefaultValue(typeof(Color), "Black")]
    public Color BorderLeftColor
    {
      get { return leftColor_; }
      set { leftColor_ = value; }
    }

    [DefaultValue(typeof(BorderLineStyle), "NoBorder")]
    public BorderLineStyle BorderBottomStyle
    {
      get { return bottomStyle_; }
      set { bottomStyle_ = value; }
    }

    [DefaultValue(typeof(Color), "Black")]
    public Color BorderBottomColor
    {
      get { return bottomColor_; }
      set { bottomColor_ = value; }
    }

    [DefaultValue(typeof(BorderLineStyle), "NoBorder")]
    public BorderLineStyle BorderRightStyle
    {
      get { return rightStyle_; }
      set { rightStyle_ = value; }
    }

    [DefaultValue(typeof(Color), "Black")]
    public Color BorderRightColor
    {
      get { return rightColor_; }
      set { rightColor_ = value; }
    }
    #endregion

    /// <summary>
    /// True while every side still has the values of a new border.
    /// </summary>
    internal bool IsEmpty()
    {
      return ToString() == new Border().ToString();
    }

    /// <summary>
    /// Draws the four sides on the edges of bounds. A weight unit is a point on pages measured in
    /// inches and a pixel otherwise; Thick styles are 2 units, ExtraThick 3. Double styles add a
    /// second line outside the first, two weights away and longer by as much at both ends.
    /// </summary>
    public void Render(Graphics g, RectangleF bounds)
    {
      float unit = (g.PageUnit == GraphicsUnit.Inch) ? 1f / 72f : 1f;
      RenderSide(g, unit, bounds.Left, bounds.Top, bounds.Right, bounds.Top, 0f, -1f, topStyle_, topColor_);
      RenderSide(g, unit, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom, -1f, 0f, leftStyle_, leftColor_);
      RenderSide(g, unit, bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom, 0f, 1f, bottomStyle_, bottomColor_);
      RenderSide(g, unit, bounds.Right, bounds.Top, bounds.Right, bounds.Bottom, 1f, 0f, rightStyle_, rightColor_);
    }

    /// <summary>
    /// (dx, dy) points outwards from the side.
    /// </summary>
    private static void RenderSide(Graphics g, float unit, float x1, float y1, float x2, float y2, float dx, float dy, BorderLineStyle style, Color color)
    {
      if (style == BorderLineStyle.None || style == BorderLineStyle.NoBorder || color == Color.Transparent)
        return;
      string styleName = style.ToString();
      float weight = (styleName.StartsWith("ExtraThick") ? 3f : (styleName.StartsWith("Thick") ? 2f : 1f)) * unit;
      using (Pen pen = new Pen(color, weight))
      {
        pen.DashStyle = ToDashStyle(style);
        g.DrawLine(pen, x1, y1, x2, y2);
        if (style == BorderLineStyle.Double || style == BorderLineStyle.ThickDouble)
        {
          float gap = 2f * weight;
          float ex = (dy != 0f) ? gap : 0f;
          float ey = (dx != 0f) ? gap : 0f;
          g.DrawLine(pen, x1 + dx * gap - ex, y1 + dy * gap - ey, x2 + dx * gap + ex, y2 + dy * gap + ey);
        }
      }
    }

    private static DashStyle ToDashStyle(BorderLineStyle style)
    {
      switch (style)
      {
        case BorderLineStyle.Dash:
        case BorderLineStyle.ThickDash:
          return DashStyle.Dash;
        case BorderLineStyle.Dot:
        case BorderLineStyle.ThickDot:
          return DashStyle.Dot;
        case BorderLineStyle.DashDot:
        case BorderLineStyle.ThickDashDot:
          return DashStyle.DashDot;
        case BorderLineStyle.DashDotDot:
        case BorderLineStyle.ThickDashDotDot:
          return DashStyle.DashDotDot;
        default:
          return DashStyle.Solid;
      }
    }

    /// <summary>
    /// "Style:Color" of top, left, bottom and right joined by ';', colours in invariant form, e.g.
    /// "Solid:Black;NoBorder:Black;Double:255, 0, 0;NoBorder:Black".
    /// </summary>
    public override string ToString()
    {
      return BorderConverter.Format(this);
    }
  }

  /// <summary>
  /// Converts a Border to and from the string of Border.ToString, so the layout serializer can
  /// write it as one attribute; the property grid still expands it into its eight properties.
  /// </summary>
  internal class BorderConverter : ExpandableObjectConverter
  {
    private static readonly TypeConverter colorConverter = TypeDescriptor.GetConverter(typeof(Color));

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      Border border = value as Border;
      if (destinationType == typeof(string) && border != null)
        return Format(border);
      return base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// Parses the four "Style:Color" parts; anything else throws a FormatException. Colours are
    /// always in invariant form, whose ',' cannot clash with the ';' between the sides.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      string text = value as string;
      if (text == null)
        return base.ConvertFrom(context, culture, value);
      string[] sides = text.Split(';');
      if (sides.Length != 4)
        throw new FormatException("Border \"" + text + "\" needs four Style:Color parts.");
      BorderLineStyle[] styles = new BorderLineStyle[4];
      Color[] colors = new Color[4];
      for (int i = 0; i < 4; i++)
      {
        int colon = sides[i].IndexOf(':');
        if (colon < 0)
          throw new FormatException("Border side \"" + sides[i] + "\" needs Style:Color.");
        styles[i] = (BorderLineStyle)Enum.Parse(typeof(BorderLineStyle), sides[i].Substring(0, colon).Trim());
        colors[i] = (Color)colorConverter.ConvertFromInvariantString(sides[i].Substring(colon + 1).Trim());
      }
      Border border = new Border();
      border.BorderTopStyle = styles[0];
      border.BorderTopColor = colors[0];
      border.BorderLeftStyle = styles[1];
      border.BorderLeftColor = colors[1];
      border.BorderBottomStyle = styles[2];
      border.BorderBottomColor = colors[2];
      border.BorderRightStyle = styles[3];
      border.BorderRightColor = colors[3];
      return border;
    }

    internal static string Format(Border border)
    {
      return string.Join(";", new string[] {
        border.BorderTopStyle + ":" + colorConverter.ConvertToInvariantString(border.BorderTopColor),
        border.BorderLeftStyle + ":" + colorConverter.ConvertToInvariantString(border.BorderLeftColor),
        border.BorderBottomStyle + ":" + colorConverter.ConvertToInvariantString(border.BorderBottomColor),
        border.BorderRightStyle + ":" + colorConverter.ConvertToInvariantString(border.BorderRightColor) });
    }
  }
}
