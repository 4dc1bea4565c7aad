using System;
using System.ComponentModel;
using System.Drawing;

namespace solroRio.DataReports
{
  /// <summary>
  /// obtaDex check box control: a check square with a caption. Checked comes from the bound
  /// field while one is set.
  /// </summary>
  [ToolboxItemFilter("solroRio.DataReports", ToolboxItemFilterType.Require)]
  public class obtaDexCheckBox : obtaDexControl
  {
    /// <summary>
    /// Side of the check square (12 pixels at 96 dpi) and the gap before the caption, in inches.
    /// </summary>
    private const float checkSide = 0.125f;
    private const float checkGap = 0.03125f;
    private static readonly Font defaultFont_ = new Font("Arial", 10f);
    private string text_;
    private bool checked_;
    private ContentAlignment checkAlignment_;
    private Font textFont_;
    private bool rightToLeft_;
    private Color foreColor_;
    private Color backColor_;
    private obtaDexField field_;

    public obtaDexCheckBox() : base()
    {
      this.ctype = ControlType.CheckBox;
      text_ = string.Empty;
      checkAlignment_ = ContentAlignment.MiddleLeft;
      textFont_ = defaultFont_;
      foreColor_ = Color.Black;
      backColor_ = Color.Transparent;
    }

    public obtaDexCheckBox(string name) : this()
    {
      base.name = name;
    }

    #region properties
    /// <summary>
    /// Write-only link to the bound field; while it is set, Checked reads and writes the field.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public obtaDexField Field
    {
      set { field_ = value; }
    }

    [Category("Appearance")]
    [DefaultValue("")]
    [PropertyMode(EditMode.Editable)]
    public string Text
    {
      get { return text_; }
      set
      {
        if (text_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.TextKey, ChangeSource.CheckBoxLayout, text_, value);
          text_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    /// <summary>
    /// A bound value counts as checked when it is true, "true" or "1", or a non-zero number.
    /// </summary>
    [Category("Data")]
    [DefaultValue(false)]
    [PropertyMode(EditMode.Editable)]
    public bool Checked
    {
      get { return (field_ != null) ? IsTrue(field_.Value) : checked_; }
      set
      {
        if (field_ != null)
          field_.Value = value;
        else
          checked_ = value;
        Refresh();
      }
    }

    /// <summary>
    /// Places the check square in the control (left, centre or right; top, middle or bottom) and
    /// aligns the caption the same way.
    /// </summary>
    [Category("Appearance")]
    [DefaultValue(typeof(ContentAlignment), "MiddleLeft")]
    [PropertyMode(EditMode.Editable)]
    public ContentAlignment CheckAlignment
    {
      get { return checkAlignment_; }
      set
      {
        if (checkAlignment_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.AlignmentKey, ChangeSource.CheckBoxLayout, checkAlignment_, value);
          checkAlignment_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("Appearance")]
    [PropertyMode(EditMode.Editable)]
    public Font TextFont
    {
      get { return textFont_; }
      set
      {
        if (textFont_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.FontKey, ChangeSource.Text, textFont_, value);
          textFont_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("Appearance")]
    [DefaultValue(false)]
    [PropertyMode(EditMode.Editable)]
    public bool RightToLeft
    {
      get { return rightToLeft_; }
      set
      {
        if (rightToLeft_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.RightToLeftKey, ChangeSource.Text, rightToLeft_, value);
          rightToLeft_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("Appearance")]
    [DefaultValue(typeof(Color), "Black")]
    [PropertyMode(EditMode.Editable)]
    public Color ForeColor
    {
      get { return foreColor_; }
      set
      {
        if (foreColor_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.ForeColorKey, ChangeSource.Style, foreColor_, value);
          foreColor_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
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
          ChangeTracker.RecordChange(ControlPropertyKey.BackColorKey, ChangeSource.Style, backColor_, value);
          backColor_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }
    #endregion

    /// <summary>
    /// Rectangle of the check square inside the control, in inches from its top-left corner.
    /// </summary>
    internal RectangleF DefSize
    {
      get
      {
        SizeF size = SizeInInches();
        float x = IsAligned(ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight) ? size.Width - checkSide
          : (IsAligned(ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter) ? (size.Width - checkSide) / 2f : 0f);
        float y = IsAligned(ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight) ? size.Height - checkSide
          : (IsAligned(ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight) ? (size.Height - checkSide) / 2f : 0f);
        return new RectangleF(x, y, checkSide, checkSide);
      }
    }

    /// <summary>
    /// Rectangle left for the caption beside the check square (the whole control when the
    /// square is centred), in inches from the control's top-left corner.
    /// </summary>
    internal RectangleF CheckSize
    {
      get
      {
        SizeF size = SizeInInches();
        if (IsAligned(ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight))
          return new RectangleF(0f, 0f, Math.Max(0f, size.Width - checkSide - checkGap), size.Height);
        if (IsAligned(ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter))
          return new RectangleF(0f, 0f, size.Width, size.Height);
        return new RectangleF(checkSide + checkGap, 0f, Math.Max(0f, size.Width - checkSide - checkGap), size.Height);
      }
    }

    internal RectangleF a250
    {
      get { return this.DefSize; }
    }

    internal RectangleF a251
    {
      get { return this.CheckSize; }
    }

    private bool IsAligned(ContentAlignment alignments)
    {
      return (checkAlignment_ & alignments) != 0;
    }

    /// <summary>
    /// The geometry is in design units (1/96 inch) until the run has prepared the control.
    /// </summary>
    private SizeF SizeInInches()
    {
      float unit = this.Rendering ? 1f : 96f;
      return new SizeF(this.Width / unit, this.Height / unit);
    }

    private static bool IsTrue(object value)
    {
      if (value is bool)
        return (bool)value;
      string text = value as string;
      if (text != null)
      {
        bool result;
        return bool.TryParse(text, out result) ? result : text.Trim() == "1";
      }
      TypeCode code = Convert.GetTypeCode(value);
      return code >= TypeCode.SByte && code <= TypeCode.Decimal && Convert.ToDouble(value) != 0;
    }

    public override void OnPaint(object sender, PaintEventArgs e)
    {
      base.OnPaint(sender, e);
      Graphics g = e.Graphics;
      Font font = textFont_;
      Border border = this.Border;
      StringFormat format = ReportDrawing.CreateStringFormat(ControlType.CheckBox);
      ReportDrawing.ApplyAlignment(checkAlignment_, Angle.Angle0, ref format);
      ReportDrawing.ApplyFormatFlags(true, rightToLeft_, ref format);
      ReportDrawing.DrawFieldCell(ref g, this.Bounds, ref font, format, backColor_, foreColor_, text_, this.Checked, this.CheckSize, this.DefSize, ref border, false);
    }
  }
}
