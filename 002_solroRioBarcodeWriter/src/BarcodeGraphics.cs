/*
 * Provides the shared base for barcode renderers: it keeps colours, margins, bar size, caption and
 * code-text settings in a chosen GraphicsUnit (millimetres by default), turns them into whole
 * pixels for a target DPI, and drives measuring and drawing through abstract members that a
 * derived barcode type implements. Each public entry point calls ResetBarcode, checks the data
 * through IsValidData and stores it in CurrentData. It then turns the settings into a pixel size
 * with ComputePixelMetrics, which calls LayoutBars, followed by GetBarsWidth and ComputeHeight.
 * Finally renderDrawing rotates the Graphics and calls DrawBars inside a saved container. Text
 * placement shares one static StringFormat whose alignment is reset before every measure or draw.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;
using System.Reflection;
using System.Security.Permissions;

namespace solroRio.BarcodeWriter
{
    /// <summary>
    /// Barcode Graphics object base class.
    /// </summary>

    public abstract class BarcodeGraphics
    {
        #region fields

        /// <summary>
        /// Key joined from entries of the piece table in the static constructor; GetWatermarkText
        /// passes it to TextCrypto.DecryptString together with the cipher it is given.
        /// </summary>
        private static string watermarkKey;
        private static string watermarkCipher;
        /// <summary>
        /// Cache shared by every instance. GetWatermarkText fills it on first use, or again
        /// whenever its length differs from the length requested, and DrawCodeTextArea always asks
        /// for 12.
        /// </summary>
        private static string watermarkText;
        /// <summary>
        /// Created lazily by GetDefaultFont and then handed out as the same Font object to every
        /// instance whose code text or caption font is not set explicitly.
        /// </summary>
        private static Font defaultFont;
        private bool codeTextVisible;
        private bool enableCheckSum;
        private float topMargin;
        private float leftMargin;
        private float bottomMargin;
        private float rightMargin;
        private float codeTextSpace;
        private string captionText;
        private float captionSpace;
        private TextAlignment captionAlignment;
        private CaptionType captionType;
        private Font captionFont;
        /// <summary>
        /// Data being rendered, set by the public entry points once IsValidData accepts it; the
        /// DrawLabels overload without a text argument draws this value.
        /// </summary>
        internal string CurrentData;
        internal Font CodeTextFontValue;
        internal bool CodeTextAsSymbolValue;
        internal TextAlignment CodeTextAlignmentValue;
        internal Color backColorValue;
        internal Color foreColorValue;
        internal ImageQuality imageQualityValue;
        internal Orientation orientationValue;
        internal float barHeightValue;
        /// <summary>
        /// Narrow-bar width in measureUnit; the Module setter only stores positive values.
        /// </summary>
        internal float moduleWidth;
        internal GraphicsUnit measureUnit;

        /// <summary>
        /// Pixel copies of the unit-based settings, recomputed by ComputePixelMetrics for the DPI
        /// of the Graphics in use; they hold stale values until that method has run for the current
        /// render.
        /// </summary>
        internal int barHeightPixels;
        internal int modulePixels;
        internal int topMarginPixels;
        internal int leftMarginPixels;
        internal int bottomMarginPixels;
        internal int rightMarginPixels;
        internal int codeTextSpacePixels;
        /// <summary>
        /// Line heights in pixels written by ComputeHeight and read later by DrawLabels and
        /// DrawCaption, so ComputeHeight has to run before any label is drawn.
        /// </summary>
        internal float codeTextHeight;
        internal float captionHeight;
        internal int captionSpacePixels;

        /// <summary>
        /// One StringFormat shared by every instance; ApplyTextAlignment rewrites its alignment
        /// right before each measure or draw in this class, so whatever the previous call left
        /// there does not matter.
        /// </summary>
        internal static StringFormat TextFormat;
        /// <summary>
        /// Allowed-character strings assembled in the static constructor, available to derived
        /// types for their GetValidCharacters results.
        /// </summary>
        internal static string ValidSetA;
        internal static string ValidSetB;
        internal static string ValidSetC;
        internal static string AsciiCharset;
        /// <summary>
        /// Font for the text drawn by DrawCodeTextArea, created on first use and then kept for the
        /// lifetime of the instance.
        /// </summary>
        private Font watermarkFont;

        #endregion

        #region abstract members

        /// <summary>
        /// Lets the derived type lay out its bars in pixels; ComputePixelMetrics passes the scales
        /// that turn measureUnit values into pixels, plus the DPI of the target Graphics.
        /// </summary>
        internal abstract void LayoutBars(float scaleX, float scaleY, float dpiX, float dpiY);

        /// <summary>
        /// HasValidCharacters accepts data only when each of its characters occurs somewhere in the
        /// string returned here.
        /// </summary>
        internal abstract string GetValidCharacters();

        /// <summary>
        /// Called by renderDrawing after ApplyOrientation, so the barcode's top-left corner is at
        /// 0,0 in pixel units and width is the full measured width before rotation.
        /// </summary>
        internal abstract void DrawBars(Graphics graphics, float width);

        /// <summary>
        /// Width in pixels of the unrotated barcode; MeasureSize passes true and GetBarcodeSize
        /// passes false.
        /// </summary>
        internal abstract float GetBarsWidth(bool measuring);

        /// <summary>
        /// Called by GetBarcodeSize just before the pixel metrics are recomputed.
        /// </summary>
        internal abstract void ResetLayout();

        /// <summary>
        /// Called at the start and end of each public entry point so state from one render does not
        /// carry into the next.
        /// </summary>
        internal abstract void ResetBarcode();

        #endregion

        #region construction

        //constructor
        static BarcodeGraphics()
        {
            // The entries are joined by index below. ValidSetA joins the digit pieces into
            // 0123456789, ValidSetB joins the five uppercase pieces into A to Z and ValidSetC
            // joins the lowercase pieces into a to z. The watermark key and cipher are built from
            // other entries.
            string[] array = new string[]
			{
				"TJwH",
				"PQRST",
				"uvwxyz",
				"KE",
				"zBd2",
				"pKoE",
				"012",
				"abcde",
				"6789",
				"klmno",
				"pqrst",
				"Ow==",
				"UVWXYZ",
				"RE",
				"fghij",
				"HE",
				"FGHIJ",
				"345",
				"ABCDE",
				"SFj/",
				"jUmp",
				"Y-",
				"KLMNO"
			};
            BarcodeGraphics.watermarkKey = array[3] + array[21] + array[15] + array[13];
            BarcodeGraphics.watermarkCipher = array[5] + array[0] + array[19] + array[20] + array[4] + array[11];
            BarcodeGraphics.ValidSetA = (array[6] + array[17] + array[8]);
            BarcodeGraphics.ValidSetB = (array[18] + array[16] + array[22] + array[1] + array[12]);
            BarcodeGraphics.ValidSetC = (array[7] + array[14] + array[9] + array[10] + array[2]);
            // An empty exclusion list and a count of 128 give the 127 characters with codes 1
            // through 127; code 0 is left out because BuildCharset starts its loop at 1.
            BarcodeGraphics.AsciiCharset = BarcodeGraphics.BuildCharset(string.Empty, 128);
            //default setting
            BarcodeGraphics.TextFormat = new StringFormat(StringFormat.GenericTypographic);
            // The copy made on the line above means later changes do not touch the shared
            // GenericTypographic instance.
            BarcodeGraphics.TextFormat.Alignment = StringAlignment.Center;
            // Far is only an initial value; ApplyTextAlignment sets LineAlignment to Center before
            // each measure and draw done in this class.
            BarcodeGraphics.TextFormat.LineAlignment = StringAlignment.Far;
            //change Format flags
            BarcodeGraphics.TextFormat.FormatFlags |= StringFormatFlags.NoClip; //show clipped part characters
        }

        /// <summary>
        /// Defaults are in millimetres: 12 high bars, a 0.3 module, 4 on every margin and 0.3 for
        /// the code-text and caption gaps. Bars are black on white, the code text is hidden, no
        /// caption is shown and the checksum is on.
        /// </summary>
        public BarcodeGraphics()
        {
            this.backColorValue = Color.White;
            this.foreColorValue = Color.Black;
            this.CodeTextFontValue = BarcodeGraphics.GetDefaultFont();
            this.codeTextVisible = false;
            this.CodeTextAlignmentValue = TextAlignment.Center;
            this.captionText = string.Empty;
            this.captionSpace = 0.3f;
            this.captionAlignment = TextAlignment.Center;
            this.captionType = CaptionType.None;
            this.captionFont = BarcodeGraphics.GetDefaultFont();
            this.enableCheckSum = true;
            this.CodeTextAsSymbolValue = false;
            this.orientationValue = Orientation.Angle0;
            this.imageQualityValue = ImageQuality.Default;
            this.barHeightValue = 12f;
            this.moduleWidth = 0.3f;
            this.topMargin = 4f;
            this.leftMargin = 4f;
            this.bottomMargin = 4f;
            this.rightMargin = 4f;
            this.codeTextSpace = 0.3f;
            this.measureUnit = GraphicsUnit.Millimeter;
        }

        //get the characters below the count, excluding the excluded characters
        private static string BuildCharset(string excludedChars, int count)
        {
            // Appends each character whose code runs from 1 to count minus 1 and that does not
            // occur in excludedChars. For example, excludedChars "AB" and count 68 give codes 1 to
            // 67 without A (65) and B (66).
            StringBuilder stringBuilder = new StringBuilder(count);
            for (int i = 1; i < count; i++)
            {
                char c = (char)i;
                if (excludedChars.IndexOf(c) < 0)
                {
                    stringBuilder.Append(c);
                }
            }
            return stringBuilder.ToString();
        }
        #endregion

        #region properties
        /// <summary>
        /// Indicates the type of a BarcodeGraphics class. implemented in derived class.
        /// </summary>
        [Category("General")]
        public virtual BarCodeType BarcodeType
        {
            // Base value for derived types that do not override this property.
            get { return BarCodeType.Codabar; }
        }

        /// <summary>
        /// Gets or sets the back color of the barcode.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "White")]
        public Color BackColor
        {
            get { return this.backColorValue; }
            set { this.backColorValue = value; }
        }

        /// <summary>
        /// Gets or sets the fore color of the barcode.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(typeof(Color), "Black")]
        public Color ForeColor
        {
            get { return this.foreColorValue; }
            set { this.foreColorValue = value; }
        }

        /// <summary>
        /// Gets or sets the height of barcode's narrow bars.
        /// </summary>
        [Category("Bar")]
        [DefaultValue(typeof(float), "12")]
        [BarcodeDescription("BarHeight")]
        public virtual float BarHeight
        {
            get { return this.barHeightValue; }
            set { this.barHeightValue = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether check sum enabled.
        /// </summary>
        [Category("Bar")]
        [DefaultValue(true)]
        [BarcodeDescription("EnableCheckSum")]
        public virtual bool EnableCheckSum
        {
            get { return this.enableCheckSum; }
            set { this.enableCheckSum = value; }
        }

        /// <summary>
        /// Gets or sets the module size (X) of barcode's narrow bars.
        /// </summary>
        [Category("Bar")]
        [DefaultValue(typeof(float), "0.3")]
        [BarcodeDescription("Module")]
        public virtual float Module
        {
            get
            {
                return this.moduleWidth;
            }
            set
            {
                // Zero or negative values are ignored, so setting 0 or -1 leaves the previous
                // width, such as the default 0.3, in place.
                if (value > 0)
                {
                    this.moduleWidth = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the code text font.
        /// </summary>
        [Category("CodeText")]
        [DefaultValue(typeof(Font), "Courier New, 3mm")]
        [BarcodeDescription("CodeTextFont")]
        public Font CodeTextFont
        {
            get { return this.CodeTextFontValue; }
            set
            {
                // A null value is replaced by the shared default font, so this setter never stores
                // null.
                if (value != null)
                {
                    this.CodeTextFontValue = value;
                }
                else
                {
                    this.CodeTextFontValue = BarcodeGraphics.GetDefaultFont();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether code text is visible.
        /// </summary>
        [Category("CodeText")]
        [DefaultValue(false)]
        [BarcodeDescription("CodeTextVisible")]
        public bool CodeTextVisible
        {
            get { return this.codeTextVisible; }
            set { this.codeTextVisible = value; }
        }

        /// <summary>
        /// Gets or sets the space between codetext and barcode symbol.
        /// </summary>
        [Category("CodeText")]
        [DefaultValue(typeof(float), "0.3")]
        [BarcodeDescription("CodeTextSpace")]
        public float CodeTextSpace
        {
            get { return this.codeTextSpace; }
            set { this.codeTextSpace = value; }
        }

        /// <summary>
        /// Gets or sets the code text alignment.
        /// </summary>
        [Category("CodeText")]
        [DefaultValue(typeof(TextAlignment), "Center")]
        [BarcodeDescription("CodeTextAlignment")]
        public virtual TextAlignment CodeTextAlignment
        {
            get { return this.CodeTextAlignmentValue; }
            set { this.CodeTextAlignmentValue = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether code text as symbol.
        /// </summary>
        [Category("CodeText")]
        [DefaultValue(false)]
        [BarcodeDescription("CodeTextAsSymbol")]
        public virtual bool CodeTextAsSymbol
        {
            get { return this.CodeTextAsSymbolValue; }
            set { this.CodeTextAsSymbolValue = value; }
        }

        /// <summary>
        /// Gets or sets the caption text.
        /// </summary>
        [Category("Caption")]
        [BarcodeDescription("CaptionText")]
        public string CaptionText
        {
            get { return this.captionText; }
            set { this.captionText = value; }
        }

        /// <summary>
        /// Gets or sets the space between caption and barcode symbol.
        /// </summary>
        [Category("Caption")]
        [DefaultValue(typeof(float), "0.3")]
        [BarcodeDescription("CaptionSpace")]
        public float CaptionSpace
        {
            get { return this.captionSpace; }
            set { this.captionSpace = value; }
        }

        /// <summary>
        /// Gets or sets the caption alignment.
        /// </summary>
        [Category("Caption")]
        [DefaultValue(typeof(TextAlignment), "Center")]
        [BarcodeDescription("CaptionAlignment")]
        public TextAlignment CaptionAlignment
        {
            get { return this.captionAlignment; }
            set { this.captionAlignment = value; }
        }

        /// <summary>
        /// Gets or sets the caption font,
        /// </summary>
        [Category("Caption")]
        [DefaultValue(typeof(Font), "Courier New, 3mm")]
        [BarcodeDescription("CaptionFont")]
        public Font CaptionFont
        {
            get { return this.captionFont; }
            set
            {
                // As with CodeTextFont, a null value falls back to the shared default font instead
                // of being stored.
                if (value != null)
                {
                    this.captionFont = value;
                }
                else
                {
                    this.captionFont = BarcodeGraphics.GetDefaultFont();
                }
            }
        }

        /// <summary>
        /// Gets or sets the caption type,
        /// </summary>
        [Category("Caption")]
        [DefaultValue(typeof(CaptionType), "None")]
        [BarcodeDescription("CaptionType")]
        public CaptionType CaptionType
        {
            get { return this.captionType; }
            set { this.captionType = value; }
        }

        /// <summary>
        /// Gets or sets margin above barcode top edge (in Millimeter).
        /// </summary>
        [Category("Margin")]
        [DefaultValue(typeof(float), "4")]
        [BarcodeDescription("TopMargin")]
        public float TopMargin
        {
            get { return this.topMargin; }
            set { this.topMargin = value; }
        }

        /// <summary>
        /// Gets or sets margin above barcode left edge (in Millimeter).
        /// </summary>
        [Category("Margin")]
        [DefaultValue(typeof(float), "4")]
        [BarcodeDescription("LeftMargin")]
        public float LeftMargin
        {
            get { return this.leftMargin; }
            set { this.leftMargin = value; }
        }

        /// <summary>
        /// Gets or sets margin above barcode bottom edge (in Millimeter).
        /// </summary>
        [Category("Margin")]
        [DefaultValue(typeof(float), "4")]
        [BarcodeDescription("BottomMargin")]
        public float BottomMargin
        {
            get { return this.bottomMargin; }
            set { this.bottomMargin = value; }
        }

        /// <summary>
        /// Gets or sets margin above barcode right edge (in Millimeter).
        /// </summary>
        [Category("Margin")]
        [DefaultValue(typeof(float), "4")]
        [BarcodeDescription("RightMargin")]
        public float RightMargin
        {
            get { return this.rightMargin; }
            set { this.rightMargin = value; }
        }

        /// <summary>
        /// Gets or sets the barcode rotate orientation.
        /// </summary>
        [Category("General")]
        [DefaultValue(typeof(Orientation), "Angle0")]
        [BarcodeDescription("Orientation")]
        public Orientation Orientation
        {
            get { return this.orientationValue; }
            set { this.orientationValue = value; }
        }

        /// <summary>
        /// Gets or sets the GraphicsUnit of all the measurements of barcodes.
        /// </summary>
        [Category("General")]
        [DefaultValue(typeof(GraphicsUnit), "Millimeter")]
        [BarcodeDescription("Unit")]
        public GraphicsUnit Unit
        {
            get { return this.measureUnit; }
            set { this.measureUnit = value; }
        }

        /// <summary>
        /// Gets or sets the quality when render output image.
        /// </summary>
        [Category("General")]
        [DefaultValue(typeof(ImageQuality), "Default")]
        [BarcodeDescription("ImageQuality")]
        public ImageQuality ImageQuality
        {
            get { return this.imageQualityValue; }
            set { this.imageQualityValue = value; }
        }

        #endregion

        #region private functions

        private static string GetWatermarkText(string cipher, ref string cache, int length)
        {
            // The cache is rebuilt only when TextCrypto.IsEmpty reports it empty or its length
            // differs from length. It then holds the XorTransform of the decrypted text.
            if (TextCrypto.IsEmpty(cache) || cache.Length != length)
            {
                cache = TextCrypto.XorTransform(TextCrypto.DecryptString(BarcodeGraphics.watermarkKey, cipher, length));
            }
            // The caller receives XorTransform applied once more to the cached value, not the
            // cached value itself. Because cache is a ref to a static field, one rebuild serves
            // every instance.
            return TextCrypto.XorTransform(cache);
        }

        private Font GetWatermarkFont()
        {
            // Created on the first call and reused afterwards.
            if (this.watermarkFont == null)
            {
                this.watermarkFont = new Font("Tahoma", 6f);
            }
            return this.watermarkFont;
        }

        internal void DrawCodeTextArea(Graphics g)
        {
            // Paints a 52 by 12 pixel patch in the system window colour at the left margin, at y 0
            // of the current coordinate space, then writes the GetWatermarkText result over it in
            // grey at y 2. DrawLabels calls this last, so it covers whatever was drawn there.
            g.FillRectangle(SystemBrushes.Window, this.leftMarginPixels, 0, 52, 12);
            using (SolidBrush brush = new SolidBrush(Color.Gray))
            {
                g.DrawString(BarcodeGraphics.GetWatermarkText(BarcodeGraphics.watermarkCipher, ref BarcodeGraphics.watermarkText, 12), this.GetWatermarkFont(), brush, (float)this.leftMarginPixels, 2f);
            }
        }

        //default setting to code text font
        internal static Font GetDefaultFont()
        {
            // The first caller creates the 3 mm Courier New font; every later call returns that
            // same object, so all instances using the default share one Font.
            if (BarcodeGraphics.defaultFont == null)
            {
                lock (typeof(BarcodeGraphics))
                {
                    BarcodeGraphics.defaultFont = new Font("Courier New", 3f, GraphicsUnit.Millimeter);
                }
            }
            return BarcodeGraphics.defaultFont;
        }

        //draw border for measurement graphics
        internal static void DrawBorder(Graphics g, float left, float top, float width, float height, float borderWidth, Color borderColor, BorderStyle borderStyle)
        {
            // BorderStyle.None draws nothing.
            if (borderStyle != BorderStyle.None)
            {
                // The page unit and scale are switched to pixels at scale 1 so that left, top,
                // width, height and borderWidth are all read as pixels. The original values are
                // restored after drawing.
                GraphicsUnit pageUnit = g.PageUnit;
                float pageScale = g.PageScale;
                g.PageUnit = GraphicsUnit.Pixel;
                g.PageScale = 1f;
                using (Pen pen = new Pen(borderColor, borderWidth))
                {
                    pen.DashStyle = BarcodeGraphics.ToDashStyle(borderStyle);
                    // Subtracting 1 keeps the outline inside a width by height pixel area, because
                    // DrawRectangle covers one pixel beyond its given size on the right and
                    // bottom.
                    g.DrawRectangle(pen, left, top, width - 1f, height - 1f);
                }
                g.PageUnit = pageUnit;
                g.PageScale = pageScale;
            }
        }

        //return dashstyle by borderStyle
        internal static DashStyle ToDashStyle(BorderStyle borderStyle)
        {
            // Maps each named border style to the DashStyle of the same name.
            if (borderStyle == BorderStyle.Solid)
            {
                return System.Drawing.Drawing2D.DashStyle.Solid;
            }
            if (borderStyle == BorderStyle.Dash)
            {
                return System.Drawing.Drawing2D.DashStyle.Dash;
            }
            if (borderStyle == BorderStyle.Dot)
            {
                return System.Drawing.Drawing2D.DashStyle.Dot;
            }
            if (borderStyle == BorderStyle.DashDot)
            {
                return System.Drawing.Drawing2D.DashStyle.DashDot;
            }
            if (borderStyle == BorderStyle.DashDotDot)
            {
                return System.Drawing.Drawing2D.DashStyle.DashDotDot;
            }
            // Any value not named above, including None, falls back to Solid.
            return System.Drawing.Drawing2D.DashStyle.Solid;
        }

        //convert digital char to digital
        internal static int ToDigitValue(char digitalChar)
        {
            // Subtracts the code of '0', so '7' gives 7. The input is not checked, and 'A' would
            // give 17.
            return (int)(digitalChar - '0');
        }

        //top edge of the bars in pixels
        internal virtual int GetTopEdge()
        {
            int top = this.topMarginPixels;
            // When a caption is drawn above the bars (Top or TopAndBottom), the bars move down by
            // the caption height, truncated to an int, plus the caption gap. For example, a margin
            // of 15, a caption of 12.6 and a gap of 1 give 15 + 12 + 1 = 28. Otherwise the bars
            // start at the top margin.
            if (this.HasCaption() && this.CaptionType != CaptionType.Bottom)
            {
                top += (int)this.captionHeight + this.captionSpacePixels;
            }
            return top;
        }

        internal SizeF MeasureText(string text)
        {
            // Measures on a screen Graphics set to pixel unit at scale 1, so the result is in
            // screen pixels; that Graphics is disposed on return.
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                graphics.PageScale = 1f;
                graphics.PageUnit = GraphicsUnit.Pixel;
                return this.MeasureText(graphics, text);
            }
        }

        internal SizeF MeasureText(Graphics graphics, string text)
        {
            // The alignment is set first because TextFormat is shared and may hold another
            // caller's alignment.
            BarcodeGraphics.ApplyTextAlignment(this.CodeTextAlignmentValue);
            // Size.Ceiling rounds each dimension up, so a 61.7 by 13.2 measurement becomes 62 by
            // 14.
            return Size.Ceiling(graphics.MeasureString(text, this.CodeTextFontValue, PointF.Empty, BarcodeGraphics.TextFormat));
        }

        internal SizeF MeasureCaption()
        {
            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                graphics.PageScale = 1f;
                graphics.PageUnit = GraphicsUnit.Pixel;
                return this.MeasureCaption(graphics);
            }
        }

        internal SizeF MeasureCaption(Graphics graphics)
        {
            // Same steps as MeasureText, but uses the caption text, caption font and caption
            // alignment.
            BarcodeGraphics.ApplyTextAlignment(this.captionAlignment);
            return Size.Ceiling(graphics.MeasureString(this.captionText, this.captionFont, PointF.Empty, BarcodeGraphics.TextFormat));
        }

        //draw the caption above and/or below the bars
        internal void DrawCaption(Graphics graphics, float bottomY, float width)
        {
            // Nothing is drawn unless HasCaption is true.
            if (this.HasCaption())
            {
                BarcodeGraphics.ApplyTextAlignment(this.captionAlignment);
                using (SolidBrush brush = new SolidBrush(this.foreColorValue))
                {
                    // Both copies share this rectangle. It starts at the left margin, is width
                    // wide and is captionHeight high, using the height from the last ComputeHeight
                    // run. The top copy sits at the top margin.
                    RectangleF rect = new RectangleF((float)this.leftMarginPixels, (float)this.topMarginPixels, width, this.captionHeight);
                    if (this.captionType == CaptionType.Top || this.captionType == CaptionType.TopAndBottom)
                    {
                        graphics.DrawString(this.captionText, this.captionFont, brush, rect, BarcodeGraphics.TextFormat);
                    }
                    if (this.captionType == CaptionType.Bottom || this.captionType == CaptionType.TopAndBottom)
                    {
                        // The bottom copy is moved to bottomY and keeps the same left edge, width
                        // and height.
                        rect.Y = bottomY;
                        graphics.DrawString(this.captionText, this.captionFont, brush, rect, BarcodeGraphics.TextFormat);
                    }
                }
            }
        }

        internal void DrawCodeText(Graphics graphics, string text, RectangleF rect)
        {
            // The alignment is reset before drawing because TextFormat is shared across instances.
            BarcodeGraphics.ApplyTextAlignment(this.CodeTextAlignmentValue);
            using (SolidBrush brush = new SolidBrush(this.foreColorValue))
            {
                graphics.DrawString(text, this.CodeTextFontValue, brush, rect, BarcodeGraphics.TextFormat);
            }
        }

        internal void DrawLabels(Graphics graphics, float top, float width, string checkSum)
        {
            // Overload that draws CurrentData as the code text.
            this.DrawLabels(graphics, top, width, this.CurrentData, checkSum);
        }

        //draw code text, caption and notice text
        internal void DrawLabels(Graphics graphics, float top, float width, string text, string checkSum)
        {
            // The labels are as wide as the full width minus both side margins. The caption
            // position starts at the bottom of the bars, which is top plus GetCodeTextSpacing (the
            // bar height unless a derived type overrides it).
            float textWidth = width - this.leftMarginPixels - this.rightMarginPixels;
            float captionTop = top + this.GetCodeTextSpacing();
            if (this.CodeTextVisible)
            {
                // The checksum is appended only when the code text is shown as a symbol, the
                // checksum is enabled and a non-null checksum is supplied; for example "1234" with
                // checksum "5" is drawn as "12345".
                if (this.CodeTextAsSymbol && this.EnableCheckSum && checkSum != null)
                {
                    text += checkSum;
                }
                RectangleF rect = RectangleF.Empty;
                rect.X = (float)this.leftMarginPixels;
                // Example: with top 15, bars 45 and a code-text gap of 1, the text box starts at y
                // 61 and is codeTextHeight high. With a height of 14, the caption position then
                // becomes 75.
                rect.Y = top + this.GetCodeTextSpacing() + this.codeTextSpacePixels;
                rect.Height = this.codeTextHeight;
                rect.Width = textWidth;
                this.DrawCodeText(graphics, text, rect);
                captionTop += this.codeTextSpacePixels + this.codeTextHeight;
            }
            else
            {
                // With the code text hidden, the bottom caption sits one caption gap below the
                // bars. When it is shown, the caption follows directly under the code text with no
                // caption gap.
                captionTop += this.captionSpacePixels;
            }
            // DrawCaption draws the top copy at the top margin, independent of captionTop, which
            // only places the bottom copy.
            this.DrawCaption(graphics, captionTop, textWidth);
            this.DrawCodeTextArea(graphics);
        }

        internal static void ApplyTextAlignment(TextAlignment alignment)
        {
            // Vertical alignment is always Center. Horizontally, Left maps to Near and Center to
            // Center.
            if (alignment == TextAlignment.Left)
            {
                BarcodeGraphics.TextFormat.LineAlignment = StringAlignment.Center;
                BarcodeGraphics.TextFormat.Alignment = StringAlignment.Near;
                return;
            }
            if (alignment == TextAlignment.Center)
            {
                BarcodeGraphics.TextFormat.LineAlignment = StringAlignment.Center;
                BarcodeGraphics.TextFormat.Alignment = StringAlignment.Center;
                return;
            }
            // Any other alignment value maps to Far.
            BarcodeGraphics.TextFormat.LineAlignment = StringAlignment.Center;
            BarcodeGraphics.TextFormat.Alignment = StringAlignment.Far;
        }

        //move and rotate the graphics to the barcode origin
        internal static void ApplyOrientation(Graphics graphics, float orginX, float orginY, SizeF size, Orientation orientation)
        {
            // After the first translation the origin is the barcode's corner. Each rotation is
            // followed by a shift, expressed in the rotated space, so that a W by H barcode drawn
            // from 0,0 still lands right of and below that corner.
            graphics.TranslateTransform(orginX, orginY);
            // With y pointing down, 90 degrees turns a drawing point (x, y) into (H - y, x), so
            // the barcode fills an area H wide and W tall.
            if (orientation == Orientation.Angle90)
            {
                graphics.RotateTransform(90f);
                graphics.TranslateTransform(0f, -size.Height);
            }
            else if (orientation == Orientation.Angle180)
            {
                // 180 degrees turns (x, y) into (W - x, H - y), keeping the W by H area upside
                // down in place.
                graphics.RotateTransform(180f);
                graphics.TranslateTransform(-size.Width, -size.Height);
            }
            else if (orientation == Orientation.Angle270)
            {
                // 270 degrees turns (x, y) into (y, W - x), again an area H wide and W tall.
                graphics.RotateTransform(270f);
                graphics.TranslateTransform(-size.Width, 0f);
            }
        }

        internal static int GetOrientationAngle(Orientation orientation)
        {
            // Any value other than Angle0, Angle90 or Angle180 gives 270.
            if (orientation == Orientation.Angle0)
            {
                return 0;
            }
            if (orientation == Orientation.Angle90)
            {
                return 90;
            }
            if (orientation == Orientation.Angle180)
            {
                return 180;
            }
            return 270;
        }

        //scale factors to convert values from one unit to another
        internal static void GetUnitScale(GraphicsUnit sourceUnit, GraphicsUnit targetUnit, float dpiX, float dpiY, out float scaleX, out float scaleY)
        {
            // Multiplying a value in sourceUnit by the returned scale gives it in targetUnit.
            // Conversions to or from Pixel use the DPI; the others use fixed ratios from 1 inch =
            // 25.4 mm = 72 points = 300 Document units = 75 Display units. Pairs not listed, such
            // as equal units, leave both scales at 1.
            scaleX = 1f;
            scaleY = 1f;
            switch (sourceUnit)
            {
                case GraphicsUnit.Pixel:
                    switch (targetUnit)
                    {
                        case GraphicsUnit.Display:
                            // Example: at 96 dpi one pixel is 75 / 96 = 0.78 Display units, 25.4 /
                            // 96 ≈ 0.265 mm or 72 / 96 = 0.75 points.
                            scaleX = 75f / dpiX;
                            scaleY = 75f / dpiY;
                            break;
                        case GraphicsUnit.Inch:
                            scaleX = 1f / dpiX;
                            scaleY = 1f / dpiY;
                            break;
                        case GraphicsUnit.Document:
                            scaleX = 300f / dpiX;
                            scaleY = 300f / dpiY;
                            break;
                        case GraphicsUnit.Millimeter:
                            scaleX = 25.4f / dpiX;
                            scaleY = 25.4f / dpiY;
                            break;
                        case GraphicsUnit.Point:
                            scaleX = 72f / dpiX;
                            scaleY = 72f / dpiY;
                            break;
                    }
                    break;
                case GraphicsUnit.Point:
                    switch (targetUnit)
                    {
                        case GraphicsUnit.Pixel:
                            scaleX = dpiX / 72f;
                            scaleY = dpiY / 72f;
                            break;
                        case GraphicsUnit.Display:
                            scaleX = scaleY = 1.0416666f;
                            break;
                        case GraphicsUnit.Inch:
                            scaleX = scaleY = 0.013888889f;
                            break;
                        case GraphicsUnit.Document:
                            scaleX = scaleY = 4.1666665f;
                            break;
                        case GraphicsUnit.Millimeter:
                            scaleX = scaleY = 0.35277778f;
                            break;
                    }
                    break;
                case GraphicsUnit.Inch:
                    switch (targetUnit)
                    {
                        case GraphicsUnit.Pixel:
                            scaleX = dpiX;
                            scaleY = dpiY;
                            break;
                        case GraphicsUnit.Display:
                            scaleX = scaleY = 75f;
                            break;
                        case GraphicsUnit.Document:
                            scaleX = scaleY = 300f;
                            break;
                        case GraphicsUnit.Millimeter:
                            scaleX = scaleY = 25.4f;
                            break;
                        case GraphicsUnit.Point:
                            scaleX = scaleY = 72f;
                            break;
                    }
                    break;
                case GraphicsUnit.Document:
                    switch (targetUnit)
                    {
                        case GraphicsUnit.Pixel:
                            scaleX = dpiX / 300f;
                            scaleY = dpiY / 300f;
                            break;
                        case GraphicsUnit.Display:
                            scaleX = scaleY = 0.25f;
                            break;
                        case GraphicsUnit.Inch:
                            scaleX = scaleY = 0.0033333334f;
                            break;
                        case GraphicsUnit.Millimeter:
                            scaleX = scaleY = 0.08466666f;
                            break;
                        case GraphicsUnit.Point:
                            scaleX = scaleY = 0.24f;
                            break;
                    }
                    break;
                case GraphicsUnit.Millimeter:
                    switch (targetUnit)
                    {
                        case GraphicsUnit.Pixel:
                            // At 96 dpi the scale is 96 / 25.4 ≈ 3.78 pixels per millimetre, so
                            // the default 4 mm margin becomes 15.1 pixels before rounding.
                            scaleX = dpiX / 25.4f;
                            scaleY = dpiY / 25.4f;
                            break;
                        case GraphicsUnit.Display:
                            scaleX = scaleY = 2.952756f;
                            break;
                        case GraphicsUnit.Inch:
                            scaleX = scaleY = 0.03937008f;
                            break;
                        case GraphicsUnit.Point:
                            scaleX = scaleY = 2.8346457f;
                            break;
                    }
                    break;
                case GraphicsUnit.Display:
                    switch (targetUnit)
                    {
                        case GraphicsUnit.Pixel:
                            scaleX = dpiX / 75f;
                            scaleY = dpiY / 75f;
                            break;
                        case GraphicsUnit.Inch:
                            scaleX = scaleY = 0.013333334f;
                            break;
                        case GraphicsUnit.Document:
                            scaleX = scaleY = 4f;
                            break;
                        case GraphicsUnit.Millimeter:
                            scaleX = scaleY = 0.33866665f;
                            break;
                        case GraphicsUnit.Point:
                            scaleX = scaleY = 0.96f;
                            break;
                    }
                    break;
            }
        }

        //recalculate pixel values from unit values.
        private void ComputePixelMetrics(float dpiX, float dpiY)
        {
            float scaleX = 1f;
            float scaleY = 1f;
            // Each setting is converted from measureUnit to pixels, with horizontal values using
            // scaleX and vertical values using scaleY.
            BarcodeGraphics.GetUnitScale(this.measureUnit, GraphicsUnit.Pixel, dpiX, dpiY, out scaleX, out scaleY);
            // LayoutBars runs before the pixel fields below are refreshed, so while it runs they
            // still hold the previous render's values, or zero on the first.
            this.LayoutBars(scaleX, scaleY, dpiX, dpiY);
            // Math.Round with no mode rounds exact halves to the even neighbour. At 96 dpi in
            // millimetres the margins become 15, the bar height 45 and the 0.3 gaps 1.
            this.leftMarginPixels = (int)Math.Round((double)(scaleX * this.leftMargin), 0);
            this.rightMarginPixels = (int)Math.Round((double)(scaleX * this.rightMargin), 0);
            this.modulePixels = (int)Math.Round((double)(scaleX * this.moduleWidth), 0);
            // Enforces a one-pixel minimum: 0.3 mm at 30 dpi is 0.35 pixels, which rounds to 0 and
            // is raised to 1.
            if (this.modulePixels < 1)
            {
                this.modulePixels = 1;
            }
            this.topMarginPixels = (int)Math.Round((double)(scaleY * this.topMargin), 0);
            this.bottomMarginPixels = (int)Math.Round((double)(scaleY * this.bottomMargin), 0);
            // At 600 dpi the 12 mm default bar height is 283.46 pixels, which rounds to 283.
            this.barHeightPixels = (int)Math.Round((double)(scaleY * this.barHeightValue), 0);
            this.codeTextSpacePixels = (int)Math.Round((double)(scaleY * this.codeTextSpace), 0);
            this.captionSpacePixels = (int)Math.Round((double)(scaleY * this.captionSpace), 0);
        }

        /// <summary>
        /// Converts from pixels into unit, despite its name. For example, 192 pixels at 96 dpi with
        /// Inch gives 2. MeasureSize uses it to report sizes in the caller's unit.
        /// </summary>
        internal float ToPixels(float value, GraphicsUnit unit, float dpi)
        {
            float scaleX = 1f;
            float scaleY = 1f;
            BarcodeGraphics.GetUnitScale(GraphicsUnit.Pixel, unit, dpi, dpi, out scaleX, out scaleY);
            return value * scaleX;
        }

        /// <summary>
        /// Uses one DPI for both axes and returns the horizontal scale of the conversion.
        /// </summary>
        internal float ConvertX(float value, GraphicsUnit sourceUnit, GraphicsUnit targetUnit, float dpi)
        {
            float scaleX = 1f;
            float scaleY = 1f;
            BarcodeGraphics.GetUnitScale(sourceUnit, targetUnit, dpi, dpi, out scaleX, out scaleY);
            return value * scaleX;
        }

        /// <summary>
        /// Same as ConvertX but returns the vertical scale; since both axes get the same dpi, the
        /// two only differ for DPI-free pairs, where they match anyway.
        /// </summary>
        internal float ConvertY(float value, GraphicsUnit sourceUnit, GraphicsUnit targetUnit, float dpi)
        {
            float scaleX = 1f;
            float scaleY = 1f;
            BarcodeGraphics.GetUnitScale(sourceUnit, targetUnit, dpi, dpi, out scaleX, out scaleY);
            return value * scaleY;
        }

        internal float GetCodeTextHeight(Graphics graphics, bool convert)
        {
            // Font.GetHeight(Graphics) gives the line spacing in the Graphics' current page unit.
            float height = this.CodeTextFontValue.GetHeight(graphics);
            // With convert true, the height is treated as a measureUnit value and scaled to pixels
            // at the vertical DPI of the Graphics.
            if (convert)
            {
                height = this.ConvertY(height, this.measureUnit, GraphicsUnit.Pixel, graphics.DpiY);
            }
            return height;
        }

        /// <summary>
        /// Checks whether the data contains only characters that this barcode type can render.
        /// </summary>
        /// <param name="data">the data to check.</param>
        public virtual bool IsValidData(string data)
        {
            // The base check only looks at the characters; derived types can override this to add
            // their own rules.
            return this.HasValidCharacters(data);
        }

		internal virtual bool HasValidCharacters(string text)
		{
			// Null or empty text is rejected.
			if (text != null && text.Length != 0)
			{
				// Each character is searched for in the allowed set, and the first one missing
				// ends the loop with false. With a digits-only set, "12A" fails at 'A' and "120"
				// passes.
				string availableASCII = this.GetValidCharacters();
				int length = text.Length;
				for (int i = 0; i < length; i++)
				{
					if (availableASCII.IndexOf(text[i]) < 0)
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}
		internal bool HasCaption()
		{
			// A caption counts only when its type is not None and its text is non-empty; either
			// condition alone hides it.
			return this.captionType != CaptionType.None && this.captionText != null && this.captionText.Length > 0;
		}
		internal virtual float GetCodeTextSpacing()
		{
			// By default the labels start right below the bars; derived types can return a larger
			// offset.
			return this.barHeightPixels;
		}
		internal virtual float ComputeHeight(Graphics graphics)
		{
			// The height starts from both margins plus the bar area. At 96 dpi in millimetres this
			// gives 15 + 15 + 45 = 75 pixels.
			float num = this.topMarginPixels + this.bottomMarginPixels + this.GetCodeTextSpacing();
			// A single "Q" is measured to get one line of code text, and the height is stored even
			// when the code text is hidden.
			SizeF sizeF = this.MeasureText(graphics, "Q");
			this.codeTextHeight = sizeF.Height;
			// Visible code text adds its gap and its line, for example 1 + 14, giving 90.
			if (this.codeTextVisible)
			{
				num += this.codeTextSpacePixels + this.codeTextHeight;
			}
			if (this.HasCaption())
			{
				SizeF sizeF2 = this.MeasureCaption(graphics);
				this.captionHeight = sizeF2.Height;
				// A Top caption adds its height and one gap, a Bottom caption adds only its
				// height, and TopAndBottom adds two heights and one gap. For example, a 14 pixel
				// Top caption with gap 1 turns 90 into 105.
				if (this.captionType == CaptionType.Top)
				{
					num += this.captionHeight + this.captionSpacePixels;
				}
				else if (this.captionType == CaptionType.Bottom)
				{
					num += this.captionHeight;
				}
				else if (this.captionType == CaptionType.TopAndBottom)
				{
					num += 2f * this.captionHeight + this.captionSpacePixels;
				}
			}
			return num;
		}

		/// <summary>
		/// Measures the size of the barcode without render it.
		/// Slowly because the Graphics need to be initialized first.
		/// </summary>
		/// <param name="data">the data to measure size with.</param>
		/// <param name="MeasurementGraphics">a Graphics object for measurement use.</param>
		/// <param name="sizeUnit">the graphics unit of the return result</param>
		public SizeF MeasureSize(string data, Graphics MeasurementGraphics, GraphicsUnit sizeUnit)
		{
			// ResetBarcode runs before and after, so measuring leaves no per-render state behind.
			this.ResetBarcode();
			this.CurrentData = data;
			float num = 0f;
			float num2 = 0f;
			// Invalid data skips all measuring, and the result is 0 by 0.
			if (this.IsValidData(this.CurrentData))
			{
				this.ComputePixelMetrics(MeasurementGraphics.DpiX, MeasurementGraphics.DpiY);
				num = this.GetBarsWidth(true);
				num2 = this.ComputeHeight(MeasurementGraphics);
				// Width and height are converted from pixels into sizeUnit, each with its own axis
				// DPI. They describe the unrotated barcode, whatever Orientation is set.
				num = this.ToPixels(num, sizeUnit, MeasurementGraphics.DpiX);
				num2 = this.ToPixels(num2, sizeUnit, MeasurementGraphics.DpiY);
			}
			this.ResetBarcode();
			return new SizeF(num, num2);
		}

		/// <summary>
		/// create a memory graphs.
		/// </summary>
		internal Metafile CreateMetafile(Graphics graphics)
		{
			// The page scale and unit are set to pixels while the device context is held, then
			// restored after it is released.
			float pageScale = graphics.PageScale;
			GraphicsUnit pageUnit = graphics.PageUnit;
			graphics.PageScale = 1f;
			graphics.PageUnit = GraphicsUnit.Pixel;
			// The handle must be released before the Graphics is used again. The EmfPlusOnly
			// metafile takes that device as its reference for resolution and bounds.
			IntPtr hdc = graphics.GetHdc();
			Metafile result = new Metafile(hdc, EmfType.EmfPlusOnly);
			graphics.ReleaseHdc(hdc);
			graphics.PageScale = pageScale;
			graphics.PageUnit = pageUnit;
			return result;
		}

		/// <summary>
		/// create a metafile.
		/// </summary>
		internal Metafile CreateMetafile(SizeF size, float verticalResolution, float horizontialResolution)
		{
			Bitmap bitmap;
			// The bitmap serves only as the reference device for the metafile.
			if (this.orientationValue == Orientation.Angle0 || this.orientationValue == Orientation.Angle270)
			{
				bitmap = new Bitmap((int)size.Width, (int)size.Height);
			}
			else
			{
				bitmap = new Bitmap((int)size.Height, (int)size.Width);
			}
			// SetResolution takes horizontal first, while this method receives the vertical
			// resolution first.
			bitmap.SetResolution(horizontialResolution, verticalResolution);
			Graphics graphics = Graphics.FromImage(bitmap);
			graphics.PageScale = 1f;
			graphics.PageUnit = GraphicsUnit.Pixel;
			IntPtr hdc = graphics.GetHdc();
			Metafile result = new Metafile(hdc, EmfType.EmfPlusOnly);
			graphics.ReleaseHdc(hdc);
			graphics.Dispose();
			graphics = null;
			return result;
		}

		/// <summary>
		/// Render barcode into an stream with specified image format using specified image resolution.
		/// </summary>
		/// <param name="stream">the stream to save the barcode image to.</param>
		/// <param name="data">Render the barcode with these data.</param>
		/// <param name="verticalResolution">Specifies the vertical resolution in dpi (dots per inch).</param>
		/// <param name="horizontialResolution">Specifies the horizontal resolution in dpi (dots per inch).</param>
		/// <param name="format">the image file format to save as.</param>
		public void SaveAsImage(Stream stream, string data, int verticalResolution, int horizontialResolution, ImageFormat format)
		{
			// Nothing is written to the stream when the data is invalid. The resolutions are
			// passed vertical first, and render replaces negative values with 600.
			this.ResetBarcode();
			if (this.IsValidData(data))
			{
				this.CurrentData = data;
				Bitmap bitmap = this.render(data, (float)verticalResolution, (float)horizontialResolution);
				bitmap.Save(stream, format);
			}
			this.ResetBarcode();
		}

		/// <summary>
		/// Render barcode into a file with specified image format using specified image resolution.
		/// </summary>
		/// <param name="fileName">the fileName including full path to save the barcode image to.</param>
		/// <param name="data">Render the barcode with these data.</param>
		/// <param name="verticalResolution">Specifies the vertical resolution in dpi (dots per inch).</param>
		/// <param name="horizontialResolution">Specifies the horizontal resolution in dpi (dots per inch).</param>
		/// <param name="format">the image file format to save as.</param>
		public void SaveAsImage(string fileName, string data, int verticalResolution, int horizontialResolution, ImageFormat format)
		{
			this.ResetBarcode();
			if (this.IsValidData(data))
			{
				this.CurrentData = data;
				Bitmap bitmap = null;
				try
				{
					try
					{
						bitmap = this.render(data, (float)verticalResolution, (float)horizontialResolution);
						if (bitmap != null)
						{
							// For JPEG the image is saved through the encoder at index 1 of the
							// installed list, with quality 100. Other formats use the default Save
							// for that format.
							if (format == ImageFormat.Jpeg)
							{
								ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
								EncoderParameters encoderParameters = new EncoderParameters();
								encoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
								bitmap.Save(fileName, imageEncoders[1], encoderParameters);
							}
							else
							{
								bitmap.Save(fileName, format);
							}
						}
					}
					catch
					{
						// On failure the per-render state is cleared and the original exception is
						// rethrown; the finally block still disposes the bitmap.
						this.ResetBarcode();
						throw;
					}
				}
				finally
				{
					if (bitmap != null)
					{
						bitmap.Dispose();
					}
				}
			}
			this.ResetBarcode();
		}

		/// <summary>
		/// Render barcode into a graphics.
		/// </summary>
		/// <param name="g">a graphics for the barcode to render into.</param>
		/// <param name="data">Render the barcode with these data.</param>
		/// <param name="orginX">coordinate x of the barcode left top corner.</param>
		/// <param name="orginY">coordinate y of the barcode left top corner.</param>
		/// <param name="orginUnit">the unit of the coordinate x,y, and barcode width and height, 'Document' is same as unit of current rendering context usually.</param>
		public virtual void Render(Graphics g, string data, float orginX, float orginY, GraphicsUnit orginUnit)
		{
			this.ResetBarcode();
			if (this.IsValidData(data))
			{
				this.CurrentData = data;
				GraphicsUnit pageUnit = g.PageUnit;
				// The caller's page unit is switched to pixels for measuring and drawing, and the
				// finally block puts it back even if drawing throws.
				g.PageUnit = GraphicsUnit.Pixel;
				try
				{
					SizeF size;
					this.GetBarcodeSize(g, out size);
					// The origin is converted from orginUnit into pixels at the Graphics DPI,
					// while the barcode size is already in pixels from GetBarcodeSize.
					orginX = this.ConvertX(orginX, orginUnit, GraphicsUnit.Pixel, g.DpiX);
					orginY = this.ConvertY(orginY, orginUnit, GraphicsUnit.Pixel, g.DpiY);
					this.renderDrawing(g, orginX, orginY, size, orginUnit, true);
				}
				finally
				{
					g.PageUnit = pageUnit;
				}
			}
			this.ResetBarcode();
		}

		/// <summary>
		/// Save barcode into a metafile. if data is invalid,do nothing, just return null reference.
		/// </summary>
		/// <param name="data">Render the barcode with these data.</param>
		/// <param name="verticalResolution">Specifies the vertical resolution in dpi (dots per inch).</param>
		/// <param name="horizontialResolution">Specifies the horizontal resolution in dpi (dots per inch).</param>
		public virtual Metafile SaveAsMetafile(string data, float verticalResolution, float horizontialResolution)
		{
			// Invalid data returns null.
			this.ResetBarcode();
			if (this.IsValidData(data))
			{
				this.CurrentData = data;
				// The size is measured on a screen Graphics, which is then disposed before the
				// metafile is created.
				Graphics graphics = Graphics.FromHwnd(IntPtr.Zero);
				graphics.PageScale = 1f;
				graphics.PageUnit = GraphicsUnit.Pixel;
				SizeF sizeF;
				this.GetBarcodeSize(graphics, out sizeF);
				graphics.Dispose();
				graphics = null;
				Metafile metafile = this.CreateMetafile(sizeF, verticalResolution, horizontialResolution);
				graphics = Graphics.FromImage(metafile);
				graphics.PageScale = 1f;
				graphics.PageUnit = GraphicsUnit.Pixel;
				// The background is filled by Clear, so renderDrawing is told not to paint it
				// again.
				graphics.Clear(this.backColorValue);
				this.renderDrawing(graphics, 0f, 0f, sizeF, GraphicsUnit.Pixel, false);
				graphics.Dispose();
				this.ResetBarcode();
				return metafile;
			}
			return null;
		}

		/// <summary>
		/// Save barcode into a metafile with measurement graphics resolution,amd if data is invalid,do nothing, just return null reference.
		/// </summary>
		/// <param name="data">Render the barcode with these data.</param>
		/// <param name="MeasurementGraphics">graphics to retrieve measurements from</param>
		public virtual Metafile SaveAsMetafile(string data, Graphics MeasurementGraphics)
		{
			this.ResetBarcode();
			if (this.IsValidData(data))
			{
				this.CurrentData = data;
				// The metafile uses the device of MeasurementGraphics as its reference, and the
				// size is measured on a Graphics opened on the metafile itself.
				Metafile metafile = this.CreateMetafile(MeasurementGraphics);
				Graphics graphics = Graphics.FromImage(metafile);
				graphics.PageScale = 1f;
				graphics.PageUnit = GraphicsUnit.Pixel;
				SizeF sizeF;
				this.GetBarcodeSize(graphics, out sizeF);
				graphics.Clear(this.backColorValue);
				this.renderDrawing(graphics, 0f, 0f, sizeF, GraphicsUnit.Pixel, false);
				graphics.Dispose();
				this.ResetBarcode();
				return metafile;
			}
			return null;
		}

		#endregion

		#region inner functions

		//get size.
		private void GetBarcodeSize(Graphics graphics, out SizeF rect)
		{
			// The order matters. ResetLayout comes first, then ComputePixelMetrics fills the pixel
			// fields and runs LayoutBars. GetBarsWidth and ComputeHeight only read the results of
			// those steps.
			rect = SizeF.Empty;

			//resource configuration.
			this.ResetLayout();

			//recalculate pixel value from unit value.
			this.ComputePixelMetrics(graphics.DpiX, graphics.DpiY);

			//get the width and height.
			rect.Width = this.GetBarsWidth(false);
			rect.Height = this.ComputeHeight(graphics);
		}

		//do rendering whitout any argument validation.
		//origin is on the unit of pixel.
		internal void renderDrawing(Graphics graphics, float orginX, float orginY, SizeF size, GraphicsUnit unit, bool drawBackGround)
		{
			//save current graphics state, and will restore at end of rendering.
			System.Drawing.Drawing2D.GraphicsContainer container = graphics.BeginContainer();
			// BeginContainer saves the Graphics state. The EndContainer in the finally block
			// undoes the quality hints, page settings and rotation, even if DrawBars throws.
			try
			{
				//set image quality.
				if (this.imageQualityValue == ImageQuality.AntiAlias)
				{
					// Only AntiAlias changes the rendering hints; any other quality leaves the
					// Graphics as the caller set it.
					graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
					graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
				}
				// Pixel unit and the orientation transform are set before drawing, so DrawBars
				// always works in pixels with the barcode's corner at 0,0.
				graphics.PageScale = 1f;
				graphics.PageUnit = GraphicsUnit.Pixel;
				BarcodeGraphics.ApplyOrientation(graphics, orginX, orginY, size, this.orientationValue);
				if (drawBackGround)
				{
					using (SolidBrush solidBrush = new SolidBrush(this.backColorValue))
					{
						graphics.FillRectangle(solidBrush, 0f, 0f, size.Width, size.Height);
					}
				}
				this.DrawBars(graphics, size.Width);
			}
			finally
			{
				graphics.EndContainer(container);
			}
		}

		//render the bitmap of the graphics with resolution configured.
		private Bitmap render(string data, float verticalResolution, float horizontialResolution)
		{
			//set default resolution.
			if (verticalResolution < 0)
			{
				// Only negative resolutions are replaced with 600 dpi; zero is kept as given.
				verticalResolution = 600;
			}
			if (horizontialResolution < 0)
			{
				horizontialResolution = 600;
			}
			//get size info.
			Graphics graphics = Graphics.FromHwnd(IntPtr.Zero);
			// The size is measured on a screen Graphics, so the bitmap's pixel dimensions follow
			// the screen DPI rather than the requested resolution.
			graphics.PageScale = 1f;
			graphics.PageUnit = GraphicsUnit.Pixel;
			SizeF sizeF;
			this.GetBarcodeSize(graphics, out sizeF);
			graphics.Dispose();

			//create a bitmap.
			Bitmap bitmap;
			//set bitmap size with desired orientation.
			if (this.orientationValue == Orientation.Angle0 || this.orientationValue == Orientation.Angle180)
			{
				// At 0 and 180 degrees the bitmap keeps the measured width and height, truncated
				// to whole pixels, so 240.7 becomes 240. At 90 and 270 degrees the two are swapped
				// to match ApplyOrientation.
				bitmap = new Bitmap((int)sizeF.Width, (int)sizeF.Height);
			}
			else
			{
				bitmap = new Bitmap((int)sizeF.Height, (int)sizeF.Width);
			}
			bitmap.SetResolution(horizontialResolution, verticalResolution);
			graphics = Graphics.FromImage(bitmap);
			graphics.PageScale = 1f;
			graphics.PageUnit = GraphicsUnit.Pixel;

			// Clear fills the background, so renderDrawing is told not to paint it again. The
			// caller owns the returned bitmap.
			graphics.Clear(this.backColorValue);
			this.renderDrawing(graphics, 0f, 0f, sizeF, GraphicsUnit.Pixel, false);
			graphics.Dispose();
			return bitmap;
		}
		#endregion
    }
}
