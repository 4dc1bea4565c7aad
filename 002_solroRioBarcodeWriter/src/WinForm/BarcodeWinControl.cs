/*
 * Draws a barcode inside a WinForms control and hands the same drawing to external graphics, image
 * files, streams and metafiles. The control keeps its own copy of every barcode setting in fields.
 * The barcode property setters store a value and call OnUpdate, which marks the renderer dirty and
 * invalidates. Before anything is measured or drawn, CheckBarcodeGraphics reuses or replaces the
 * BarcodeGraphics renderer to match the chosen type, pushes the type-specific settings and then
 * the shared ones, and clears the flag. OnPaint then measures in pixels, resizes or centres,
 * renders, and draws the border itself.
 */
#region Using directives

using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.ComponentModel;
#endregion

namespace solroRio.BarcodeWriter.WinForm
{
    /// <summary>
    /// 用于绘制条形码的常见WinForm部件类
    /// </summary>
    public class BarcodeWinControl : Control
    {		
        #region fields
        /// <summary>
        /// The renderer that does all measuring and drawing. CheckBarcodeGraphics swaps it for a
        /// new instance when the chosen type differs from its BarcodeType, so other code must not
        /// hold on to it across updates.
        /// </summary>
        private BarcodeGraphics barcodeGraphics;
        /// <summary>
        /// When true, OnPaint resizes the client area to the measured barcode. The Dock setter
        /// forces it to false for any docked style.
        /// </summary>
        private bool autoSize;
        /// <summary>
        /// The type the user asked for. It can differ from barcodeGraphics.BarcodeType until the
        /// next CheckBarcodeGraphics call reconciles them.
        /// </summary>
        private BarCodeType barCodeType;
        /// <summary>
        /// The text is never stored in the renderer. It is passed in on every MeasureSize, Render
        /// and SaveAs call.
        /// </summary>
        private string codeText;

        // Border
        private Color borderColor;
        /// <summary>
        /// The border settings are never pushed to the renderer. Only OnPaint uses them, through
        /// the static BarcodeGraphics.DrawBorder, so exported images and metafiles carry no border.
        /// </summary>
        private BorderStyle borderStyle;
		
        // CodeText 
        private bool codeTextVisible;
        /// <summary>
        /// The code text settings are copied onto the renderer at the end of CheckBarcodeGraphics,
        /// whatever the barcode type is.
        /// </summary>
        private float codeTextSpace;
        private bool codeTextAsSymbol;
        private Font codeTextFont;
        private TextAlignment codeTextAlignment;

        // Caption
        private string captionText;
        /// <summary>
        /// The caption settings are pushed to the renderer together with the code text settings, in
        /// the shared block of CheckBarcodeGraphics.
        /// </summary>
        private float captionSpace;
        private TextAlignment captionAlignment;
        private CaptionType captionType;
        private Font captionFont;

        // General
        private float topMargin;
        /// <summary>
        /// The margins are in the renderer's own units, which the Unit property sets. They are
        /// unrelated to the pixel offsets that OnPaint computes for centring.
        /// </summary>
        private float bottomMargin;
        private float rightMargin;
        private float leftMargin;
        /// <summary>
        /// These back the BackColor and ForeColor overrides. Their getters return these fields and
        /// their setters never touch the base Control values.
        /// </summary>
        private Color backColor;
        private Color foreColor;
        private ImageQuality imageQuality;
        private Orientation orientation;

        // Bars
        private bool enableCheckSum;
        /// <summary>
        /// The bar geometry and its GraphicsUnit are shared by all renderer types and are applied
        /// in the shared block of CheckBarcodeGraphics.
        /// </summary>
        private float barHeight;
        private float module;
        private GraphicsUnit unit;
        /// <summary>
        /// One ratio is shared by every renderer that accepts it. CheckBarcodeGraphics writes it
        /// only when the Codabar, Code39, Code39Extended, Industrial2of5 or Interleaved2of5
        /// renderer is selected.
        /// </summary>
        private float wideNarrowRatio; // for Code39,Code 39 Extended, Interleaved 2 of 5, Industrial 2 of 5, and CodeBar
        /// <summary>
        /// Each type-specific value stays in the control when the type changes. Switching away and
        /// back therefore restores it on the new renderer instance.
        /// </summary>
        private CodaBarStartStopPair startStopPair; // for Codabar
        private Code11CheckSum code11SumType;// for Code 11
        private string fnc1Substitute;// for EAN128
        private MSICheckSum msiCheckSumType;// for MSI
        /// <summary>
        /// The supplement settings are copied only to the UPCA, UPCE, EAN13 and EAN8 renderers.
        /// </summary>
        private UPCSupplement upcSupplementType;// for UPCA, UPCE, EAN13 and EAN8
        private string upcSupplementText; // for UPCA, UPCE, EAN13 and EAN8
        private float supplementLeftPad; // for UPCA, UPCE, EAN13 and EAN8

        /// <summary>
        /// This is the dirty flag. OnUpdate sets it and CheckBarcodeGraphics clears it. While it is
        /// false, the renderer is used exactly as it stands.
        /// </summary>
        private bool barcodeGraphicsUpdated;

        #endregion

