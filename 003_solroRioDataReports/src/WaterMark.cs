/*
 * Holds the settings of a report page watermark, made of an optional image and optional text, and
 * draws them onto a page with GDI+. Most property setters store their value and set a render
 * counter back to -1, but Visible, RightToLeft and IsOverlay do not. Render then calls
 * SetupWatermark, which sees the counter at -1, recomputes the text layout once and after that
 * only counts calls. Text at exactly 0, 90, 180 or 270 degrees goes through a right-angle text
 * helper, while any other angle is fitted by GetTextRect using Rotate and AdjustLineAndGetLength.
 * A faded copy of the image is cached between renders until the image or its transparency changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace solroRio.DataReports
{
    /// <summary>
    /// Represents the WaterMark
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class WaterMark
    {
        /// <summary>
        /// Kept as set; ToString and Render call Helper.IsNullString on it to decide whether there
        /// is any text to show.
        /// </summary>
        private string _text;
        /// <summary>
        /// Degrees, with no range check; only the exact values 0, 90, 180 and 270 use the
        /// right-angle path, so 360 or -90 go through the rotated layout.
        /// </summary>
        private int _textAngle;
        private Color _textColor;
        /// <summary>
        /// Starts as the shared DEFAULT_FONT instance, which ShouldSerializeFont compares by
        /// reference.
        /// </summary>
        private Font _textFont;
        private ContentAlignment _textAlign;
        /// <summary>
        /// Held between 0 and 100 by the setter; 0 leaves the colour unchanged.
        /// </summary>
        private int _textTransparency;
        private bool _rightToLeft;
        private Image _image;
        private PictureAlignment _imgAlignment;
        private SizeMode _imgSizeMode;
        /// <summary>
        /// Held between 0 and 100 by the setter; any value above 0 makes Render draw a faded copy
        /// instead of _image.
        /// </summary>
        private int _imgTransparency;
        private bool _isOverlay;
        /// <summary>
        /// Changed in place by ReportDrawing.ApplyAlignment in SetupWatermark, so its alignment
        /// follows the most recent layout.
        /// </summary>
        private StringFormat _stringFormat;
        /// <summary>
        /// Text rectangle computed by GetTextRect with the display scale divided out; Render
        /// multiplies it back when the page unit is Display.
        /// </summary>
        private RectangleF _clipRect;
        private bool _simpleWatermark;
        private Angle _watermarkAngle;
        /// <summary>
        /// -1 means the layout is stale and SetupWatermark must recompute it; after that each
        /// SetupWatermark call adds one.
        /// </summary>
        private int _renderedCount;
        private bool _visible;
        /// <summary>
        /// One instance shared by every WaterMark, so a new watermark holds this exact object until
        /// Font is set.
        /// </summary>
        private static Font DEFAULT_FONT;
        /// <summary>
        /// Faded copy of _image built on first use; cleared by the Image and ImageTransparency
        /// setters so it is rebuilt for the new values.
        /// </summary>
        private Image _cachedTransparentImage;

        static WaterMark()
        {
            // Created once for the type; each constructor call reuses this instance instead of
            // making a new font.
            DEFAULT_FONT = new Font("Verdana", 36, FontStyle.Regular);
        }

        /// <summary>
        /// Creates new instance of WaterMark class
        /// </summary>
        public WaterMark()
        {
            // Empty text means Render draws no text and SetupWatermark skips the layout work.
            _text = string.Empty;
            _textAngle = 45;
            _textColor = Color.Red;
            _textFont = DEFAULT_FONT;
            _textAlign = ContentAlignment.MiddleCenter;
            _textTransparency= 0;
            _image = null;
            _imgAlignment = PictureAlignment.Center;
            _imgSizeMode = SizeMode.Clip;
            _imgTransparency = 0;
            _isOverlay = false;
            // Starts from the label format; SetupWatermark later overwrites its alignment for the
            // chosen angle.
            _stringFormat = ReportDrawing.CreateStringFormat(ControlType.Label);
            _simpleWatermark = false;
            // -1 forces the first SetupWatermark call to compute the layout.
            _renderedCount = -1;
            _visible = true;
        }

        /// <summary>
        /// Get or Set the watermark text.
        /// </summary>
        [Description("Get or Set the watermark text.")]
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                // Any text change invalidates the computed rectangle, which depends on how the
                // text wraps.
                _renderedCount = -1;
            }
        }

        /// <summary>
        /// Indicates whether text property should be serialized
        /// </summary>
        public bool ShouldSerializeText()
        {
            // Follows the ShouldSerializeXxx naming pattern that component designers look for, so
            // empty text is left out of the serialized form.
            return !Helper.IsNullString(Text);
        }

        /// <summary>
        /// Get or Set the angle of watermark text.
        /// </summary>
        [Description("Get or Set the angle of watermark text.")]
        [DefaultValue(45)]
        public int TextAngle
        {
            get { return _textAngle; }
            set
            {
                _textAngle = value;
                // A new angle can switch between the right-angle and rotated paths, so the layout
                // is recomputed.
                _renderedCount = -1;
            }
        }

        /// <summary>
        /// Determines whether the watermark is visible or hidden.
        /// </summary>
        [Description("Determines whether the watermark is visible or hidden.")]
        [DefaultValue(true)]
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        /// <summary>
        /// Get or Set the forecolor used to display watermark text.
        /// </summary>
        [Description("Get or Set the forecolor used to display watermark text.")]
        public Color ForeColor
        {
            get { return _textColor; }
            set
            {
                _textColor = value;
                _renderedCount = -1;
            }
        }

        /// <summary>
        /// Indicates whether ForeColor should be serialized.
        /// </summary>
        public bool ShouldSerializeForeColor()
        {
            // Only a colour that differs from the constructor default of red is written out.
            return !_textColor.Equals(Color.Red);
        }

        /// <summary>
        /// Get or Set the Font used to display watermark text.
        /// </summary>
        [Description("Get or Set the Font used to display watermark text.")]
        public Font Font
        {
            get { return _textFont; }
            set
            {
                _textFont = value;
                _renderedCount = -1;
            }
        }

        /// <summary>
        /// Indicates whether Font should be serialized.
        /// </summary>
        public bool ShouldSerializeFont()
        {
            // Reference comparison: a separately created Verdana 36 font still counts as changed
            // and is serialized.
            return !ReferenceEquals(Font, DEFAULT_FONT);
        }

        /// <summary>
        /// Get or Set the Alignment of the watermark text.
        /// </summary>
        [Description("Get or Set the Alignment of the watermark text.")]
        [DefaultValue(ContentAlignment.MiddleCenter)]
        public ContentAlignment TextAlign
        {
            get { return _textAlign; }
            set
            {
                _textAlign = value;
                _renderedCount = -1;
            }
        }

        /// <summary>
        /// Get or Set the Transparency of the watermark text.
        /// </summary>
        [Description("Get or Set the Transparency of the watermark text.")]
        [DefaultValue(0)]
        public int TextTransparency
        {
            get { return _textTransparency; }
            set
            {
                // Out-of-range values are clamped rather than rejected: for example 150 becomes
                // 100 and -5 becomes 0.
                if (value < 0)
                    _textTransparency = 0;
                else if (value > 100)
                    _textTransparency = 100;
                else
                    _textTransparency = value;

                _renderedCount = -1;
            }
        }

        /// <summary>
        /// Indicates whether or not the text is rendered right to left.
        /// </summary>
        [Description("Indicates whether or not the text is rendered right to left.")]
        [DefaultValue(false)]
        [Category("Format Text")]
        public bool RightToLeft
        {
            get { return _rightToLeft; }
            set { _rightToLeft = value; }
        }

        /// <summary>
        /// Get or Set the watermark image.
        /// </summary>
        [Description("Get or Set the watermark image.")]
        [TypeConverter(typeof(ImageConverter))]
        public Image Image
        {
            get { return _image; }
            set
            {
                _image = value;
                // The cached faded copy belongs to the old image, so it is dropped here and
                // rebuilt on the next Render.
                _cachedTransparentImage = null;
                _renderedCount = -1;
            }
        }

        /// <summary>
        /// Indicates whether or not Image property should be serialized
        /// </summary>
        public bool ShouldSerializeImage()
        {
            // Only a non-null image is serialized.
            return !ReferenceEquals(Image, null);
        }

        /// <summary>
        /// Get or Set the Alignment of the watermark image.
        /// </summary>
        [Description("Get or Set the Alignment of the watermark image.")]
        [DefaultValue(PictureAlignment.Center)]
        public PictureAlignment ImageAlignment
        {
            get { return _imgAlignment; }
            set
            {
                _imgAlignment = value;
                _renderedCount = -1;
            }
        }

        /// <summary>
        /// Get or Set the SizeMode used to render watermark image.
        /// </summary>
        [Description("Get or Set the SizeMode used to render watermark image.")]
        [DefaultValue(SizeMode.Clip)]
        public SizeMode ImageSizeMode
        {
            get { return _imgSizeMode; }
            set
            {
                _imgSizeMode = value;
                _renderedCount = -1;
            }
        }

        /// <summary>
        /// Get or Set the Transparency of the watermark image.
        /// </summary>
        [Description("Get or Set the Transparency of the watermark image.")]
        [DefaultValue(0)]
        public int ImageTransparency
        {
            get { return _imgTransparency; }
            set
            {
                // Same clamping as TextTransparency: for example 120 is stored as 100.
                if (value < 0)
                    _imgTransparency = 0;
                else if (value > 100)
                    _imgTransparency = 100;
                else
                    _imgTransparency = value;

                // The faded copy was built with the old transparency, so it must be rebuilt.
                _cachedTransparentImage = null;
                _renderedCount = -1;
            }
        }

        /// <summary>
        /// Get or Set the value indicating whether watermark should be rendered behind or in front of page content.
        /// </summary>
        [Description("Get or Set the value indicating whether watermark should be rendered behind or in front of page content.")]
        [DefaultValue(false)]
        public bool IsOverlay
        {
            get { return _isOverlay; }
            set { _isOverlay = value; }
        }

        /// <summary>
        /// Returns the text for this WaterMark.
        /// </summary>
        public override string ToString()
        {
            // "(none)" is returned only when there is neither text nor an image; either one alone
            // gives "WaterMark".
            if(Helper.IsNullString(_text) && ReferenceEquals(_image, null))
                return "(none)";
            else
                return "WaterMark";
        }

        /// <summary>
        /// Read-only view of the rectangle computed by SetupWatermark, hidden from designers and
        /// serialization.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RectangleF ClipRect
        {
            get { return _clipRect; }
        }

        /// <summary>
        /// -1 while the layout is stale, otherwise the number of SetupWatermark calls since the
        /// last recompute, minus one.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RenderedCount
        {
            get { return _renderedCount; }
        }

        /// <summary>
        /// True after setup when the angle is one of the four right angles.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SimpleWatermark
        {
            get { return _simpleWatermark; }
        }

        /// <summary>
        /// Angle enum value chosen in SetupWatermark; Angle0 when the text angle is not a right
        /// angle.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Angle WatermarkAngle
        {
            get { return _watermarkAngle; }
        }

        /// <summary>
        /// Draws the image first and the text second, so text lands on top of the image; either
        /// part is skipped when empty.
        /// </summary>
        internal void Render(Graphics graphics, RectangleF pageRect)
        {
            if (! ReferenceEquals(_image, null))
            {
                Image watermarkImage = null;

                // With no transparency the original image is drawn directly and no cached copy is
                // made.
                if (_imgTransparency > 0)
                {
                    if (ReferenceEquals(_cachedTransparentImage, null))
                    {
                        try
                        {
                            // The faded copy is kept, so fading runs once per image and
                            // transparency setting rather than once per render.
                            _cachedTransparentImage = ReportDrawing.CreateFadedBitmap(ref _image, _imgTransparency / 100f);
                            watermarkImage = _cachedTransparentImage;
                        }
                        catch
                        {
                            // If fading throws, the unfaded image is cached in its place, so later
                            // renders draw it without retrying until Image or ImageTransparency is
                            // set again.
                            watermarkImage = _image;
                            _cachedTransparentImage = watermarkImage;
                        }
                    }
                    else
                        watermarkImage = _cachedTransparentImage;

                }
                else
                    watermarkImage = _image;

                // The image goes through alignment and size mode only; it gets no rotation and no
                // clip of its own here.
                ReportDrawing.DrawPicture(graphics, pageRect, ref watermarkImage, _imgAlignment, _imgSizeMode);
            }
            if (!Helper.IsNullString(_text))
            {
                // Recomputes the layout only if a setter reset the counter; otherwise it just
                // counts the call.
                SetupWatermark(ref graphics, pageRect);

                // Transparency 1 to 100 is the share of the colour's own alpha that is kept, as for
                // the image and in the page exporters, so 100 keeps it; 0 also leaves it as it is.
                Color color = (_textTransparency > 0) ? Color.FromArgb(_textColor.A * _textTransparency / 100, _textColor) : _textColor;
                // Saving here and restoring below keeps the clip and transform changes from
                // leaking into the caller's later drawing.
                GraphicsState state = graphics.Save();

                // Text is clipped to the page, so any part that still overflows the fitted
                // rectangle is cut off.
                graphics.SetClip(pageRect);

                if (_simpleWatermark)
                {
                    Border border = null;
                    // For right angles the text cell helper handles the rotation through
                    // _watermarkAngle, using the format aligned by SetupWatermark; no border is
                    // drawn.
                    ReportDrawing.DrawTextCell(ref graphics, pageRect, Color.Transparent, _text, null, color, ref _textFont, _stringFormat, _watermarkAngle, ref border);
                }
                else
                {
                    // Works on a copy so the display scaling below does not alter the stored
                    // _clipRect.
                    RectangleF textRect = _clipRect;

                    // GetTextRect divided the scale out for Display units, so it is multiplied
                    // back here to match the page coordinates.
                    if (graphics.PageUnit == GraphicsUnit.Display)
                    {
                        float dpiScale = ReportDrawing.GetScaleDpi() * 96;
                        textRect.X *= dpiScale;
                        textRect.Y *= dpiScale;
                        textRect.Width *= dpiScale;
                        textRect.Height *= dpiScale;
                    }

                    // The same page centre that GetTextRect rotated about, so the drawn text lines
                    // up with the fitted rectangle.
                    PointF center = new PointF(pageRect.X + pageRect.Width / 2, pageRect.Y + pageRect.Height / 2);
                    using (Matrix matrix = new Matrix())
                    {
                        // 360 minus the angle is the same rotation that Rotate applies, so the
                        // text is drawn where GetTextRect measured it.
                        matrix.RotateAt(360 - _textAngle, center);
                        // Appending puts the rotation first and the caller's existing transform
                        // after it, so page offsets and scaling still apply to the rotated text.
                        matrix.Multiply(graphics.Transform, MatrixOrder.Append);
                        graphics.Transform = matrix;
                        using (SolidBrush brush = new SolidBrush(color))
                        {
                            graphics.DrawString(_text, _textFont, brush, textRect, _stringFormat);
                        }
                        // Clears the rotation at once; the Restore below then brings back the
                        // caller's original transform and clip.
                        graphics.ResetTransform();
                    }
                }

                graphics.Restore(state);
            }
        }

        /// <summary>
        /// Public so outside code can prepare the layout; only reads graphics, despite the ref
        /// parameter.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public void SetupWatermark (ref Graphics graphics, RectangleF pageRect)
        {
            // A layout already computed is reused: later calls with a different pageRect keep the
            // rectangle fitted to the page used when the layout was last computed.
            if (_renderedCount > -1 || Helper.IsNullString(_text))
            {
                _renderedCount++;
                return;
            }

            // Reset before the checks so a change from a right angle to another angle clears the
            // old flag.
            _simpleWatermark = false;
            _watermarkAngle = Angle.Angle0;
            if (_textAngle == 0)
            {
                _simpleWatermark = true;
                _watermarkAngle = Angle.Angle0;
            }
            else if (_textAngle == 90)
            {
                _simpleWatermark = true;
                _watermarkAngle = Angle.Angle90;
            }
            else if (_textAngle == 180)
            {
                _simpleWatermark = true;
                _watermarkAngle = Angle.Angle180;
            }
            else if (_textAngle == 270)
            {
                _simpleWatermark = true;
                _watermarkAngle = Angle.Angle270;
            }

            // The right-angle path keeps TextAlign, while the rotated path always centres the
            // text, so TextAlign has no effect at other angles.
            if (_simpleWatermark)
            {
                ReportDrawing.ApplyAlignment(_textAlign, _watermarkAngle, ref _stringFormat);
            }
            else
            {
                PointF pageCenter = new PointF(pageRect.X + pageRect.Width / 2, pageRect.Y + pageRect.Height / 2);

                ReportDrawing.ApplyAlignment(ContentAlignment.MiddleCenter, Angle.Angle0, ref _stringFormat);

                // Fits the text to a band through the page centre at the given angle, so the band
                // stays inside the page.
                _clipRect = GetTextRect(graphics, _text, _textAngle, pageRect, pageCenter, ref _textFont, ref _stringFormat);
            }

            // Moves the counter from -1 to 0 after a recompute, marking the layout as current.
            _renderedCount++;
        }

        /// <summary>
        /// Turns p about center by 360 minus angle degrees; with the y axis pointing down, angle 90
        /// sends a point one unit right of the centre to one unit above it (cos 270 = 0, sin 270 =
        /// -1).
        /// </summary>
        private static PointF Rotate(PointF p, PointF center, double angle)
        {
            double theta = (360 - angle) * (Math.PI / 180);
            double ct = Math.Cos(theta);
            double st = Math.Sin(theta);
            return new PointF(
              (float)(ct * (p.X - center.X) - st * (p.Y - center.Y) + center.X),
              (float)(st * (p.X - center.X) + ct * (p.Y - center.Y) + center.Y));
        }

        /// <summary>
        /// Gets the rectangle in which watermark should be rendered.
        /// </summary>
        private static RectangleF GetTextRect(Graphics graphics, string text, float wm_angle, RectangleF pageRect, PointF pageCenter, ref Font wm_font, ref StringFormat wm_format)
        {
            // dpiScale stays 1 for non-Display units; adjBy is padding of 2, divided by 96 for
            // those units.
            float dpiScale = 1;
            float adjBy = 2;

            if( graphics.PageUnit == GraphicsUnit.Display )
                dpiScale = ReportDrawing.GetScaleDpi() * 96;
            else
                adjBy = adjBy / 96;

            FontFamily fontFamily = wm_font.FontFamily;
            float wm_font_size = wm_font.SizeInPoints;
            // Line height in inches: design-unit line spacing over em height, times the point size
            // over 72; a line spacing of 1.25 em at 36 points gives 1.25 × 36 / 72 = 0.625.
            float lead = fontFamily.GetLineSpacing(wm_font.Style) * wm_font_size / (fontFamily.GetEmHeight(wm_font.Style) * 72);

            // The page diagonal is the longest line that can cross the page, so it is the starting
            // width before trimming.
            float diagonal = (float)Math.Sqrt(pageRect.Width * pageRect.Width + pageRect.Height * pageRect.Height);
            // Starts one line high plus adjBy padding above and below.
            float height = lead * dpiScale + 2 * adjBy;

            RectangleF textRect = new RectangleF(pageCenter.X - diagonal / 2, pageCenter.Y - height / 2, diagonal, height);

            // At most three passes: each failed fit adds one line of height, so the band can grow
            // to three lines.
            int loopCount = 1;
            while (true)
            {
                PointF A = new PointF(textRect.X, textRect.Y);
                PointF B = new PointF(textRect.X + textRect.Width, textRect.Y);
                PointF C = new PointF(textRect.X, textRect.Y + textRect.Height);
                PointF D = new PointF(textRect.X + textRect.Width, textRect.Y + textRect.Height);
                PointF AA, BB, CC, DD;
                // The four corners are rotated about the page centre so the top and bottom edges
                // can be checked against the page.
                AA = Rotate(A, pageCenter, wm_angle);
                BB = Rotate(B, pageCenter, wm_angle);
                CC = Rotate(C, pageCenter, wm_angle);
                DD = Rotate(D, pageCenter, wm_angle);

                LineSegment line1, line2;
                line1 = new LineSegment(AA, BB);
                line2 = new LineSegment(CC, DD);

                // Each rotated edge is cut against the page, giving the points where it crosses
                // the page border.
                List<PointF> intList1 = LineSegment.FindRectangleIntersections(ref line1, pageRect);
                List<PointF> intList2 = LineSegment.FindRectangleIntersections(ref line2, pageRect);

                // Each edge is shortened to its part inside the page and its length is returned.
                float len1 = AdjustLineAndGetLength(ref intList1, ref line1);
                float len2 = AdjustLineAndGetLength(ref intList2, ref line2);

                PointF yStart;
                // Takes the leftmost end of each edge, because the crossing points can come back
                // in either order.
                if (line1.X1 < line1.X2)
                    yStart = new PointF(line1.X1, line1.Y1);
                else
                    yStart = new PointF(line1.X2, line1.Y2);

                PointF _yStart;
                if (line2.X1 < line2.X2)
                    _yStart = new PointF(line2.X1, line2.Y1);
                else
                    _yStart = new PointF(line2.X2, line2.Y2);

                float xLen = Math.Abs(yStart.X - _yStart.X);
                float yLen = Math.Abs(yStart.Y - _yStart.Y);

                // Squared distance between the left ends of the two edges.
                float hypwithDisplacement = xLen * xLen + yLen * yLen;

                len1 = (len1 < len2) ? len1 : len2;
                //Apply arbitrary adjustments so that it will always fit.
                len1 -= (float)Math.Sqrt( Math.Abs( hypwithDisplacement - textRect.Height * textRect.Height ) );
                len2 = len1;

                textRect.Width = len1;
                // The shortened band is centred on the page again, keeping the same height.
                textRect.X = pageCenter.X - textRect.Width / 2;
                textRect.Y = pageCenter.Y - textRect.Height / 2;

                // Measured at the unscaled width so the wrapped text height is in the same units
                // as lead.
                float stringLen = ReportDrawing.MeasureTextHeight(ref wm_format, ref wm_font, ref text, textRect.Width / dpiScale, adjBy);
                // Stops when the text, less one line, fits the band height, or on the third pass
                // even if it still does not fit.
                if ((stringLen - lead) * dpiScale <= textRect.Height || loopCount == 3)
                    break;

                textRect.Height += lead * dpiScale;
                
                loopCount++;
            }

            // Stores the rectangle without the display scale; Render applies it again for Display
            // units.
            if (dpiScale != 1)
            {
                textRect.X /= dpiScale;
                textRect.Y /= dpiScale;
                textRect.Width /= dpiScale;
                textRect.Height /= dpiScale;
            }

            return textRect;
        }

        /// <summary>
        /// Trims line to the page crossings in intList and returns the new length; a crossing count
        /// other than one or two leaves the line unchanged.
        /// </summary>
        private static float AdjustLineAndGetLength(ref List<PointF> intList, ref LineSegment line)
        {
            // Two crossings: the part inside the page runs between them, so they become the new
            // ends.
            if (intList.Count == 2)
            {
                PointF p1 = intList[0], p2 = intList[1];
                line.X1 = p1.X;
                line.Y1 = p1.Y;
                line.X2 = p2.X;
                line.Y2 = p2.Y;

                float temp1 = Math.Abs( line.X1 - line.X2 );
                float temp2 = Math.Abs( line.Y1 - line.Y2 );
                return (float)Math.Sqrt( temp1 * temp1 + temp2 * temp2 );
            }
            else if (intList.Count == 1)
            {
                // One crossing: the nearer end is replaced by the crossing point, so the longer
                // piece stays; ends (0,0) and (10,0) with a crossing at (3,0) give 9 against 49,
                // leaving (3,0)–(10,0) with length 7.
                PointF p1 = intList[0];
                float temp1 = Math.Abs( line.X1 - p1.X );
                float temp2 = Math.Abs( line.Y1 - p1.Y );
                float ls1 = temp1 * temp1 + temp2 * temp2;

                float temp3 = Math.Abs( line.X2 - p1.X );
                float temp4 = Math.Abs( line.Y2 - p1.Y );
                float ls2 = temp3 * temp3 + temp4 * temp4;

                if (ls2 > ls1)
                {
                    line.X1 = p1.X;
                    line.Y1 = p1.Y;
                    return (float)Math.Sqrt(ls2);
                }
                else
                {
                    line.X2 = p1.X;
                    line.Y2 = p1.Y;
                    return (float)Math.Sqrt(ls1);
                }
            }

            // No crossings, or more than two: the full length of the unchanged segment is
            // returned.
            float temp5 = Math.Abs( line.X1 - line.X2 );
            float temp6 = Math.Abs( line.Y1 - line.Y2 );
            return (float)Math.Sqrt( temp5 * temp5 + temp6 * temp6 );
        }
    }
}
