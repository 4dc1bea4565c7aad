/*
 * Stores a report shape's kind, corner radius, fill colour and outline settings, and paints them
 * in the designer through ReportDrawing.DrawShape, then the border. Style, BackColor, LineColor,
 * LineStyle and LineWeight record the old and new value with ChangeTracker and refresh only on a
 * real change. EdgeRadius records nothing and refreshes on every set. ScaleFromPixels converts the
 * radius after the base class's own conversion.
 */
using System.ComponentModel;
using System.Drawing;

namespace solroRio.DataReports
{
  /// <summary>
  /// obtaDex shape control: a rectangle, ellipse or rounded rectangle filled with BackColor and
  /// outlined with the line settings.
  /// </summary>
  [ToolboxItemFilter("solroRio.DataReports", ToolboxItemFilterType.Require)]
  public class obtaDexShape : obtaDexControl
  {
    private ShapeStyle style_;
    /// <summary>
    /// Passed to DrawShape together with style_; it matters for the RoundRectangle style.
    /// </summary>
    private float edgeRadius_;
    private Color backColor_;
    private Color lineColor_;
    private LineStyle lineStyle_;
    private float lineWeight_;

    public obtaDexShape() : base()
    {
      // Identifies the control kind; the defaults below match the DefaultValue attributes of the
      // matching properties.
      this.ctype = ControlType.Shape;
      style_ = ShapeStyle.Rectangle;
      edgeRadius_ = 10f;
      backColor_ = Color.Transparent;
      lineColor_ = Color.Black;
      lineStyle_ = LineStyle.Solid;
      lineWeight_ = 1f;
    }

    public obtaDexShape(string name) : this()
    {
      base.name = name;
    }

    #region properties
    [Category("Appearance")]
    [DefaultValue(typeof(ShapeStyle), "Rectangle")]
    [PropertyMode(EditMode.Editable)]
    public ShapeStyle Style
    {
      get { return style_; }
      set
      {
        if (style_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.ShapeStyleKey, ChangeSource.Shape, style_, value);
          style_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    /// <summary>
    /// Corner radius of a RoundRectangle, in the units of the control's geometry.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(10f)]
    [PropertyMode(EditMode.Editable)]
    [TypeConverter(typeof(ScaledValueConverter))]
    public float EdgeRadius
    {
      get { return edgeRadius_; }
      // Unlike the other appearance setters, this has no equality check and no change record, so
      // every set repaints.
      set { edgeRadius_ = value; Refresh(); }
    }

    [Category("Appearance")]
    [DefaultValue(typeof(Color), "Transparent")]
    [PropertyMode(EditMode.Editable)]
    public Color BackColor
    {
      get { return backColor_; }
      set
      {
        if (backColor_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.BackColorKey, ChangeSource.Shape, backColor_, value);
          backColor_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("Appearance")]
    [DefaultValue(typeof(Color), "Black")]
    [PropertyMode(EditMode.Editable)]
    public Color LineColor
    {
      get { return lineColor_; }
      set
      {
        if (lineColor_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.LineColorKey, ChangeSource.Shape, lineColor_, value);
          lineColor_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("Appearance")]
    [DefaultValue(typeof(LineStyle), "Solid")]
    [PropertyMode(EditMode.Editable)]
    public LineStyle LineStyle
    {
      get { return lineStyle_; }
      set
      {
        if (lineStyle_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.LineStyleKey, ChangeSource.Shape, lineStyle_, value);
          lineStyle_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("Appearance")]
    [DefaultValue(1f)]
    [PropertyMode(EditMode.Editable)]
    public float LineWeight
    {
      get { return lineWeight_; }
      set
      {
        // An exact float comparison: setting 1f again is skipped, while 1.0001f counts as a change
        // and is recorded.
        if (lineWeight_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.LineWeightKey, ChangeSource.Shape, lineWeight_, value);
          lineWeight_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }
    #endregion

    public override void ScaleFromPixels()
    {
      base.ScaleFromPixels();
      // Divides by 96, so a radius of 10 becomes about 0.104. A second call divides again, giving
      // about 0.0011.
      edgeRadius_ /= 96f;
    }

    public override void OnPaint(object sender, PaintEventArgs e)
    {
      // The base paints first. The shape follows, and the border is rendered last so it lies on
      // top of the fill and outline.
      base.OnPaint(sender, e);
      Graphics g = e.Graphics;
      ReportDrawing.DrawShape(ref g, this.Bounds, style_, backColor_, lineColor_, lineStyle_, lineWeight_, edgeRadius_);
      this.Border.Render(g, this.Bounds);
    }
  }
}