        #region Contructor
        /// <summary>
        /// 无参数的构造函数
        /// </summary>
        public BarcodeWinControl()
        {
            // init construct
            this.autoSize = true;
            // The flag starts false, so the first paint draws the initial Code39 renderer with its
            // own defaults. Values the constructor sets without reading them from the renderer,
            // such as wideNarrowRatio, reach it only after some property change sets the flag.
            this.barcodeGraphicsUpdated = false;
            // The initial renderer matches barCodeType below. This keeps the reuse branch for
            // Code39 in CheckBarcodeGraphics consistent from the start.
            this.barcodeGraphics = (BarcodeGraphics)new Code39Graphics();

            //基本属性
            this.barCodeType = BarCodeType.Code39;
            // This is the default text drawn before any CodeText is assigned.
            this.codeText = "Code 39";
            this.borderStyle = BorderStyle.Solid;
            this.borderColor = Color.Black;

            // CodeText
            this.codeTextVisible = this.barcodeGraphics.CodeTextVisible;
            // The shared fields are read back from the fresh renderer. Pushing them later changes
            // nothing until the user edits one.
            this.codeTextSpace = this.barcodeGraphics.CodeTextSpace;
            this.codeTextAsSymbol = this.barcodeGraphics.CodeTextAsSymbol;
            this.codeTextFont = this.barcodeGraphics.CodeTextFont;
            this.codeTextAlignment = this.barcodeGraphics.CodeTextAlignment;

            // caption
            this.captionText = string.Empty;
            this.captionSpace = this.barcodeGraphics.CaptionSpace;
            this.captionAlignment = this.barcodeGraphics.CaptionAlignment;
            this.captionType = this.barcodeGraphics.CaptionType;
            this.captionFont = this.barcodeGraphics.CaptionFont;

            //margin
            this.topMargin = this.barcodeGraphics.TopMargin;
            this.bottomMargin = this.barcodeGraphics.BottomMargin;
            this.rightMargin = this.barcodeGraphics.RightMargin;
            this.leftMargin = this.barcodeGraphics.LeftMargin;
            this.backColor = this.barcodeGraphics.BackColor;
            this.foreColor = this.barcodeGraphics.ForeColor;
            this.imageQuality = this.barcodeGraphics.ImageQuality;
            this.orientation = this.barcodeGraphics.Orientation;

            // bars
            this.enableCheckSum = this.barcodeGraphics.EnableCheckSum;
            this.barHeight = this.barcodeGraphics.BarHeight;
            this.module = this.barcodeGraphics.Module;
            this.unit = this.barcodeGraphics.Unit;
            // Unlike the fields above, these type-specific defaults are fixed here and are not
            // read from any renderer.
            this.wideNarrowRatio = 3.0F;
            // for Codabar
            this.startStopPair = CodaBarStartStopPair.AA;
            // for Code 11
            this.code11SumType = Code11CheckSum.UseBoth_CandK;
            // for EAN128
            this.fnc1Substitute = "#";
            // for MSI
            this.msiCheckSumType = MSICheckSum.Modulo10;
            // for UPCA, UPCE, EAN13 and EAN8
            this.upcSupplementType = UPCSupplement.None;
            this.upcSupplementText = string.Empty;
            // These are the supplement defaults. They do not apply while upcSupplementType is
            // None.
            this.supplementLeftPad = 5.0F;
        }
        #endregion

        #region public properties for control
        /// <summary>
        /// Designer metadata. BarcodeDescription is a custom attribute and is not shown here.
        /// </summary>
        [Category("General"), DefaultValue(true), BarcodeDescription("AutoSize")]
        public bool AutoSize
        {
            get
            {
                return this.autoSize;
            }
            set
            {
                if (this.autoSize != value)
                {
                    // A change is accepted only while the control is undocked. Setting AutoSize
                    // while docked is dropped without any error, so the field keeps its old value.
                    if (this.Dock == DockStyle.None)
                    {
                        this.autoSize = value;
                        // OnUpdate marks the renderer dirty even though the renderer ignores
                        // autoSize. This still forces a repaint, and the repaint applies the new
                        // sizing rule.
                        this.OnUpdate();
                    }
                }
            }
        }

        [Category("Border"), DefaultValue(BorderStyle.Solid), BarcodeDescription("BorderStyle")]
        public BorderStyle BorderStyle
        {
            get
            {
                return this.borderStyle;
            }
            set
            {
                if (this.borderStyle != value)
                {
                    this.borderStyle = value;
                    // The border is drawn by this control, but going through OnUpdate still yields
                    // the repaint it needs.
                    this.OnUpdate();
                }
            }
        }

        [Category("Border"), DefaultValue(typeof(Color), "Black"), BarcodeDescription("BorderColor")]
        public Color BorderColor
        {
            get
            {
                return this.borderColor;
            }
            set
            {
                if (this.borderColor != value)
                {
                    this.borderColor = value;
                    this.OnUpdate();
                }
            }
        }

        /// <summary>
        /// There is no DefaultValue attribute, so the designer always serializes this property.
        /// </summary>
        [Category("General"), BarcodeDescription("BarCodeType")]
        public BarCodeType BarcodeType
        {
            get
            {
                return this.barCodeType;
            }
            set
            {
                if (this.barCodeType != value)
                {
                    // Only the enum is stored here. The renderer is replaced lazily, in
                    // CheckBarcodeGraphics, on the next paint or public render or save call.
                    this.barCodeType = value;
                    this.OnUpdate();
                }
            }
        }

        [Category("Bar"), BarcodeDescription("CodeText")]
        public string CodeText
        {
            get
            {
                return this.codeText;
            }
            set
            {
                if (this.codeText != value)
                {
                    // The new text is not validated. An invalid value makes MeasureSize or Render
                    // throw inside OnPaint, where the exception is swallowed, and only the border
                    // appears.
                    this.codeText = value;
                    this.OnUpdate();
                }
            }
        }

