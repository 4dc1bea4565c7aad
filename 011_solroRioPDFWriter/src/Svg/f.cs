using System.Drawing;
using SvgEngine.Dom.Svg;

namespace SvgEngine.Pdf
{
	/// <summary>
	/// The renderer of an svg element, which 013's PdfElement.Create (SvgEngine/Pdf/a.cs) names and does not hold: the
	/// element's transform and clip (PdfElement), then its viewport at x, y (a nested svg) of its width and height, with
	/// the viewBox fitted into it (PdfElement.ApplyViewBox).
	/// </summary>
	internal sealed class f : PdfElement
	{
		internal f(SvgElement node, PdfElement parent) : base(node, parent)
		{
		}

		internal override void BeginRender(ref solroRio.PDFWriter.Svg.SvgGraphics canvas)
		{
			base.BeginRender(ref canvas);
			SvgSvgElement svg = (SvgSvgElement)this.Node;
			float x = 0f, y = 0f;
			if (svg.ParentNode is SvgElement)
			{
				x = (float)new SvgAnimatedLength(svg, "x", SvgLength.Horizontal, "0").dm().d5();
				y = (float)new SvgAnimatedLength(svg, "y", SvgLength.Vertical, "0").dm().d5();
			}
			ApplyViewBox(ref canvas, new RectangleF(x, y, (float)svg.GetWidth().dm().d5(), (float)svg.GetHeight().dm().d5()));
		}
	}

	/// <summary>
	/// The renderer of a group (g, switch, a use and what it draws): PdfElement's own saving of the graphics state, transform
	/// and clip around the children.
	/// </summary>
	internal sealed class g : PdfElement
	{
		internal g(SvgElement node, PdfElement parent) : base(node, parent)
		{
		}
	}
}
