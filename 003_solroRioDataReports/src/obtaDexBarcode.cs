/*
 * Wraps a one-dimensional barcode renderer as a report control. Its designer-facing properties are
 * kept in private fields and pushed into the renderer only when the renderer is needed. Most
 * setters mark the renderer stale through Refresh. The instance Prepare then runs the static
 * Prepare only while that flag is set. The static Prepare installs or reuses a renderer for the
 * selected symbology, applies the settings that symbology uses, and copies the shared layout, text
 * and colour settings. OnPaint and IsValidCode both call Prepare first, so the renderer reflects
 * the current properties before it draws or validates; the text to encode is passed separately on
 * each render.
 */
using System.ComponentModel;
using solroRio.DataReports.Barcodes;
using System.Drawing;

namespace solroRio.DataReports
{
  /// <summary>
  /// obtaDex Barcode control object
  /// </summary>
  /// <completionlist cref="solroRio.DataReports"/>
  public class obtaDexBarcode : obtaDexControl
  {
    /// <summary>
    /// Fields
    /// </summary>
    private BarcodeGraphics1D graph_;
    private bool autoSize_;
    private BarCodeType barCodeType_;
    private string data_;
    private bool codeTextVisible_;
    private float codeTextSpace_;
    private bool codeTextAsSymbol_;
    private Font codeTextFont_;
    private TextAlignment codeTextAlignment_;
    private string captionText_;
    private float captionSpace_;
    private TextAlignment captionAlignment_;
    private CaptionType captionType_;
    private Font captionFont_;
    private float topMargin_;
    private float bottomMargin_;
    private float rightMargin_;
    private float leftMargin_;
    private Color backColor_;
    private Color foreColor_;
    private Orientation orientation_;
    private bool enableCheckSum_;
    private float barHeight_;
    private float module_;
    private GraphicsUnit unit_;
    private float widthNarrowRatio_;
    private CodaBarStartStopPair startStopPair_;
    private Code11CheckSum code11CheckSumType_;
    private string FNC1Substitute_;
    private MSICheckSum msiChekSumTyoe_;
    private UPCSupplement supplementType_;
    private string supplmentText_;
    private float supplmentLeftPad_;
    private float dpiX_;
    private float dpiY_;
    /// <summary>
    /// Set by the constructor and by Refresh, and cleared only by the instance Prepare. While true,
    /// the renderer may not yet reflect the fields above. The encoded text is not part of this
    /// state, because OnPaint hands CodeText to the renderer on every call.
    /// </summary>
    private bool dirty_;
    /// <summary>
    /// Once assigned through Field, this bound field replaces data_ as both the source and the
    /// target of CodeText.
    /// </summary>
    obtaDexField dataTextField_;

    /// <summary>
    /// Shared defaults are read from a fresh Code39 renderer, while barCodeType_ starts as
    /// Code39Extended. Because dirty_ starts true, the first Prepare installs a renderer matching
    /// barCodeType_. It reuses graph_ only if that renderer already reports the same type.
    /// </summary>
    public obtaDexBarcode() : base()
    {
      autoSize_ = true;
      dirty_ = true;
      this.ctype = ControlType.Barcode;
      graph_ = new Code39();
      barCodeType_ = BarCodeType.Code39Extended;
      data_ = "Code 39";
      codeTextVisible_ = graph_.CodeTextVisible;
      codeTextSpace_ = graph_.CodeTextSpace;
      codeTextAsSymbol_ = graph_.CodeTextAsSymbol;
      codeTextFont_ = graph_.CodeTextFont;
      codeTextAlignment_ = graph_.CodeTextAlignment;
      captionText_ = string.Empty;
      captionSpace_ = graph_.CaptionSpace;
      captionAlignment_ = graph_.CaptionAlignment;
      captionType_ = graph_.CaptionType;
      captionFont_ = graph_.CaptionFont;
      topMargin_ = graph_.TopMargin;
      bottomMargin_ = graph_.BottomMargin;
      rightMargin_ = graph_.RightMargin;
      leftMargin_ = graph_.LeftMargin;
      backColor_ = graph_.BackColor;
      foreColor_ = graph_.ForeColor;
      orientation_ = graph_.Orientation;
      enableCheckSum_ = graph_.EnableCheckSum;
      barHeight_ = graph_.BarHeight;
      module_ = graph_.Module;
      unit_ = graph_.Unit;
      widthNarrowRatio_ = 3.0f;
      startStopPair_ = CodaBarStartStopPair.AA;
      code11CheckSumType_ = Code11CheckSum.UseBoth_CandK;
      FNC1Substitute_ = "#";
      msiChekSumTyoe_ = MSICheckSum.Modulo10;
      supplementType_ = UPCSupplement.None;
      supplmentText_ = string.Empty;
      supplmentLeftPad_ = 5.0f;
      // 96 matches the constant OnPaint uses to convert bitmap pixels back to layout units. At the
      // default resolution, an auto-sized control therefore takes the bitmap's pixel size before
      // ReportDrawing.ScaleToDpi is applied.
      dpiY_ = 96;
      dpiX_ = 96;
    }

