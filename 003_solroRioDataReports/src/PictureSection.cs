/*
 * Holds one picture item: alignment, size mode and back colour, the image and its file path, and
 * the binding to its control. CreateForPage reads image, border and visibility from the control
 * and takes bounds and layout from either the control or the stored page values, according to the
 * DefaultStyles flags. DrawPicture hands everything to the control's RenderImage.
 */
using System;
using System.Drawing;

namespace solroRio.DataReports
{
	internal class PictureSection : ReportItem
	{
		internal PictureBinding Renderer;

		internal PictureStyle Layout;

		/// <summary>
		/// Passed by ref to RenderImage, so that call can assign a different image to this field.
		/// </summary>
		internal Image Picture;

		internal string ImageFile;

		internal PictureSection()
		{
		}


		internal PictureSection(ref obtaDexControl control) :
			base(ref control)
		{
			obtaDexPicture picture = (obtaDexPicture)control;
			this.Layout = new PictureStyle(picture.PictureAlignment, picture.SizeMode, picture.BackColor);
			this.Picture = picture.Image;
			this.ImageFile = picture.ImageFile;
			this.Renderer = new PictureBinding(ref picture);
			this.Renderer.Item = this;
		}

		internal static PictureSection CreateForPage(ref ReportItem2 report, int index)
		{
			PictureSection source = report.Picture;
			DefaultStyles changes = report.Changes;
			obtaDexPicture picture = source.Renderer.Picture;
			PictureSection section = new PictureSection();
			section.Index = index;
			section.Control = source.Control;
			section.Visible = picture.Visible;
			section.Border = picture.Border;
			section.Picture = picture.Image;
			section.ImageFile = picture.ImageFile;
			section.Renderer = source.Renderer;
			if ((int)(changes.FillDefault) != 0)
			{
				section.Bounds = new Bounds2(picture.Left, picture.Top, picture.Width, picture.Height, true);
			}
			else
			{
				// Index 0 or below, or no Elements, keeps the source bounds; otherwise the page's
				// stored bounds at that index are used.
				section.Bounds = ((index <= 0 || report.Elements == null) ? source.Bounds : report.Elements[index]);
			}

			if ((int)(changes.AngleDefault) != 0)
			{
				section.Layout = new PictureStyle(picture.PictureAlignment, picture.SizeMode, picture.BackColor);
			}
			else
			{
				section.Layout = source.Layout;
			}

			return section;
		}

		/// <summary>
		/// Copies the section and marks it IsCloned; only the bounds are cloned, and image, file
		/// path and layout are assigned as they are.
		/// </summary>
		internal static PictureSection Clone(ref PictureSection source)
		{
			PictureSection section = new PictureSection();
			section.Index = source.Index;
			section.Control = source.Control;
			section.Bounds = Bounds2.Clone(ref source.Bounds);
			section.Layout = source.Layout;
			section.Visible = source.Visible;
			section.Border = source.Border;
			section.IsCloned = true;
			section.Renderer = source.Renderer;
			section.Picture = source.Picture;
			section.ImageFile = source.ImageFile;
			section.State = source.State;
			return section;
		}

		internal static void DrawPicture(Graphics graphics, PictureSection section, RectangleF bounds)
		{
			PictureStyle layout = section.Layout;
			section.Renderer.Picture.RenderImage(graphics, bounds, ref section.Picture, section.ImageFile, layout.Alignment, layout.SizeMode, layout.Color);
		}
	}
}
