/*
 * Presents a watermark through the ControlContext members. Geometry comes from the print bounds
 * given at construction, drawing settings come from the WaterMark, and each setter overridden here
 * discards its value. It reports a transparent back colour and no border.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using solroRio.DataReports;

using solroRio.DataReports.Barcodes;

namespace solroRio.DataReports
{
	public class WMContext : ControlContext
	{
		public WMContext(WaterMark ctrl, RectangleF printBound):base()
		{
			this.wm_ctrl = ctrl;
			this.paper_content = printBound;
		}
			public override float X
			{
				get
				{
				return paper_content.X;
				}
			}

			public override float Y
			{
				get
				{
				return paper_content.Y;
				}
			}

			public override float Width
			{
				get
				{
				return paper_content.Width;
				}
			}


			public override float Height
			{
				get
				{
				return paper_content.Height;
				}
			}


			public override bool Visible
			{
				get
				{
				return wm_ctrl.Visible;
				}
				
				set
				{ }
			}


			public override Border Border
			{
				get
				{
				return null;
				}
				
				set
				{ }
			}


			public override Color ForeColor
			{
				get
				{
				return wm_ctrl.ForeColor;
				}
				
				set
				{ }
			}


			public override Color BackColor
			{
				get
				{
				return Color.Transparent;
				}
				
				set
				{ }
			}


			public override Font Font
			{
				get
				{
				return wm_ctrl.Font;
				}
				
				set
				{ }
			}


			/// <summary>
			/// Unlike the base members, which return 0, both transparencies pass through the
			/// watermark's values.
			/// </summary>
			public override int TextTransparency
			{
				get
				{
				return wm_ctrl.TextTransparency;
				}
			}


			public override int ImageTransparency
			{
				get
				{
				return wm_ctrl.ImageTransparency;
				}
			}


			public override ContentAlignment TextAlign
			{
				get
				{
				return wm_ctrl.TextAlign;
				}
				
				set
				{ }
			}


			public override bool RightToLeft
			{
				get
				{
				return wm_ctrl.RightToLeft;
				}
				
				set
				{}
			}


			public override Angle TextAngle
			{
				get
				{
				return wm_ctrl.WatermarkAngle;
				}
				
				set
				{}
			}




			public override string Text
			{
				get
				{
				return wm_ctrl.Text;
				}
				
				set
				{ }
			}


			public override PictureAlignment PictureAlignment
			{
				get
				{
				return wm_ctrl.ImageAlignment;
				}
				
				set
				{}
			}


			public override SizeMode SizeMode
			{
				get
				{
				return wm_ctrl.ImageSizeMode;
				}
				
				set
				{ }
			}


			public override Image Image
			{
				get
				{
				return wm_ctrl.Image;
				}
				
				set
				{ }
			}





		private RectangleF paper_content;
		private WaterMark wm_ctrl;



		/// <summary>
		/// Reported as TextBox whatever the watermark holds, so callers that branch on ControlType
		/// handle it as text.
		/// </summary>
		public override ControlType ControlType
		{
		get
		{
		return ControlType.TextBox;
		}
		}
	}
}
