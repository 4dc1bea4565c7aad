/*
 * A label report control holding text, font, alignment, wrapping, direction, angle and two colors.
 * The checked setters skip a value equal to the current one; otherwise they record the old and new
 * value with ChangeTracker, store the field, raise OnPropertyChanged through NotifyChanged and ask
 * the design surface to repaint. Angle is the exception: it only repaints. OnPaint builds one
 * StringFormat from the alignment, angle, wrapping and direction, then draws the text inside
 * Bounds together with the border.
 */
using System.ComponentModel;
using System.Drawing;

namespace solroRio.DataReports
{
  /// <summary>
  /// obtaDex label control: fixed text, or the value of the field the run binds to it.
  /// </summary>
  [ToolboxItemFilter("solroRio.DataReports", ToolboxItemFilterType.Require)]
  public class obtaDexLabel : obtaDexControl
  {
    /// <summary>
    /// Every label built by the constructor starts with this one Font object, so all labels left at
    /// the default share the same instance.
    /// </summary>
    private static readonly Font defaultFont_ = new Font("Arial", 10f);
    private string text_;
    private Font textFont_;
    private ContentAlignment textAlign_;
    private bool wordWrap_;
    private bool rightToLeft_;
    private Angle angle_;
    private Color foreColor_;
    private Color backColor_;

    public obtaDexLabel() : base()
    {
      this.ctype = ControlType.Label;
      // Text starts empty, the same value as its DefaultValue(""), so an untouched label writes no
      // Text to the layout.
      text_ = string.Empty;
      textFont_ = defaultFont_;
      textAlign_ = ContentAlignment.TopLeft;
      wordWrap_ = true;
      foreColor_ = Color.Black;
      backColor_ = Color.Transparent;
    }

    public obtaDexLabel(string name) : this()
    {
      // This writes the field and not Name, so no site is renamed; a sited label still reports its
      // site's name.
      base.name = name;
    }

    #region properties
    [Category("Appearance")]
    [DefaultValue("")]
    [PropertyMode(EditMode.Editable)]
    public string Text
    {
      get { return text_; }
      set
      {
        // The equality check keeps a repeated assignment of the same string from recording a
        // change, raising a notice or repainting.
        if (text_ != value)
        {
          // Text settings (text, font, alignment, wrapping, direction) are recorded under
          // ChangeSource.Text, the colors under ChangeSource.Style.
          ChangeTracker.RecordChange(ControlPropertyKey.TextKey, ChangeSource.Text, text_, value);
          text_ = value;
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
      // Angle records nothing with ChangeTracker and raises no OnPropertyChanged, so per-run
      // handlers hear nothing of it; only the designer repaints.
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

    #endregion

    /// <summary>
    /// Draws the label in the designer with its text.
    /// </summary>
    public override void OnPaint(object sender, PaintEventArgs e)
    {
      base.OnPaint(sender, e);
      Graphics g = e.Graphics;
      Font font = textFont_;
      Border border = this.Border;
      StringFormat format = ReportDrawing.CreateStringFormat(ControlType.Label);
      // The format object is built up in steps: the alignment is applied together with the angle,
      // then the wrapping and right-to-left flags are added.
      ReportDrawing.ApplyAlignment(textAlign_, angle_, ref format);
      ReportDrawing.ApplyFormatFlags(wordWrap_, rightToLeft_, ref format);
      // Font and border are passed by reference as local copies, so the fields keep their objects
      // even if the call assigns new ones.
      ReportDrawing.DrawTextCell(ref g, this.Bounds, backColor_, text_, null, foreColor_, ref font, format, angle_, ref border);
    }
  }
}
