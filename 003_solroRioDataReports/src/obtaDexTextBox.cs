/*
 * Describes a report text box: a value taken from a bound field or stored on the control, its text
 * appearance, an output format, and summary settings (function, running scope, null handling).
 * Value sends reads and writes to the field while one is set, and to value_ otherwise. OnPaint
 * turns the current value into display text, falling back to DataField and then to Name, and draws
 * it with the font, alignment, angle, wrap and direction settings. Most appearance setters and
 * OutputFormat record changes with ChangeTracker and refresh only on a real change. MultiLine and
 * Angle refresh without recording, and the summary and grow flags only store.
 */
using System.ComponentModel;
using System.Drawing;

namespace solroRio.DataReports
{
  /// <summary>
  /// obtaDex text box control: shows the value of a data field, of a summary over it, or a value
  /// set by code, formatted with OutputFormat.
  /// </summary>
  [ToolboxItemFilter("solroRio.DataReports", ToolboxItemFilterType.Require)]
  public class obtaDexTextBox : obtaDexControl
  {
    /// <summary>
    /// A single static Arial 10 font; each new box points textFont_ at this same instance instead
    /// of creating its own.
    /// </summary>
    private static readonly Font defaultFont_ = new Font("Arial", 10f);
    /// <summary>
    /// TextFont has no DefaultValue attribute, unlike the other properties; it starts as
    /// defaultFont_.
    /// </summary>
    private Font textFont_;
    private ContentAlignment textAlign_;
    private bool wordWrap_;
    private bool multiLine_;
    private bool rightToLeft_;
    private Angle angle_;
    private Color foreColor_;
    private Color backColor_;
    private string outputFormat_;
    private AggregateType summaryFunc_;
    private SummaryRunning summaryRunning_;
    private bool canGrow_;
    private bool canShrink_;
    private bool ignoreNullValue_;
    /// <summary>
    /// Used only while field_ is null.
    /// </summary>
    private object value_;
    private obtaDexField field_;

    public obtaDexTextBox() : base()
    {
      this.ctype = ControlType.TextBox;
      textFont_ = defaultFont_;
      textAlign_ = ContentAlignment.TopLeft;
      wordWrap_ = true;
      foreColor_ = Color.Black;
      backColor_ = Color.Transparent;
      outputFormat_ = string.Empty;
      // Only CanGrow and WordWrap start on; the other flags, the angle and both summary settings
      // keep their default values.
      canGrow_ = true;
    }

    public obtaDexTextBox(string name) : this()
    {
      base.name = name;
    }

