/*
 * Defines the picture and subreport page-break controls used at render time. Each is first built
 * from its design-time control, then copied for each rendered instance by static factories. The
 * copies share the template's binding and take their bounds from the control when the
 * ReportControl's change flags mark the location as changed. Otherwise they take one of the
 * per-child rectangles or the template's bounds. Pictures are drawn by handing the section's image
 * and style to the bound control's renderer.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace solroRio.DataReports
{
	#region Picture Class

	internal class PictureSection : PageBreakControl
	{
		internal PictureBinding Binding;
		internal PictureData Style;
		internal Image Image;
		internal string ImageFile;

		internal PictureSection() : base()
		{

		}

		/// <summary>
		/// The control must be an obtaDexPicture; the cast throws for any other control type.
		/// </summary>
		internal PictureSection(ref obtaDexControl control): base(ref control)
		{
			obtaDexPicture Picture = (obtaDexPicture)control;

			this.Binding = new PictureBinding(ref Picture);
			this.Style = new PictureData(Picture.PictureAlignment, Picture.SizeMode, Picture.BackColor);
			this.Image = Picture.Image;
			this.ImageFile = Picture.ImageFile;
		}

		/// <summary>
		/// Visible, Border, Image and ImageFile always come from the live bound picture control,
		/// not from the template section.
		/// </summary>
		internal static PictureSection FromField(ref ReportControl mPField, int currentChilds)
		{
			PictureSection template = mPField.PicturePart;
			ChangeFlagSet props = mPField.ChangeFlags;

			obtaDexPicture Picture = template.Binding.Picture;
			DataDictionary dict = template.Binding.Dictionary;
			PictureSection ret = new PictureSection();

			ret.Id = template.Id;
			ret.Visible = Picture.Visible;
			ret.Border = Picture.Border;
			ret.Image = Picture.Image;
			ret.ImageFile = Picture.ImageFile;
			ret.Binding = template.Binding;
			if(props.Location != 0)
			{
				ret.Bounds = new BandBounds(
					Picture.Left,
					Picture.Top,
					Picture.Width,
					Picture.Height,
					true);
			}
			else
			{
				// currentChilds 0 always takes the template bounds; for example, 2 with Rects
				// present takes Rects[2].
				ret.Bounds = (currentChilds > 0 && mPField.Rects != null) ? mPField.Rects[currentChilds] : template.Bounds;
			}

			// A nonzero Picture flag rebuilds alignment, size mode and back colour from the
			// control; otherwise the template's style is reused.
			if(props.Picture != 0)
			{
				ret.Style = new PictureData(Picture.PictureAlignment, Picture.SizeMode, Picture.BackColor);
			}
			else
			{
				ret.Style = template.Style;
			}

			return ret;
		}
		/// <summary>
		/// Unlike FromField, every value comes from the template section itself and the result is
		/// flagged as a copy.
		/// </summary>
		internal static PictureSection Clone(ref PictureSection template)
		{
			PictureSection ret = new PictureSection();
			ret.Id = template.Id;
			ret.Bounds = BandBounds.Copy(ref template.Bounds);
			ret.Style = template.Style;
			ret.Visible = template.Visible;
			ret.Border = template.Border;
			ret.IsCopy = true;
			ret.Binding = template.Binding;
			ret.Image = template.Image;
			ret.ImageFile = template.ImageFile;
			ret.copied = template.copied;
			return ret;
		}			
		internal static void DrawPicture(Graphics g, PictureSection picSection, RectangleF pSection)
		{
			PictureData algn = picSection.Style;

			// The image is passed by ref, so the renderer can replace picSection.Image for later
			// draws.
			picSection.Binding.Picture.RenderImage(
				g,
				pSection,
				ref picSection.Image,
				picSection.ImageFile,
				algn.Position,
				algn.Size,
				algn.Tile);

			return;

		}
	}

		#endregion

	#region Subreport Class

	/// <summary>
	/// Holds the bands of an embedded subreport in Sections; both constructors start with an empty
	/// list.
	/// </summary>
	internal class SubReportSection : PageBreakControl
	{
		internal SubReportBinding Binding;
		internal bool IsActive;
		internal SubReportSection Parent;
		internal SectionList Sections;

		internal SubReportSection() : base()
		{
			Sections = new SectionList();
		}

		internal SubReportSection(ref obtaDexControl control) : base(ref control)
		{
			obtaDexSubReport SubReport = (obtaDexSubReport)control;
			Sections = new SectionList();
			this.Binding = new SubReportBinding(ref SubReport);
			return;
		}

		/// <summary>
		/// Uses the same bounds rule as PictureSection.FromField; IsActive, Parent and Sections
		/// keep their defaults.
		/// </summary>
		internal static SubReportSection CreateFrom(ref ReportControl mPField, int currentChilds)
		{
			SubReportSection template = mPField.SubReportPart;
			ChangeFlagSet props = mPField.ChangeFlags;

			obtaDexSubReport SubReport = template.Binding.SubReport;

			SubReportSection ret = new SubReportSection();
			ret.Id = template.Id;
			ret.Visible = SubReport.Visible;
			ret.Border = SubReport.Border;
			ret.Binding = template.Binding;
			if(props.Location != 0)
			{
				ret.Bounds = new BandBounds(
					SubReport.Left,
					SubReport.Top,
					SubReport.Width,
					SubReport.Height,
					true);
			}
			else
			{
				ret.Bounds = (currentChilds > 0 && mPField.Rects != null) ? mPField.Rects[currentChilds] : template.Bounds;
			}

			return ret;
		}

		internal static SubReportSection CreateFrom(ref SubReportSection template)
		{
			obtaDexSubReport SubReport = template.Binding.SubReport;

			SubReportSection ret = new SubReportSection();
			ret.Id = template.Id;
			ret.Visible = SubReport.Visible;
			ret.Border = SubReport.Border;
			ret.Binding = template.Binding;
			// Bounds are rebuilt from the template's own position and size instead of the
			// control's.
			ret.Bounds = new BandBounds(template.Left, template.Top, template.Width, template.Height, true);
			return ret;
		}

		/// <summary>
		/// Returns the first section of the given type in list order, or null when none matches.
		/// </summary>
		internal Section FindSection(SectionType configsection)
		{
			int i = 0;
			Section section;
			for(; i < this.Sections.Count ; i++)
			{
				section = this.Sections.GetItemByIndex(i);
				if(configsection == section.SectionType)
					return section;
			}
			return null;
		}
	}

		#endregion

}
