/*
 * Exposes one report section and its controls. Bind stores the section layout with its regular and
 * cross-section control lists, and every property and lookup reads from them, so Bind must run
 * first. The lookup methods find a control by display name or index and load it into the caller's
 * ControlContext through SetValueControlContext_, which dispatches on control type. The same
 * context object is refilled in place, so it holds the last control found.
 */
using System;
using System.Drawing;
using solroRio.DataReports;

namespace solroRio.DataReports
{


	public class SectionContext
	{
		private SectionLayout layout;
		private ControlList controls;
		private ControlList cs_controls;

			public float Top
			{
				get
				{
				return layout.Top;
				}
			}


			public float Height
			{
				get
				{
				return layout.Height;
				}
			}


			public SectionType SectionType
			{
				get
				{
				return layout.Kind;
				}
			}


			public Color BackColor
			{
				get
				{
				return layout.BackColor;
				}
				
				set
				{
				layout.BackColor = value;
				}
			}


			public bool Visible
			{
				get
				{
				return layout.Visible;
				}
				
				set
				{
				layout.Visible = value;
				}
			}


			public bool IsSplit
			{
				get
				{
				return layout.HasLayoutState();
				}
			}


			public int Count
			{
				get
				{
				return controls.Count;
				}
			}


			internal bool PrintAtBottom
			{
				get
				{
				return layout.Info.PrintAtBottom();
				}
			}


			/// <summary>
			/// Returns 0 rather than failing when the section has no cross-section list.
			/// </summary>
			public int CrossSectionControlCount
			{
				get
				{
				if (cs_controls == null)
				return 0;
				return cs_controls.Count;
				}
			}





		public SectionContext()
		{
			
		}


		/// <summary>
		/// Stops at the first control whose display name matches through Helper.StringsEqual; null
		/// entries are skipped, and no match returns false.
		/// </summary>
		public bool GetControlContext(ref ControlContext context, String name, bool useMetafile)
		{
			int count = controls.Count;
			ReportItem control;
			for (int i=0; i<count; i++)
			{
			control = controls[i];
				if (control != null && Helper.StringsEqual(control.DisplayName, name, true))
				return SetValueControlContext_(ref context, ref control, useMetafile);
			}
		return false;
		}


		/// <summary>
		/// The index must lie in 0 to Count-1; outside that range it returns false and leaves the
		/// context as it was.
		/// </summary>
		public bool GetControlContext(ref ControlContext context, int index, bool useMetafile)
		{
			if (index > -1 && index < Count)
			{
			ReportItem control = controls[index];
			return SetValueControlContext_(ref context, ref control, useMetafile);
			}
		return false;
		}


		/// <summary>
		/// A section without a cross-section list gives false; cross-section lookups always pass
		/// false for the metafile flag.
		/// </summary>
		public bool GetCrossSectionControlContext(ref ControlContext context, String name)
		{
		if (cs_controls == null)
		return false;

			int count = cs_controls.Count;
			ReportItem control;
			for (int i=0; i<count; i++)
			{
			control = cs_controls[i];
				if (control != null && Helper.StringsEqual(control.DisplayName, name, true))
				return SetValueControlContext_(ref context, ref control, false);
			}
		return false;
		}


		public bool GetCrossSectionControlContext(ref ControlContext context, int index)
		{
			if (index > -1 && index < CrossSectionControlCount)
			{
			ReportItem control = cs_controls[index];
			return SetValueControlContext_(ref context, ref control, false);
			}
		return false;
		}


		/// <summary>
		/// A type with no Load method here returns false and leaves the context unchanged; both
		/// cross-section types share LoadCrossSectionBox.
		/// </summary>
		private bool SetValueControlContext_(ref ControlContext context, ref ReportItem control, bool useMetafile)
		 {
			if (control.Type() == ControlType.TextBox)
			{
			context.LoadTextBox((TextBoxSection)control);
			return true;
			}
			else if (control.Type() == ControlType.Label)
			{
			context.LoadField((LabelSection)control);
			return true;
			}
			else if (control.Type() == ControlType.Picture)
			{
			context.LoadPicture((PictureSection)control);
			return true;
			}
			else if (control.Type() == ControlType.Line)
			{
			context.LoadLine((LineSection)control);
			return true;
			}
			else if (control.Type() == ControlType.RichTextField)
			{
			context.LoadRichText((RichTextSection)control, useMetafile);
			return true;
			}
			else if (control.Type() == ControlType.CheckBox)
			{
			context.LoadCheckBox((CheckBoxItem)control);
			return true;
			}
			else if (control.Type() == ControlType.Shape)
			{
			context.LoadShape((ShapeSection)control);
			return true;
			}
			else if (control.Type() == ControlType.SubReport)
			{
			context.LoadSubReport((SubReportBlock)control);
			return true;
			}
			else if (control.Type() == ControlType.Barcode)
			{
			context.LoadBarcode((BarcodeSection)control);
			return true;
			}
			else if (control.Type() == ControlType.Chart)
			{
			context.LoadChart((ChartSection)control);
			return true;
			}
			else if (control.Type() == ControlType.CrossSectionBox ||
					 control.Type() == ControlType.CrossSectionLine) 
			{
			context.LoadCrossSectionBox((CrossSectionItem)control);
			return true;
			}
		return false;
		}



	/// <summary>
	/// ControlContext.ChildSectionContext also calls this to point a context at a subreport's
	/// section.
	/// </summary>
	internal void Bind(SectionLayout section)
	{
	this.layout = section;
	this.controls = section.Record;
	this.cs_controls = section.NextRecord;
	}
	}
}