    #region properties
    /// <summary>
    /// Write-only link to the bound field. While it is set, Value reads and writes the field.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public obtaDexField Field
    {
      set { field_ = value; }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object Value
    {
      // The bound field takes precedence. value_ is neither used nor cleared meanwhile, so setting
      // Field to null later brings back whatever value_ held.
      get { return (field_ != null) ? field_.Value : value_; }
      set
      {
        // On a bound box, a write changes the field's value and leaves value_ untouched.
        if (field_ != null)
          field_.Value = value;
        else
          value_ = value;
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
    [DefaultValue(typeof(ContentAlignment), "TopLeft")]
    [PropertyMode(EditMode.Editable)]
    public ContentAlignment TextAlign
    {
      get { return textAlign_; }
      set
      {
        if (textAlign_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.AlignmentKey, ChangeSource.Text, textAlign_, value);
          textAlign_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("Appearance")]
    [DefaultValue(true)]
    [PropertyMode(EditMode.Editable)]
    public bool WordWrap
    {
      get { return wordWrap_; }
      set
      {
        if (wordWrap_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.WordWrapKey, ChangeSource.Text, wordWrap_, value);
          wordWrap_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    /// <summary>
    /// A growing multi-line box measures every line of its text, not only the wrapped length.
    /// </summary>
    [Category("Behavior")]
    [DefaultValue(false)]
    [PropertyMode(EditMode.Editable)]
    public bool MultiLine
    {
      get { return multiLine_; }
      set { multiLine_ = value; Refresh(); }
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
    [DefaultValue(typeof(Angle), "Angle0")]
    [PropertyMode(EditMode.Editable)]
    public Angle Angle
    {
      get { return angle_; }
      // Neither compares nor records; every set only repaints.
      set { angle_ = value; Refresh(); }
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

    /// <summary>
    /// .NET format string for numbers and dates, e.g. "#,##0.00" or "yyyy-MM-dd".
    /// </summary>
    [Category("Data")]
    [DefaultValue("")]
    [PropertyMode(EditMode.Editable)]
    [Editor(typeof(UITypeEditorOutputFormat), typeof(System.Drawing.Design.UITypeEditor))]
    public string OutputFormat
    {
      get { return outputFormat_; }
      set
      {
        if (outputFormat_ != value)
        {
          // Recorded under TextKey with Text as its source; no key of its own is used for the
          // format.
          ChangeTracker.RecordChange(ControlPropertyKey.TextKey, ChangeSource.Text, outputFormat_, value);
          outputFormat_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("Summary")]
    [DefaultValue(typeof(AggregateType), "None")]
    [PropertyMode(EditMode.Editable)]
    public AggregateType SummaryFunc
    {
      get { return summaryFunc_; }
      // The summary and grow setters only store: OnPaint does not read them, so nothing needs to
      // be refreshed.
      set { summaryFunc_ = value; }
    }

    /// <summary>
    /// A running Sum or Count in a detail box accumulates over its group or over the whole report.
    /// </summary>
    [Category("Summary")]
    [DefaultValue(typeof(SummaryRunning), "None")]
    [PropertyMode(EditMode.Editable)]
    public SummaryRunning SummaryRunning
    {
      get { return summaryRunning_; }
      set { summaryRunning_ = value; }
    }

    /// <summary>
    /// A Count summary skips records whose value is null when this is set.
    /// </summary>
    [Category("Summary")]
    [DefaultValue(false)]
    [PropertyMode(EditMode.Editable)]
    public bool IgnoreNullValue
    {
      get { return ignoreNullValue_; }
      set { ignoreNullValue_ = value; }
    }

    [Category("Behavior")]
    [DefaultValue(true)]
    [PropertyMode(EditMode.Editable)]
    [Description("Indicates whether or not the control can grow to accomodate text")]
    public bool CanGrow
    {
      get { return canGrow_; }
      set { canGrow_ = value; }
    }

    [Category("Behavior")]
    [DefaultValue(false)]
    [PropertyMode(EditMode.Editable)]
    [Description("Indicates whether or not the control can shrink to accomodate text")]
    public bool CanShrink
    {
      get { return canShrink_; }
      set { canShrink_ = value; }
    }
    #endregion

    /// <summary>
    /// Draws the box in the designer with its value, or the name of its field (or its own name)
    /// while it has none.
    /// </summary>
    public override void OnPaint(object sender, PaintEventArgs e)
    {
      base.OnPaint(sender, e);
      // Read through Value, so a bound box shows its field's current value.
      object value = this.Value;
      // With the value 12.5, this shows "12.5" (OutputFormat is not applied here). With a null
      // value, a box whose DataField is "Amount" shows "Amount"; with no DataField either, it
      // shows its Name.
      string text = (value != null) ? value.ToString() : (!Helper.IsNullString(this.DataField) ? this.DataField : this.Name);
      Graphics g = e.Graphics;
      // A local copy is passed by ref, so whatever DrawTextCell does with it cannot replace
      // textFont_.
      Font font = textFont_;
      Border border = this.Border;
      StringFormat format = ReportDrawing.CreateStringFormat(ControlType.TextBox);
      // The angle goes both into the string format and into DrawTextCell; alignment is applied
      // before the wrap and direction flags.
      ReportDrawing.ApplyAlignment(textAlign_, angle_, ref format);
      ReportDrawing.ApplyFormatFlags(wordWrap_, rightToLeft_, ref format);
      ReportDrawing.DrawTextCell(ref g, this.Bounds, backColor_, text, null, foreColor_, ref font, format, angle_, ref border);
    }
  }
}
