using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter.Graphics
{
	/// <summary>
	/// The drawing surface of a page, form XObject, pattern or appearance: a list of elements
	/// (paths, pens, text, images, layers, annotations) written in order into the content stream.
	/// Coordinates are page coordinates: origin at the top left, y down.
	/// </summary>
	public class PDFGraphics
	{
		private Page page;
		private List<GraphicsElement> elements = new List<GraphicsElement>();
		private bool isOverlay;
		private GraphicsViewport viewport;

		public PDFGraphics(Page page)
		{
			this.page = page;
		}

		/// <summary>
		/// The page drawn on; null for a template.
		/// </summary>
		internal Page à826
		{
			get { return this.page; }
		}

		/// <summary>
		/// The elements in drawing order.
		/// </summary>
		public List<GraphicsElement> Elements
		{
			get { return this.elements; }
		}

		/// <summary>
		/// Overlay graphics are drawn over the page's existing content.
		/// </summary>
		public bool IsOverlay
		{
			get { return this.isOverlay; }
			set { this.isOverlay = value; }
		}

		/// <summary>
		/// The visible part of the surface, when it does not start at the page origin.
		/// </summary>
		public GraphicsViewport Viewport
		{
			get { return this.viewport; }
			set { this.viewport = value; }
		}

		public void SaveState()
		{
			this.elements.Add(new SaveState());
		}

		public void RestoreState()
		{
			this.elements.Add(new RestoreState());
		}

		public void StartLayer(PDFLayerBase layer)
		{
			this.elements.Add(new StartLayer(layer));
		}

		public void EndLayer()
		{
			this.elements.Add(new EndLayer());
		}

		/// <summary>
		/// A rectangle with a solid 1 unit outline in lineColor and filled with fillColor
		/// (Transparent for none), as mode says.
		/// </summary>
		public void DrawRectangle(float x, float y, float width, float height, PDFColor lineColor, PDFColor fillColor, GraphicsMode mode)
		{
			this.DrawRectangle(x, y, width, height, 1f, LineStyle.Solid, lineColor, fillColor, mode);
		}

		public void DrawRectangle(float x, float y, float width, float height, float lineWidth, LineStyle lineStyle, PDFColor lineColor, PDFColor fillColor, GraphicsMode mode)
		{
			this.elements.Add(new FilledRectangle(x, y, width, height, lineWidth, lineStyle, lineColor, fillColor, mode));
		}

		/// <summary>
		/// A closed polygon through points, outlined in lineColor and filled with fillColor
		/// (Transparent for none), as mode says.
		/// </summary>
		public void DrawPolygon(PointF[] points, PDFColor lineColor, PDFColor fillColor, GraphicsMode mode)
		{
			if (points == null || points.Length < 2)
			{
				return;
			}
			PathElement path = new PathElement(points[0].X, points[0].Y);
			for (int i = 1; i < points.Length; i++)
			{
				path.SubPaths.Add(new LineSubPath(points[i].X, points[i].Y));
			}
			path.ClosePath = true;
			path.LineColor = lineColor;
			path.FillColor = fillColor;
			path.GraphicsMode = mode;
			this.elements.Add(path);
		}

		/// <summary>
		/// Text with its baseline at (x, y).
		/// </summary>
		public void DrawString(float x, float y, string text, PDFColor color, PDFFont font, float size)
		{
			this.elements.Add(new TextElement(x, y, text, color, font, size));
		}

		public void DrawString(float x, float y, string text, PDFFont font, float size)
		{
			this.DrawString(x, y, text, PDFColor.Black, font, size);
		}

		/// <summary>
		/// Link text at (x, y) (baseline), optionally underlined, with a link annotation over it
		/// that opens uri.
		/// </summary>
		public void DrawLinkToURI(string uri, string text, PDFFont font, float size, PDFColor color, float x, float y, bool underline)
		{
			this.DrawString(x, y, text, color, font, size);
			float width = font.GetTextWidth(text, size);
			if (underline)
			{
				this.elements.Add(new Pen(size / 15f, LineStyle.Solid, color, null));
				this.elements.Add(new LinePath(x, y + 1f, x + width, y + 1f, null));
				this.elements.Add(new PaintPath(GraphicsMode.stroke));
			}
			this.elements.Add(new LinkElement(new RectangleF(x, y - size, width, size * 1.2f), uri, color, null, string.Empty, default(FileAttachmentIcon)));
		}

		/// <summary>
		/// A file attachment annotation holding the stream's bytes, shown as icon in the given
		/// rectangle.
		/// </summary>
		public void DrawLinkToFileAttachment(string description, Stream data, FileAttachmentIcon icon, float x, float y, float width, float height)
		{
			this.elements.Add(new LinkElement(new RectangleF(x, y, width, height), null, null, data, description, icon));
		}

		/// <summary>
		/// Draws a page as a form XObject into (x, y, width, height), turned by rotation degrees,
		/// with the given opacity and a background colour (Transparent for none).
		/// </summary>
		public void DrawXObject(PageXObject xObject, float x, float y, float width, float height, float opacity, float rotation, PDFColor background)
		{
			if (background != null && background.Kind != ColorSpaceKind.Auto)
			{
				this.DrawRectangle(x, y, width, height, PDFColor.Transparent, background, GraphicsMode.fill);
			}
			this.elements.Add(new XObjectElement(xObject, xObject.Width, xObject.Height, x, y, width, height, opacity, rotation));
		}

		/// <summary>
		/// Draws a form XObject that is its own page template (a converted metafile or picture:
		/// PdfObject and IPageTemplate) into (x, y, width, height).
		/// </summary>
		public void DrawXObject(IPageTemplate form, float x, float y, float width, float height)
		{
			this.elements.Add(new XObjectElement((PdfObject)form, form.Width, form.Height, x, y, width, height, 1f, 0f));
		}

		/// <summary>
		/// Writes every element into writer, in order.
		/// </summary>
		internal void à55(ref à88 resources, ref à14 writer)
		{
			foreach (GraphicsElement element in this.elements)
			{
				element.à55(ref resources, ref writer);
			}
		}

		/// <summary>
		/// Writes "/Resources &lt;&lt; ... &gt;&gt;" naming every resource the content registered in
		/// resources: fonts, ExtGStates, images and form XObjects, colour spaces (spot and
		/// pattern colours), patterns, shadings and layers (Properties).
		/// </summary>
		internal static void WriteResources(PdfStreamWriter writer, à88 resources)
		{
			writer.WriteLine("/Resources << /ProcSet [/PDF /Text /ImageB /ImageC /ImageI]");
			à593 list = resources.à599;
			if (list.Count > 0)
			{
				writer.Write("/Font <<");
				for (int i = 0; i < list.Count; i++)
				{
					writer.Write(string.Format(" /{0} {1} 0 R", ((PDFFont)list[i]).ObjectName, list[i].ObjectNumber));
				}
				writer.WriteLine(" >>");
			}
			WriteNamed(writer, "ExtGState", resources.à597, null);
			if (resources.à598.Count > 0 || resources.à1539.Count > 0)
			{
				writer.Write("/XObject <<");
				for (int i = 0; i < resources.à598.Count; i++)
				{
					writer.Write(string.Format(" /{0} {1} 0 R", ((PDFImage)resources.à598[i]).r, resources.à598[i].ObjectNumber));
				}
				for (int i = 0; i < resources.à1539.Count; i++)
				{
					writer.Write(string.Format(" /{0} {1} 0 R", resources.à1539[i].ObjectName, resources.à1539[i].ObjectNumber));
				}
				writer.WriteLine(" >>");
			}
			WriteNamed(writer, "ColorSpace", resources.à601, resources.à602);
			WriteNamed(writer, "Pattern", resources.à605, resources.à604);
			WriteNamed(writer, "Shading", resources.à603, null);
			PDFLayers layers = resources.à600;
			if (layers.Size > 0)
			{
				writer.Write("/Properties <<");
				for (int i = 0; i < layers.Size; i++)
				{
					writer.Write(string.Format(" /L{0} {0} 0 R", layers[i].ObjectNumber));
				}
				writer.WriteLine(" >>");
			}
			writer.WriteLine(">>");
		}

		/// <summary>
		/// One resource category: the objects of first and second under their names (ObjectName,
		/// or Name for shadings and shading patterns, which name themselves that way).
		/// </summary>
		private static void WriteNamed(PdfStreamWriter writer, string category, à593 first, à593 second)
		{
			int count = first.Count + (second != null ? second.Count : 0);
			if (count == 0)
			{
				return;
			}
			writer.Write("/" + category + " <<");
			foreach (à593 list in new à593[] { first, second })
			{
				if (list == null)
				{
					continue;
				}
				for (int i = 0; i < list.Count; i++)
				{
					PdfObject item = list[i];
					string resourceName = item.ObjectName ?? item.Name;
					writer.Write(string.Format(" /{0} {1} 0 R", resourceName, item.ObjectNumber));
				}
			}
			writer.WriteLine(" >>");
		}

		/// <summary>
		/// A link annotation (to a URI) or a file attachment annotation over a rectangle (page
		/// coordinates), made for the page it is drawn on.
		/// </summary>
		private class LinkElement : GraphicsElement
		{
			private RectangleF bounds;
			private string uri;
			private PDFColor color;
			private Stream data;
			private string description;
			private FileAttachmentIcon icon;

			internal LinkElement(RectangleF bounds, string uri, PDFColor color, Stream data, string description, FileAttachmentIcon icon)
			{
				this.bounds = bounds;
				this.uri = uri;
				this.color = color;
				this.data = data;
				this.description = description;
				this.icon = icon;
			}

			internal override void à55(ref à88 page, ref à14 writer)
			{
				PdfAnnot annot;
				if (this.uri != null)
				{
					URIAction action = new URIAction(page.à596, this.uri);
					annot = new PdfLinkAnnot(page.à596, this.bounds, this.color ?? PDFColor.Black, 0, action, HighlightMode.None);
				}
				else
				{
					annot = new PdfFileAttachment(page.à596, this.bounds, this.data, this.description, this.icon);
				}
				// The annotation rectangle is flipped with the page height, as LineComposer's links.
				annot.RectPadding = page.à489(0f);
				page.AddAnnot(annot);
			}
		}

		/// <summary>
		/// Paints the current path.
		/// </summary>
		public class PaintPath : GraphicsElement
		{
			private GraphicsMode mode;

			public PaintPath(GraphicsMode mode)
			{
				this.mode = mode;
			}

			internal override void à55(ref à88 page, ref à14 writer)
			{
				à393(writer, this.mode, false);
			}
		}

		private class FilledRectangle : GraphicsElement
		{
			private float x, y, width, height, lineWidth;
			private LineStyle lineStyle;
			private PDFColor lineColor, fillColor;
			private GraphicsMode mode;

			internal FilledRectangle(float x, float y, float width, float height, float lineWidth, LineStyle lineStyle, PDFColor lineColor, PDFColor fillColor, GraphicsMode mode)
			{
				this.x = x;
				this.y = y;
				this.width = width;
				this.height = height;
				this.lineWidth = lineWidth;
				this.lineStyle = lineStyle;
				this.lineColor = lineColor;
				this.fillColor = fillColor;
				this.mode = mode;
			}

			internal override void à55(ref à88 page, ref à14 writer)
			{
				bool stroke = this.lineColor != null && this.lineColor.Kind != ColorSpaceKind.Auto && this.mode != GraphicsMode.None;
				bool fill = this.fillColor != null && this.fillColor.Kind != ColorSpaceKind.Auto && this.mode == GraphicsMode.fill;
				if (!stroke && !fill)
				{
					return;
				}
				writer.WriteLine("q");
				if (stroke)
				{
					à93(this.lineWidth, this.lineColor, this.lineStyle, ref page, ref writer);
				}
				if (fill)
				{
					à87(this.fillColor, ref page, ref writer);
				}
				à273(writer, this.x, page.à489(this.y), this.width, this.height);
				writer.WriteLine(fill && stroke ? "B" : (fill ? "f" : "S"));
				writer.WriteLine("Q");
			}
		}

		private class TextElement : GraphicsElement
		{
			private float x, y, size;
			private string text;
			private PDFColor color;
			private PDFFont font;

			internal TextElement(float x, float y, string text, PDFColor color, PDFFont font, float size)
			{
				this.x = x;
				this.y = y;
				this.text = text;
				this.color = color;
				this.font = font;
				this.size = size;
			}

			internal override void à55(ref à88 page, ref à14 writer)
			{
				if (string.IsNullOrEmpty(this.text) || this.font == null)
				{
					return;
				}
				PDFFont resolved = page.à90(this.font);
				string shown = this.text;
				if (_isRTL(shown))
				{
					shown = à120(ref shown);
					shown = à121(ref shown);
				}
				resolved.AddText(shown);
				writer.WriteLine("q");
				à87(this.color, ref page, ref writer);
				writer.WriteLine("BT");
				à92(resolved, this.size, ref page, ref writer);
				à580(writer, this.x, page.à489(this.y), 0f, resolved.ConvertString(shown), true);
				writer.WriteLine("ET");
				writer.WriteLine("Q");
			}
		}

		private class XObjectElement : GraphicsElement
		{
			private PdfObject xObject;
			private float boxWidth, boxHeight, x, y, width, height, opacity, rotation;

			internal XObjectElement(PdfObject xObject, float boxWidth, float boxHeight, float x, float y, float width, float height, float opacity, float rotation)
			{
				this.xObject = xObject;
				this.boxWidth = boxWidth;
				this.boxHeight = boxHeight;
				this.x = x;
				this.y = y;
				this.width = width;
				this.height = height;
				this.opacity = opacity;
				this.rotation = rotation;
			}

			internal override void à55(ref à88 page, ref à14 writer)
			{
				PdfObject registered = page.à1333(this.xObject);
				writer.WriteLine("q");
				if (this.opacity < 1f)
				{
					à576(this.opacity, this.opacity, ref page, ref writer);
				}
				// The form's own box (BBox) is scaled into the target rectangle, whose lower-left
				// corner is the origin of the drawing.
				à391(this.x, page.à489(this.y + this.height), ref writer);
				if (this.rotation != 0f)
				{
					à557(0f, 0f, 0f, 0f, this.rotation, ref page, ref writer);
				}
				à392(this.width / this.boxWidth, this.height / this.boxHeight, ref writer);
				writer.WriteLine(string.Format("/{0} Do", registered.ObjectName));
				writer.WriteLine("Q");
			}
		}

		/// <summary>
		/// A straight line from (x1, y1) to (x2, y2) with its own pen.
		/// </summary>
		public void DrawLine(float x1, float y1, float x2, float y2, float lineWidth, LineStyle lineStyle, PDFColor color)
		{
			this.DrawLines(new PointF[] { new PointF(x1, y1), new PointF(x2, y2) }, lineWidth, lineStyle, color, PDFColor.Transparent, GraphicsMode.stroke, false);
		}

		/// <summary>
		/// Connected lines through points (closed when asked), outlined in lineColor and filled
		/// with fillColor as mode says; a Transparent colour paints nothing.
		/// </summary>
		public void DrawLines(PointF[] points, float lineWidth, LineStyle lineStyle, PDFColor lineColor, PDFColor fillColor, GraphicsMode mode, bool close)
		{
			mode = Painted(mode, lineColor, fillColor);
			if (points == null || points.Length < 2 || (mode & (GraphicsMode.stroke | GraphicsMode.fill)) == GraphicsMode.None)
			{
				return;
			}
			PathElement path = new PathElement(points[0].X, points[0].Y);
			for (int i = 1; i < points.Length; i++)
			{
				path.SubPaths.Add(new LineSubPath(points[i].X, points[i].Y));
			}
			path.ClosePath = close;
			path.LineWidth = lineWidth;
			path.LineStyle = lineStyle;
			path.LineColor = lineColor;
			path.FillColor = fillColor;
			path.GraphicsMode = mode;
			this.elements.Add(path);
		}

		/// <summary>
		/// A circle around (x, y), outlined with a 1 unit pen in lineColor and filled with
		/// fillColor as mode says.
		/// </summary>
		public void DrawCircle(float x, float y, float radius, PDFColor lineColor, PDFColor fillColor, GraphicsMode mode)
		{
			mode = Painted(mode, lineColor, fillColor);
			if ((mode & (GraphicsMode.stroke | GraphicsMode.fill)) == GraphicsMode.None)
			{
				return;
			}
			this.SaveState();
			if ((mode & GraphicsMode.stroke) != 0)
			{
				this.elements.Add(new Pen(1f, LineStyle.Solid, lineColor, null));
			}
			if ((mode & GraphicsMode.fill) != 0)
			{
				this.elements.Add(new FillColorElement(fillColor));
			}
			this.elements.Add(new CirclePath(x, y, radius, radius, null));
			this.elements.Add(new PaintPath(mode));
			this.RestoreState();
		}

		/// <summary>
		/// A picture scaled into the rectangle whose top-left corner is (x, y).
		/// </summary>
		public void DrawImage(Image image, float x, float y, float width, float height)
		{
			this.elements.Add(new PictureElement(image, x, y, width, height));
		}

		/// <summary>
		/// The paint of mode that has a colour: a Transparent (or missing) colour drops it.
		/// </summary>
		private static GraphicsMode Painted(GraphicsMode mode, PDFColor lineColor, PDFColor fillColor)
		{
			if (lineColor == null || lineColor.Kind == ColorSpaceKind.Auto)
			{
				mode &= ~GraphicsMode.stroke;
			}
			if (fillColor == null || fillColor.Kind == ColorSpaceKind.Auto)
			{
				mode &= ~GraphicsMode.fill;
			}
			return mode;
		}

		private class FillColorElement : GraphicsElement
		{
			private PDFColor color;

			internal FillColorElement(PDFColor color)
			{
				this.color = color;
			}

			internal override void à55(ref à88 page, ref à14 writer)
			{
				à87(this.color, ref page, ref writer);
			}
		}

		private class PictureElement : GraphicsElement
		{
			private Image image;
			private float x, y, width, height;

			internal PictureElement(Image image, float x, float y, float width, float height)
			{
				this.image = image;
				this.x = x;
				this.y = y;
				this.width = width;
				this.height = height;
			}

			internal override void à55(ref à88 page, ref à14 writer)
			{
				PDFImage registered = page.à163(this.image, 0, solroRio.PDFWriter.ColorSpace.RGB, false, null, 0);
				if (registered == null)
				{
					return;
				}
				writer.WriteLine("q");
				à391(this.x, page.à489(this.y + this.height), ref writer);
				à392(this.width, this.height, ref writer);
				writer.WriteLine(string.Format("/{0} Do", registered.r));
				writer.WriteLine("Q");
			}
		}
	}

	/// <summary>
	/// The visible part of a drawing surface.
	/// </summary>
	public class GraphicsViewport
	{
		public PointF Origin;
		public SizeF Size;

		public GraphicsViewport(PointF origin, SizeF size)
		{
			this.Origin = origin;
			this.Size = size;
		}
	}
}
