/*
 * Holds the RTF of a report control, either its own string or the text of a bound field, and shows
 * that text as plain text in the designer. RTF, Find and OnPaint all go through CreateBox, which
 * loads the current RTF into a temporary RichTextBox. ForeColor, BackColor and RightToLeft record
 * the old and new value with ChangeTracker, then notify and refresh, but only when the value
 * really changes. The RTF setter only refreshes, and DataBound, CanGrow and CanShrink only store
 * their flag.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace solroRio.DataReports
{
  /// <summary>
  /// obtaDex rich text control. The RTF comes from the bound field while one is set. With
  /// DataBound, "[!FieldName]" placeholders in the RTF are replaced by field values on every page.
  /// </summary>
  [ToolboxItemFilter("solroRio.DataReports", ToolboxItemFilterType.Require)]
  public class obtaDexRichText : obtaDexControl
  {
    /// <summary>
    /// Own text for the unbound case; the RTF getter ignores it while field_ is set.
    /// </summary>
    private string rtf_;
    private bool dataBound_;
    private bool canGrow_;
    private bool canShrink_;
    private bool rightToLeft_;
    private Color foreColor_;
    private Color backColor_;
    /// <summary>
    /// Bound field; null means unbound. It can only be set through Field and is never read back
    /// from outside.
    /// </summary>
    private obtaDexField field_;

    public obtaDexRichText() : base()
    {
      this.ctype = ControlType.RichTextField;
      rtf_ = string.Empty;
      // Only CanGrow starts on; CanShrink, DataBound and RightToLeft keep their false defaults,
      // matching the DefaultValue attributes.
      canGrow_ = true;
      foreColor_ = Color.Black;
      backColor_ = Color.Transparent;
    }

    /// <summary>
    /// Chains to the default constructor, so every default is in place before the name is set.
    /// </summary>
    public obtaDexRichText(string name) : this()
    {
      base.name = name;
    }

    #region properties
    /// <summary>
    /// Write-only link to the bound field; while it is set, RTF is the field's text.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public obtaDexField Field
    {
      set { field_ = value; }
    }

    [Category("Data")]
    [DefaultValue("")]
    [PropertyMode(EditMode.Editable)]
    public string RTF
    {
      get
      {
        // A bound field takes precedence over rtf_ even when the field's value is empty.
        if (field_ != null)
        {
          object value = field_.Value;
          // Null and DBNull both read as an empty string. Any other value goes through ToString: a
          // boxed 5 gives "5", which CreateBox then loads as plain text.
          return (value != null && !(value is System.DBNull)) ? value.ToString() : string.Empty;
        }
        return rtf_;
      }
      // While a field is bound, this stores into rtf_, but the getter keeps returning the field's
      // text until Field is set to null.
      set { rtf_ = value; Refresh(); }
    }

    [Category("Data")]
    [DefaultValue(false)]
    [PropertyMode(EditMode.Editable)]
    [Description("Indicates whether [!FieldName] placeholders in the text are replaced by field values")]
    public bool DataBound
    {
      get { return dataBound_; }
      set { dataBound_ = value; }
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

    [Category("Appearance")]
    [DefaultValue(false)]
    [PropertyMode(EditMode.Editable)]
    public bool RightToLeft
    {
      get { return rightToLeft_; }
      set
      {
        // Assigning the same value again records nothing and causes no repaint.
        if (rightToLeft_ != value)
        {
          // The change is recorded before the field is overwritten, so both the old and the new
          // value are still at hand.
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
    /// Position of text in the plain text of RTF, or -1. Text that is not RTF is searched as it is.
    /// </summary>
    public int Find(string text, RichTextBoxFinds options)
    {
      // The box is rebuilt from the current RTF on each call and disposed once the search ends.
      using (RichTextBox box = CreateBox())
        return box.Find(text, options);
    }

    private RichTextBox CreateBox()
    {
      RichTextBox box = new RichTextBox();
      string rtf = this.RTF;
      // Only this prefix decides the mode. " {\rtf1...}", with a leading space, is loaded as plain
      // text, so its control words are searched and shown literally.
      if (rtf != null && rtf.StartsWith(@"{\rtf"))
        box.Rtf = rtf;
      else
        box.Text = rtf;
      return box;
    }

    /// <summary>
    /// Shows the plain text in the designer.
    /// </summary>
    public override void OnPaint(object sender, PaintEventArgs e)
    {
      base.OnPaint(sender, e);
      string text;
      // Taking the box's Text drops the RTF's fonts and colours from the designer view.
      using (RichTextBox box = CreateBox())
        text = box.Text;
      Graphics g = e.Graphics;
      // The designer draws with the Windows Forms default font, not with any font named in the
      // RTF.
      Font font = System.Windows.Forms.Control.DefaultFont;
      Border border = this.Border;
      StringFormat format = ReportDrawing.CreateStringFormat(ControlType.RichTextField);
      // True is passed where the text box passes its WordWrap, so wrapping stays fixed on here and
      // only the direction varies.
      ReportDrawing.ApplyFormatFlags(true, rightToLeft_, ref format);
      ReportDrawing.DrawTextCell(ref g, this.Bounds, backColor_, text, null, foreColor_, ref font, format, Angle.Angle0, ref border);
    }
  }
}