        [Category("Bar"), DefaultValue(typeof(float), "12"), BarcodeDescription("BarHeight")]
        public float BarHeight
        {
            get
            {
                return this.barHeight;
            }
            set
            {
                if (this.barHeight != value)
                {
                    // The value is in the units of the Unit property, not pixels. The same holds
                    // for Module, the margins and the spacing values.
                    this.barHeight = value;
                    this.OnUpdate();
                }
            }
        }

        [Category("Bar"), DefaultValue(typeof(float), "0.3"), BarcodeDescription("Module")]
        public float Module
        {
            get
            {
                return this.module;
            }
            set
            {
                if (this.module != value)
                {
                    this.module = value;
                    this.OnUpdate();
                }
            }
        }

        [Category("Bar"), DefaultValue(true), BarcodeDescription("EnableCheckSum")]
        public virtual bool EnableCheckSum
        {
            get
            {
                return this.enableCheckSum;
            }
            set
            {
                if (this.enableCheckSum != value)
                {
                    this.enableCheckSum = value;
                    this.OnUpdate();
                }
            }
        }

        [Category("CodeText"), DefaultValue(false), BarcodeDescription("CodeTextVisible")]
        public bool CodeTextVisible
        {
            get
            {
                return this.codeTextVisible;
            }
            set
            {
                if (this.codeTextVisible != value)
                {
                    this.codeTextVisible = value;
                    this.OnUpdate();
                }
            }
        }

        [Category("CodeText"), DefaultValue(typeof(float), "0.3"), BarcodeDescription("CodeTextSpace")]
        public float CodeTextSpace
        {
            get
            {
                return this.codeTextSpace;
            }
            set
            {
                if (this.codeTextSpace != value)
                {
                    this.codeTextSpace = value;
                    this.OnUpdate();
                }
            }
        }

        [Category("CodeText"), BarcodeDescription("CodeTextFont")]
        public Font CodeTextFont
        {
            get
            {
                return this.codeTextFont;
            }
            set
            {
                // The font is compared with the != operator on Font and then stored as given. The
                // renderer later receives this same reference.
                if (codeTextFont != value)
                {
                    this.codeTextFont = value;
                    this.OnUpdate();
                }
            }
        }

        [Category("CodeText"), DefaultValue(false), BarcodeDescription("CodeTextAsSymbol")]
        public bool CodeTextAsSymbol
        {
            get
            {
                return this.codeTextAsSymbol;
            }
            set
            {
                if (this.codeTextAsSymbol != value)
                {
                    this.codeTextAsSymbol = value;
                    this.OnUpdate();
                }
            }
        }

        [Category("CodeText"), DefaultValue(typeof(TextAlignment), "Center"), BarcodeDescription("CodeTextAlignment")]
        public TextAlignment CodeTextAlignment
        {
            get
            {
                return this.codeTextAlignment;
            }
            set
            {
                if (this.codeTextAlignment != value)
                {
                    this.codeTextAlignment = value;
                    this.OnUpdate();
                }
            }
        }

        /// <summary>
        /// An empty caption is the constructor's default. Whether a caption shows is decided by
        /// CaptionType, which is pushed alongside it.
        /// </summary>
        [Category("Caption"), BarcodeDescription("CaptionText")]
        public string CaptionText
        {
            get
            {
                return this.captionText;
            }
            set
            {
                if (this.captionText != value)
                {
                    this.captionText = value;
                    this.OnUpdate();
                }
            }
        }

        [Category("Caption"), DefaultValue(typeof(float), "0.3"), BarcodeDescription("CaptionSpace")]
        public float CaptionSpace
        {
            get
            {
                return this.captionSpace;
            }
            set
            {
                if (this.captionSpace != value)
                {
                    this.captionSpace = value;
                    this.OnUpdate();
                }
            }
        }

        [Category("Caption"), DefaultValue(typeof(TextAlignment), "Center"), BarcodeDescription("CaptionAlignment")]
        public TextAlignment CaptionAlignment
        {
            get
            {
                return this.captionAlignment;
            }
            set
            {
                if (this.captionAlignment != value)
                {
                    this.captionAlignment = value;
                    this.OnUpdate();
                }
            }
        }

        [Category("Caption"), DefaultValue(typeof(Font), "Courier New, 3mm"), BarcodeDescription("CaptionFont")]
        public Font CaptionFont
        {
            get
            {
                return this.captionFont;
            }
            set
            {
                if (this.captionFont != value)
                {
                    this.captionFont = value;
                    this.OnUpdate();
                }
            }
        }

        [Category("Caption"), DefaultValue(typeof(CaptionType), "None"), BarcodeDescription("CaptionType")]
        public CaptionType CaptionType
        {
            get
            {
                return this.captionType;
            }
            set
            {
                if (this.captionType != value)
                {
                    this.captionType = value;
                    this.OnUpdate();
                }
            }
        }

