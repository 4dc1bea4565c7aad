/*
 * Concrete cross-section line. Both constructors chain to the base, which applies the appearance
 * defaults, and then set ctype to CrossSectionLine. Height and Width are hidden and fixed at 0,
 * and their setters ignore input, so the line's extent comes only from its start and end points.
 */
using System.ComponentModel;

namespace solroRio.DataReports
{
	[ToolboxItemFilter("solroRio.DataReports", ToolboxItemFilterType.Require)]
	public class CrossSectionLine : CrossSectionControl
	{
		public CrossSectionLine() : base()
		{
			ctype = ControlType.CrossSectionLine;
		}

		public CrossSectionLine(string name) : base(name)
		{
			ctype = ControlType.CrossSectionLine;
		}

		#region Unused Properties
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[PropertyMode(EditMode.ReadOnly)]
		public override float Height
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[PropertyMode(EditMode.ReadOnly)]
		public override float Width
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}
		#endregion
	}
}
