using System;
using System.ComponentModel;
using System.Drawing;

namespace solroRio.DataReports
{
  /// <summary>
  /// Base of the seven report sections. Height is held in design units of 1/96 inch until a215
  /// prepares the section for a run and turns it into inches.
  /// </summary>
  [ToolboxItem(false)]
  public abstract class Section : Component
  {
    /// <summary>
    /// Fields the subclasses set: type, name, keep-together and page-break choice.
    /// </summary>
    internal SectionType _a243;
    internal string _a244;
    internal bool _a274;
    internal NewPage _a275;
    /// <summary>
    /// Order of the section in the report, numbered by the run before it lays out.
    /// </summary>
    internal int i;
    /// <summary>
    /// Height the section took when it was last laid out, in inches.
    /// </summary>
    internal float l;
    private obtaDexControlCollection controls_;
    private float height_;
    private Color backColor_;
    private bool visible_;
    private bool canGrow_;
    private bool canShrink_;
    private bool rendering_;

    /// <summary>
    /// Raised before the section is laid out, with the section as sender. A handler replaces the
    /// Initialize method of the report script.
    /// </summary>
    public event EventHandler Initialize;

    /// <summary>
    /// A new section is a quarter inch high, transparent, visible, and may grow but not shrink.
    /// </summary>
    protected Section()
    {
      controls_ = new obtaDexControlCollection();
      height_ = 24f;
      backColor_ = Color.Transparent;
      visible_ = true;
      canGrow_ = true;
      canShrink_ = false;
    }

    #region properties
    /// <summary>
    /// A sited section takes the name of its site.
    /// </summary>
    [Browsable(false)]
    public string Name
    {
      get { return (this.Site != null) ? this.Site.Name : _a244; }
      set
      {
        _a244 = value;
        if (this.Site != null)
          this.Site.Name = value;
      }
    }

    [Browsable(false)]
    public SectionType Type
    {
      get { return _a243; }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public obtaDexControlCollection Controls
    {
      get { return controls_; }
    }

    [Category("Layout")]
    [PropertyMode(EditMode.Editable)]
    [TypeConverter(typeof(ScaledValueConverter))]
    [Description("Height of the section.")]
    public float Height
    {
      get { return height_; }
      set { height_ = value; }
    }

    [Category("Appearance")]
    [DefaultValue(typeof(Color), "Transparent")]
    [PropertyMode(EditMode.Editable)]
    public Color BackColor
    {
      get { return backColor_; }
      set { backColor_ = value; }
    }

    [Category("Behavior")]
    [DefaultValue(true)]
    [PropertyMode(EditMode.Editable)]
    public bool Visible
    {
      get { return visible_; }
      set { visible_ = value; }
    }

    [Category("Behavior")]
    [DefaultValue(true)]
    [PropertyMode(EditMode.Editable)]
    [Description("Indicates whether the section grows to show all of its controls.")]
    public bool CanGrow
    {
      get { return canGrow_; }
      set { canGrow_ = value; }
    }

    [Category("Behavior")]
    [DefaultValue(false)]
    [PropertyMode(EditMode.Editable)]
    [Description("Indicates whether the section shrinks to the height of its controls.")]
    public bool CanShrink
    {
      get { return canShrink_; }
      set { canShrink_ = value; }
    }

    /// <summary>
    /// True once a215 has turned the height into inches for a run.
    /// </summary>
    internal bool Rendering
    {
      get { return rendering_; }
    }
    #endregion

    /// <summary>
    /// Prepares the section for a run: the height becomes inches the first time only.
    /// </summary>
    internal void a215()
    {
      if (!rendering_)
      {
        height_ /= 96f;
        l = height_;
        rendering_ = true;
      }
    }

    /// <summary>
    /// Raises Initialize and tells whether a handler took it, in which case the script's
    /// Initialize method is not run.
    /// </summary>
    internal bool ScriptSuppressed()
    {
      if (this.Initialize != null)
      {
        this.Initialize(this, EventArgs.Empty);
        return true;
      }
      return false;
    }
  }
}
