using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace solroRio.DataReports
{
  /// <summary>
  /// obtaDex picture control. The image is, in this order: the value of the bound field (an
  /// Image, image bytes or a path), the embedded Image, or the file or URL in ImageFile.
  /// </summary>
  [ToolboxItemFilter("solroRio.DataReports", ToolboxItemFilterType.Require)]
  public class obtaDexPicture : obtaDexControl
  {
    private Image image_;
    private string imageFile_;
    private PictureAlignment pictureAlignment_;
    private SizeMode sizeMode_;
    private Color backColor_;
    private obtaDexField field_;

    public obtaDexPicture() : base()
    {
      this.ctype = ControlType.Picture;
      imageFile_ = string.Empty;
      pictureAlignment_ = PictureAlignment.TopLeft;
      sizeMode_ = SizeMode.Clip;
      backColor_ = Color.Transparent;
    }

    public obtaDexPicture(string name) : this()
    {
      base.name = name;
    }

    #region properties
    /// <summary>
    /// Write-only link to the bound field; while it is set, Image comes from the field.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public obtaDexField Field
    {
      set { field_ = value; }
    }

    /// <summary>
    /// Saved in the layout as base64 image bytes.
    /// </summary>
    [Category("Data")]
    [DefaultValue(null)]
    [PropertyMode(EditMode.Editable)]
    [TypeConverter(typeof(PictureImageConverter))]
    public Image Image
    {
      get
      {
        if (field_ != null)
        {
          object value = field_.Value;
          if (value is Image)
            return (Image)value;
          if (value is byte[])
            return ReportDrawing.LoadImage((byte[])value);
          if (value is string)
            return Helper.GetImage((string)value);
          return null;
        }
        return image_;
      }
      set { image_ = value; Refresh(); }
    }

    /// <summary>
    /// Path or file/http(s) URL read when there is no image.
    /// </summary>
    [Category("Data")]
    [DefaultValue("")]
    [PropertyMode(EditMode.Editable)]
    public string ImageFile
    {
      get { return imageFile_; }
      set
      {
        if (imageFile_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.SourceFileKey, ChangeSource.Picture, imageFile_, value);
          imageFile_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("Appearance")]
    [DefaultValue(typeof(PictureAlignment), "TopLeft")]
    [PropertyMode(EditMode.Editable)]
    public PictureAlignment PictureAlignment
    {
      get { return pictureAlignment_; }
      set
      {
        if (pictureAlignment_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.PictureAlignmentKey, ChangeSource.Picture, pictureAlignment_, value);
          pictureAlignment_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("Appearance")]
    [DefaultValue(typeof(SizeMode), "Clip")]
    [PropertyMode(EditMode.Editable)]
    public SizeMode SizeMode
    {
      get { return sizeMode_; }
      set
      {
        if (sizeMode_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.SizeModeKey, ChangeSource.Picture, sizeMode_, value);
          sizeMode_ = value;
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
          ChangeTracker.RecordChange(ControlPropertyKey.BackColorKey, ChangeSource.Picture, backColor_, value);
          backColor_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }
    #endregion

    /// <summary>
    /// Fills bounds with backColor and draws the image in it. Without an image the one of
    /// imageFile is loaded and handed back through image, so a page loads its file once. AutoSize
    /// draws the image at its own size, as Clip does.
    /// </summary>
    internal void RenderImage(Graphics g, RectangleF bounds, ref Image image, string imageFile, PictureAlignment alignment, SizeMode sizeMode, Color backColor)
    {
      if (backColor != Color.Transparent)
      {
        using (SolidBrush brush = new SolidBrush(backColor))
          g.FillRectangle(brush, bounds);
      }
      if (image == null && !Helper.IsNullString(imageFile))
        image = Helper.GetImage(imageFile);
      if (image != null)
        ReportDrawing.DrawPicture(g, bounds, ref image, alignment, (sizeMode == SizeMode.AutoSize) ? SizeMode.Clip : sizeMode);
    }

    public override void OnPaint(object sender, PaintEventArgs e)
    {
      base.OnPaint(sender, e);
      Image image = this.Image;
      RenderImage(e.Graphics, this.Bounds, ref image, imageFile_, pictureAlignment_, sizeMode_, backColor_);
      this.Border.Render(e.Graphics, this.Bounds);
    }
  }

  /// <summary>
  /// Adds base64 text to the image converter, for the layout serializer, which writes in the
  /// invariant culture. Other cultures (the property grid) keep the converter's own text.
  /// </summary>
  internal class PictureImageConverter : ImageConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      string text = value as string;
      if (text != null)
        return (text.Length == 0) ? null : ReportDrawing.LoadImage(Convert.FromBase64String(text));
      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && culture == CultureInfo.InvariantCulture)
        return (value is Image) ? Convert.ToBase64String(Helper.ToPngBytes((Image)value)) : string.Empty;
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