        [Category("Margin"), DefaultValue(typeof(float), "4"), BarcodeDescription("TopMargin")]
        public float TopMargin
        {
            get
            {
                return this.topMargin;
            }
            set
            {
                if (this.topMargin != value)
                {
                    this.topMargin = value;
                    this.OnUpdate();
                }
            }
        }
        [Category("Margin"), DefaultValue(typeof(float), "4"), BarcodeDescription("LeftMargin")]
        public float LeftMargin
        {
            get
            {
                return this.leftMargin;
            }
            set
            {
                if (this.leftMargin != value)
                {
                    this.leftMargin = value;
                    this.OnUpdate();
                }
            }
        }
        [Category("Margin"), DefaultValue(typeof(float), "4"), BarcodeDescription("BottomMargin")]
        public float BottomMargin
        {
            get
            {
                return this.bottomMargin;
            }
            set
            {
                if (this.bottomMargin != value)
                {
                    this.bottomMargin = value;
                    this.OnUpdate();
                }
            }
        }
        [Category("Margin"), DefaultValue(typeof(float), "4"), BarcodeDescription("RightMargin")]
        public float RightMargin
        {
            get
            {
                return this.rightMargin;
            }
            set
            {
                if (this.rightMargin != value)
                {
                    this.rightMargin = value;
                    this.OnUpdate();
                }
            }
        }
        [Category("General"), DefaultValue(typeof(Orientation), "Angle0"), BarcodeDescription("Orientation")]
        public Orientation Orientation
        {
            get
            {
                return this.orientation;
            }
            set
            {
                if (this.orientation != value)
                {
                    this.orientation = value;
                    this.OnUpdate();
                }
            }
        }
        [Category("General"), DefaultValue(typeof(GraphicsUnit), "Millimeter"), BarcodeDescription("Unit")]
        public GraphicsUnit Unit
        {
            get
            {
                return this.unit;
            }
            set
            {
                if (this.unit != value)
                {
                    // Changing Unit reinterprets every stored size value, such as the bar height,
                    // module, margins and spacing, without converting the numbers.
                    this.unit = value;
                    this.OnUpdate();
                }
            }
        }
        [Category("General"), DefaultValue(typeof(ImageQuality), "Default"), BarcodeDescription("ImageQuality")]
        public ImageQuality ImageQuality
        {
            get
            {
                return this.imageQuality;
            }
            set
            {
                if (this.imageQuality != value)
                {
                    this.imageQuality = value;
                    this.OnUpdate();
                }
            }
        }

        /// <summary>
        /// NotifyParentProperty is set on this property only.
        /// </summary>
        [Category("Bar"), NotifyParentProperty(true), DefaultValue(typeof(CodaBarStartStopPair), "AA"), BarcodeDescription("CodaBarStartStopPair")]
        public CodaBarStartStopPair StartStopPair
        {
            get
            {
                return this.startStopPair;
            }
            set
            {
                if (this.startStopPair != value)
                {
                    this.startStopPair = value;
                    this.OnUpdate();
                }
            }
        }

        [Category("Bar"), DefaultValue(typeof(float), "3"), BarcodeDescription("WideNarrowRatio")]
        public float WideNarrowRatio
        {
            get
            {
                return this.wideNarrowRatio;
            }
            set
            {
                if (this.wideNarrowRatio != value)
                {
                    // One value feeds five renderer types. It is ignored while any other type is
                    // selected.
                    this.wideNarrowRatio = value;
                    this.OnUpdate();
                }
            }
        }

        [Category("Bar"), DefaultValue("#"), BarcodeDescription("FNC1Substitute")]
        public string FNC1Substitute
        {
            get
            {
                return this.fnc1Substitute;
            }
            set
            {
                if (this.fnc1Substitute != value)
                {
                    // The value is only stored. No checks are made on it here, and it reaches the
                    // EAN128 renderer unchanged.
                    this.fnc1Substitute = value;
                    this.OnUpdate();
                }
            }
        }

        [Category("Bar"), DefaultValue(typeof(MSICheckSum), "Modulo10"), BarcodeDescription("MSICheckSum")]
        public MSICheckSum MSICheckSumType
        {
            get
            {
                return this.msiCheckSumType;
            }
            set
            {
                if (this.msiCheckSumType != value)
                {
                    this.msiCheckSumType = value;
                    this.OnUpdate();
                }
            }
        }

        [Category("Bar"), DefaultValue(typeof(Code11CheckSum), "UseBoth_CandK"), BarcodeDescription("Code11CheckSum")]
        public Code11CheckSum Code11CheckSumType
        {
            get
            {
                return this.code11SumType;
            }
            set
            {
                // Unlike most setters, this one has no equality check. Assigning the same value
                // still marks the renderer dirty and repaints.
                this.code11SumType = value;
                this.OnUpdate();
            }
        }

        [Category("UPCSupplement"), DefaultValue(typeof(UPCSupplement), "None"), BarcodeDescription("UPCSupplement")]
        public UPCSupplement UPCSupplement
        {
            get
            {
                return this.upcSupplementType;
            }
            set
            {
                // There is no equality check here either. The supplement type also drives
                // IsValidSupplement.
                this.upcSupplementType = value;
                this.OnUpdate();
            }
        }

        [Category("UPCSupplement"), BarcodeDescription("UPCSupplementText")]
        public string UPCSupplementText
        {
            get
            {
                return this.upcSupplementText;
            }
            set
            {
                // The supplement text is stored without validation. Call IsValidSupplement to
                // check it against the current supplement type.
                this.upcSupplementText = value;
                this.OnUpdate();
            }
        }

        [Category("UPCSupplement"), DefaultValue(typeof(float), "5"), BarcodeDescription("SupplementLeftPad")]
        public float SupplementLeftPad
        {
            get
            {
                return this.supplementLeftPad;
            }
            set
            {
                // The value is stored unconditionally and reaches only the UPC and EAN renderers.
                this.supplementLeftPad = value;
                this.OnUpdate();
            }
        }

