/*
 * Attribute placed on properties to mark them Editable or ReadOnly, with the choice exposed
 * through the read-only Mode property.
 */
using System;
using System.Drawing.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing.Printing;

namespace solroRio.DataReports
{
	#region Custom Attributes
	[AttributeUsage(AttributeTargets.Property)]
	public class PropertyModeAttribute : Attribute
	{
		private EditMode type;
		/// <summary>
		/// The static constructor builds one shared instance for each mode, so callers can compare
		/// against a ready-made flag instead of creating a new attribute each time.
		/// </summary>
		public static readonly PropertyModeAttribute EditableFlag;
		public static readonly PropertyModeAttribute ReadOnlyFlag;

		static PropertyModeAttribute()
		{
			EditableFlag = new PropertyModeAttribute(EditMode.Editable);
			ReadOnlyFlag = new PropertyModeAttribute(EditMode.ReadOnly);
		}

		public PropertyModeAttribute(EditMode type)
		{
			this.type = type;
		}

		public EditMode Mode
		{
			get
			{
				return this.type;
			}
		}
	}
	#endregion 
}