    /// <summary>
    /// Chains to the parameterless constructor first, so every default is in place before the name
    /// is stored on the base.
    /// </summary>
    public obtaDexBarcode(string name) : this()
    {
      base.name = name;
    }

    #region properties
    [Category("General")]
    [DefaultValue(true)]
    [PropertyMode(EditMode.Editable)]
    [BarcodeDisplayName("AutoSize")]
    public bool AutoSize
    {
      get
      {
        return autoSize_;
      }
      set
      {
        // The equality test means reassigning the current value adds no change record, raises no
        // NotifyChanged and forces no renderer rebuild. Most setters below follow the same order:
        // record, store, notify, mark dirty. Recording comes first so the tracker receives the old
        // value before it is overwritten.
        if (autoSize_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.AutoSizeKey,
            ChangeSource.General, this.autoSize_, value);
          autoSize_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("General")]
    [PropertyMode(EditMode.Editable)]
    [DefaultValue(typeof(BarCodeType), "Code39Extended")]
    [BarcodeDisplayName("BarCodeType")]
    public BarCodeType BarcodeType
    {
      get { return this.barCodeType_; }
      set
      {
        if (this.barCodeType_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.BarcodeTypeKey,
            ChangeSource.General, this.barCodeType_, value);
          // Changing the type only marks the renderer stale. The renderer object itself is swapped
          // lazily in the static Prepare, on the next paint or IsValidCode call.
          barCodeType_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public obtaDexField Field
    {
      // Write-only, and hidden from the property grid, the code editor and designer serialization.
      // Assigning null hands CodeText back to the locally stored data_.
      set
      {
        dataTextField_ = value;
      }
    }

    [Category("Bar")]
    [PropertyMode(EditMode.Editable)]
    [BarcodeDisplayName("CodeText")]
    public string CodeText
    {
      get
      {
        // A bound field takes precedence. Its Value is returned when it is a string; any other
        // value, null included, reads as an empty string. So while a field is bound, the getter
        // never returns null.
        if (dataTextField_ != null)
        {
          if (dataTextField_.Value is string)
            return (string)dataTextField_.Value;
          else
            return (string.Empty);
        }
        return this.data_;
      }
      set
      {
        // With a bound field, the value goes to the field and the method returns without touching
        // data_ or dirty_. The next paint still shows it, because OnPaint reads CodeText afresh
        // each time.
        if (dataTextField_ != null)
        {
          dataTextField_.Value = value;
          return;
        }
        // String != compares contents, so assigning an equal string is ignored. Unlike most
        // setters, this one records no change and raises no NotifyChanged; it only marks the
        // renderer stale.
        if (this.data_ != value)
        {
          data_ = value;
          Refresh();
        }
      }
    }

    /// <summary>
    /// Follows the ShouldSerialize naming pattern that component designers look up by property
    /// name. It returns true for any non-null value, including the empty string read while a field
    /// holding a non-string is bound.
    /// </summary>
    public bool ShouldSerializeCodeText()
    {
      return this.CodeText != null;
    }

    [PropertyMode(EditMode.Editable)]
    [Category("Bar")]
    [DefaultValue(typeof(float), "12")]
    [BarcodeDisplayName("BarHeight")]
    public float BarHeight
    {
      get
      {
        return this.barHeight_;
      }
      // Copied into the renderer's BarHeight in the shared part of Prepare for every symbology,
      // measured in whatever Unit is selected.
      set
      {
        if (this.barHeight_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.BarHeightKey,
            ChangeSource.Bar, this.barHeight_, value);
          this.barHeight_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [PropertyMode(EditMode.Editable)]
    [Category("Bar")]
    [DefaultValue(typeof(float), "0.3")]
    [BarcodeDisplayName("Module")]
    public float Module
    {
      get
      {
        return this.module_;
      }
      // Passed unchanged to the renderer's Module in the shared part of Prepare, after any
      // symbology-specific setup has run.
      set
      {
        if (this.module_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.ModuleKey,
            ChangeSource.Bar, this.module_, value);
          this.module_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    /// <summary>
    /// Virtual, so a derived control may override it. However, the static Prepare reads the field
    /// enableCheckSum_ directly, so an override changes what callers of this property see but not
    /// what the renderer receives.
    /// </summary>
    [PropertyMode(EditMode.Editable)]
    [Category("Bar")]
    [DefaultValue(true)]
    [BarcodeDisplayName("EnableCheckSum")]
    public virtual bool EnableCheckSum
    {
      get { return this.enableCheckSum_; }
      set
      {
        if (this.enableCheckSum_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.EnableCheckSumKey,
            ChangeSource.Bar, this.enableCheckSum_, value);
          this.enableCheckSum_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [PropertyMode(EditMode.Editable)]
    [Category("CodeText")]
    [DefaultValue(false)]
    [BarcodeDisplayName("CodeTextVisible")]
    public bool CodeTextVisible
    {
      get { return this.codeTextVisible_; }
      set
      {
        if (this.codeTextVisible_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.CodeTextVisibleKey,
            ChangeSource.CodeText, this.codeTextVisible_, value);
          this.codeTextVisible_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [PropertyMode(EditMode.Editable)]
    [Category("CodeText")]
    [DefaultValue(typeof(float), "0.3")]
    [BarcodeDisplayName("CodeTextSpace")]
    public float CodeTextSpace
    {
      get
      {
        return this.codeTextSpace_;
      }
      set
      {
        if (this.codeTextSpace_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.CodeTextSpaceKey,
            ChangeSource.CodeText, this.codeTextSpace_, value);
          this.codeTextSpace_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    /// <summary>
    /// Font does not overload !=, so this compares references. Assigning a new Font with the same
    /// family and size still counts as a change and is recorded.
    /// </summary>
    [PropertyMode(EditMode.Editable)]
    [Category("CodeText")]
    [DefaultValue(typeof(Font), "Courier New, 3mm")]
    [BarcodeDisplayName("CodeTextFont")]
    public Font CodeTextFont
    {
      get
      {
        return this.codeTextFont_;
      }
      set
      {
        if (this.codeTextFont_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.CodeTextFontKey,
            ChangeSource.CodeText, this.codeTextFont_, value);
          this.codeTextFont_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [PropertyMode(EditMode.Editable)]
    [Category("CodeText")]
    [DefaultValue(false)]
    [BarcodeDisplayName("CodeTextAsSymbol")]
    public bool CodeTextAsSymbol
    {
      get
      {
        return this.codeTextAsSymbol_;
      }
      set
      {
        if (this.codeTextAsSymbol_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.CodeTextAsSymbolKey,
            ChangeSource.CodeText, this.codeTextAsSymbol_, value);
          this.codeTextAsSymbol_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [PropertyMode(EditMode.Editable)]
    [Category("CodeText")]
    [DefaultValue(typeof(TextAlignment), "Center")]
    [BarcodeDisplayName("CodeTextAlignment")]
    public TextAlignment CodeTextAlignment
    {
      get
      {
        return this.codeTextAlignment_;
      }
      set
      {
        if (this.codeTextAlignment_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.CodeTextAlignmentKey,
            ChangeSource.CodeText, this.codeTextAlignment_, value);
          this.codeTextAlignment_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [PropertyMode(EditMode.Editable)]
    [Category("Caption")]
    [BarcodeDisplayName("CaptionText")]
    public string CaptionText
    {
      get
      {
        return this.captionText_;
      }
      set
      {
        // Only marks the renderer stale; no change record or NotifyChanged is raised for the
        // caption text. The new caption reaches the renderer at the next Prepare.
        if (this.captionText_ != value)
        {
          captionText_ = value;
          this.dirty_ = true;
          Refresh();
        }
      }
    }

    /// <summary>
    /// Same serialization pattern as ShouldSerializeCodeText. Because captionText_ starts as an
    /// empty string rather than null, a default control still serializes the caption.
    /// </summary>
    public bool ShouldSerializeCaptionText()
    {
      return this.CaptionText != null;
    }

    [PropertyMode(EditMode.Editable)]
    [Category("Caption")]
    [DefaultValue(typeof(float), "0.3")]
    [BarcodeDisplayName("CaptionSpace")]
    public float CaptionSpace
    {
      get
      {
        return this.captionSpace_;
      }
      set
      {
        if (this.captionSpace_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.CaptionSpaceKey,
            ChangeSource.Caption, this.captionSpace_, value);
          this.captionSpace_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [PropertyMode(EditMode.Editable)]
    [Category("Caption")]
    [DefaultValue(typeof(TextAlignment), "Center")]
    [BarcodeDisplayName("CaptionAlignment")]
    public TextAlignment CaptionAlignment
    {
      get
      {
        return this.captionAlignment_;
      }
      set
      {
        if (this.captionAlignment_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.CaptionAlignmentKey,
            ChangeSource.Caption, this.captionAlignment_, value);
          this.captionAlignment_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("Caption")]
    [BarcodeDisplayName("CaptionFont")]
    [DefaultValue(typeof(Font), "Courier New, 3mm")]
    public Font CaptionFont
    {
      get
      {
        return this.captionFont_;
      }
      set
      {
        if (this.captionFont_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.CaptionFontKey,
            ChangeSource.Caption, this.captionFont_, value);
          this.captionFont_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("Caption")]
    [DefaultValue(typeof(CaptionType), "None")]
    [BarcodeDisplayName("CaptionType")]
    public CaptionType CaptionType
    {
      get
      {
        return this.captionType_;
      }
      set
      {
        if (this.captionType_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.CaptionTypeKey,
            ChangeSource.Caption, this.captionType_, value);
          this.captionType_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [BarcodeDisplayName("TopMargin")]
    [Category("Margin")]
    [DefaultValue(typeof(float), "4")]
    public float TopMargin
    {
      get
      {
        return this.topMargin_;
      }
      // Like the other three margins, this is copied into the renderer in Prepare. Any effect it
      // has on the rendered bitmap reaches the control's Width and Height only through the
      // AutoSize branch of OnPaint.
      set
      {
        if (this.topMargin_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.TopMarginKey,
            ChangeSource.Margin, this.topMargin_, value);
          this.topMargin_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("Margin")]
    [BarcodeDisplayName("LeftMargin")]
    [DefaultValue(typeof(float), "4")]
    public float LeftMargin
    {
      get
      {
        return this.leftMargin_;
      }
      set
      {
        if (this.leftMargin_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.LeftMarginKey,
            ChangeSource.Margin, this.leftMargin_, value);
          this.leftMargin_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("Margin")]
    [BarcodeDisplayName("BottomMargin")]
    [DefaultValue(typeof(float), "4")]
    public float BottomMargin
    {
      get
      {
        return this.bottomMargin_;
      }
      set
      {
        if (this.bottomMargin_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.BottomMarginKey,
            ChangeSource.Margin, this.bottomMargin_, value);
          this.bottomMargin_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("Margin")]
    [BarcodeDisplayName("RightMargin")]
    [DefaultValue(typeof(float), "4")]
    public float RightMargin
    {
      get
      {
        return this.rightMargin_;
      }
      set
      {
        if (this.rightMargin_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.RightMarginKey,
            ChangeSource.Margin, this.rightMargin_, value);
          this.rightMargin_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [DefaultValue(typeof(Orientation), "Angle0")]
    [BarcodeDisplayName("Orientation")]
    [Category("General")]
    public Orientation Orientation
    {
      get
      {
        return this.orientation_;
      }
      set
      {
        // After Prepare copies this into the renderer, OnPaint reads it back from the renderer.
        // With AutoSize off, it decides which dimension is limited to the control's bounds: width
        // for Angle0 and Angle180, height for the other orientations.
        if (this.orientation_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.OrientationKey,
                        ChangeSource.General, this.orientation_, value);
          this.orientation_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [BarcodeDisplayName("Unit")]
    [Category("General")]
    [DefaultValue(typeof(GraphicsUnit), "Millimeter")]
    public GraphicsUnit Unit
    {
      get { return this.unit_; }
      // Not converted here. The renderer receives it in Prepare, and every length property (bar
      // height, module, margins, spaces) is interpreted in this unit.
      set
      {
        if (this.unit_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.UnitKey,
                        ChangeSource.General, this.unit_, value);

          this.unit_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("General")]
    [BarcodeDisplayName("Horizontal Resolution")]
    [DefaultValue(typeof(float), "96")]
    public float DpiX
    {
      get { return this.dpiX_; }
      // Not copied in Prepare; it reaches the renderer only as an argument to SaveAsBitmap.
      // OnPaint also divides the bitmap's pixel width by it to get the auto-sized width, so it
      // must be nonzero.
      set
      {
        if (this.dpiX_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.DpiXKey,
                        ChangeSource.General, this.dpiX_, value);
          this.dpiX_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("General")]
    [BarcodeDisplayName("Vertical Resolution")]
    [DefaultValue(typeof(float), "96")]
    public float DpiY
    {
      get { return this.dpiY_; }
      // The vertical counterpart of DpiX: it is the render resolution and also the divisor OnPaint
      // uses for the auto-sized height, so it must be nonzero.
      set
      {
        if (this.dpiY_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.DpiYKey,
                        ChangeSource.General, this.dpiY_, value);
          this.dpiY_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [DefaultValue(typeof(CodaBarStartStopPair), "AA")]
    [BarcodeDisplayName("CodaBarStartStopPair")]
    [Category("Bar")]
    [NotifyParentProperty(true)]
    public CodaBarStartStopPair StartStopPair
    {
      get
      {
        return this.startStopPair_;
      }
      // Read only in the Codabar branch of the static Prepare; every other symbology ignores it.
      set
      {
        if (this.startStopPair_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.StartStopPairKey,
            ChangeSource.Bar, this.startStopPair_, value);
          this.startStopPair_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [BarcodeDisplayName("WideNarrowRatio")]
    [Category("Bar")]
    [DefaultValue(typeof(float), "3")]
    public float WideNarrowRatio
    {
      get
      {
        return this.widthNarrowRatio_;
      }
      // Applied in Prepare only for Codabar, Code39, Code39Extended, Industrial2of5 and
      // Interleaved2of5. The other types leave the renderer's own ratio as it is.
      set
      {
        if (this.widthNarrowRatio_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.WideNarrowRatioKey,
            ChangeSource.Bar, this.widthNarrowRatio_, value);
          this.widthNarrowRatio_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [BarcodeDisplayName("FNC1Substitute")]
    [Category("Bar")]
    [DefaultValue(typeof(string), "#")]
    public string FNC1Substitute
    {
      get
      {
        return this.FNC1Substitute_;
      }
      // Read only in the EAN128 branch of Prepare; other symbologies ignore the substitute string.
      set
      {
        if (this.FNC1Substitute_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.FNC1SubstituteKey,
            ChangeSource.Bar, this.FNC1Substitute_, value);
          this.FNC1Substitute_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [BarcodeDisplayName("MSICheckSum")]
    [DefaultValue(typeof(MSICheckSum), "Modulo10")]
    [Category("Bar")]
    public MSICheckSum MSICheckSumType
    {
      get
      {
        return this.msiChekSumTyoe_;
      }
      // Read only in the MSI branch of Prepare.
      set
      {
        if (this.msiChekSumTyoe_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.MsiCheckSumKey,
            ChangeSource.Bar, this.msiChekSumTyoe_, value);
          this.msiChekSumTyoe_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [Category("Bar")]
    [DefaultValue(typeof(Code11CheckSum), "UseBoth_CandK")]
    [BarcodeDisplayName("Code11CheckSum")]
    public Code11CheckSum Code11CheckSumType
    {
      get
      {
        return this.code11CheckSumType_;
      }
      // Read only in the Code11 branch of Prepare.
      set
      {
        if (this.code11CheckSumType_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.Code11CheckSumKey,
            ChangeSource.Bar, this.code11CheckSumType_, value);
          this.code11CheckSumType_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [BarcodeDisplayName("UPCSupplement")]
    [Category("UPCSupplement")]
    [DefaultValue(typeof(UPCSupplement), "None")]
    public UPCSupplement UPCSupplement
    {
      get
      {
        return this.supplementType_;
      }
      // Pushed into the renderer only for EAN13, EAN8, UPCA and UPCE. It is also the type
      // IsValidSupplement checks the supplement text against.
      set
      {
        if (this.supplementType_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.UpcSupplementKey,
            ChangeSource.Supplement, this.supplementType_, value);
          this.supplementType_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [BarcodeDisplayName("UPCSupplementText")]
    [Category("UPCSupplement")]
    public string UPCSupplementText
    {
      get
      {
        return this.supplmentText_;
      }
      // Passed to the renderer together with the supplement type and left pad, and only for the
      // same four symbologies.
      set
      {
        if (this.supplmentText_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.UpcSupplementTextKey,
            ChangeSource.Supplement, this.supplmentText_, value);
          this.supplmentText_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [BarcodeDisplayName("SupplementLeftPad")]
    [Category("UPCSupplement")]
    [DefaultValue(typeof(float), "5")]
    public float SupplementLeftPad
    {
      get
      {
        return this.supplmentLeftPad_;
      }
      // Applied first among the three supplement settings in the EAN13, EAN8, UPCA and UPCE
      // branches; other symbologies ignore it.
      set
      {
        if (this.supplmentLeftPad_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.SupplementLeftPadKey,
            ChangeSource.Supplement, this.supplmentLeftPad_, value);
          this.supplmentLeftPad_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [DefaultValue(typeof(Color), "White")]
    public Color BackColor
    {
      get
      {
        return this.backColor_;
      }
      // Color's != also compares the name and known-color state, not just the ARGB value. So
      // switching between Color.White and an unnamed white built from its ARGB value is still
      // recorded as a change.
      set
      {
        if (this.backColor_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.BackColorKey,
            ChangeSource.Appearance, this.backColor_, value);
          this.backColor_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    [DefaultValue(typeof(Color), "Black")]
    public Color ForeColor
    {
      get
      {
        return this.foreColor_;
      }
      set
      {
        if (this.foreColor_ != value)
        {
          ChangeTracker.RecordChange(ControlPropertyKey.ForeColorKey,
            ChangeSource.Appearance, this.foreColor_, value);
          this.foreColor_ = value;
          NotifyChanged(this);
          Refresh();
        }
      }
    }

    #endregion


    /// <summary>
    /// Renders the barcode to a bitmap at DpiX by DpiY, then draws it at the control's position
    /// inside a clip of the control's bounds. With AutoSize on, the bitmap first resizes the
    /// control. With AutoSize off, the bitmap is fitted along one axis only. Afterwards the base
    /// painting and the border run outside the try block.
    /// </summary>
    public override void OnPaint(
      object sender, PaintEventArgs e)
    {
      Graphics g = e.Graphics;
      // The incoming clip is saved so the finally block restores it even if rendering throws.
      // Without this, any later drawing on the same Graphics would stay clipped to this control's
      // bounds.
      System.Drawing.Region savedClip = g.Clip;
      try
      {
        #region code
        if (graph_ != null)
        {
          // Brings the renderer up to date with the properties before drawing. This is skipped
          // cheaply when nothing changed since the last paint.
          Prepare();
          // The bitmap is rendered from CodeText at the element's own resolution, not the screen's.
          Bitmap bmp = graph_.SaveAsBitmap(CodeText, dpiX_, dpiY_);
          // A null bitmap draws nothing for the barcode, but the base painting and the border
          // still run.
          if (bmp != null)
          {
            if (autoSize_)
            {
              float newWidth, newHeight;
              // Converts bitmap pixels back to 96-dpi units. For example, a 600 by 150 bitmap
              // rendered at 300 dpi gives 600 / 300 * 96 = 192 by 150 / 300 * 96 = 48, which
              // ScaleToDpi then turns into the control's Width and Height.
              newWidth = (bmp.Width / dpiX_) * 96.0f;
              newHeight = (bmp.Height / dpiY_) * 96.0f;
              // If either dimension comes out zero, the control keeps its previous size rather
              // than collapsing.
              if ((newWidth != 0) && (newHeight != 0))
              {
                Width = ReportDrawing.ScaleToDpi(newWidth);
                Height = ReportDrawing.ScaleToDpi(newHeight);
              }
              // The clip is built after the resize, so it uses the new Width and Height. The float
              // bounds are truncated to whole pixels here.
              g.Clip = new Region(new Rectangle((int)Left, (int)Top,
                (int)Width, (int)Height));
              g.DrawImage(bmp, (int)Left, (int)Top);
            }
            else
            {
              // Starts from the bitmap's pixel size and shrinks at most one dimension, chosen by
              // the renderer's orientation.
              float h = bmp.Height, w = bmp.Width;
              if (graph_.Orientation == Orientation.Angle0
                || graph_.Orientation == Orientation.Angle180)
              {
                // For example, a 400-pixel-wide bitmap in a control 300 wide is drawn 300 wide,
                // while its height is left at the bitmap's own height.
                if (w > Width)
                  w = Width;
              }
              else
              {
                if (h > Height)
                  h = Height;
              }
              g.Clip = new Region(new Rectangle((int)Left, (int)Top,
                (int)Width, (int)Height));
              // This DrawImage overload scales the image into w by h. A clamped dimension
              // therefore squeezes the bars rather than cropping them, while anything the
              // unclamped dimension extends past the bounds is cut off by the clip.
              g.DrawImage(bmp, (int)Left, (int)Top, w, h);
            }
            // A new bitmap is rendered on every paint, so each one is released as soon as it has
            // been drawn.
            bmp.Dispose();
          }
        }
        #endregion
      }
      finally
      {
        g.Clip = savedClip;
      }
      // Runs after the clip has been restored, so the base painting and the border around Bounds
      // are not limited by the barcode's clip rectangle.
      base.OnPaint(sender, e);
      this.rptBorder_.Render(g, this.Bounds);
    }

    /// <summary>
    /// Only flags the renderer as stale and triggers no repaint. The rebuild is deferred to
    /// Prepare, so several property changes in a row cost a single rebuild.
    /// </summary>
    private void Refresh()
    {
      dirty_ = true;
    }

    /// <summary>
    /// The flag is cleared only after the static Prepare returns. If that call throws, dirty_ stays
    /// set and the next paint or validation tries the full rebuild again.
    /// </summary>
    private void Prepare()
    {
      if (dirty_)
        Prepare(this);
      dirty_ = false;
    }

    /// <summary>
    /// Walks an if/else chain on barCodeType_. For most types, it reuses graph_ when it already
    /// reports the same BarcodeType (keeping that object's other state), and otherwise creates a
    /// new renderer. It then applies the settings specific to that type. A type matched by none of
    /// the branches leaves graph_ as it is, but that renderer still gets the shared settings. The
    /// caller must ensure graph_ is not null, because each branch reads graph_.BarcodeType.
    /// </summary>
    private static void Prepare(obtaDexBarcode p)
    {
      if (p.barCodeType_ == BarCodeType.Codabar)
      {
        Codabar bc;
        // The cast relies on the rule that a renderer reporting Codabar is a Codabar instance.
        // Every reuse branch below depends on the same pairing between the reported type and the
        // class.
        if (p.graph_.BarcodeType == BarCodeType.Codabar)
          bc = (Codabar)p.graph_;
        else
          bc = new Codabar();
        bc.SetStartStopPair(p.startStopPair_);
        bc.SetWideNarrowRatio(p.widthNarrowRatio_);
        p.graph_ = bc;
      }
      else if (p.barCodeType_ == BarCodeType.Code11)
      {
        Code11 bc;
        if (p.graph_.BarcodeType == BarCodeType.Code11)
          bc = (Code11)p.graph_;
        else
          bc = new Code11();
        bc.SetCheckSumType(p.code11CheckSumType_);
        p.graph_ = bc;
      }
      else if (p.barCodeType_ == BarCodeType.Code128)
      {
        // Code128 has no settings of its own here, so the branch only makes sure a renderer of
        // that type is installed. Code93, Code93Extended, Matrix2of5 and PostNet are handled the
        // same way.
        if (p.graph_.BarcodeType != BarCodeType.Code128)
          p.graph_ = new Code128();
      }
      else if (p.barCodeType_ == BarCodeType.Code39)
      {
        Code39 bc;
        if (p.graph_.BarcodeType == BarCodeType.Code39)
          bc = (Code39)p.graph_;
        else
          bc = new Code39();
        bc.SetWideNarrowRatio(p.widthNarrowRatio_);
        p.graph_ = bc;
      }
      else if (p.barCodeType_ == BarCodeType.Code39Extended)
      {
        Code39Extended bc;
        if (p.graph_.BarcodeType == BarCodeType.Code39Extended)
          bc = (Code39Extended)p.graph_;
        else
          bc = new Code39Extended();
        bc.SetWideNarrowRatio(p.widthNarrowRatio_);
        p.graph_ = bc;
      }
      else if (p.barCodeType_ == BarCodeType.Code93)
      {
        if (p.graph_.BarcodeType != BarCodeType.Code93)
          p.graph_ = new Code93();
      }
      else if (p.barCodeType_ == BarCodeType.Code93Extended)
      {
        if (p.graph_.BarcodeType != BarCodeType.Code93Extended)
          p.graph_ = new Code93Extended();
      }
      else if (p.barCodeType_ == BarCodeType.EAN128)
      {
        Ean128 bc;
        if (p.graph_.BarcodeType == BarCodeType.EAN128)
          bc = (Ean128)p.graph_;
        else
          bc = new Ean128();
        bc.SetFNC1Substitute(p.FNC1Substitute_);
        p.graph_ = bc;
      }
      else if (p.barCodeType_ == BarCodeType.EAN13)
      {
        Ean13 bc;
        if (p.graph_.BarcodeType == BarCodeType.EAN13)
          bc = (Ean13)p.graph_;
        else
          bc = new Ean13();
        // EAN13, EAN8, UPCA and UPCE each receive the same three supplement calls: left pad, then
        // supplement type, then supplement text.
        bc.SetSupplementLeftPad(p.supplmentLeftPad_);
        bc.SetSupplementType(p.supplementType_);
        bc.SetSupplementText(p.supplmentText_);
        p.graph_ = bc;
      }
      else if (p.barCodeType_ == BarCodeType.EAN8)
      {
        Ean8 bc;
        if (p.graph_.BarcodeType == BarCodeType.EAN8)
          bc = (Ean8)p.graph_;
        else
          bc = new Ean8();
        bc.SetSupplementLeftPad(p.supplmentLeftPad_);
        bc.SetSupplementType(p.supplementType_);
        bc.SetSupplementText(p.supplmentText_);
        p.graph_ = bc;
      }
      else if (p.barCodeType_ == BarCodeType.Industrial2of5)
      {
        Industrial2of5 bc;
        if (p.graph_.BarcodeType == BarCodeType.Industrial2of5)
          bc = (Industrial2of5)p.graph_;
        else
          bc = new Industrial2of5();
        bc.SetWideNarrowRatio(p.widthNarrowRatio_);
        p.graph_ = bc;
      }
      else if (p.barCodeType_ == BarCodeType.Interleaved2of5)
      {
        Interleaved2of5 bc;
        if (p.graph_.BarcodeType == BarCodeType.Interleaved2of5)
          bc = (Interleaved2of5)p.graph_;
        else
          bc = new Interleaved2of5();
        bc.SetWideNarrowRatio(p.widthNarrowRatio_);
        p.graph_ = bc;
      }
      else if (p.barCodeType_ == BarCodeType.Matrix2of5)
      {
        if (p.graph_.BarcodeType != BarCodeType.Matrix2of5)
          p.graph_ = new Matrix2of5();
      }
      else if (p.barCodeType_ == BarCodeType.MSI)
      {
        Msi bc;
        if (p.graph_.BarcodeType == BarCodeType.MSI)
          bc = (Msi)p.graph_;
        else
          bc = new Msi();
        bc.SetCheckSumType(p.msiChekSumTyoe_);
        p.graph_ = bc;
      }
      else if (p.barCodeType_ == BarCodeType.PostNet)
      {
        if (p.graph_.BarcodeType != BarCodeType.PostNet)
          p.graph_ = new PostNet();
      }
      else if (p.barCodeType_ == BarCodeType.UPCA)
      {
        UpcA bc;
        if (p.graph_.BarcodeType == BarCodeType.UPCA)
          bc = (UpcA)p.graph_;
        else
          bc = new UpcA();
        bc.SetSupplementLeftPad(p.supplmentLeftPad_);
        bc.SetSupplementType(p.supplementType_);
        bc.SetSupplementText(p.supplmentText_);
        p.graph_ = bc;
      }
      else if (p.barCodeType_ == BarCodeType.UPCE)
      {
        UpcE bc;
        if (p.graph_.BarcodeType == BarCodeType.UPCE)
          bc = (UpcE)p.graph_;
        else
          bc = new UpcE();
        bc.SetSupplementLeftPad(p.supplmentLeftPad_);
        bc.SetSupplementType(p.supplementType_);
        bc.SetSupplementText(p.supplmentText_);
        p.graph_ = bc;
      }
      // The shared settings are applied after the type switch, so they land on whichever renderer
      // ended up in graph_. This includes a freshly created one, which would otherwise keep its
      // own defaults.
      p.graph_.CodeTextVisible = p.codeTextVisible_;
      p.graph_.CodeTextSpace = p.codeTextSpace_;
      p.graph_.CodeTextAsSymbol = p.codeTextAsSymbol_;
      p.graph_.CodeTextFont = p.codeTextFont_;
      p.graph_.CodeTextAlignment = p.codeTextAlignment_;
      p.graph_.CaptionText = p.captionText_;
      p.graph_.CaptionSpace = p.captionSpace_;
      p.graph_.CaptionAlignment = p.captionAlignment_;
      p.graph_.CaptionType = p.captionType_;
      p.graph_.CaptionFont = p.captionFont_;
      p.graph_.TopMargin = p.topMargin_;
      p.graph_.BottomMargin = p.bottomMargin_;
      p.graph_.RightMargin = p.rightMargin_;
      p.graph_.LeftMargin = p.leftMargin_;
      p.graph_.BackColor = p.backColor_;
      p.graph_.ForeColor = p.foreColor_;
      p.graph_.Orientation = p.orientation_;
      p.graph_.EnableCheckSum = p.enableCheckSum_;
      p.graph_.BarHeight = p.barHeight_;
      p.graph_.Module = p.module_;
      p.graph_.Unit = p.unit_;
    }

    /// <summary>
    /// Validates the given string, not CodeText, against the symbology currently selected. Prepare
    /// runs first so that a pending type change is applied before the check. The result is false
    /// when there is no renderer.
    /// </summary>
    public bool IsValidCode(string data)
    {
      if (graph_ != null)
      {
        Prepare();
        return (graph_.IsValidData(data));
      }
      return (false);
    }

    /// <summary>
    /// Uses Ean13's static validator whatever the selected barcode type is, passing the current
    /// supplement type along with the text. It does not call Prepare and does not look at the
    /// renderer.
    /// </summary>
    public bool IsValidSupplement(string data)
    {
      return (Ean13.IsValidData(supplementType_, data));
    }    
  }
}
