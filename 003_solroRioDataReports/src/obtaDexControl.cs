using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;

namespace solroRio.DataReports
{
  /// <summary>
  /// Base of every report control. Geometry is held in design units of 1/96 inch (the units of
  /// ScaledValueConverter and of the designer surface). The run prepares each control once through
  /// a215, which turns the geometry into inches and sets Rendering.
  /// </summary>
  [ToolboxItem(false)]
  public abstract class obtaDexControl : Component
  {
    /// <summary>
    /// Fields the subclasses set in their constructors.
    /// </summary>
    protected ControlType ctype;
    protected string name;
    protected Border rptBorder_;
    private float left_;
    private float top_;
    private float width_;
    private float height_;
    private bool visible_;
    private string dataField_;
    private Section parent_;
    private int index_;
    private bool rendering_;

    /// <summary>
    /// Raised by NotifyChanged with the notice the setter recorded in ChangeTracker.
    /// </summary>
    public event PropertyChangedHandler OnPropertyChanged;

    /// <summary>
    /// A new control is one inch wide and 0.2 inch high, visible, without border lines.
    /// </summary>
    protected obtaDexControl()
    {
      width_ = 96f;
      height_ = 19.2f;
      visible_ = true;
      rptBorder_ = new Border();
    }

    #region properties
    /// <summary>
    /// A sited control takes the name of its site, so names given by the designer host win.
    /// </summary>
    [Browsable(false)]
    public string Name
    {
      get
      {
        return (this.Site != null) ? this.Site.Name : this.name;
      }
      set
      {
        this.name = value;
        if (this.Site != null)
          this.Site.Name = value;
      }
    }

    [Browsable(false)]
    public ControlType Type
    {
      get { return this.ctype; }
    }

