using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using solroRio.PDFWriter.Graphics;
using SvgEngine.Dom.Svg;

namespace solroRio.PDFWriter.Svg
{
	/// <summary>
	/// The fill or stroke paint of a shape, as 013's ShapeElement (SvgEngine/Pdf/a.cs) reads it: a plain colour (its alpha
	/// the element's opacity times fill- or stroke-opacity), or a brush for gradients, which ShapeElement paints into a
	/// bitmap. The paint comes from the Svg package's element (cascade, url() references, currentColor).
	/// </summary>
	internal sealed class PaintSpec
	{
		private readonly global::Svg.SvgVisualElement element;
		private readonly SvgElement node;
		private readonly bool stroke;
		private GradientRegion region;

		internal PaintSpec(SvgGraphicElement element, string property, ref SvgGraphics canvas)
		{
			this.node = element;
			this.element = element.Element as global::Svg.SvgVisualElement;
			this.stroke = property == "stroke";
		}

		/// <summary>
		/// The paint over rect: null with its colour in color for a plain colour, null with Color.Empty for none, else
		/// the gradient's brush.
		/// </summary>
		internal Brush a(RectangleF rect, out Color color)
		{
			color = Color.Empty;
			if (element == null)
			{
				return null;
			}
			global::Svg.SvgPaintServer server = stroke ? element.Stroke : element.Fill;
			if (server == global::Svg.SvgPaintServer.NotSet)
			{
				// Unset: a fill is black, a stroke none.
				server = stroke ? global::Svg.SvgPaintServer.None : new global::Svg.SvgColourServer(Color.Black);
			}
			server = global::Svg.SvgDeferredPaintServer.TryGet<global::Svg.SvgPaintServer>(server, element);
			if (server == null || server == global::Svg.SvgPaintServer.None)
			{
				return null;
			}
			float opacity = Math.Max(0f, Math.Min(1f, element.Opacity * (stroke ? element.StrokeOpacity : element.FillOpacity)));
			global::Svg.SvgColourServer plain = server as global::Svg.SvgColourServer;
			if (plain != null)
			{
				if (plain.Colour.A == 0)
				{
					return null;
				}
				color = Color.FromArgb((int)Math.Round(plain.Colour.A * opacity), plain.Colour);
				return null;
			}
			using (RendererScope scope = new RendererScope(new SizeF(rect.Right, rect.Bottom)))
			{
				scope.Renderer.SetBoundable(new Bounds(rect));
				Brush brush = server.GetBrush(element, scope.Renderer, opacity, stroke);
				global::Svg.SvgRadialGradientServer radial = server as global::Svg.SvgRadialGradientServer;
				if (brush is PathGradientBrush && radial != null)
				{
					region = new GradientRegion(radial, element, scope.Renderer);
				}
				return brush;
			}
		}

		/// <summary>The area a radial gradient covers (when a() gave a PathGradientBrush).</summary>
		internal object ac()
		{
			return region;
		}

		/// <summary>The stroke over rect; null when there is none or its width is not positive.</summary>
		internal StrokeSpec a(RectangleF rect)
		{
			Color color;
			Brush brush = a(rect, out color);
			if (brush == null && color == Color.Empty)
			{
				return null;
			}
			float width;
			using (RendererScope scope = new RendererScope(node))
			{
				width = element.StrokeWidth.ToDeviceValue(scope.Renderer, global::Svg.UnitRenderingType.Other, element);
			}
			if (width <= 0f)
			{
				if (brush != null)
				{
					brush.Dispose();
				}
				return null;
			}
			return new StrokeSpec(element, brush, color, width);
		}

		private sealed class Bounds : global::Svg.ISvgBoundable
		{
			internal Bounds(RectangleF rect)
			{
				Rect = rect;
			}

			internal RectangleF Rect;

			RectangleF global::Svg.ISvgBoundable.Bounds => Rect;

			public PointF Location => Rect.Location;

			public SizeF Size => Rect.Size;
		}
	}

	/// <summary>A shape's stroke: width (sl), gradient brush (h) or colour, caps, joins and dashes.</summary>
	internal sealed class StrokeSpec
	{
		private readonly global::Svg.SvgVisualElement element;
		private readonly Color color;
		internal readonly Brush h;
		internal readonly float sl;

		internal StrokeSpec(global::Svg.SvgVisualElement element, Brush brush, Color color, float width)
		{
			this.element = element;
			this.h = brush;
			this.color = color;
			this.sl = width;
		}

