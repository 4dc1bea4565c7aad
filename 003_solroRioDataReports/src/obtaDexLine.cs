/*
 * A line control placed by two end points kept in design units. The inherited Left, Top, Width and
 * Height are overridden to read from the points, and their setters move or stretch the line by
 * assigning X1 to Y2. Each point change passes through SetPoint, which records it with
 * ChangeTracker under ChangeSource.LineSegment, raises OnPropertyChanged and repaints. Style,
 * color and weight are recorded under ChangeSource.LineStyle. For a run, ScaleFromPixels turns the
 * points into inches along with the inherited fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace solroRio.DataReports
{
  /// <summary>
  /// obtaDex line control, placed by its two end points. Left, Top, Width and Height follow from
  /// the points and move or stretch them.
  /// </summary>
  [ToolboxItemFilter("solroRio.DataReports", ToolboxItemFilterType.Require)]
  public class obtaDexLine : obtaDexControl
  {
    /// <summary>
    /// The first point stays at 0,0 unless set, so a new line runs from (0,0) to (96,0).
    /// </summary>
    private float x1_;
    private float y1_;
    private float x2_;
    private float y2_;
    private LineStyle lineStyle_;
    private Color lineColor_;
    private float lineWeight_;

    /// <summary>
    /// A new line runs one inch to the right.
    /// </summary>
    public obtaDexLine() : base()
    {
      this.ctype = ControlType.Line;
      // With only x2_ set, Width reads 96 and Height reads 0; the base height_ of 19.2 is not read
      // by the overridden getters.
      x2_ = 96f;
      lineStyle_ = LineStyle.Solid;
      lineColor_ = Color.Black;
      lineWeight_ = 1f;
    }

    public obtaDexLine(string name) : this()
    {
      base.name = name;
    }

    #region properties
    /// <summary>
    /// Every point setter goes through SetPoint, so each coordinate change is its own recorded
    /// change and its own notice.
    /// </summary>
    [Category("Layout")]
    [PropertyMode(EditMode.Editable)]
    [TypeConverter(typeof(ScaledValueConverter))]
    public float X1
    {
      get { return x1_; }
      set { SetPoint(ref x1_, value, ControlPropertyKey.X1Key); }
    }

    [Category("Layout")]
    [PropertyMode(EditMode.Editable)]
    [TypeConverter(typeof(ScaledValueConverter))]
    public float Y1
    {
      get { return y1_; }
      set { SetPoint(ref y1_, value, ControlPropertyKey.Y1Key); }
    }

    [Category("Layout")]
    [PropertyMode(EditMode.Editable)]
    [TypeConverter(typeof(ScaledValueConverter))]
    public float X2
    {
      get { return x2_; }
      set { SetPoint(ref x2_, value, ControlPropertyKey.X2Key); }
    }

    [Category("Layout")]
    [PropertyMode(EditMode.Editable)]
    [TypeConverter(typeof(ScaledValueConverter))]
    public float Y2
    {
      get { return y2_; }
      set { SetPoint(ref y2_, value, ControlPropertyKey.Y2Key); }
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
          ChangeTracker.RecordChange(ControlPropertyKey.LineStyleKey, ChangeSource.LineStyle, lineStyle_, value);
          lineStyle_ = value;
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
          ChangeTracker.RecordChange(ControlPropertyKey.LineColorKey, ChangeSource.LineStyle, lineColor_, value);
          lineColor_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    /// <summary>
    /// Pen width: points on pages measured in inches, pixels on screen.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(1f)]
    [PropertyMode(EditMode.Editable)]
    public float LineWeight
    {
      get { return lineWeight_; }
      set
      {
        if (lineWeight_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.LineWeightKey, ChangeSource.LineStyle, lineWeight_, value);
          lineWeight_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    /// <summary>
    /// Moves both points.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [PropertyMode(EditMode.ReadOnly)]
    public override float Left
    {
      // The smaller x is taken, so Left is correct whichever way the line points.
      get { return Math.Min(x1_, x2_); }
      set
      {
        // Both points move by the same shift. Example: x1 10 and x2 50 give Left 10; setting 30
        // gives a shift of 20, so x1 becomes 30 and x2 becomes 70. Two notices are raised, one per
        // point.
        float shift = value - this.Left;
        this.X1 = x1_ + shift;
        this.X2 = x2_ + shift;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [PropertyMode(EditMode.ReadOnly)]
    public override float Top
    {
      get { return Math.Min(y1_, y2_); }
      set
      {
        // Same shift as Left, applied to y1 and y2. Example: y1 40, y2 15, Top 15; setting 25
        // moves them to 50 and 25.
        float shift = value - this.Top;
        this.Y1 = y1_ + shift;
        this.Y2 = y2_ + shift;
      }
    }

    /// <summary>
    /// Moves the right-hand point, so the line keeps its direction.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [PropertyMode(EditMode.ReadOnly)]
    public override float Width
    {
      get { return Math.Abs(x2_ - x1_); }
      set
      {
        // The point with the smaller x stays put. Example: x1 60 and x2 20 give Width 40; setting
        // 50 leaves x2 at 20 and sets X1 to 70.
        if (x2_ >= x1_)
          this.X2 = x1_ + value;
        else
          this.X1 = x2_ + value;
      }
    }

    /// <summary>
    /// Moves the lower point.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [PropertyMode(EditMode.ReadOnly)]
    public override float Height
    {
      get { return Math.Abs(y2_ - y1_); }
      set
      {
        // The point with the smaller y stays, and the one with the larger y moves to the new
        // distance from it.
        if (y2_ >= y1_)
          this.Y2 = y1_ + value;
        else
          this.Y1 = y2_ + value;
      }
    }
    #endregion

    private void SetPoint(ref float point, float value, ControlPropertyKey key)
    {
      // An unchanged value records nothing, so moving by a zero shift raises no notices.
      if (point != value)
      {
        ChangeTracker.RecordChange(key, ChangeSource.LineSegment, point, value);
        point = value;
        NotifyChanged(this);
        Refresh();
      }
    }

    public override void ScaleFromPixels()
    {
      // The base call divides the inherited fields, which this class's getters ignore. Dividing
      // the points here makes Left, Top, Width and Height read inches after a215. Example: x2 of
      // 96 becomes 1.
      base.ScaleFromPixels();
      x1_ /= 96f;
      y1_ /= 96f;
      x2_ /= 96f;
      y2_ /= 96f;
    }

    public override void OnPaint(object sender, PaintEventArgs e)
    {
      base.OnPaint(sender, e);
      Graphics g = e.Graphics;
      // The line is drawn straight between the stored points with the line's color, style and
      // weight; the border is not drawn.
      ReportDrawing.DrawLine(ref g, x1_, y1_, x2_, y2_, lineColor_, lineStyle_, lineWeight_);
    }
  }
}
