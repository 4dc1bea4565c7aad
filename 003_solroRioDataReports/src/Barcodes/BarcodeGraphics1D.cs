/*
 * Provides the shared layout and drawing machinery for one-dimensional barcodes. Subclasses supply
 * the character set, the bar widths and the bar drawing, while this base class converts sizes from
 * the configured unit into device pixels, measures text and caption heights, and places the
 * human-readable text and caption around the bars. A render runs in a fixed order: the code is
 * validated against the subclass's character set, SetDataLayout turns margins, module, bar height
 * and gaps into pixel fields, MeasureWidth and MeasureHeight compute the image size, and the
 * drawing helpers then use the heights MeasureHeight cached. CalculateSize runs the same
 * measurement only to report a size in a requested unit. SaveAsBitmap measures on a throwaway 1×1
 * bitmap before painting into a bitmap of the measured size. All text goes through one static
 * StringFormat whose alignment is rewritten before every measure or draw call.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Text;

namespace solroRio.DataReports.Barcodes
{
    /// <summary>
    /// Represents base barcode object 
    /// </summary>
    public abstract class BarcodeGraphics1D : BarcodeGraphics
    {
        /// <summary>
        /// Static lookup strings that subclasses can combine into the character set returned by
        /// GetValidCharSet, which IsValidCharSet searches one character at a time.
        /// </summary>
        internal static string Digits = "0123456789";
        internal static string UpperCaseLetters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        internal static string LowerCaseLetters = "abcdefghijklmnopqrstuvwxyz";
        /// <summary>
        /// Built from an empty exclusion list with count 128, so it holds the characters with codes
        /// 1 through 127 (127 characters); code 0 is never included because BuildCharacterSet
        /// starts at 1.
        /// </summary>
        internal static string AsciiCharacters = BarcodeGraphics1D.BuildCharacterSet("", 128);
        /// <summary>
        /// One instance is shared by every barcode object and every text call. ApplyTextAlignment
        /// overwrites its alignment in place, so each measure or draw call has to apply its own
        /// alignment first, or it inherits whatever the previous call left behind.
        /// </summary>
        internal static StringFormat TextFormat;
        /// <summary>
        /// Created lazily by CreateDefaultFont and then handed to every object that falls back to
        /// the default, so it is shared rather than owned by any one barcode.
        /// </summary>
        private static Font defaultFont;
        private bool codeTextVisible;
        internal Font codeTextFont;
        private Font captionFont;
        internal bool codeTextAsSymbol;
        private bool enableCheckSum = true;
        private float captionSpace;
        private string captionText = string.Empty;
        private float codeTextSpace;
        /// <summary>
        /// Narrowest bar width, in Unit. The Module setter keeps it positive, and SetDataLayout
        /// converts it into moduleWidthPixels.
        /// </summary>
        internal float module;
        internal float barHeight;
        internal TextAlignment codeTextAlignment;
        private TextAlignment captionAlignment;
        private CaptionType captionType;
        /// <summary>
        /// These integer pixel fields are computed only by SetDataLayout from the unit-based
        /// settings. They keep their old values after a setting changes until SetDataLayout runs
        /// again.
        /// </summary>
        internal int tallBarHeightPixels;
        internal int moduleWidthPixels;
        internal int barTopPixels;
        internal int leftMarginPixels;
        internal int bottomMarginPixels;
        internal int rightMarginPixels;
        internal int codeTextGapPixels;
        /// <summary>
        /// Measured text heights in pixels, written by MeasureHeight. captionHeight is only
        /// rewritten when HasCaption is true, so otherwise it keeps its previous value.
        /// </summary>
        internal float codeTextHeight;
        internal float captionHeight;
        internal int captionGapPixels;

        static BarcodeGraphics1D()
        {
            // Starts from a copy of the typographic format. NoClip lets text that is wider or
            // taller than its layout rectangle still draw in full. The Far line alignment set here
            // lasts only until the first ApplyTextAlignment call, which always sets Center.
            TextFormat = new StringFormat(StringFormat.GenericTypographic);
            TextFormat.Alignment = StringAlignment.Center;
            TextFormat.LineAlignment = StringAlignment.Far;
            TextFormat.FormatFlags |= StringFormatFlags.NoClip;
        }

        /// <summary>
        /// Double-checked locking: the unlocked null test skips the lock once the font exists, and
        /// the second test inside the lock stops two threads that both saw null from each creating
        /// a font. Every caller receives the same Font instance.
        /// </summary>
        internal static Font CreateDefaultFont()
        {
            if (BarcodeGraphics1D.defaultFont == null)
            {
                lock(typeof(BarcodeGraphics1D))
                {
                    if (BarcodeGraphics1D.defaultFont == null)
                    {                            
                        // The size is given in millimetres, so the font keeps a fixed physical
                        // height regardless of the Unit chosen for the barcode.
                        BarcodeGraphics1D.defaultFont = new Font("Courier New", 3f, GraphicsUnit.Millimeter);
                    }                        
                }                    
            }                
            return BarcodeGraphics1D.defaultFont;
        }

        internal abstract void ConvertUnits(float pixelsPerPixelX, float pixelsPerPixelY, float dpiX, float dpiY);
        internal abstract string GetValidCharSet();

        /// <summary>
        /// Draws barcode image
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="width"></param>
        internal abstract void DrawBarcode(Graphics graphics, float width);
        internal abstract float MeasureWidth(bool full);
        internal abstract void IntializeData();
        internal abstract void Reset();

        internal BarcodeGraphics1D()
        {
            // Both fonts start as the shared default instance. All the numeric defaults below are
            // plain numbers that SetDataLayout interprets in Unit, here millimetres; for example,
            // at 96 dpi the 0.3 module becomes 0.3 × 96 / 25.4 ≈ 1.13, which rounds to 1 pixel.
            codeTextFont = CreateDefaultFont();
            codeTextVisible = false;
            codeTextAlignment = TextAlignment.Center;
            captionText = string.Empty;
            captionSpace = 0.3f;
            captionAlignment = TextAlignment.Center;
            captionType = CaptionType.None;
            captionFont = CreateDefaultFont();
            enableCheckSum = true;
            codeTextAsSymbol = false;
            LeftMargin = 4f;
            TopMargin = 4f;
            RightMargin = 4f;
            BottomMargin = 4f;
            barHeight = 12f;
            module = 0.3f;
            codeTextSpace = 0.3f;
            Unit = GraphicsUnit.Millimeter;
        }

        [DefaultValue(typeof(float), "12"), Category("Bar")]
        [XmlName("BarHeight")]
        public virtual float BarHeight
        {
            get
            {
                return this.barHeight;
            }
            set
            {
                this.barHeight = value;
            }
        }

        [DefaultValue(true), Category("Bar")]
        [XmlName("EnableCheckSum")]
        public virtual bool EnableCheckSum
        {
            get
            {
                return this.enableCheckSum;
            }
            set
            {
                this.enableCheckSum = value;
            }
        }

        [DefaultValue(typeof(float), "0.3"), Category("Bar")]
        [XmlName("Module")]
        public virtual float Module
        {
            get
            {
                return this.module;
            }
            set
            {
                // Zero or negative values are silently ignored and the previous width is kept, so
                // the module never becomes non-positive through this setter.
                if (value > 0f)
                {
                    this.module = value;
                }
            }
        }

        [DefaultValue(typeof(Font),"Courier New, 3mm"), Category("CodeText")]
        [XmlName("CodeTextFont")]
        public Font CodeTextFont
        {
            get
            {
                return this.codeTextFont;
            }
            set
            {
                // Assigning null resets the property to the shared default font instead of storing
                // null, so the measuring and drawing code can always use codeTextFont.
                if (value != null)
                {
                    this.codeTextFont = value;
                }
                else
                {
                    this.codeTextFont = CreateDefaultFont();
                }
            }
        }
        [DefaultValue(false), Category("CodeText")]
        [XmlName("CodeTextVisible")]
        public bool CodeTextVisible
        {
            get
            {
                return this.codeTextVisible;
            }
            set
            {
                this.codeTextVisible = value;
            }
        }

        [DefaultValue(typeof(float), "0.3"), Category("CodeText")]
        [XmlName("CodeTextSpace")]
        public float CodeTextSpace
        {
            get
            {
                return this.codeTextSpace;
            }
            set
            {
                this.codeTextSpace = value;
            }
        }

        [DefaultValue(typeof(TextAlignment), "Center"), Category("CodeText")]
        [XmlName("CodeTextAlignment")]
        internal virtual TextAlignment CodeTextAlignment
        { 
            get
            {
                return this.codeTextAlignment;
            }
            set
            {
                this.codeTextAlignment = value;
            }
        }

        [DefaultValue(false), Category("CodeText")]
        [XmlName("CodeTextAsSymbol")]
        public virtual bool CodeTextAsSymbol
        {
            get
            {
                return this.codeTextAsSymbol;
            }
            set
            {
                this.codeTextAsSymbol = value;
            }
        }

        [XmlName("CaptionText"),Category("Caption")]
        internal string CaptionText
        {
            get
            {
                return this.captionText;
            }
            set
            {
                this.captionText = value;
            }
        }

        [XmlName("CaptionSpace"), Category("Caption")]
        [DefaultValue(typeof(float), "0.3")]
        internal float CaptionSpace
        {
            get
            {
                return this.captionSpace;
            }
            set
            {
                this.captionSpace = value;
            }
        }
        [XmlName("CaptionAlignment"), Category("Caption")]
        [DefaultValue(typeof(TextAlignment), "Center")]
        internal TextAlignment CaptionAlignment
        {
            get
            {
                return this.captionAlignment;
            }
            set
            {
                this.captionAlignment = value;
            }
        }
        [DefaultValue(typeof(Font), "Courier New, 3mm"), Category("Caption")]
        [XmlName("CaptionFont")]
        internal Font CaptionFont
        {
            get
            {
                return this.captionFont;
            }
            set
            {
                if (value != null)
                {
                    this.captionFont = value;
                }
                else
                {
                    this.captionFont = CreateDefaultFont();
                }
            }
        }

        [Category("Caption")]
        [XmlName("CaptionType")]
        [DefaultValue(typeof(CaptionType),"None")]
        internal CaptionType CaptionType
        {
            get
            {
                return this.captionType;
            }
            set
            {
                this.captionType = value;
            }
        }

        /// <summary>
        /// Subtracts the code of '0', so '7' gives 7. There is no range check: a character outside
        /// '0'–'9' gives a value outside 0–9, for example 'A' gives 17.
        /// </summary>
        internal static int CharToDigit(char character)
        {
            return (int)(character - '0');
        }

        /// <summary>
        /// Appends every character from code 1 up to count − 1 that does not appear in excluded.
        /// The capacity is set to count up front, so the builder does not need to grow while it
        /// appends.
        /// </summary>
        private static string BuildCharacterSet(string excluded, int count)
        {
            StringBuilder builder = new StringBuilder(count);
            for (int i = 1; i < count; i++)
            {
                char character = (char)i;
                if (excluded.IndexOf(character) < 0)
                {
                    builder.Append(character);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Returns the pixel row where the bars start. When a caption exists and is drawn above the
        /// bars (Top or TopAndBottom), the caption height is truncated to whole pixels and added
        /// together with the caption gap. Example: top margin 15, caption height 18.0, gap 1 gives
        /// 34.
        /// </summary>
        internal virtual int GetBarTopInPixel()
        {
            int num = this.barTopPixels;
            if (this.HasCaption() && this.CaptionType != CaptionType.Bottom)
            {
                num += (int)this.captionHeight + this.captionGapPixels;
            }
            return num;
        }

        /// <summary>
        /// Measures with a temporary pixel-unit Graphics from Helper and disposes it, for callers
        /// that have no Graphics of their own.
        /// </summary>
        internal SizeF MeasureText(string text)
        {
            SizeF result;
            using (Graphics graphics = Helper.CreateGraphics())
            {
                graphics.PageScale = 1f;
                graphics.PageUnit = GraphicsUnit.Pixel;
                result = this.MeasureText(graphics, text);
            }
            return result;
        }

        /// <summary>
        /// Applies the code-text alignment to the shared format before measuring. Size.Ceiling
        /// rounds both dimensions up to whole pixels, so a 41.2 × 17.3 measurement becomes 42 × 18.
        /// </summary>
        internal SizeF MeasureText(Graphics graphics, string text)
        {
            BarcodeGraphics1D.ApplyTextAlignment(this.codeTextAlignment);
            return Size.Ceiling(graphics.MeasureString(text, this.codeTextFont, PointF.Empty, BarcodeGraphics1D.TextFormat));
        }

        internal SizeF MeasureCaption()
        {
            SizeF result;
            using (Graphics graphics = Helper.CreateGraphics())
            {
                graphics.PageScale = 1f;
                graphics.PageUnit = GraphicsUnit.Pixel;
                result = this.MeasureCaption(graphics);
            }
            return result;
        }

        /// <summary>
        /// Same as MeasureText but uses the caption's text, font and alignment. An empty caption
        /// still yields the font's line height.
        /// </summary>
        internal SizeF MeasureCaption(Graphics graphics)
        {
            BarcodeGraphics1D.ApplyTextAlignment(this.captionAlignment);
            return Size.Ceiling(graphics.MeasureString(this.captionText, this.captionFont, PointF.Empty, BarcodeGraphics1D.TextFormat));
        }

        /// <summary>
        /// Does nothing unless HasCaption is true. The third argument is used as the width of the
        /// layout rectangle. A top caption is drawn at the top margin (barTopPixels), and a bottom
        /// caption reuses the same rectangle moved down to the given top. TopAndBottom draws the
        /// same text twice. Its height comes from captionHeight, so MeasureHeight must have run
        /// first.
        /// </summary>
        internal void DrawCaption(Graphics graphics, float top, float height)
        {
            if (this.HasCaption())
            {
                BarcodeGraphics1D.ApplyTextAlignment(this.captionAlignment);
                using (SolidBrush solidBrush = new SolidBrush(base.ForeColor))
                {
                    // X is the left margin and Y is the top margin, so a top caption occupies the
                    // band that GetBarTopInPixel reserves above the bars.
                    RectangleF layoutRectangle = new RectangleF((float)this.leftMarginPixels, (float)this.barTopPixels, height, this.captionHeight);
                    if (this.captionType == CaptionType.Top || this.captionType == CaptionType.TopAndBottom)
                    {
                        graphics.DrawString(this.captionText, this.captionFont, solidBrush, layoutRectangle, BarcodeGraphics1D.TextFormat);
                    }
                    if (this.captionType == CaptionType.Bottom || this.captionType == CaptionType.TopAndBottom)
                    {
                        layoutRectangle.Y = top;
                        graphics.DrawString(this.captionText, this.captionFont, solidBrush, layoutRectangle, BarcodeGraphics1D.TextFormat);
                    }
                }
            }
        }

        /// <summary>
        /// Alignment is applied first because TextFormat is shared. A new brush in the current
        /// ForeColor is created and disposed for each call.
        /// </summary>
        internal void DrawCodeText(Graphics graphics, string text, RectangleF bounds)
        {
            BarcodeGraphics1D.ApplyTextAlignment(this.codeTextAlignment);
            using (SolidBrush solidBrush = new SolidBrush(base.ForeColor))
            {
                graphics.DrawString(text, this.codeTextFont, solidBrush, bounds, BarcodeGraphics1D.TextFormat);
            }
        }

        /// <summary>
        /// Draws the text and caption for the object's current Code. The digit is passed through
        /// unchanged and may be null.
        /// </summary>
        internal void DrawBarcodeWithText(Graphics graphics, float top, float width, string digit)
        {
            this.DrawBarcodeWithCheckSum(graphics, top, width, base.Code, digit);
        }

        /// <summary>
        /// Lays out everything below the bars. The usable width excludes both side margins, and num
        /// starts at the bottom edge of the tall bars (top + bar height). Both codeTextHeight and
        /// the pixel gaps must already be set by SetDataLayout and MeasureHeight.
        /// </summary>
        internal void DrawBarcodeWithCheckSum(Graphics graphics, float top, float width, string code, string digit)
        {
            float width2 = width - (float)this.leftMarginPixels - (float)this.rightMarginPixels;
            float num = top + this.TallBarHeightInPixel();
            if (this.codeTextVisible)
            {
                // The check digit is appended only to the displayed string, and only when
                // text-as-symbol mode, checksums and a non-null digit all apply. The change goes
                // to the local parameter, so base.Code is untouched.
                if (this.codeTextAsSymbol && this.enableCheckSum && digit != null)
                {
                    code += digit;
                }
                RectangleF empty = RectangleF.Empty;
                empty.X = (float)this.leftMarginPixels;
                // The text band starts one code-text gap below the bars and is exactly one
                // measured text line tall. After drawing it, num moves past that gap and the text
                // line, so the bottom caption lands right under the text.
                empty.Y = top + this.TallBarHeightInPixel() + (float)this.codeTextGapPixels;
                empty.Height = this.codeTextHeight;
                empty.Width = width2;
                this.DrawCodeText(graphics, code, empty);
                num += (float)this.codeTextGapPixels + this.codeTextHeight;
            }
            else
            {
                // With the text hidden, the bottom caption is placed one caption gap below the
                // bars instead.
                num += (float)this.captionGapPixels;
            }
            this.DrawCaption(graphics, num, width2);
        }

        /// <summary>
        /// Rewrites the shared TextFormat in place. Line alignment is always vertical centre. Left
        /// maps to Near, Center maps to Center, and every other value, including any value not
        /// declared in the enum, maps to Far (right-aligned).
        /// </summary>
        internal static void ApplyTextAlignment(TextAlignment alignment)
        {
            switch (alignment)
            {
                case TextAlignment.Left:
                    BarcodeGraphics1D.TextFormat.LineAlignment = StringAlignment.Center;
                    BarcodeGraphics1D.TextFormat.Alignment = StringAlignment.Near;
                    return;
                case TextAlignment.Center:
                    BarcodeGraphics1D.TextFormat.LineAlignment = StringAlignment.Center;
                    BarcodeGraphics1D.TextFormat.Alignment = StringAlignment.Center;
                    return;
                default:
                    BarcodeGraphics1D.TextFormat.LineAlignment = StringAlignment.Center;
                    BarcodeGraphics1D.TextFormat.Alignment = StringAlignment.Far;
                    return;
            }
        }

        /// <summary>
        /// Moves the origin to (x, y) and rotates, then shifts so the rotated barcode's bounding
        /// box starts at that origin. Example for Angle90 with a 200 × 50 size: a local point (u,
        /// v) lands at (50 − v, u), filling a box 50 wide and 200 tall. That is why SaveAsBitmap
        /// swaps width and height for 90 and 270. Unrecognised values only translate.
        /// </summary>
        internal static void RotateToOrientation(Graphics graphics, float x, float y, SizeF size, Orientation orientation)
        {
            switch (orientation)
            {
                case Orientation.Angle0:
                    graphics.TranslateTransform(x, y);
                    return;
                case Orientation.Angle90:
                    graphics.TranslateTransform(x, y);
                    graphics.RotateTransform(90f);
                    graphics.TranslateTransform(0f, -size.Height);
                    return;
                case Orientation.Angle180:
                    graphics.TranslateTransform(x, y);
                    graphics.RotateTransform(180f);
                    graphics.TranslateTransform(-size.Width, -size.Height);
                    return;
                case Orientation.Angle270:
                    graphics.TranslateTransform(x, y);
                    graphics.RotateTransform(270f);
                    graphics.TranslateTransform(-size.Width, 0f);
                    return;
                default:
                    graphics.TranslateTransform(x, y);
                    return;
            }
        }

        /// <summary>
        /// Maps the three named orientations to 0, 90 and 180 degrees. Every other value, Angle270
        /// included, returns 270.
        /// </summary>
        internal static int OrientationToAngle(Orientation orientation_obj)
        {
            switch (orientation_obj)
            {
                case Orientation.Angle0:
                    return 0;
                case Orientation.Angle90:
                    return 90;
                case Orientation.Angle180:
                    return 180;
                default:
                    return 270;
            }
        }

        /// <summary>
        /// Returns the factors that multiply a value in current_unit to give target_unit, with
        /// separate X and Y factors because only pixel conversions depend on the per-axis dpi.
        /// Example: Millimeter to Pixel at 600 dpi gives 600 / 25.4 ≈ 23.62, so 4 mm becomes about
        /// 94.5 pixels. Pairs of physical units use fixed ratios, such as 25.4 / 72 ≈ 0.3528 from
        /// Point to Millimeter. Any unit without a case, such as World, leaves both factors at 1.
        /// </summary>
        internal static void GetUnitScale(GraphicsUnit current_unit, GraphicsUnit target_unit, float dpiX, float dpiY, out float factor_x, out float factor_y)
        {
            factor_x = 1f;
            factor_y = 1f;
            switch (current_unit)
            {
                // Per inch, this table counts 72 points, 300 document units, 25.4 millimetres and
                // 75 display units. Converting from pixels therefore divides those counts by the
                // dpi.
                case GraphicsUnit.Pixel:
                    switch (target_unit)
                    {
                        case GraphicsUnit.Pixel:
                            factor_x = 1f;
                            factor_y = 1f;
                            return;
                        case GraphicsUnit.Point:
                            factor_x = 72f / dpiX;
                            factor_y = 72f / dpiY;
                            return;
                        case GraphicsUnit.Inch:
                            factor_x = 1f / dpiX;
                            factor_y = 1f / dpiY;
                            return;
                        case GraphicsUnit.Document:
                            factor_x = 300f / dpiX;
                            factor_y = 300f / dpiY;
                            return;
                        case GraphicsUnit.Millimeter:
                            factor_x = 25.4f / dpiX;
                            factor_y = 25.4f / dpiY;
                            return;
                        case GraphicsUnit.Display:
                            factor_x = 75f / dpiX;
                            factor_y = 75f / dpiY;
                            return;
                        default:
                            return;
                    }
                case GraphicsUnit.Point:
                    switch (target_unit)
                    {
                        case GraphicsUnit.Pixel:
                            factor_x = dpiX / 72f;
                            factor_y = dpiY / 72f;
                            return;
                        case GraphicsUnit.Point:
                            factor_x = 1f;
                            factor_y = 1f;
                            return;
                        case GraphicsUnit.Inch:
                            factor_x = 0.013888889f;
                            factor_y = 0.013888889f;
                            return;
                        case GraphicsUnit.Document:
                            factor_x = 4.1666665f;
                            factor_y = 4.1666665f;
                            return;
                        case GraphicsUnit.Millimeter:
                            factor_x = 0.35277778f;
                            factor_y = 0.35277778f;
                            return;
                        case GraphicsUnit.Display:
                            factor_x = 1.0416666f;
                            factor_y = 1.0416666f;
                            return;
                        default:
                            return;
                    }
                case GraphicsUnit.Inch:
                    switch (target_unit)
                    {
                        case GraphicsUnit.Pixel:
                            factor_x = dpiX;
                            factor_y = dpiY;
                            return;
                        case GraphicsUnit.Point:
                            factor_x = 72f;
                            factor_y = 72f;
                            return;
                        case GraphicsUnit.Inch:
                            factor_x = 1f;
                            factor_y = 1f;
                            return;
                        case GraphicsUnit.Document:
                            factor_x = 300f;
                            factor_y = 300f;
                            return;
                        case GraphicsUnit.Millimeter:
                            factor_x = 25.4f;
                            factor_y = 25.4f;
                            return;
                        case GraphicsUnit.Display:
                            factor_x = 75f;
                            factor_y = 75f;
                            return;
                        default:
                            return;
                    }
                case GraphicsUnit.Document:
                    switch (target_unit)
                    {
                        case GraphicsUnit.Pixel:
                            factor_x = dpiX / 300f;
                            factor_y = dpiY / 300f;
                            return;
                        case GraphicsUnit.Point:
                            factor_x = 0.24f;
                            factor_y = 0.24f;
                            return;
                        case GraphicsUnit.Inch:
                            factor_x = 0.0033333334f;
                            factor_y = 0.0033333334f;
                            return;
                        case GraphicsUnit.Document:
                            factor_x = 1f;
                            factor_y = 1f;
                            return;
                        case GraphicsUnit.Millimeter:
                            factor_x = 0.08466666f;
                            factor_y = 0.08466666f;
                            return;
                        case GraphicsUnit.Display:
                            factor_x = 0.25f;
                            factor_y = 0.25f;
                            return;
                        default:
                            return;
                    }
                case GraphicsUnit.Millimeter:
                    switch (target_unit)
                    {
                        case GraphicsUnit.Pixel:
                            factor_x = dpiX / 25.4f;
                            factor_y = dpiY / 25.4f;
                            return;
                        case GraphicsUnit.Point:
                            factor_x = 2.8346457f;
                            factor_y = 2.8346457f;
                            return;
                        case GraphicsUnit.Inch:
                            factor_x = 0.03937008f;
                            factor_y = 0.03937008f;
                            return;
                        case GraphicsUnit.Document:
                            factor_x = 11.811024f;
                            factor_y = 11.811024f;
                            return;
                        case GraphicsUnit.Millimeter:
                            factor_x = 1f;
                            factor_y = 1f;
                            return;
                        case GraphicsUnit.Display:
                            factor_x = 2.952756f;
                            factor_y = 2.952756f;
                            return;
                        default:
                            return;
                    }
                case GraphicsUnit.Display:
                    switch (target_unit)
                    {
                        case GraphicsUnit.Pixel:
                            factor_x = dpiX / 75f;
                            factor_y = dpiY / 75f;
                            return;
                        case GraphicsUnit.Point:
                            factor_x = 0.96f;
                            factor_y = 0.96f;
                            return;
                        case GraphicsUnit.Inch:
                            factor_x = 0.013333334f;
                            factor_y = 0.013333334f;
                            return;
                        case GraphicsUnit.Document:
                            factor_x = 4f;
                            factor_y = 4f;
                            return;
                        case GraphicsUnit.Millimeter:
                            factor_x = 0.33866665f;
                            factor_y = 0.33866665f;
                            return;
                        case GraphicsUnit.Display:
                            factor_x = 1f;
                            factor_y = 1f;
                            return;
                        default:
                            return;
                    }
            }
            // Reached only when current_unit matches none of the cases above, giving an identity
            // scale.
            factor_x = 1f;
            factor_y = 1f;
        }

        /// <summary>
        /// Converts every unit-based layout setting into whole pixels for the given dpi. Horizontal
        /// values use the X factor and vertical values the Y factor. Example at 600 dpi in
        /// millimetres: margin 4 becomes 94, module 0.3 becomes 7, bar height 12 becomes 283, and
        /// gap 0.3 becomes 7.
        /// </summary>
        private void SetDataLayout(float dpiX, float dpiY)
        {
            float scaleConvertFactor_X = 1f;
            float scaleConvertFactor_Y = 1f;
            BarcodeGraphics1D.GetUnitScale(base.Unit, GraphicsUnit.Pixel, dpiX, dpiY, out scaleConvertFactor_X, out scaleConvertFactor_Y);
            // Subclasses receive the same unit-to-pixel factors and the dpi before the base
            // margins are converted, so they can turn their own unit-based settings into pixels.
            this.ConvertUnits(scaleConvertFactor_X, scaleConvertFactor_Y, dpiX, dpiY);
            this.leftMarginPixels = (int)Math.Round((double)(scaleConvertFactor_X * base.LeftMargin), 0, MidpointRounding.ToEven);
            this.rightMarginPixels = (int)Math.Round((double)(scaleConvertFactor_X * base.RightMargin), 0, MidpointRounding.ToEven);
            this.moduleWidthPixels = (int)Math.Round((double)(scaleConvertFactor_X * this.module), 0, MidpointRounding.ToEven);
            // Rounding can take a small module to 0 at low resolution, for example 0.1 mm at 96
            // dpi gives 0.38, which rounds to 0. The clamp keeps bars at least one pixel wide.
            if (this.moduleWidthPixels < 1)
            {
                this.moduleWidthPixels = 1;
            }
            // Math.Round with only a digit count also rounds halves to even, so vertical values
            // round the same way as the horizontal ones above.
            this.barTopPixels = (int)Math.Round((double)(scaleConvertFactor_Y * base.TopMargin), 0);
            this.bottomMarginPixels = (int)Math.Round((double)(scaleConvertFactor_Y * base.BottomMargin), 0);
            this.tallBarHeightPixels = (int)Math.Round((double)(scaleConvertFactor_Y * this.barHeight), 0);
            this.codeTextGapPixels = (int)Math.Round((double)(scaleConvertFactor_Y * this.codeTextSpace), 0);
            this.captionGapPixels = (int)Math.Round((double)(scaleConvertFactor_Y * this.captionSpace), 0);
        }

        /// <summary>
        /// Font.GetHeight returns the line spacing in the Graphics object's current page unit. When
        /// pixelUnit is set, that number is then scaled as if it were in the barcode's Unit, using
        /// the vertical dpi.
        /// </summary>
        internal float GetFontHeight(Graphics graphics, bool pixelUnit)
        {
            float num = this.codeTextFont.GetHeight(graphics);
            if (pixelUnit)
            {
                num = this.ConvertUnitHeight(num, base.Unit, GraphicsUnit.Pixel, graphics.DpiY);
            }
            return num;
        }

        /// <summary>
        /// Multiplies by the Pixel-to-unit factor, so the argument is taken as pixels and the
        /// result is in the given unit. Example: 378 pixels to Millimeter at 96 dpi gives 378 ×
        /// 25.4 / 96 ≈ 100.
        /// </summary>
        internal float ConvertToPixels(float value, GraphicsUnit unit, float dpi)
        {
            float factor_y;
            float num;
            BarcodeGraphics1D.GetUnitScale(GraphicsUnit.Pixel, unit, dpi, dpi, out num, out factor_y);
            return value * num;
        }

        /// <summary>
        /// Uses the X factor. The same dpi is passed for both axes, so this and ConvertUnitHeight
        /// produce identical numbers and differ only in which factor they read.
        /// </summary>
        internal float ConvertUnit(float number, GraphicsUnit from, GraphicsUnit to, float dpi)
        {
            float scaleConvertFactor_X;
            float factor_y;
            BarcodeGraphics1D.GetUnitScale(from, to, dpi, dpi, out scaleConvertFactor_X, out factor_y);
            return number * scaleConvertFactor_X;
        }

        internal float ConvertUnitHeight(float number, GraphicsUnit from, GraphicsUnit to, float dpi)
        {
            float num;
            float scaleConvertFactor_Y;
            BarcodeGraphics1D.GetUnitScale(from, to, dpi, dpi, out num, out scaleConvertFactor_Y);
            return number * scaleConvertFactor_Y;
        }

        internal virtual bool IsValidData(string data)
        {
            return this.IsValidCharSet(data);
        }

        /// <summary>
        /// Null or empty text is invalid. Otherwise every character must occur somewhere in the
        /// subclass's set, and the method returns false at the first one that does not. Example:
        /// with a digit-only set, "12A" fails at 'A'.
        /// </summary>
        internal virtual bool IsValidCharSet(string text)
        {
            bool result;
            if (text == null || text.Length == 0)
            {
                result = false;
            }
            else
            {
                string validCharSet = this.GetValidCharSet();
                int len = text.Length;
                for (int i = 0; i < len; i++)
                {
                    if (validCharSet.IndexOf(text[i]) < 0)
                    {
                        result = false;
                        return result;
                    }
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// A caption counts only when a placement other than None is chosen and the text is
        /// non-null and non-empty. Every caption measure and draw path checks this first.
        /// </summary>
        internal bool HasCaption()
        {
            return this.captionType != CaptionType.None && this.captionText != null && this.captionText.Length > 0;
        }

        /// <summary>
        /// Virtual so a subclass can report a different tall-bar height. GetBarTopInPixel does not
        /// use it, but the text placement and MeasureHeight do.
        /// </summary>
        internal virtual float TallBarHeightInPixel()
        {
            return (float)this.tallBarHeightPixels;
        }

        /// <summary>
        /// Total height in pixels: top margin, bottom margin and bars, plus the text and caption
        /// bands that are actually shown. As a side effect it caches codeTextHeight and
        /// captionHeight, which DrawBarcodeWithCheckSum and DrawCaption later read, so it must run
        /// before drawing.
        /// </summary>
        internal virtual float MeasureHeight(Graphics graphics)
        {
            float num = (float)this.barTopPixels + (float)this.bottomMarginPixels + this.TallBarHeightInPixel();
            // A single capital letter is measured, so the text height depends on the font and not
            // on the code's content. It is cached even when the text is hidden.
            SizeF codeText = this.MeasureText(graphics, "Q");
            this.codeTextHeight = codeText.Height;
            if (this.codeTextVisible)
            {
                num += (float)this.codeTextGapPixels + this.codeTextHeight;
            }
            if (this.HasCaption())
            {
                SizeF sizeF = this.MeasureCaption(graphics);
                this.captionHeight = sizeF.Height;
                if (this.captionType == CaptionType.Top)
                {
                    // A top caption adds its height plus one gap. A bottom-only caption adds just
                    // its height. Both placements add two heights but only one gap. Example with
                    // caption 18 and gap 1: Top adds 19, Bottom adds 18, TopAndBottom adds 37.
                    num += this.captionHeight + (float)this.captionGapPixels;
                }
                else if (this.captionType == CaptionType.Bottom)
                {
                    num += this.captionHeight;
                }
                else if (this.captionType == CaptionType.TopAndBottom)
                {
                    num += 2f * this.captionHeight + (float)this.captionGapPixels;
                }
            }
            return num;
        }

        /// <summary>
        /// Replaces Code with text, measures it in pixels at the Graphics object's dpi, and
        /// converts the result to the requested unit. Reset runs before and after, so the object's
        /// state is reset once measuring ends. Text that fails IsValidData yields a 0 × 0 size.
        /// </summary>
        internal SizeF CalculateSize(string text, Graphics graphics, GraphicsUnit unit)
        {
            this.Reset();
            base.Code = text;
            float num = 0f;
            float num2 = 0f;
            if (this.IsValidData(base.Code))
            {
                this.SetDataLayout(graphics.DpiX, graphics.DpiY);
                // This path passes true to MeasureWidth and does not call IntializeData, whereas
                // GetSize does call it and passes false.
                num = this.MeasureWidth(true);
                num2 = this.MeasureHeight(graphics);
                // Despite the method name, this converts the pixel measurements into the requested
                // unit, using the horizontal and vertical dpi respectively.
                num = this.ConvertToPixels(num, unit, graphics.DpiX);
                num2 = this.ConvertToPixels(num2, unit, graphics.DpiY);
            }
            this.Reset();
            return new SizeF(num, num2);
        }

        /// <summary>
        /// Gets the width and height of the barcode image.
        /// </summary>
        /// <param name="graphics"></param>
        /// <param name="size"></param>
        private void GetSize(Graphics graphics, out SizeF size)
        {
            // Prepares subclass data, converts the layout to pixels for this Graphics object's
            // dpi, and then measures. The order matters because both measurements read the pixel
            // fields that SetDataLayout has just set.
            size = SizeF.Empty;
            this.IntializeData();
            this.SetDataLayout(graphics.DpiX, graphics.DpiY);
            size.Width = this.MeasureWidth(false);
            size.Height = this.MeasureHeight(graphics);
        }

        /// <summary>
        /// Fills background, draws image and reset the transform of the graphics.
        /// </summary>
        /// <param name="graphics"></param>
        private void PaintImage(Graphics graphics, float x, float y, SizeF size, GraphicsUnit unit, bool isFilled)
        {
            // The container saves the caller's transform and rendering settings. The finally block
            // restores them even if drawing throws, so the rotation and smoothing changes do not
            // leak back to the caller.
            GraphicsContainer container = graphics.BeginContainer();
            try
            {
                if (base.Quality == ImageQuality.AntiAlias)
                {
                    graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                }
                graphics.PageScale = 1f;
                graphics.PageUnit = GraphicsUnit.Pixel;
                // After this transform the barcode is always drawn from (0, 0) in its unrotated
                // size, and the rotation places it correctly on the target.
                BarcodeGraphics1D.RotateToOrientation(graphics, x, y, size, base.Orientation);
                if (isFilled)
                {
                    using (SolidBrush solidBrush = new SolidBrush(base.BackColor))
                    {
                        graphics.FillRectangle(solidBrush, 0f, 0f, size.Width, size.Height);
                    }
                }
                // DrawBarcode is given the full measured width, margins included.
                // DrawBarcodeWithCheckSum subtracts the side margins itself.
                this.DrawBarcode(graphics, size.Width);
            }
            finally
            {
                graphics.EndContainer(container);
            }
        }

        /// <summary>
        /// Returns null when the text fails IsValidData. Otherwise it returns a new Bitmap that the
        /// caller must dispose. The code is stored in Code before measuring, because the subclass
        /// drawing reads it from there.
        /// </summary>
        internal override Bitmap SaveAsBitmap(string text, float horizontalResolution, float verticalResolution)
        {
            Bitmap result = null;
            this.Reset();
            if (this.IsValidData(text))
            {
                base.Code = text;
                // A zero or negative resolution falls back to 600 dpi. Each axis is checked
                // separately.
                if (horizontalResolution <= 0f)
                {
                    horizontalResolution = 600f;
                }
                if (verticalResolution <= 0f)
                {
                    verticalResolution = 600f;
                }
                SizeF empty = SizeF.Empty;
                // The 1×1 bitmap exists only to obtain a Graphics at the target resolution. Layout
                // and text measurements depend on that dpi, and the real bitmap size is not known
                // until GetSize returns.
                result = new Bitmap(1, 1);
                result.SetResolution(horizontalResolution, verticalResolution);
                Graphics graphics = Graphics.FromImage(result);
                graphics.PageScale = 1f;
                graphics.PageUnit = GraphicsUnit.Pixel;
                this.GetSize(graphics, out empty);
                graphics.Dispose();
                result.Dispose();
                // For 90 and 270 degrees the rotated image is as wide as the barcode is tall, so
                // the dimensions are swapped. The measured floats are truncated to whole pixels.
                if (base.Orientation == Orientation.Angle0 || base.Orientation == Orientation.Angle180)
                {
                    result = new Bitmap((int)empty.Width, (int)empty.Height);
                }
                else
                {
                    result = new Bitmap((int)empty.Height, (int)empty.Width);
                }
                result.SetResolution(horizontalResolution, verticalResolution);
                graphics = Graphics.FromImage(result);
                graphics.PageScale = 1f;
                graphics.PageUnit = GraphicsUnit.Pixel;
                // The whole bitmap is cleared to the background colour here, so PaintImage is
                // asked not to fill it again.
                graphics.Clear(base.BackColor);
                this.PaintImage(graphics, 0f, 0f, empty, GraphicsUnit.Pixel, false);
                graphics.Dispose();
            }
            return result;
        }
    }
}