        #endregion public properties

        #region public properties implemente winform control


        /// <summary>
        /// The override exists so that docking can disable auto-size. It does not call OnUpdate,
        /// because docking changes the bounds and the resize path repaints.
        /// </summary>
        public override DockStyle Dock
        {
            get
            {
                return base.Dock;
            }
            set
            {
                // Any docked style clears autoSize, so the layout's size wins over the measured
                // size. Undocking does not turn it back on.
                if (value != DockStyle.None)
                {
                    this.autoSize = false;
                }
                base.Dock = value;
            }
        }

        /// <summary>
        /// The base behaviour is left unchanged, but the member is hidden from the property grid
        /// and from IntelliSense.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool AllowDrop
        {
            get
            {
                return base.AllowDrop;
            }
            set
            {
                base.AllowDrop = value;
            }
        }

        /// <summary>
        /// The designer default is White. The value the constructor copies from the renderer is
        /// what the control actually starts with.
        /// </summary>
        [DefaultValue(typeof(Color), "White")]
        public override Color BackColor
        {
            get
            {
                return this.backColor;
            }
            set
            {
                // The base BackColor is never assigned. The colour takes effect only through the
                // renderer, when CheckBarcodeGraphics pushes it.
                if (this.backColor != value)
                {
                    this.backColor = value;
                    this.OnUpdate();
                }
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            set
            {
                base.BackgroundImage = value;
            }
        }

        [DefaultValue(typeof(Color), "Black")]
        public override Color ForeColor
        {
            get
            {
                return this.foreColor;
            }
            set
            {
                // Like BackColor, the colour reaches the drawing only through the renderer's
                // ForeColor.
                if (this.foreColor != value)
                {
                    this.foreColor = value;
                    this.OnUpdate();
                }
            }
        }

        /// <summary>
        /// This is declared without override, so it hides the base member only for callers that use
        /// this type. Either way it reads and writes base.ImeMode.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public ImeMode ImeMode
        {
            get
            {
                return base.ImeMode;
            }
            set
            {
                base.ImeMode = value;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override RightToLeft RightToLeft
        {
            get
            {
                return base.RightToLeft;
            }
            set
            {
                base.RightToLeft = value;
            }
        }

        /// <summary>
        /// This is also a hiding declaration rather than an override. It keeps the tab order
        /// working while removing it from the designer.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public int TabIndex
        {
            get
            {
                return base.TabIndex;
            }
            set
            {
                base.TabIndex = value;
            }
        }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool TabStop
        {
            get
            {
                return base.TabStop;
            }
            set
            {
                base.TabStop = value;
            }
        }

        /// <summary>
        /// Bindable(false) also keeps the designer from offering data binding. The barcode content
        /// comes from CodeText, not from Text.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// A size change moves the centring offsets when auto-size is off, so the whole control is
        /// repainted.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The base call runs first, so any Paint event handlers draw beneath the barcode.
            base.OnPaint(e);

            Graphics g = e.Graphics;
            try
            {
                // Nothing in this class sets the renderer to null, but the check lets the border
                // still draw if it ever is null.
                if (this.barcodeGraphics != null)
                {
                    // Pending settings are pushed before measuring, so the size reflects the
                    // current type, text and settings.
                    this.CheckBarcodeGraphics();

                    // calculate margin in pixel
                    int leftMarginInPixel = 0;
                    int topMarginInPixel = 0;

                    // calcuate barcode size 
                    SizeF size = this.barcodeGraphics.MeasureSize(this.codeText, g, GraphicsUnit.Pixel);
                    // The casts truncate the size. For example, a measured width of 199.7 gives
                    // 199, so a fractional pixel can be clipped at the far edge.
                    int width = (int)size.Width;
                    int height = (int)size.Height;

                    // A zero dimension skips both the resizing and the centring. Render still
                    // runs, at offset 0,0.
                    if (width != 0 && height != 0)
                    {
                        // Resize the control if autosize is true;
                        if (this.barcodeGraphics.Orientation == Orientation.Angle0 || this.barcodeGraphics.Orientation == Orientation.Angle180)
                        {
                            if (this.autoSize == true)
                            {
                                if (this.Width != width || this.Height != height)
                                {
                                    // Resizing triggers OnResize and another paint. On that paint
                                    // the sizes already match, so the control does not keep
                                    // resizing.
                                    this.SetClientSizeCore(width, height);
                                }
                            }
                            else
                            {
                                if (this.Width > width)
                                    leftMarginInPixel = (this.Width - width) / 2;
                                if (this.Height > height)
                                    topMarginInPixel = (this.Height - height) / 2;
                            }
                        }
                        else
                        {
                            if (this.autoSize == true)
                            {
                                if (this.Width != height || this.Height != width)
                                {
                                    // The arguments are swapped for a rotated barcode. A
                                    // measurement of 200x80 at 90° sets the client area to 80 wide
                                    // and 200 high.
                                    this.SetClientSizeCore(height, width);
                                }
                            }
                            else
                            {
                                // When rotated, the control width is compared with the measured
                                // height and the control height with the measured width.
                                if (this.Width > height)
                                    leftMarginInPixel = (this.Width - height) / 2;
                                if (this.Height > width)
                                    topMarginInPixel = (this.Height - width) / 2;
                            }
                        }
                    }
                    // The text is rendered at the pixel offsets. Any exception from measuring or
                    // rendering is caught by the empty catch below, so a bad code text shows as a
                    // blank control.
                    this.barcodeGraphics.Render(g, this.codeText, leftMarginInPixel, topMarginInPixel, GraphicsUnit.Pixel);
                }
            }
            catch
            {
            }
            // This sits outside the try block, so the one-pixel border is drawn even when
            // rendering failed. It always uses the client bounds, so in non-auto mode it frames
            // the whole control rather than the barcode.
            BarcodeGraphics.DrawBorder(g, 0, 0, this.ClientSize.Width, this.ClientSize.Height, 1.0f, this.borderColor, this.borderStyle);
        }

        /// <summary>
        /// call when barcodeGraphics info is updated by user
        /// </summary>
        private void OnUpdate()
        {
            // Only a flag and an invalidate are set here. Several property changes before the next
            // paint therefore cost one CheckBarcodeGraphics pass.
            this.barcodeGraphicsUpdated = true;
            this.Invalidate();
        }

        /// <summary>
        /// check validity of barcodeGraphics 
        /// </summary>
        private void CheckBarcodeGraphics()
        {
            // When the flag is clear, the renderer keeps whatever it was last given. The call then
            // only clears the flag again.
            if (this.barcodeGraphicsUpdated)
            {

                // For each type, a renderer whose BarcodeType already matches is reused and keeps
                // its state. Otherwise a new instance starting from its own defaults replaces it.
                // Types with nothing type-specific are replaced only on a mismatch. A value
                // outside these cases falls to default and leaves the renderer as it is.
                switch (this.barCodeType)
                {
                    case BarCodeType.Codabar:
                        {
                            CodaBarGraphics codaBarGraphics;
                            if (this.barcodeGraphics.BarcodeType == BarCodeType.Codabar)
                            {
                                // The cast depends on a renderer that reports Codabar being a
                                // CodaBarGraphics. The other reuse branches make the same
                                // assumption for their types.
                                codaBarGraphics = (CodaBarGraphics)this.barcodeGraphics;
                            }
                            else
                            {
                                codaBarGraphics = new CodaBarGraphics();
                            }

                            // The type-specific values are written after the instance is chosen. A
                            // new instance therefore gets the control's values, not its own
                            // defaults.
                            codaBarGraphics.StartStopPair = this.startStopPair;
                            codaBarGraphics.WideNarrowRatio = this.wideNarrowRatio;

                            this.barcodeGraphics = codaBarGraphics;

                        }
                        break;
                    case BarCodeType.Code11:
                        {
                            Code11Graphics code11Graphics;
                            if (this.barcodeGraphics.BarcodeType == BarCodeType.Code11)
                            {
                                code11Graphics = (Code11Graphics)this.barcodeGraphics;
                            }
                            else
                            {
                                code11Graphics = new Code11Graphics();
                            }
                            code11Graphics.CheckSum = this.code11SumType;
                            this.barcodeGraphics = code11Graphics;
                        }
                        break;
                    case BarCodeType.Code128:
                        {
                            // Code128 has no type-specific settings, so an existing Code128
                            // renderer is kept untouched apart from the shared block below.
                            if (this.barcodeGraphics.BarcodeType != BarCodeType.Code128)
                            {
                                this.barcodeGraphics = (BarcodeGraphics)new Code128Graphics();
                            }
                        }
                        break;
                    case BarCodeType.Code39:
                        {
                            Code39Graphics code39Graphics;

                            if (this.barcodeGraphics.BarcodeType == BarCodeType.Code39)
                            {
                                code39Graphics = (Code39Graphics)this.barcodeGraphics;
                            }
                            else
                            {
                                code39Graphics = new Code39Graphics();
                            }
                            code39Graphics.WideNarrowRatio = this.wideNarrowRatio;
                            this.barcodeGraphics = code39Graphics;
                        }
                        break;
                    case BarCodeType.Code39Extended:
                        {
                            Code39ExtendedGraphics code39ExtendedGraphics;

                            if (this.barcodeGraphics.BarcodeType == BarCodeType.Code39Extended)
                            {
                                code39ExtendedGraphics = (Code39ExtendedGraphics)this.barcodeGraphics;
                            }
                            else
                            {
                                code39ExtendedGraphics = new Code39ExtendedGraphics();
                            }

                            code39ExtendedGraphics.WideNarrowRatio = this.wideNarrowRatio;
                            this.barcodeGraphics = code39ExtendedGraphics;
                        }
                        break;
                    case BarCodeType.Code93:
                        {
                            if (this.barcodeGraphics.BarcodeType != BarCodeType.Code93)
                            {
                                this.barcodeGraphics = (BarcodeGraphics)new Code93Graphics();
                            }
                        }
                        break;
                    case BarCodeType.Code93Extended:
                        {
                            if (this.barcodeGraphics.BarcodeType != BarCodeType.Code93Extended)
                            {
                                this.barcodeGraphics = (BarcodeGraphics)new Code93ExtendedGraphics();
                            }
                        }
                        break;
                    case BarCodeType.EAN128:
                        {
                            EAN128Graphics eanGraphics;
                            if (this.barcodeGraphics.BarcodeType == BarCodeType.EAN128)
                            {
                                eanGraphics = (EAN128Graphics)this.barcodeGraphics;
                            }
                            else
                            {
                                eanGraphics = new EAN128Graphics();
                            }
                            // The FNC1 substitute reaches the renderer only while EAN128 is
                            // selected.
                            eanGraphics.FNC1Substitute = this.fnc1Substitute;
                            this.barcodeGraphics = eanGraphics;
                        }
                        break;
                    case BarCodeType.EAN13:
                        {
                            EAN13Graphics supGraphics;
                            if (this.barcodeGraphics.BarcodeType == BarCodeType.EAN13)
                            {
                                supGraphics = (EAN13Graphics)this.barcodeGraphics;
                            }
                            else
                            {
                                supGraphics = new EAN13Graphics();
                            }
                            // EAN13, EAN8, UPCA and UPCE each take the same three supplement
                            // values, in the same order.
                            supGraphics.SupplementLeftPad = this.supplementLeftPad;
                            supGraphics.UPCSupplement = this.upcSupplementType;
                            supGraphics.UPCSupplementText = this.upcSupplementText;
                            this.barcodeGraphics = supGraphics;
                        }
                        break;
                    case BarCodeType.EAN8:
                        {
                            EAN8Graphics supGraphics;
                            if (this.barcodeGraphics.BarcodeType == BarCodeType.EAN8)
                            {
                                supGraphics = (EAN8Graphics)this.barcodeGraphics;
                            }
                            else
                            {
                                supGraphics = new EAN8Graphics();
                            }
                            supGraphics.SupplementLeftPad = this.supplementLeftPad;
                            supGraphics.UPCSupplement = this.upcSupplementType;
                            supGraphics.UPCSupplementText = this.upcSupplementText;
                            this.barcodeGraphics = supGraphics;
                        }
                        break;
                    case BarCodeType.Industrial2of5:
                        {
                            Industrial2of5Graphics ind2of5Graphics;
                            if (this.barcodeGraphics.BarcodeType == BarCodeType.Industrial2of5)
                            {
                                ind2of5Graphics = (Industrial2of5Graphics)this.barcodeGraphics;
                            }
                            else
                            {
                                ind2of5Graphics = new Industrial2of5Graphics();
                            }
                            ind2of5Graphics.WideNarrowRatio = this.wideNarrowRatio;
                            this.barcodeGraphics = ind2of5Graphics;
                        }
                        break;
                    case BarCodeType.Interleaved2of5:
                        {
                            Interleaved2of5Graphics ind2of5Graphics;

                            if (this.barcodeGraphics.BarcodeType == BarCodeType.Interleaved2of5)
                            {
                                ind2of5Graphics = (Interleaved2of5Graphics)this.barcodeGraphics;
                            }
                            else
                            {
                                ind2of5Graphics = new Interleaved2of5Graphics();
                            }
                            ind2of5Graphics.WideNarrowRatio = this.wideNarrowRatio;
                            this.barcodeGraphics = ind2of5Graphics;
                        }
                        break;
                    case BarCodeType.Matrix2of5:
                        {
                            if (this.barcodeGraphics.BarcodeType != BarCodeType.Matrix2of5)
                            {
                                this.barcodeGraphics = (BarcodeGraphics)new Matrix2of5Graphics();
                            }
                        }
                        break;
                    case BarCodeType.MSI:
                        {
                            MSIGraphics msiGraphics;
                            if (this.barcodeGraphics.BarcodeType == BarCodeType.MSI)
                            {
                                msiGraphics = (MSIGraphics)this.barcodeGraphics;
                            }
                            else
                            {
                                msiGraphics = new MSIGraphics();
                            }
                            // The MSI checksum choice is written to the renderer's CheckSumType.
                            // The shared EnableCheckSum flag is applied separately below.
                            msiGraphics.CheckSumType = this.msiCheckSumType;
                            this.barcodeGraphics = msiGraphics;
                        }
                        break;
                    case BarCodeType.PostNet:
                        {
                            if (this.barcodeGraphics.BarcodeType != BarCodeType.PostNet)
                            {
                                this.barcodeGraphics = (BarcodeGraphics)new PostNetGraphics();
                            }
                        }
                        break;
                    case BarCodeType.UPCA:
                        {
                            UPCAGraphics upcGraphics;
                            if (this.barcodeGraphics.BarcodeType == BarCodeType.UPCA)
                            {
                                upcGraphics = (UPCAGraphics)this.barcodeGraphics;
                            }
                            else
                            {
                                upcGraphics = new UPCAGraphics();
                            }
                            upcGraphics.SupplementLeftPad = this.supplementLeftPad;
                            upcGraphics.UPCSupplement = this.upcSupplementType;
                            upcGraphics.UPCSupplementText = this.upcSupplementText;
                            this.barcodeGraphics = upcGraphics;
                        }
                        break;
                    case BarCodeType.UPCE:
                        {
                            UPCEGraphics supGraphics;
                            if (this.barcodeGraphics.BarcodeType == BarCodeType.UPCE)
                            {
                                supGraphics = (UPCEGraphics)this.barcodeGraphics;
                            }
                            else
                            {
                                supGraphics = new UPCEGraphics();
                            }
                            supGraphics.SupplementLeftPad = this.supplementLeftPad;
                            supGraphics.UPCSupplement = this.upcSupplementType;
                            supGraphics.UPCSupplementText = this.upcSupplementText;
                            this.barcodeGraphics = supGraphics;
                        }
                        break;
                    default:
                        break;
                }

                // The shared settings go to whichever renderer the switch left selected. This
                // overwrites a new instance's defaults with the control's stored values.
                this.barcodeGraphics.CodeTextVisible = this.codeTextVisible;
                this.barcodeGraphics.CodeTextSpace = this.codeTextSpace;
                this.barcodeGraphics.CodeTextAsSymbol = this.codeTextAsSymbol;
                this.barcodeGraphics.CodeTextFont = this.codeTextFont;
                this.barcodeGraphics.CodeTextAlignment = this.codeTextAlignment;

                // caption
                this.barcodeGraphics.CaptionText = this.captionText;
                this.barcodeGraphics.CaptionSpace = this.captionSpace;
                this.barcodeGraphics.CaptionAlignment = this.captionAlignment;
                this.barcodeGraphics.CaptionType = this.captionType;
                this.barcodeGraphics.CaptionFont = this.captionFont;

                // margin   
                this.barcodeGraphics.TopMargin = this.topMargin;
                this.barcodeGraphics.BottomMargin = this.bottomMargin;
                this.barcodeGraphics.RightMargin = this.rightMargin;
                this.barcodeGraphics.LeftMargin = this.leftMargin;
                this.barcodeGraphics.BackColor = this.backColor;
                this.barcodeGraphics.ForeColor = this.foreColor;
                this.barcodeGraphics.ImageQuality = this.imageQuality;
                this.barcodeGraphics.Orientation = this.orientation;

                // The bar geometry and unit come last. Until a paint or a render call runs, the
                // renderer still holds the previous values.
                this.barcodeGraphics.EnableCheckSum = this.enableCheckSum;
                this.barcodeGraphics.BarHeight = this.barHeight;
                this.barcodeGraphics.Module = this.module;
                this.barcodeGraphics.Unit = this.unit;
            }
            // The flag is cleared outside the if, so it ends false whether or not anything was
            // pushed.
            this.barcodeGraphicsUpdated = false;
        }

        /// <summary>
        /// Check the validity of the code text
        /// </summary>
        /// <returns>Returns true on valid data, otherwise false</returns>
        public bool IsValidData(string data)
        {
            // This checks the renderer as it stands and does not call CheckBarcodeGraphics. After
            // a BarcodeType change, it answers for the previous type until a paint or a Render or
            // SaveAs call applies the new one.
            if (this.barcodeGraphics != null)
                return this.barcodeGraphics.IsValidData(data);
            return false;
        }

        public bool IsValidSupplement(string data)
        {
            // The static EAN13Graphics check is always used, whatever the current barcode type. It
            // is given the stored supplement type and the caller's text, not upcSupplementText.
            return EAN13Graphics.IsValidSupplement(this.upcSupplementType, data);
        }

        /// <summary>
        /// Output the image stream to image.
        /// </summary>
        /// <param name="stream">stream object</param>
        /// <param name="verticalResolution">vertical resolution of the barcode image</param>
        /// <param name="horizontialResolution">horizontial resolution of the barcode image</param>
        /// <param name="format">format of the code image</param>
        public void SaveAsImage(Stream stream, int verticalResolution, int horizontialResolution, ImageFormat format)
        {
            if (this.barcodeGraphics != null)
            {
                // Pending settings are applied first so the saved image matches what the control
                // would draw. The control's border and its centring offsets are not part of the
                // output.
                this.CheckBarcodeGraphics();
                this.barcodeGraphics.SaveAsImage(stream, this.codeText, verticalResolution, horizontialResolution, format);
            }
        }


        /// <summary>
        /// Output the image stream to image.
        /// </summary>
        /// <param name="fileName">filename to be save</param>
        /// <param name="verticalResolution">vertical resolution of the barcode image</param>
        /// <param name="horizontialResolution">horizontial resolution of the barcode image</param>
        /// <param name="format">format of the code image</param>
        public void SaveAsImage(string fileName, int verticalResolution, int horizontialResolution, ImageFormat format)
        {
            if (this.barcodeGraphics != null)
            {
                // This overload does the same as the stream one, except that the renderer writes
                // to the named file.
                this.CheckBarcodeGraphics();
                this.barcodeGraphics.SaveAsImage(fileName, this.codeText, verticalResolution, horizontialResolution, format);
            }
        }

        /// <summary>
        /// Render barcode image to specific Graphics, and you can also specific the location
        /// </summary>
        /// <param name="g">Graphics object to render</param>
        /// <param name="orginX">Location x of the barcode in Graphics</param>
        /// <param name="orginY">Location y of the barcode in Graphics</param>
        /// <param name="orginUnit">Unit of Location x and y</param>
        public void Render(Graphics g, float orginX, float orginY, GraphicsUnit orginUnit)
        {
            if (this.barcodeGraphics != null)
            {
                // Settings are applied before drawing. The origin is read in orginUnit, so
                // external callers can place the barcode in millimetres or any other GraphicsUnit.
                this.CheckBarcodeGraphics();
                this.barcodeGraphics.Render(g, this.codeText, orginX, orginY, orginUnit);
            }
        }
        
        /// <summary>
        /// Output the image to metafile.
        /// </summary>
        /// <param name="verticalResolution">vertical resolution of the barcode image</param>
        /// <param name="horizontialResolution">horizontial resolution of the barcode image</param>
        public Metafile SaveAsMetafile(float verticalResolution, float horizontialResolution)
        {
            if (this.barcodeGraphics != null)
            {
                // Settings are applied before export. The method returns null only when there is
                // no renderer; otherwise the result is whatever the renderer's SaveAsMetafile
                // returns.
                this.CheckBarcodeGraphics();
                return this.barcodeGraphics.SaveAsMetafile(this.codeText, verticalResolution, horizontialResolution);
            }
            return null;
        }
        #endregion public methods

    }

}
