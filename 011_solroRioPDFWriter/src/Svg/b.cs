using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using solroRio.PDFWriter.Graphics;
using SvgEngine.Dom.Svg;

namespace solroRio.PDFWriter.Svg
{
	/// <summary>
	/// What 013's element renderers (SvgEngine/Pdf/a.cs) ask of an SVG element and that 013 does not hold: its transform
	/// and clip path written into the form, and its outline as a PathBuilder. Geometry, transforms and clip paths come
	/// from the Svg package's element (SvgElement.Element). The form's content is y-up with y = -y (PdfInvertedTemplate),
	/// so a user-space matrix [a b c d e f] is written as [a -b -c d e -f].
	/// </summary>
	internal static class b
	{
		/// <summary>The element's transform (and a use element's x, y) as a cm.</summary>
		internal static void a(ref SvgGraphics canvas, SvgEngine.Pdf.PdfElement element)
		{
			global::Svg.SvgElement source = element.Node.Element;
			if (source == null)
			{
				return;
			}
			using (Matrix matrix = source.Transforms != null ? source.Transforms.GetMatrix() : new Matrix())
			{
				global::Svg.SvgUse use = source as global::Svg.SvgUse;
				if (use != null)
				{
					// SVG 1.1, 5.6: the use element adds translate(x, y) after its transform.
					using (RendererScope scope = new RendererScope(element.Node))
					{
						matrix.Translate(use.X.ToDeviceValue(scope.Renderer, global::Svg.UnitRenderingType.Horizontal, use),
							use.Y.ToDeviceValue(scope.Renderer, global::Svg.UnitRenderingType.Vertical, use));
					}
				}
				if (!matrix.IsIdentity)
				{
					float[] m = matrix.Elements;
					canvas.Content.WriteLine(string.Format("{0} {1} {2} {3} {4} {5} cm", F(m[0]), F(-m[1]), F(-m[2]), F(m[3]), F(m[4]), F(-m[5])));
				}
			}
		}

		/// <summary>The element's clip-path: the shapes of the clipPath it names become the clipping path.</summary>
		internal static void a(ref SvgGraphics canvas, INode node)
		{
			global::Svg.SvgVisualElement source = ((SvgElement)node).Element as global::Svg.SvgVisualElement;
			if (source == null || source.ClipPath == null || source.OwnerDocument == null)
			{
				return;
			}
			string id = source.ClipPath.OriginalString.TrimStart('#');
			global::Svg.SvgClipPath clip = source.OwnerDocument.GetElementById(id) as global::Svg.SvgClipPath;
			if (clip == null)
			{
				return;
			}
			PathBuilder shape = new PathBuilder();
			bool evenOdd = false;
			using (RendererScope scope = new RendererScope((SvgElement)node))
			{
				foreach (global::Svg.SvgElement child in clip.Children)
				{
					global::Svg.SvgVisualElement part = child as global::Svg.SvgVisualElement;
					GraphicsPath outline = part != null ? part.Path(scope.Renderer) : null;
					if (outline == null || outline.PointCount == 0)
					{
						continue;
					}
					using (GraphicsPath copy = (GraphicsPath)outline.Clone())
					{
						if (part.Transforms != null && part.Transforms.Count > 0)
						{
							using (Matrix matrix = part.Transforms.GetMatrix())
							{
								copy.Transform(matrix);
							}
						}
						Add(shape, copy);
					}
					evenOdd |= part.ClipRule == global::Svg.SvgClipRule.EvenOdd;
				}
			}
			if (shape.elements.Count == 0)
			{
				shape.Dispose();
				return;
			}
			shape.GraphicsMode = GraphicsMode.None;
			shape.à55(ref canvas.Ressource, ref canvas.Content);
			canvas.Content.WriteLine(evenOdd ? "W* n" : "W n");
			shape.Dispose();
		}

		/// <summary>The shape's outline in user units (lines and curves, one figure per subpath); null when it has none.</summary>
		internal static PathBuilder a(INode node)
		{
			global::Svg.SvgVisualElement source = ((SvgElement)node).Element as global::Svg.SvgVisualElement;
			if (source == null)
			{
				return null;
			}
			using (RendererScope scope = new RendererScope((SvgElement)node))
			{
				GraphicsPath outline = source.Path(scope.Renderer);
				if (outline == null || outline.PointCount == 0)
				{
					return null;
				}
				PathBuilder shape = new PathBuilder();
				shape.SetFillMode(source.FillRule == global::Svg.SvgFillRule.EvenOdd ? FillMode.Alternate : FillMode.Winding);
				using (GraphicsPath copy = (GraphicsPath)outline.Clone())
				{
					Add(shape, copy);
				}
				return shape;
			}
		}

		/// <summary>Adds each figure of path: its lines and Bezier curves, closed where the path closes it.</summary>
		internal static void Add(PathBuilder shape, GraphicsPath path)
		{
			PointF[] points = path.PathPoints;
			byte[] types = path.PathTypes;
			for (int i = 0; i < points.Length; i++)
			{
				PathPointType type = (PathPointType)(types[i] & (byte)PathPointType.PathTypeMask);
				if (type == PathPointType.Start)
				{
					shape.StartFigure();
				}
				else if (type == PathPointType.Line)
				{
					shape.AddLine(points[i - 1].X, points[i - 1].Y, points[i].X, points[i].Y);
				}
				else if (type == PathPointType.Bezier && i + 2 < points.Length)
				{
					shape.AddBezier(points[i - 1].X, points[i - 1].Y, points[i].X, points[i].Y, points[i + 1].X, points[i + 1].Y, points[i + 2].X, points[i + 2].Y);
					i += 2;
				}
				if ((types[i] & (byte)PathPointType.CloseSubpath) != 0)
				{
					shape.CloseFigure(true);
				}
			}
		}

		private static string F(float value)
		{
			return PdfNumberFormat.Format(value, false);
		}
	}

	/// <summary>
	/// A renderer of the Svg package for measuring (lengths, text outlines) whose viewport is the element's, so that
	/// percentages refer to the right size.
	/// </summary>
	internal sealed class RendererScope : IDisposable
	{
		private readonly Bitmap bitmap = new Bitmap(1, 1);
		internal readonly global::Svg.ISvgRenderer Renderer;

		internal RendererScope(SvgElement element) : this(element.GetViewportSize())
		{
		}

		internal RendererScope(SizeF viewport)
		{
			Renderer = global::Svg.SvgRenderer.FromImage(bitmap);
			Renderer.SetBoundable(new Box(new RectangleF(PointF.Empty, viewport)));
		}

		public void Dispose()
		{
			Renderer.Dispose();
			bitmap.Dispose();
		}

		private sealed class Box : global::Svg.ISvgBoundable
		{
			internal Box(RectangleF bounds)
			{
				Bounds = bounds;
			}

			public RectangleF Bounds { get; }

			public PointF Location => Bounds.Location;

			public SizeF Size => Bounds.Size;
		}
	}
}
