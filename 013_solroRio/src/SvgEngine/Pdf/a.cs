/*
 * Turns SVG DOM nodes into drawing calls on an SvgGraphics canvas, whose Ressource and Content are
 * handed by ref to GraphicsElement helpers. PdfElement.Create picks a wrapper type from the node's
 * kind and local name, and each wrapper is driven through BeginRender, Render and EndRender, where
 * à284 and à278 bracket the element's output. ShapeElement builds a path and either rasterizes
 * brush fills into a bitmap placed as an image or writes vector fill and stroke operators, then
 * draws any polyline markers that CreateFromReference resolves to MarkerElement instances.
 * ImageElement loads a raster from a file, a web response or a data URI and fits it into the
 * element's rectangle.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Drawing.Imaging;

using SvgEngine.Dom.Svg;
using SvgEngine.Pdf;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Svg;
using solroRio.PDFWriter.Graphics;

namespace SvgEngine.Pdf {
	
	/// <summary>
	/// Draws an SVG image element by loading the picture and placing it at a position and size
	/// computed by a ViewportTransform.
	/// </summary>
	internal sealed class ImageElement:PdfElement 
	{

		internal ImageElement(SvgEngine.Dom.Svg.SvgElement node, PdfElement parent):base(node, parent)
		{}

		internal override void Render(ref solroRio.PDFWriter.Svg.SvgGraphics canvas)
		{
			Canvas = canvas;
			SvgEngine.Dom.Svg.SvgImageElement element = (SvgEngine.Dom.Svg.SvgImageElement)this.Node;

			ImageAttributes imageAttr = new ImageAttributes();
			string opacity = element.l("opacity");
			if (opacity != null && opacity.Length > 0)
			{
				double @do = SvgEngine.Dom.Svg.SvgNumberParser.a(opacity);
				ColorMatrix matrix = new ColorMatrix();
				matrix.Matrix00 = 1.0f;
				matrix.Matrix11 = 1.0f;
				matrix.Matrix22 = 1.0f;
				matrix.Matrix33 = (float)@do;
				matrix.Matrix44 = 1.0f;
				imageAttr.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			}

			element.gu().dm().d5();
			element.gv().dm().d5();

			// The four element values fill the RectangleF constructor in X, Y, width, height
			// order.
			RectangleF rect = new RectangleF((float)element.gw().dm().d5(), (float)element.gx().dm().d5(), (float)element.gu().dm().d5(), (float)element.gv().dm().d5());
			Image img=null;
			// When hx() is true nothing is loaded, img stays null and nothing is drawn.
			if (!element.hx())
			{
				img = LoadImage(element);
			}
			if (img != null)
			{
				// A null result from gz().dw() is replaced by a transform built with "none".
				SvgEngine.Dom.Svg.ViewportTransform sc = (SvgEngine.Dom.Svg.ViewportTransform)element.gz().dw() ?? new SvgEngine.Dom.Svg.ViewportTransform("none", element);
				// sc.d maps the image's pixel box onto the target rectangle; entries 0 and 1 are
				// used as the position and entries 2 and 3 as scale factors, so a 200x100 image
				// with factors 0.5 and 0.5 is drawn 100x50.
				double[] finalMatrix = sc.d(new SvgEngine.Dom.Svg.DoubleRect(0, 0, img.Width, img.Height), new SvgEngine.Dom.Svg.DoubleRect(rect.X, rect.Y, rect.Width, rect.Height));

				canvas.DrawImage(ref img,(float)finalMatrix[0], (float)finalMatrix[1], (float)finalMatrix[2] * img.Width, (float)finalMatrix[3] * img.Height);
				
				// The image is disposed right after DrawImage, so the canvas must have finished
				// reading it by then.
				img.Dispose(); 
                img = null;
			}
		}


		/// <summary>
		/// Returns an image from a local file, a web response or an inline data URI, or null when
		/// hx() is true or the response or its stream is null.
		/// </summary>
		private System.Drawing.Image LoadImage(SvgEngine.Dom.Svg.SvgImageElement element) {
			if (!element.hx()) {
				if (!element.hv().d1().StartsWith("data:"))
				{
					SvgEngine.Dom.Svg.ResourceLocator uri = element.hu();
					// new Uri(string) throws UriFormatException when i() returns a relative or
					// malformed address.
					System.Uri uriResult = new Uri(uri.i());
					if (uriResult.IsFile && System.IO.File.Exists(uriResult.LocalPath))
					{
						return System.Drawing.Image.FromFile(uriResult.LocalPath);
					}
					else
					{
						// Any non-file URI, or a file URI whose path does not exist, falls through
						// to the response from g().
						WebResponse response = uri.g();
						if (response == null)
							return null;
						Stream stream = response.GetResponseStream();
						if (stream == null)
							return null;
						return System.Drawing.Image.FromStream(stream);
					}
				} else {
                    // For "data:image/png;base64,AAAA", init is 4 and data is the first comma, so
                    // chem is "image/png;base64" and content is "AAAA"; with no comma the length
                    // goes negative and Substring throws.
                    string ce = element.hv().d1();
                    int init = ce.IndexOf(":");
                    int data = ce.IndexOf(",");
                    string chem=ce.Substring(init+1,data-init-1);
                    string content = ce.Substring(data + 1);
                    // Without ";base64" the data is the picture's bytes, percent-encoded ("+" is itself).
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(content.Replace("+", "%2B"));
                    // The base64 branch decodes the unescaped content, so the bytes computed above
                    // are used only by the URL-decoding branch; the suffix match ignores case.
                    bytes = chem.EndsWith(";base64", StringComparison.OrdinalIgnoreCase) ? Convert.FromBase64String(content) : WebUtility.UrlDecodeToBytes(bytes, 0, bytes.Length);

                    return Image.FromStream(new MemoryStream(bytes));
					        
                }
			}
			return null;
		}
			
	}



	/// <summary>
	/// Base wrapper pairing an SVG DOM node with its parent wrapper and the canvas it last rendered
	/// on; subclasses override the render steps and Dispose2.
	/// </summary>
	internal class PdfElement:IDisposable 
	{
		internal SvgEngine.Dom.Svg.SvgElement Node;
		internal solroRio.PDFWriter.Svg.SvgGraphics Canvas;
		internal PdfElement Parent;
		/// <summary>
		/// Starts empty in the constructor.
		/// </summary>
		internal SvgEngine.Dom.Svg.SvgRectF Bounds;

		internal PdfElement(SvgEngine.Dom.Svg.SvgElement node, PdfElement parent)
		{
			this.Parent = parent;
			this.Node = node;
			this.Bounds = SvgEngine.Dom.Svg.SvgRectF.Empty;
		}

		/// <summary>
		/// The finalizer calls Dispose2 with false and Dispose calls it with true, so overrides can
		/// tell which path they are on.
		/// </summary>
		~PdfElement()
		{
			this.Dispose2(false);
		}

		internal virtual bool ShouldSkipRendering() {
			return false;
		}

		/// <summary>
		/// à284 runs before both b.a calls, one given the wrapper and one given the DOM node, and
		/// EndRender's à278 closes what à284 opened.
		/// </summary>
		internal virtual void BeginRender(ref solroRio.PDFWriter.Svg.SvgGraphics canvas)
		{
			GraphicsElement.à284(ref canvas.Ressource, ref canvas.Content);
			solroRio.PDFWriter.Svg.b.a(ref canvas, this);
			solroRio.PDFWriter.Svg.b.a(ref canvas, this.Node);
		}

		internal virtual void Render(ref solroRio.PDFWriter.Svg.SvgGraphics canvas) {}

		internal virtual void EndRender(ref solroRio.PDFWriter.Svg.SvgGraphics canvas)
		{
			GraphicsElement.à278(ref canvas.Ressource, ref canvas.Content);
		}

		/// <summary>
		/// Node kinds b and c are checked before the local name, so a node of those kinds becomes
		/// ShapeElement or g whatever its tag; other nodes map "svg", "image" and "marker" to their
		/// wrappers and anything else to a plain PdfElement. The node is cast to SvgElement before
		/// any check, so a node of another type throws InvalidCastException.
		/// </summary>
		internal static PdfElement Create(SvgEngine.Dom.Svg.INode node, ref PdfElement parent)
		{
			if (node == null)
				return null;
			SvgEngine.Dom.Svg.NodeKind at=((SvgEngine.Dom.Svg.SvgElement)node).GetOwnerDocument();
			if (at == SvgEngine.Dom.Svg.NodeKind.b) {
				return new ShapeElement((SvgEngine.Dom.Svg.SvgElement) node, parent);
			}
            if (at == SvgEngine.Dom.Svg.NodeKind.c) {
                return new g((SvgEngine.Dom.Svg.SvgElement)node, parent);
			}
			string type = node.LocalName;
			if (string.IsNullOrEmpty(type)) {
				return new PdfElement((SvgEngine.Dom.Svg.SvgElement) node, parent);
			}
			switch(type) {
				case "svg": return new f((SvgEngine.Dom.Svg.SvgElement) node, parent);
				case "image": return new ImageElement((SvgEngine.Dom.Svg.SvgElement) node, parent);
				case "marker": return new MarkerElement((SvgEngine.Dom.Svg.SvgElement) node, parent);
				default: return new PdfElement((SvgEngine.Dom.Svg.SvgElement) node, parent);
			}
		}

		internal static PdfElement CreateFromReference(SvgEngine.Dom.Svg.SvgDocument document, string baseUri, string reference, ref PdfElement parent)
		{
			if (!reference.StartsWith("#") && baseUri!="") {
				System.Uri b = new System.Uri(new System.Uri(baseUri), reference);
				reference = b.AbsoluteUri;
			}
			SvgEngine.Dom.Svg.INode a=document.t(reference) as SvgEngine.Dom.Svg.INode;
			if (a != null)
			{
				return Create(a, ref parent);
			}
			return null;
		}
		/// <summary>
		/// Only IPathSource nodes with a non-null transform are affected: the first two matrix
		/// entries, with Y passed through canvas.InvertY, go to à391 and the last two go to à392.
		/// </summary>
		protected void ApplyViewBox(ref solroRio.PDFWriter.Svg.SvgGraphics canvas, RectangleF area)
		{
			if (this.Node is SvgEngine.Dom.Svg.IPathSource)
			{
				SvgEngine.Dom.Svg.IPathSource element = (SvgEngine.Dom.Svg.IPathSource)this.Node;
				SvgEngine.Dom.Svg.ViewportTransform sc = (SvgEngine.Dom.Svg.ViewportTransform)element.GetPathBounds().dw();
				if (sc!= null) {
					double[] finalMatrix = sc.d((SvgEngine.Dom.Svg.DoubleRect)element.GetPathSegments().GetBoundsMax(), new SvgEngine.Dom.Svg.DoubleRect(area.X, area.Y, area.Width, area.Height));

					GraphicsElement.à391((float)finalMatrix[0], canvas.InvertY((float)finalMatrix[1]), ref canvas.Content);
					GraphicsElement.à392((float)finalMatrix[2], (float)finalMatrix[3], ref canvas.Content);
				}
			}
		}

		/// <summary>
		/// The pattern must match the whole value, so "url(#m1)" gives "#m1", quotes inside the
		/// parentheses are kept, and any other value gives an empty string.
		/// </summary>
		protected static string ExtractUrl(string value) {
			System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^url\\((?<uri>.+)\\)$");
			System.Text.RegularExpressions.Match m = regex.Match(value);
			if (m.Success)
			{
				return m.Groups["uri"].Value;
			}
			return string.Empty;
		}

		/// <summary>
		/// Only polyline elements get markers; each property is read with "marker" as the second
		/// argument, and each non-empty reference that resolves to a MarkerElement is drawn at
		/// start (a), mid (b) or end (c).
		/// </summary>
		protected static void ApplyMarkers(ref solroRio.PDFWriter.Svg.SvgGraphics canvas, SvgEngine.Dom.Svg.SvgGraphicElement element, ref PdfElement parent) {
			if (element is SvgEngine.Dom.Svg.SvgPolylineElement) {
				string markerStart = ExtractUrl(element.l("marker-start", "marker"));
				string markerMid = ExtractUrl(element.l("marker-mid", "marker"));
				string markerEnd = ExtractUrl(element.l("marker-end", "marker"));
				if (markerStart.Length > 0) {
					MarkerElement marker = CreateFromReference(element.ht(), element.BaseURI, markerStart, ref parent) as MarkerElement;
					if (marker != null) {
						marker.DrawMarker(ref canvas, PdfKind.a, element);
					}
				}
				if (markerMid.Length > 0)
				{
					MarkerElement marker = CreateFromReference(element.ht(), element.BaseURI, markerMid, ref parent) as MarkerElement;
					if (marker != null) {
						marker.DrawMarker(ref canvas, PdfKind.b, element);
					}
				}
				if (markerEnd.Length > 0)
				{
					MarkerElement marker = CreateFromReference(element.ht(), element.BaseURI, markerEnd, ref parent) as MarkerElement;
					if (marker != null) {
						marker.DrawMarker(ref canvas, PdfKind.c, element);
					}
				}
			}
		}

		protected virtual void Dispose2(bool disposing)
		{
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose2(true);
		}

		#endregion
	}

	

	/// <summary>
	/// The normal render steps draw nothing for a marker, so its content appears only when a shape
	/// calls DrawMarker.
	/// </summary>
	internal sealed class MarkerElement : PdfElement 
	{
		/// <summary>
		/// Compared with jd().dk() to choose a fixed angle (2) or an angle taken from the path (1).
		/// </summary>
		private const ushort OrientAngle = 2;
		private const ushort OrientAuto = 1;
		/// <summary>
		/// Compared with ja().dk(); a match scales the marker by the shape's stroke width.
		/// </summary>
		private const ushort UnitsStrokeWidth = 2;

		internal MarkerElement(SvgEngine.Dom.Svg.SvgElement node, PdfElement parent)
			: base(node, parent)
		{ }

		internal override void BeginRender(ref solroRio.PDFWriter.Svg.SvgGraphics canvas)
		{
		}

		internal override void Render(ref solroRio.PDFWriter.Svg.SvgGraphics canvas) {}
		 
		internal override void EndRender(ref solroRio.PDFWriter.Svg.SvgGraphics canvas) {}

		internal void DrawMarker(ref solroRio.PDFWriter.Svg.SvgGraphics canvas, PdfKind position, SvgEngine.Dom.Svg.SvgGraphicElement shapeElement) {
			
			SvgEngine.Dom.Svg.SvgPolylineElement shapeBase = (SvgEngine.Dom.Svg.SvgPolylineElement) shapeElement;

			SvgEngine.Dom.Svg.SvgMarkerNode marker = (SvgEngine.Dom.Svg.SvgMarkerNode)this.Node;
			SvgEngine.Dom.Svg.SvgPointF[] points = shapeBase.jj();

			// Start covers index 0, end the last index and mid every index between; with 5 points
			// mid visits 1, 2 and 3, and with 2 points it visits none. An empty point array makes
			// start and end index out of range.
			int begin;
			int length;
			switch (position)
			{
				case PdfKind.a:
					begin = 0;
					length = 1;
					break;
				case PdfKind.b:
					begin = 1;
					length = points.Length - 2;
					break;
				default:
					begin = points.Length - 1;
					length = 1;
					break;
			}

			for (int i = begin; i < begin + length; ++i)
			{
				SvgEngine.Dom.Svg.SvgPointF point = points[i];
				// Each point gets its own à284 and à278 pair, so translation, rotation and scale
				// never carry over to the next marker.
				GraphicsElement.à284(ref canvas.Ressource, ref canvas.Content);							
				GraphicsElement.à391(point.X, canvas.InvertY(point.Y), ref canvas.Content);

				if (marker.jd().dk().Equals(OrientAngle))
				{
					// A fixed orientation passes 360 minus the angle from je().de().c7().
					GraphicsElement.à557(0, 0, 0, 0, 360 - (float)marker.je().de().c7(), ref canvas.Ressource, ref canvas.Content);
				}
				else if (marker.jd().dk().Equals(OrientAuto))
				{
					double rotation;
					switch (position)
					{
                        case SvgEngine.Pdf.PdfKind.a:
							/* START */
							SvgEngine.Dom.Svg.SvgPointF start = points[i];
							SvgEngine.Dom.Svg.SvgPointF begin1 = points[i + 1];

							float tan_s = begin1.X - start.X;
							// Start direction runs from the point to the next one; from (0,0) to
							// (10,10) Atan2 gives 45 degrees and à557 receives 315. Needs a second
							// point.
							rotation = ((float)(Math.Atan2(begin1.Y - start.Y, tan_s) * 180.0 / Math.PI)) % 360.0f;
							break;
						case SvgEngine.Pdf.PdfKind.b:
							/* MID */
							SvgEngine.Dom.Svg.SvgPointF mid = points[i];
							SvgEngine.Dom.Svg.SvgPointF prev1 = points[i - 1];

							float tan_m0 = mid.X - prev1.X;
							double rot0 = ((float)(Math.Atan2(mid.Y - prev1.Y, tan_m0) * 180.0 / Math.PI)) % 360.0f;

							SvgEngine.Dom.Svg.SvgPointF next1 = points[i + 1];
							float tan_m1 = next1.X - mid.X;
							float rot1 = (float)(Math.Atan2(next1.Y - mid.Y, tan_m1) * 180.0 / Math.PI) % 360.0f;

							// Mid direction is the mean of the incoming and outgoing angles, so 0
							// and 90 give 45.
							rotation = (rot0 + rot1) / 2.0;
							break;
						default:
							/* END */
							SvgEngine.Dom.Svg.SvgPointF prev = points[i - 1];
							SvgEngine.Dom.Svg.SvgPointF end = points[i];

							float tan_e = end.X - prev.X;
							rotation = (float)(Math.Atan2(end.Y - prev.Y, tan_e) * 180.0 / Math.PI) % 360.0f;
							break;
					}
                    GraphicsElement.à557(0, 0, 0, 0, 360 - (float)rotation, ref canvas.Ressource, ref canvas.Content);
                }

				if (marker.ja().dk().Equals(UnitsStrokeWidth)) {
					// stroke-width is read with "1" as the default text, so a shape without it
					// leaves the marker unscaled.
					SvgEngine.Dom.Svg.SvgLength self = new SvgEngine.Dom.Svg.SvgLength((SvgEngine.Dom.Svg.SvgElement) shapeElement, "stroke-width", SvgEngine.Dom.Svg.SvgLength.FromStyle, SvgEngine.Dom.Svg.SvgLength.Other, "1");
					float l = (float)self.d5();
					GraphicsElement.à392(l, l, ref canvas.Content);
				}
				SvgEngine.Dom.Svg.ViewportTransform fc = (SvgEngine.Dom.Svg.ViewportTransform)marker.GetPathBounds().dw();
                // fc maps the marker's dy() box onto a box sized by jb and jc; the translation
                // then moves by i8 and i9 scaled by the same factors, so the reference point lands
                // on the vertex.
                double[] finalMatrix = fc.d((SvgEngine.Dom.Svg.DoubleRect)marker.GetPathSegments().dy(), new SvgEngine.Dom.Svg.DoubleRect(0, 0, marker.jb().dm().d5(), marker.jc().dm().d5()));
                GraphicsElement.à391(-(float)(marker.i8().dm().d5() * finalMatrix[2]), canvas.InvertY(-(float)(marker.i9().dm().d5() * finalMatrix[3])), ref canvas.Content);
                GraphicsElement.à392((float)finalMatrix[2], (float)finalMatrix[3], ref canvas.Content);
				solroRio.PDFWriter.Svg.b.a(ref canvas, this.Node);

				// The marker's children are drawn with this wrapper's parent while the per-point
				// transforms are in effect.
				canvas.DoSwitchRender(marker, ref Parent);

				GraphicsElement.à278(ref canvas.Ressource, ref canvas.Content);
			}
		}
	}

	

	/// <summary>
	/// Draws basic shapes: builds a path, paints fill and stroke, then adds markers.
	/// </summary>
	internal class ShapeElement:PdfElement 
	{
		internal ShapeElement(SvgEngine.Dom.Svg.SvgElement node, PdfElement parent):base(node, parent)
		{}

		/// <summary>
		/// Unlike the base, this calls b.a only with the wrapper; the node variant is called in
		/// Render once a path exists.
		/// </summary>
		internal override void BeginRender(ref solroRio.PDFWriter.Svg.SvgGraphics canvas)
		{
			Canvas = canvas;
			GraphicsElement.à284(ref canvas.Ressource, ref canvas.Content);
			solroRio.PDFWriter.Svg.b.a(ref canvas, (PdfElement)this);
		}

		internal override void Render(ref solroRio.PDFWriter.Svg.SvgGraphics canvas)
		{
			Canvas = canvas;
			// Only kind b nodes draw, and nothing under a defs element, hidden or display none is
			// drawn.
			SvgEngine.Dom.Svg.NodeKind et=this.Node.GetOwnerDocument();
			if (et != SvgEngine.Dom.Svg.NodeKind.b)
			    return;

			if (this.Node.ParentNode is SvgEngine.Dom.Svg.SvgDefsElement)
			    return;

			SvgEngine.Dom.Svg.SvgGraphicElement element = (SvgEngine.Dom.Svg.SvgGraphicElement)this.Node;
			string visibility = element.l("visibility");
			string display = element.l("display");

			if (string.Equals(visibility, "hidden") || string.Equals(display, "none")) {
				return;
			}
			// A null path draws nothing and skips markers.
			solroRio.PDFWriter.Graphics.PathBuilder shape = solroRio.PDFWriter.Svg.b.a((SvgEngine.Dom.Svg.INode)this.Node);

			if (shape != null)
			{
				solroRio.PDFWriter.Svg.b.a(ref canvas, this.Node);
				RectangleF rect = shape.GetBounds();
				PaintSpec fill = new PaintSpec(element, "fill", ref canvas);
				Color paintFill = Color.Empty;
				// A non-null brush means a fill needing rasterization; a solid fill comes back in
				// paintFill instead.
				Brush brushFill = fill.a(rect, out paintFill);

				PaintSpec stroke = new PaintSpec(element, "stroke", ref canvas);

				StrokeSpec pen = stroke.a(rect);

				if (brushFill!= null) {
					// The bitmap is the bounds rounded up, so 10.2 by 4.5 gives 11 by 5 pixels; a
					// bounds width or height of zero makes the Bitmap constructor throw
					// ArgumentException.
					using(Bitmap bitmap = new Bitmap((int)Math.Ceiling(rect.Width), (int) Math.Ceiling(rect.Height))) {
						// PRIMERO PASAMOS LAS COORDENADAS O EL DIBUJO ENTERO AL BITMAP.
						using(System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(bitmap)) {
							graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
							// transladamos TODO a 0. La primera capa (o PARTE el GRADIENTE) estara en 0.
							graph.TranslateTransform(-rect.X, -rect.Y);
							// With a path gradient, the shape is first filled with the first
							// interpolation color everywhere outside the region from
							// GradientRegion.a, then the gradient is painted over it.
							if (brushFill is System.Drawing.Drawing2D.PathGradientBrush) {
					            GradientRegion pgbrushfill = fill.ac() as GradientRegion;
					            graph.SetClip(pgbrushfill.a(shape.GetBounds()), System.Drawing.Drawing2D.CombineMode.Exclude);
					            using (System.Drawing.SolidBrush b = new System.Drawing.SolidBrush(((System.Drawing.Drawing2D.PathGradientBrush)brushFill).InterpolationColors.Colors[0]))
					            {
					                graph.FillPath(b, shape.path);
					            }
					            graph.ResetClip();
					        }
							// PASAMOS EL DIBUJO AL BITMAP.
							graph.FillPath(brushFill, shape.path);
							brushFill.Dispose();
							brushFill = null;
							// APLICAMOS EL STROKE.
							if (pen != null) {
								if (pen.h is System.Drawing.Drawing2D.PathGradientBrush) {
									GradientRegion pgbrushstroke = stroke.ac() as GradientRegion;
									// The container restores the clip after the gradient stroke
									// pass, so the normal pen below draws unclipped.
									System.Drawing.Drawing2D.GraphicsContainer container = graph.BeginContainer();
									graph.SetClip(pgbrushstroke.a(shape.GetBounds()), System.Drawing.Drawing2D.CombineMode.Exclude);
									using (System.Drawing.Pen p = new System.Drawing.Pen(((System.Drawing.Drawing2D.PathGradientBrush)pen.h).InterpolationColors.Colors[0], pen.sl))
									{
										graph.DrawPath(p, shape.path);
									}
									graph.EndContainer(container);
								}
								System.Drawing.Pen pe = pen.a();
								if (pe != null) {
									graph.DrawPath(pe, shape.path);
									pe.Dispose();
								}
							}
						}
						
						// eL BITMAP CONTIENE TODO EL DIBUJO, Y ESTARA EN X, Y. PASAMOS A PDF.
						Image img = bitmap;
 						// The bitmap is placed at the bounds origin at one pixel per unit.
 						canvas.DrawImage(ref img, rect.X,rect.Y, bitmap.Width, bitmap.Height);
					}
				} else {
					// Vector path: mode bits gather fill, stroke and even-odd before the path is
					// written once.
					solroRio.PDFWriter.GraphicsMode graphicsMode = 0;
					float strokeAlpha = 255;
					float fillAlpha = 255;
	                // Color.Empty means no solid fill, so the fill bit stays off.
	                if (paintFill!= Color.Empty)
	                {
	                    fillAlpha = paintFill.A;
	                    GraphicsElement.à87(new solroRio.PDFWriter.Graphics.RGBColor(paintFill), ref canvas.Ressource, ref canvas.Content);
	                    graphicsMode = solroRio.PDFWriter.GraphicsMode.fill;
	                }

	                // The out argument replaces the 255 default whenever pen is non-null.
	                if (pen != null && pen.a(ref canvas, out strokeAlpha))
	                {
	                    graphicsMode |= solroRio.PDFWriter.GraphicsMode.stroke;
	                }

	                if (fillAlpha != 255 || strokeAlpha != 255)
	                {
	                    // Alphas become fractions, so 128 gives about 0.502; the call is made only
	                    // when either is not opaque.
	                    GraphicsElement.à576(strokeAlpha/255, fillAlpha/255, ref canvas.Ressource, ref canvas.Content);
	                }

	                if (graphicsMode != 0)
	                {
	                    // A fill mode of zero adds the evenodd bit.
	                    if (shape.GetFillMode() == 0)
	                    {
	                        graphicsMode |= solroRio.PDFWriter.GraphicsMode.evenodd;
	                    }

	                    shape.GraphicsMode = graphicsMode;
	                    shape.à55(ref canvas.Ressource, ref canvas.Content);
	                }
				}
				shape.Dispose();
				shape = null;

				// Markers are drawn after the shape in both branches, so they paint over it.
				ApplyMarkers(ref canvas, element, ref this.Parent);
			}
					
		}

			
	}

}