		/// <summary>A System.Drawing pen for the bitmap ShapeElement paints gradients into.</summary>
		internal System.Drawing.Pen a()
		{
			System.Drawing.Pen pen = h != null ? new System.Drawing.Pen(h, sl) : new System.Drawing.Pen(color, sl);
			switch (element.StrokeLineCap)
			{
				case global::Svg.SvgStrokeLineCap.Round:
					pen.StartCap = pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
					break;
				case global::Svg.SvgStrokeLineCap.Square:
					pen.StartCap = pen.EndCap = System.Drawing.Drawing2D.LineCap.Square;
					break;
			}
			pen.LineJoin = element.StrokeLineJoin == global::Svg.SvgStrokeLineJoin.Round ? System.Drawing.Drawing2D.LineJoin.Round
				: element.StrokeLineJoin == global::Svg.SvgStrokeLineJoin.Bevel ? System.Drawing.Drawing2D.LineJoin.Bevel : System.Drawing.Drawing2D.LineJoin.Miter;
			return pen;
		}

		/// <summary>
		/// Writes the stroke's width, colour, cap, join and dashes into the form; strokeAlpha is the colour's alpha
		/// (0-255). A gradient stroke is stroked in its first colour.
		/// </summary>
		internal bool a(ref SvgGraphics canvas, out float strokeAlpha)
		{
			Color paint = color;
			if (paint == Color.Empty)
			{
				LinearGradientBrush linear = h as LinearGradientBrush;
				PathGradientBrush radial = h as PathGradientBrush;
				paint = linear != null ? linear.LinearColors[0] : radial != null ? radial.CenterColor : Color.Black;
			}
			strokeAlpha = paint.A;
			GraphicsElement.à93(sl, new RGBColor(paint), ref canvas.Ressource, ref canvas.Content);
			if (element.StrokeLineCap != global::Svg.SvgStrokeLineCap.Butt)
			{
				canvas.Content.WriteLine(element.StrokeLineCap == global::Svg.SvgStrokeLineCap.Round ? "1 J" : "2 J");
			}
			if (element.StrokeLineJoin == global::Svg.SvgStrokeLineJoin.Round || element.StrokeLineJoin == global::Svg.SvgStrokeLineJoin.Bevel)
			{
				canvas.Content.WriteLine(element.StrokeLineJoin == global::Svg.SvgStrokeLineJoin.Round ? "1 j" : "2 j");
			}
			if (element.StrokeDashArray != null && element.StrokeDashArray.Count > 0)
			{
				System.Text.StringBuilder dashes = new System.Text.StringBuilder("[");
				foreach (global::Svg.SvgUnit dash in element.StrokeDashArray)
				{
					dashes.Append(PdfNumberFormat.Format(dash.Value, false)).Append(' ');
				}
				canvas.Content.WriteLine(dashes.ToString().TrimEnd() + "] 0 d");
			}
			return true;
		}
	}

	/// <summary>The ellipse a radial gradient spans, in user units, given the bounds of the shape it fills.</summary>
	internal sealed class GradientRegion
	{
		private readonly global::Svg.SvgRadialGradientServer gradient;
		private readonly global::Svg.SvgVisualElement owner;
		private readonly float cx, cy, r;

		internal GradientRegion(global::Svg.SvgRadialGradientServer gradient, global::Svg.SvgVisualElement owner, global::Svg.ISvgRenderer renderer)
		{
			this.gradient = gradient;
			this.owner = owner;
			bool box = gradient.GradientUnits == global::Svg.SvgCoordinateUnits.ObjectBoundingBox;
			cx = Value(gradient.CenterX, box, renderer, global::Svg.UnitRenderingType.Horizontal);
			cy = Value(gradient.CenterY, box, renderer, global::Svg.UnitRenderingType.Vertical);
			r = Value(gradient.Radius, box, renderer, global::Svg.UnitRenderingType.Other);
		}

		private float Value(global::Svg.SvgUnit unit, bool box, global::Svg.ISvgRenderer renderer, global::Svg.UnitRenderingType direction)
		{
			if (box)
			{
				// A fraction of the bounding box (50% = 0.5).
				return unit.Type == global::Svg.SvgUnitType.Percentage ? unit.Value / 100f : unit.Value;
			}
			return unit.ToDeviceValue(renderer, direction, owner);
		}

		/// <summary>The region of the gradient's ellipse.</summary>
		internal Region a(RectangleF bounds)
		{
			using (GraphicsPath ellipse = new GraphicsPath())
			{
				if (gradient.GradientUnits == global::Svg.SvgCoordinateUnits.ObjectBoundingBox)
				{
					ellipse.AddEllipse(bounds.X + (cx - r) * bounds.Width, bounds.Y + (cy - r) * bounds.Height, 2 * r * bounds.Width, 2 * r * bounds.Height);
				}
				else
				{
					ellipse.AddEllipse(cx - r, cy - r, 2 * r, 2 * r);
				}
				return new Region(ellipse);
			}
		}
	}
}
