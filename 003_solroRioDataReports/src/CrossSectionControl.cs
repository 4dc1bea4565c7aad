/*
 * Abstract base for report controls drawn as a line between a start point and an end point, each
 * tied to a Section. The appearance setters skip equal values, record the old and new value with
 * ChangeTracker under the CrossSection source, store the value, then call Refresh. The layout
 * setters only store. The inherited border, data-field and position members are replaced by fixed
 * values, and Top and Left are read from the start point.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace solroRio.DataReports
{
	[ToolboxItemFilter("solroRio.DataReports", ToolboxItemFilterType.Require)]
	public abstract class CrossSectionControl : obtaDexControl
	{
		/// <summary>
		/// Both constructors end in Init, so every instance starts with the defaults that the
		/// ShouldSerialize methods compare against.
		/// </summary>
		public CrossSectionControl()
		{
			this.Init();
		}

		public CrossSectionControl(string name)
		{
			// The name is stored before Init runs, and Init sets only the appearance fields, so
			// the name is kept.
			this.name = name;
			this.Init();
		}

		/// <summary>
		/// Defaults are written straight to the fields rather than through the setters, so building
		/// a control records no change and triggers no refresh.
		/// </summary>
		private void Init()
		{
			this.backcolor = Color.Transparent;
			this.lcolor = Color.Black;
			this.lstyle = LineStyle.Solid;
			this.lweight = 1;
		}

		#region Defined Variables
		private System.Drawing.Color backcolor;
		private System.Drawing.Color lcolor;
		private LineStyle lstyle;
		private float lweight;
		/// <summary>
		/// Start and end sections are plain references. Nothing in this class keeps them consistent
		/// with the point coordinates.
		/// </summary>
		private Section startSection;
		private float startPointX;
		private float startPointY;
		private Section endSection;
		private float endPointX;
		private float endPointY;
		#endregion

		#region Defined Property

		[Category("Appearance")]
		[PropertyMode(EditMode.Editable)]
		[Description("Indicates the background color of the control area")]
		public Color BackColor
		{
			get
			{
				return this.backcolor;
			}
			set
			{
				// An equal value returns early, with no recorded change and no repaint. The old
				// value goes to RecordChange before the field is overwritten; swapping these steps
				// would record the new value as both old and new.
				if (this.backcolor != value)
				{
					ChangeTracker.RecordChange(ControlPropertyKey.BackColorKey, ChangeSource.CrossSection, this.backcolor, value);
					this.backcolor = value;
					Refresh(this);
				}
			}
		}

		/// <summary>
		/// This must match the default set in Init. A transparent back colour is left out of the
		/// serialized output, and any other colour is written.
		/// </summary>
		public bool ShouldSerializeBackColor()
		{
			return this.backcolor != Color.Transparent;
		}

		[Category("Appearance")]
		[PropertyMode(EditMode.Editable)]
		[Description("Indicates the color used to paint the control border")]
		public Color LineColor
		{
			get
			{
				return this.lcolor;
			}
			set
			{
				if (this.lcolor != value)
				{
					ChangeTracker.RecordChange(ControlPropertyKey.LineColorKey, ChangeSource.CrossSection, this.lcolor, value);
					this.lcolor = value;
					Refresh(this);
				}
			}
		}

		/// <summary>
		/// Black is the Init default, so only non-black colours are serialized.
		/// </summary>
		public bool ShouldSerializeLineColor()
		{
			return (this.lcolor != Color.Black);
		}

		[Category("Appearance")]
		[PropertyMode(EditMode.Editable)]
		[Description("Indicates the pen style used to paint the control border")]
		public LineStyle LineStyle
		{
			get
			{
				return this.lstyle;
			}
			set
			{
				if (this.lstyle != value)
				{
					ChangeTracker.RecordChange(ControlPropertyKey.LineStyleKey, ChangeSource.CrossSection, this.lstyle, value);
					this.lstyle = value;
					Refresh(this);
				}
			}
		}

		/// <summary>
		/// Solid is the Init default, so only other styles are serialized.
		/// </summary>
		public bool ShouldSerializeLineStyle()
		{
			return (this.lstyle != LineStyle.Solid);
		}

		/// <summary>
		/// LineWeight relies on DefaultValue instead of a ShouldSerialize method. The 1.0 here must
		/// stay equal to the weight set in Init, or the starting weight would be serialized as a
		/// non-default value.
		/// </summary>
		[Category("Appearance")]
		[PropertyMode(EditMode.Editable)]
		[Description("Indicates the pen width of the line in pixels used to paint the control border")]
		[DefaultValue(typeof(float), "1.0")]
		public float LineWeight
		{
			get
			{
				return this.lweight;
			}
			set
			{
				if (this.lweight != value)
				{
					ChangeTracker.RecordChange(ControlPropertyKey.LineWeightKey, ChangeSource.CrossSection, this.lweight, value);
					this.lweight = value;
					Refresh(this);
				}
			}
		}

		[Category("Layout")]
		[PropertyMode(EditMode.ReadOnly)]
		[Description("Indicates the Start Section of CrossSection Control.")]
		public Section StartSection
		{
			get
			{
				return this.startSection;
			}
			set
			{
				this.startSection = value;
			}
		}

		[Category("Layout")]
		[PropertyMode(EditMode.ReadOnly)]
		[Description("Indicates the End Section of CrossSection Control.")]
		public Section EndSection
		{
			get
			{
				return this.endSection;
			}
			set
			{
				this.endSection = value;
			}
		}

		/// <summary>
		/// Unlike the appearance setters, the four point setters just store the value, so moving a
		/// point by itself records no change and does not repaint.
		/// </summary>
		[TypeConverter(typeof(ScaledValueConverter))]
		[Category("Layout")]
		[PropertyMode(EditMode.Editable)]
		[Description("Indicates the X-Axis of CrossSection Control's Start Point.")]
		public float StartPointX
		{
			get
			{
				return this.startPointX;
			}
			set
			{
				this.startPointX = value;
			}
		}

		[TypeConverter(typeof(ScaledValueConverter))]
		[Category("Layout")]
		[PropertyMode(EditMode.Editable)]
		[Description("Indicates the Y-Axis of CrossSection Control's Start Point.")]
		public float StartPointY
		{
			get
			{
				return this.startPointY;
			}
			set
			{
				this.startPointY = value;
			}
		}

		[TypeConverter(typeof(ScaledValueConverter))]
		[Category("Layout")]
		[PropertyMode(EditMode.Editable)]
		[Description("Indicates the X-Axis of CrossSection Control's End Point.")]
		public float EndPointX
		{
			get
			{
				return this.endPointX;
			}
			set
			{
				this.endPointX = value;
			}
		}

		[TypeConverter(typeof(ScaledValueConverter))]
		[Category("Layout")]
		[PropertyMode(EditMode.Editable)]
		[Description("Indicates the Y-Axis of CrossSection Control's End Point.")]
		public float EndPointY
		{
			get
			{
				return this.endPointY;
			}
			set
			{
				this.endPointY = value;
			}
		}

		[Browsable(false)]
		public override bool IsCrossSectionControl
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region Unused Properties
		/// <summary>
		/// The border members below are hidden from the property grid, the editor and designer
		/// serialization. Their getters return null, Transparent or None, and their setters discard
		/// the value, so a border cannot be set on these controls.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[PropertyMode(EditMode.ReadOnly)]
		public override Border Border
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		[Browsable(false)]
		[PropertyMode(EditMode.ReadOnly)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BorderTopColor
		{
			get
			{
				return Color.Transparent;
			}
			set
			{
			}
		}

		[Browsable(false)]
		[PropertyMode(EditMode.ReadOnly)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override BorderLineStyle BorderTopStyle
		{
			get
			{
				return BorderLineStyle.None;
			}
			set
			{
			}
		}

		[Browsable(false)]
		[PropertyMode(EditMode.ReadOnly)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BorderBottomColor
		{
			get
			{
				return Color.Transparent;
			}
			set
			{
			}
		}

		[Browsable(false)]
		[PropertyMode(EditMode.ReadOnly)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override BorderLineStyle BorderBottomStyle
		{
			get
			{
				return BorderLineStyle.None;
			}
			set
			{
			}
		}

		[Browsable(false)]
		[PropertyMode(EditMode.ReadOnly)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BorderLeftColor
		{
			get
			{
				return Color.Transparent;
			}
			set
			{
			}
		}

		[Browsable(false)]
		[PropertyMode(EditMode.ReadOnly)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override BorderLineStyle BorderLeftStyle
		{
			get
			{
				return BorderLineStyle.None;
			}
			set
			{
			}
		}

		[Browsable(false)]
		[PropertyMode(EditMode.ReadOnly)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BorderRightColor
		{
			get
			{
				return Color.Transparent;
			}
			set
			{
			}
		}

		[Browsable(false)]
		[PropertyMode(EditMode.ReadOnly)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override BorderLineStyle BorderRightStyle
		{
			get
			{
				return BorderLineStyle.None;
			}
			set
			{
			}
		}

		/// <summary>
		/// DataField always reads as null, and any assigned field name is dropped.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[PropertyMode(EditMode.ReadOnly)]
		public override string DataField
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Top and Left mirror the start point's Y and X. Assigning them does nothing, so position
		/// changes have to go through StartPointX and StartPointY.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[PropertyMode(EditMode.ReadOnly)]
		public override float Top
		{
			get
			{
				return this.startPointY;
			}
			set
			{
			}
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[PropertyMode(EditMode.ReadOnly)]
		public override float Left
		{
			get
			{
				return this.startPointX;
			}
			set
			{
			}
		}
		#endregion

		/// <summary>
		/// Base scaling runs first, then each point coordinate is divided by 96 in place. For
		/// example, a start X of 192 becomes 2. Calling it again divides the stored values again,
		/// so that 2 would become about 0.021.
		/// </summary>
		public override void ScaleFromPixels()
		{
			base.ScaleFromPixels();
			startPointX /= 96;
			startPointY /= 96;
			endPointX /= 96;
			endPointY /= 96;
		}

        public override void OnPaint(object sender, PaintEventArgs e)
        {

        }

    }
}