    [Category("Layout")]
    [DefaultValue(0f)]
    [PropertyMode(EditMode.Editable)]
    [TypeConverter(typeof(ScaledValueConverter))]
    public virtual float Left
    {
      get { return left_; }
      set
      {
        if (left_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.LeftKey, ChangeSource.Position, left_, value);
          left_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("Layout")]
    [DefaultValue(0f)]
    [PropertyMode(EditMode.Editable)]
    [TypeConverter(typeof(ScaledValueConverter))]
    public virtual float Top
    {
      get { return top_; }
      set
      {
        if (top_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.TopKey, ChangeSource.Position, top_, value);
          top_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("Layout")]
    [PropertyMode(EditMode.Editable)]
    [TypeConverter(typeof(ScaledValueConverter))]
    public virtual float Width
    {
      get { return width_; }
      set
      {
        if (width_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.WidthKey, ChangeSource.Position, width_, value);
          width_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("Layout")]
    [PropertyMode(EditMode.Editable)]
    [TypeConverter(typeof(ScaledValueConverter))]
    public virtual float Height
    {
      get { return height_; }
      set
      {
        if (height_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.HeightKey, ChangeSource.Position, height_, value);
          height_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    /// <summary>
    /// Moves the control in one step; the single notice carries both coordinates.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public PointF Location
    {
      get { return new PointF(left_, top_); }
      set
      {
        if (left_ != value.X || top_ != value.Y)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.LocationKey, ChangeSource.Position, this.Location, value);
          left_ = value.X;
          top_ = value.Y;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public SizeF Size
    {
      get { return new SizeF(width_, height_); }
      set
      {
        if (width_ != value.Width || height_ != value.Height)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.SizeKey, ChangeSource.Position, this.Size, value);
          width_ = value.Width;
          height_ = value.Height;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    /// <summary>
    /// Reads the virtual geometry, so controls placed by their own points (lines) report their
    /// real extent.
    /// </summary>
    [Browsable(false)]
    public RectangleF Bounds
    {
      get { return new RectangleF(this.Left, this.Top, this.Width, this.Height); }
    }

    /// <summary>
    /// Read again for every page, so no change notice is needed.
    /// </summary>
    [Category("Behavior")]
    [DefaultValue(true)]
    [PropertyMode(EditMode.Editable)]
    public bool Visible
    {
      get { return visible_; }
      set
      {
        visible_ = value;
        Refresh();
      }
    }

    /// <summary>
    /// Written to the layout as one string by the Border type converter. Assigning null restores
    /// a border without lines.
    /// </summary>
    [Category("Appearance")]
    [PropertyMode(EditMode.Editable)]
    public virtual Border Border
    {
      get { return rptBorder_; }
      set
      {
        rptBorder_ = (value != null) ? value : new Border();
        Refresh();
      }
    }

    public bool ShouldSerializeBorder()
    {
      return rptBorder_ != null && !rptBorder_.IsEmpty();
    }

    [Category("Border")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual Color BorderTopColor
    {
      get { return rptBorder_.BorderTopColor; }
      set { rptBorder_.BorderTopColor = value; Refresh(); }
    }

    [Category("Border")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual BorderLineStyle BorderTopStyle
    {
      get { return rptBorder_.BorderTopStyle; }
      set { rptBorder_.BorderTopStyle = value; Refresh(); }
    }

    [Category("Border")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual Color BorderLeftColor
    {
      get { return rptBorder_.BorderLeftColor; }
      set { rptBorder_.BorderLeftColor = value; Refresh(); }
    }

    [Category("Border")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual BorderLineStyle BorderLeftStyle
    {
      get { return rptBorder_.BorderLeftStyle; }
      set { rptBorder_.BorderLeftStyle = value; Refresh(); }
    }

    [Category("Border")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual Color BorderBottomColor
    {
      get { return rptBorder_.BorderBottomColor; }
      set { rptBorder_.BorderBottomColor = value; Refresh(); }
    }

    [Category("Border")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual BorderLineStyle BorderBottomStyle
    {
      get { return rptBorder_.BorderBottomStyle; }
      set { rptBorder_.BorderBottomStyle = value; Refresh(); }
    }

    [Category("Border")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual Color BorderRightColor
    {
      get { return rptBorder_.BorderRightColor; }
      set { rptBorder_.BorderRightColor = value; Refresh(); }
    }

    [Category("Border")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual BorderLineStyle BorderRightStyle
    {
      get { return rptBorder_.BorderRightStyle; }
      set { rptBorder_.BorderRightStyle = value; Refresh(); }
    }

    /// <summary>
    /// Name of the report field the run binds to this control; null leaves it unbound.
    /// </summary>
    [Category("Data")]
    [DefaultValue(null)]
    [PropertyMode(EditMode.Editable)]
    public virtual string DataField
    {
      get { return dataField_; }
      set { dataField_ = value; }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Section Parent
    {
      get { return parent_; }
      set { parent_ = value; }
    }

    /// <summary>
    /// Position in the section's control collection; the run files per-page items by it.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int Index
    {
      get { return index_; }
      set { index_ = value; }
    }

    [Browsable(false)]
    public virtual bool IsCrossSectionControl
    {
      get { return false; }
    }

    /// <summary>
    /// True once a215 has turned the geometry into inches for a run.
    /// </summary>
    [Browsable(false)]
    public bool Rendering
    {
      get { return rendering_; }
    }
    #endregion

    /// <summary>
    /// Sends the notice of the last ChangeTracker.RecordChange to the handlers of the control,
    /// which keep the per-run snapshots of the control up to date.
    /// </summary>
    protected void NotifyChanged(obtaDexControl control)
    {
      ChangeTracker.Invoke(control, control.OnPropertyChanged);
    }

    /// <summary>
    /// Tells the design surface of a sited control that it changed, so it is painted again.
    /// </summary>
    protected void Refresh()
    {
      if (this.Site != null)
      {
        IComponentChangeService changeService = (IComponentChangeService)this.Site.GetService(typeof(IComponentChangeService));
        if (changeService != null)
          changeService.OnComponentChanged(this, null, null, null);
      }
    }

    /// <summary>
    /// Sends the recorded notice and repaints, for setters that do both at once.
    /// </summary>
    protected void Refresh(obtaDexControl control)
    {
      NotifyChanged(control);
      control.Refresh();
    }

    /// <summary>
    /// Design-time paint hook; the subclasses draw themselves and their border.
    /// </summary>
    public virtual void OnPaint(object sender, PaintEventArgs e)
    {
    }

    /// <summary>
    /// Turns the design units (1/96 inch) into inches. Calling it twice shrinks the control again;
    /// a215 calls it once.
    /// </summary>
    public virtual void ScaleFromPixels()
    {
      left_ /= 96f;
      top_ /= 96f;
      width_ /= 96f;
      height_ /= 96f;
    }

    /// <summary>
    /// Prepares the control for a run: the geometry becomes inches the first time only.
    /// </summary>
    internal void a215()
    {
      if (!rendering_)
      {
        ScaleFromPixels();
        rendering_ = true;
      }
    }
  }
}
