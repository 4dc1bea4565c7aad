/*
 * Owner-drawn WinForms button that paints one of four looks, chosen by FlatStyle. The mouse
 * overrides update a hover/press state and invalidate the control. OnPaint lays out the image and
 * text positions once, then fills the background and border according to the style, the state, the
 * checked flag and an optional UIColorTable, and draws the image and text on top. The Image and
 * Text setters keep the hasImage and hasText flags, which both layout and painting read.
 * WordExportSettings holds a title and subject for property-grid editing, and its ShouldSerialize
 * methods decide which of those values are persisted.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Data.OleDb;

namespace solroRio.DataReports {
	/// <summary>
	/// ToolboxItem(false) keeps the button out of the toolbox, and the Prevent filter also hides it
	/// from designers that carry the "solroRio.DataReports" filter.
	/// </summary>
	[ToolboxItemFilter("solroRio.DataReports", ToolboxItemFilterType.Prevent) , ToolboxItem(false)]
	public class obtaDexButton : System.Windows.Forms.Control {

		#region Enums

        /// <summary>
        /// Mouse-driven visual state. Released is set on mouse up, but no paint branch tests for
        /// it, so it paints like Normal until the next mouse move turns it into Hot.
        /// </summary>
        private enum ButtonState { 
			Normal = 0, 
			Hot = 1, 
			Pressed = 2, 
			Released = 3 
        }

		#endregion

		#region Fields

		/// <summary>
		/// Only the Flat style (in its idle state) and the System style read this flag when
		/// painting.
		/// </summary>
		private bool isChecked;
		/// <summary>
		/// Solid fallback fills: colorSelected for hover and checked, colorClick for pressed, used
		/// whenever the color table is null or its matching background entry is Color.Empty.
		/// </summary>
		private System.Drawing.Color colorSelected;
		private System.Drawing.Color colorClick;

        /// <summary>
        /// Optional palette. When it is null or a background entry is Empty, painting falls back to
        /// colorSelected/colorClick and system colors.
        /// </summary>
        private UIColorTable colorTable;
        private obtaDexButton.ButtonState buttonState;
		private System.Windows.Forms.FlatStyle flatStyle;
		private System.Drawing.Image image;
		/// <summary>
		/// imagePoint and textPoint are filled in by CalculateLayout and read by every paint
		/// branch.
		/// </summary>
		private System.Drawing.Point imagePoint;
		private System.Drawing.PointF textPoint;
		private string toolTipText;
		private System.Windows.Forms.ToolTip toolTip;
		/// <summary>
		/// Mirror whether Image is non-null and Text is non-empty, and are kept only by those two
		/// setters.
		/// </summary>
		private bool hasImage;
		private bool hasText;
        /// <summary>
        /// Set on the first paint so that CalculateLayout runs once. Changing Image, Text, Font or
        /// Size after that does not move the stored positions.
        /// </summary>
        private bool layoutDone = false; 
		
		#endregion

		#region Constructors

        /// <summary>
        /// Size is assigned before Initialize, and the tooltip text only after it, because the
        /// ToolTip the setter registers with is created in Initialize.
        /// </summary>
        public obtaDexButton(string name, string strToolTip, System.Drawing.Size sz) {
            this.Name = name;
            this.Size = sz;
            this.Initialize();
            this.ToolTipText = strToolTip;
        }//End Of Constructor

        /// <summary>
        /// The transparent-background style is enabled before BackColor is assigned, because
        /// WinForms rejects a transparent back color on a control without that style.
        /// </summary>
        public obtaDexButton(string name, string strToolTip, System.Drawing.Color backColor) {
			this.Name = name;
            this.Size = new Size(24, 24);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = backColor;
			this.Initialize();
			this.ToolTipText = strToolTip;
		}//End Of Constructor
		#endregion

		#region Methods

		/// <summary>
		/// Double-buffered user painting with AllPaintingInWmPaint lets OnPaint draw every pixel
		/// without a separate erase pass. Defaults are Popup style, Normal state, unchecked, no
		/// image, and a tooltip with a 250 ms delay. hasText stays false until Text is set through
		/// the override.
		/// </summary>
		private void Initialize() {
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.toolTip = new ToolTip();
			this.toolTip.AutomaticDelay = 250;
			this.colorSelected = System.Drawing.Color.FromArgb(181, 190, 214);
			this.colorClick = System.Drawing.Color.FromArgb(130, 145, 185);
			this.buttonState = obtaDexButton.ButtonState.Normal;
			this.flatStyle = FlatStyle.Popup;
			this.imagePoint = new System.Drawing.Point();
			this.textPoint = new System.Drawing.PointF();
			this.hasImage = false;
			this.isChecked = false;
			this.BackColor = System.Drawing.Color.Transparent;
		}//End of Method

		#endregion

		#region Properties

		public bool Checked {
			get {
				return this.isChecked;
			}
			set {
				this.isChecked = value;
			}
		}//End of Property
		
		/// <summary>
		/// Write-only and does not invalidate, so a new style shows at the next repaint.
		/// </summary>
		public FlatStyle ControlStyle {
			set {
				this.flatStyle = value;
			}
		}//End of Property

		public UIColorTable ColorTable {
			get {
                return  this.colorTable ;
			}
			set {
                this.colorTable  = value;
			}
		}//End Of Property

		public Color ColorSelected {
			get {
				return this.colorSelected;
			}
			set {
                this.colorSelected = value;
			}
		}//End Of Property

		public Color ColorClick {
			get {
				return this.colorClick;
			}
			set {
				this.colorClick = value;
			}
		}//End Of Property


		/// <summary>
		/// Write-only. It only updates hasImage; if layout already ran, the image keeps the old
		/// imagePoint.
		/// </summary>
		public System.Drawing.Image Image {
			set {
                this.image = value;
                if (this.image == null) {
                    this .hasImage  = false;
                } else {
                    this .hasImage  = true;
                }
			}
		}//End of Property

		public override string Text {
			get {
				return base.Text;
			}
			set {
				base.Text = value;
				// An empty Text turns off both text layout and text drawing.
				if (this.Text == string.Empty | this.Text == "") {
					this.hasText = false;
				} else {
					this.hasText = true;
				}
			}
		}//End of Property

		public string ToolTipText {
			get {
                return this.toolTipText;
			}
            set
            {
                this.toolTipText = value;
                // An empty value skips SetToolTip, so a tip registered earlier stays attached.
                if (this.toolTipText != string.Empty && this.toolTipText != "")
                {
                    this.toolTip.SetToolTip(this, this.toolTipText);
                }
            }
		}//End of Property

		#endregion 

		#region Events

		/// <summary>
		/// Pressed survives later mouse moves, since OnMouseMove will not replace it, until mouse
		/// up or leave.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e) {
			this.buttonState = obtaDexButton.ButtonState.Pressed;
			this.Invalidate();
			base.OnMouseDown(e);
		}//End of Event

		/// <summary>
		/// No Invalidate here, so the pressed look stays on screen until a mouse move or leave
		/// triggers a repaint.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e) {
			this.buttonState = obtaDexButton.ButtonState.Released;
			base.OnMouseUp(e);
		}//End of Event

		/// <summary>
		/// Every move repaints. After a release, the first move turns Released into Hot.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e) {
			if (this.buttonState != obtaDexButton.ButtonState.Pressed) {
				this.buttonState = obtaDexButton.ButtonState.Hot;
			}
			this.Invalidate();
			base.OnMouseMove(e);
		}//End of Event

		/// <summary>
		/// Resets to Normal even if the button is still held down.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e) {
			this.buttonState = obtaDexButton.ButtonState.Normal;
			this.Invalidate();
			base.OnMouseLeave(e);
        }//End of Event

        #endregion

        #region Event Handlers


		/// <summary>
		/// A new ColorMatrix is the identity. Zeroing the red, green and blue diagonals turns every
		/// pixel black, and alpha is scaled by 0.3, giving a 30% opaque silhouette: pixel
		/// (200,100,50,255) becomes (0,0,0,76.5). The position is truncated to int, and the image
		/// is drawn at its native size.
		/// </summary>
		private static void DrawShadowImage(Graphics graphics, Image shadowImage, float x, float y) {
            ColorMatrix matrix;
            ImageAttributes attributes = new ImageAttributes();

            matrix = new System.Drawing.Imaging.ColorMatrix();
            matrix.Matrix00 = 0f;
            matrix.Matrix11 = 0f;
            matrix.Matrix22 = 0f;
            matrix.Matrix33 = 0.3f;
            attributes.SetColorMatrix(matrix);
            System.Drawing.Rectangle rect2 = new System.Drawing.Rectangle((int)x, (int)y, shadowImage.Width, shadowImage.Height);
            graphics.DrawImage(shadowImage, rect2, 0, 0, shadowImage.Width, shadowImage.Height, System.Drawing.GraphicsUnit.Pixel, attributes);
		}//End of Method

        private void CalculateLayout()
        {
            // Text plus image: the image sits at (5,5) and the text starts 2 px to its right at a
            // fixed Y of 8. For example, a 16 px wide image puts the text at X 23.
            if (this.hasText && this.hasImage)
            {
                this.imagePoint.X = 5;
                this.imagePoint.Y = 5;
                this.textPoint.X = (float)(this.imagePoint.X + this.image.Width + 2);
                this.textPoint.Y = 8f;
                return;
            }
            // Image only: the image is centered on each axis, so a 16x16 image in a 24x24 control
            // lands at (4,4). On an axis where the image is larger than the control, it is pinned
            // at 0.
            if (!this.hasText && this.hasImage)
            {
                if (this.image.Width <= base.Width)
                {
                    this.imagePoint.X = (base.Width - this.image.Width) / 2;
                }
                else
                {
                    this.imagePoint.X = 0;
                }
                if (this.image.Height <= base.Height)
                {
                    this.imagePoint.Y = (base.Height - this.image.Height) / 2;
                    return;
                }
                this.imagePoint.Y = 0;
                return;
            }
            else
            {
                // Text only: the text is measured wrapped to the control width, centered, then
                // shifted 3 px left. Width 60 with a measured width of 30 gives X = 15 - 3 = 12.
                // With neither text nor image, both points are left unchanged.
                if (this.hasText)
                {
                    using (StringFormat stringFormat = (StringFormat)StringFormat.GenericTypographic.Clone())
                    {
                        stringFormat.Alignment = StringAlignment.Near;
                        stringFormat.LineAlignment = StringAlignment.Near;
                        // Measuring uses a Graphics from Helper rather than the paint Graphics,
                        // and the using block disposes it.
                        using (System.Drawing.Graphics graphics = Helper.CreateGraphics())
                        {
                            SizeF sizeF = graphics.MeasureString(this.Text, this.Font, base.Width, stringFormat);
                            this.textPoint.X = ((float)base.Width - sizeF.Width) / 2f - 3f;
                            this.textPoint.Y = ((float)base.Height - sizeF.Height) / 2f;
                        }
                    }
                }
                return;
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
			// Layout waits for the first paint, so the Size and Font assigned after construction
			// are the ones used.
			if (this.layoutDone == false)
			{
				this.layoutDone = true;
				this.CalculateLayout();
			}
			System.Drawing.Graphics canvas = e.Graphics;

			// Standard style. Hover and press get a filled background and a colored border, while
			// the idle state draws only a ControlDark border. The image is drawn on top in every
			// state.
			if (this.flatStyle == FlatStyle.Standard) {
				if (this.buttonState == obtaDexButton.ButtonState.Hot) {
                    if (this.colorTable != null && this.colorTable.m_ItemHotBackground != Color.Empty)
                    {
                        // Gradient between two color-table entries at angle 90. Only the first
                        // entry is tested against Empty before use.
                        using (Brush LinearGradBrush = Helper.CreateLinearGradientBrush(ClientRectangle, this.colorTable.m_ItemHotBackground, this.colorTable.m_ItemHotBackground2, 90F))
                        {
                            e.Graphics.FillRectangle(LinearGradBrush, ClientRectangle);
                        }
                    }
                    else
                    {
                        using (System.Drawing.Brush backgroundBrush = new SolidBrush(this.colorSelected))
                        {
                            canvas.FillRectangle(backgroundBrush, ClientRectangle);
                        }
                    }
                    System.Windows.Forms.ControlPaint.DrawBorder(canvas, ClientRectangle, this.colorTable != null && this.colorTable.m_ItemHotBorder != Color.Empty ? this.colorTable.m_ItemHotBorder : SystemColors.Highlight, ButtonBorderStyle.Solid);
                } else if (this.buttonState == obtaDexButton.ButtonState.Pressed) {
                    if (this.colorTable != null && this.colorTable.m_ItemPressedBackground != Color.Empty)
                    {
                        using (Brush LinearGradBrush = Helper.CreateLinearGradientBrush(ClientRectangle, this.colorTable.m_ItemPressedBackground, this.colorTable.m_ItemPressedBackground2, 90F))
                        {
                            e.Graphics.FillRectangle(LinearGradBrush, ClientRectangle);
                        }
                    }
                    else
                    {
                        using (System.Drawing.Brush backgroundBrush = new SolidBrush(this.colorClick))
                        {
                            canvas.FillRectangle(backgroundBrush, ClientRectangle);
                        }
                    }
                    System.Windows.Forms.ControlPaint.DrawBorder(canvas, ClientRectangle, this.colorTable != null && this.colorTable.m_ItemPressedBorder != Color.Empty ? this.colorTable.m_ItemPressedBorder : SystemColors.ControlDarkDark, ButtonBorderStyle.Solid);
                }
                else {
                    System.Windows.Forms.ControlPaint.DrawBorder(canvas, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
                }
				if (this.hasImage) {
					canvas.DrawImage(this.image, this.imagePoint);
				}
			}else if (this.flatStyle == FlatStyle.Flat) {
				if (this.buttonState == obtaDexButton.ButtonState.Hot) {
                    if (this.colorTable != null && this.colorTable.m_ItemHotBackground != Color.Empty)
                    {
                        using (Brush LinearGradBrush = Helper.CreateLinearGradientBrush(ClientRectangle, this.colorTable.m_ItemHotBackground, this.colorTable.m_ItemHotBackground2, 90F))
                        {
                            e.Graphics.FillRectangle(LinearGradBrush, ClientRectangle);
                        }
                    }
                    else
                    {
                        using (System.Drawing.Brush backgroundBrush = new SolidBrush(this.colorSelected))
                        {
                            canvas.FillRectangle(backgroundBrush, ClientRectangle);
                        }
                    }
                    if (this.hasImage)
                    {
                        // The shadow goes 1 px down-right and the image 1 px up-left, a 2 px
                        // offset that makes the icon look raised on hover.
                        DrawShadowImage(canvas, this.image, (float)(this.imagePoint.X + 1), (float)(this.imagePoint.Y + 1));
                        canvas.DrawImage(this.image, this.imagePoint.X-1, this.imagePoint.Y-1);
                    }
                    System.Windows.Forms.ControlPaint.DrawBorder(canvas, ClientRectangle, this.colorTable != null && this.colorTable.m_ItemHotBorder != Color.Empty ? this.colorTable.m_ItemHotBorder : SystemColors.Highlight, ButtonBorderStyle.Solid);
                }else if (this.buttonState == obtaDexButton.ButtonState.Pressed) {
                    if (this.colorTable != null && this.colorTable.m_ItemPressedBackground != Color.Empty)
                    {
                        using (Brush LinearGradBrush = Helper.CreateLinearGradientBrush(ClientRectangle, this.colorTable.m_ItemPressedBackground, this.colorTable.m_ItemPressedBackground2, 90F))
                        {
                            e.Graphics.FillRectangle(LinearGradBrush, ClientRectangle);
                        }
                    }
                    else
                    {
                        using (System.Drawing.Brush backgroundBrush = new SolidBrush(this.colorClick))
                        {
                            canvas.FillRectangle(backgroundBrush, ClientRectangle);
                        }                        
                    }
                    if (this.hasImage)
                    {
                        canvas.DrawImage(this.image, this.imagePoint);
                    }
                    System.Windows.Forms.ControlPaint.DrawBorder(canvas, ClientRectangle, this.colorTable != null && this.colorTable.m_ItemPressedBorder != Color.Empty ? this.colorTable.m_ItemPressedBorder : SystemColors.ControlDark, ButtonBorderStyle.Solid);
				} else {
                    // Idle or released Flat shows a background and border only when checked;
                    // otherwise just the image.
                    if (this.isChecked)
                    {
                        if (this.colorTable != null && this.colorTable.m_ItemCheckedBackground != Color.Empty)
                        {
                            using (Brush LinearGradBrush = Helper.CreateLinearGradientBrush(ClientRectangle, this.colorTable.m_ItemCheckedBackground, this.colorTable.m_ItemCheckedBackground2, 90F))
                            {
                                e.Graphics.FillRectangle(LinearGradBrush, ClientRectangle);
                            }
                        }
                        else
                        {
                            using (System.Drawing.Brush backgroundBrush = new SolidBrush(this.colorSelected))
                            {
                                canvas.FillRectangle(backgroundBrush, ClientRectangle);
                            }
                        }
                        System.Windows.Forms.ControlPaint.DrawBorder(canvas, ClientRectangle, this.colorTable != null && this.colorTable.m_ItemCheckedBorder != Color.Empty ? this.colorTable.m_ItemCheckedBorder : SystemColors.Highlight, ButtonBorderStyle.Solid);
                    }
					if (this.hasImage) {
						canvas.DrawImage(this.image, this.imagePoint);
					}
				}
            } else if (this.flatStyle == FlatStyle.Popup) {
                // Popup ignores the color table. DrawBorder takes sides in the order left, top,
                // right, bottom, so hover is light top-left and dark bottom-right (raised), and
                // pressed reverses it (sunken). Idle draws no border.
                if (this.buttonState == obtaDexButton.ButtonState.Hot) {
                    System.Windows.Forms.ControlPaint.DrawBorder(canvas, ClientRectangle, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid);
                } else if (this.buttonState == obtaDexButton.ButtonState.Pressed) {
                    System.Windows.Forms.ControlPaint.DrawBorder(canvas, ClientRectangle, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid);
                }

				if (this.hasImage) {
					canvas.DrawImage(this.image, this.imagePoint);
				}
            } else if (this.flatStyle == FlatStyle.System) {
                // System style: a checked button always shows the sunken border, whatever the
                // hover state.
                if (!this.isChecked) {
                    if (this.buttonState == obtaDexButton.ButtonState.Hot) {
                        System.Windows.Forms.ControlPaint.DrawBorder(canvas, ClientRectangle, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid);
                    } else if (this.buttonState == obtaDexButton.ButtonState.Pressed) {
                        System.Windows.Forms.ControlPaint.DrawBorder(canvas, ClientRectangle, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid);
                    }
                } else {
                    System.Windows.Forms.ControlPaint.DrawBorder(canvas, ClientRectangle, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid, SystemColors.ControlDark, 1, ButtonBorderStyle.Solid, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid, SystemColors.ControlLightLight, 1, ButtonBorderStyle.Solid);
                }

				if (this.hasImage) {
					canvas.DrawImage(this.image, this.imagePoint);
				}
			}
            // Text is drawn last, the same way for every style, in ControlText at the stored
            // textPoint with the default string format.
            if (this.hasText) {
                canvas.DrawString(this.Text, this.Font, System.Drawing.SystemBrushes.ControlText, this.textPoint.X, this.textPoint.Y);
            }
        }
		#endregion

	}

    /// <summary>
    /// Word export options exposed to a PropertyGrid, grouped under one category.
    /// </summary>
    public class WordExportSettings
    {
        private string title;
        private string subject;

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public WordExportSettings()
        {
            Reset();
        }

        #endregion Constructor

        #region Reset

        /// <summary>
        /// Reset clears only title. subject keeps its value, which is null on a new instance.
        /// </summary>
        public void Reset()
        {
            title = string.Empty;
        }

        #endregion Reset

        #region Properties

        [LocalizedDescription("y1", "Title of the Word Document.")]
        [Category("General Settings")]
        public string Title { get { return title; } set { title = value; } }
        /// <summary>
        /// Serializers and designers call ShouldSerializeTitle. Any non-null title is persisted,
        /// including the empty string left by Reset.
        /// </summary>
        public bool ShouldSerializeTitle() { return title != null; }
        [Category("General Settings")]
        [LocalizedDescription("y2", "Subject of the Word Document.")]
        public string Subject { get { return subject; } set { subject = value; } }
        /// <summary>
        /// On a new instance subject is null, so it is not persisted until assigned.
        /// </summary>
        public bool ShouldSerializeSubject() { return subject != null; }

        #endregion Properties
    }//End Of Classs
}//End Of NameSpace
