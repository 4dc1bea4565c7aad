using System.Collections.Generic;

namespace solroRio.PDFWriter.Graphics
{
	/// <summary>
	/// A path of straight and curved segments from a start point, painted by GraphicsMode with
	/// its own pen and fill colour (each optional). Coordinates are page coordinates (y down).
	/// </summary>
	public class PathElement : GraphicsElement
	{
		private float startX;
		private float startY;
		private List<SubPath> subPaths = new List<SubPath>();
		private bool closePath;
		private GraphicsMode graphicsMode = GraphicsMode.None;
		private PDFColor fillColor;
		private PDFColor lineColor;
		private LineStyle lineStyle = LineStyle.Solid;
		private float lineWidth = 1f;

		public PathElement(float x, float y)
		{
			this.startX = x;
			this.startY = y;
		}

		public List<SubPath> SubPaths { get { return this.subPaths; } }

		public bool ClosePath { get { return this.closePath; } set { this.closePath = value; } }

		public GraphicsMode GraphicsMode { get { return this.graphicsMode; } set { this.graphicsMode = value; } }

		public PDFColor FillColor { get { return this.fillColor; } set { this.fillColor = value; } }

		public PDFColor LineColor { get { return this.lineColor; } set { this.lineColor = value; } }

		public LineStyle LineStyle { get { return this.lineStyle; } set { this.lineStyle = value; } }

		public float LineWidth { get { return this.lineWidth; } set { this.lineWidth = value; } }

		internal override void à55(ref à88 page, ref à14 writer)
		{
			bool painted = this.graphicsMode != GraphicsMode.None;
			if (painted)
			{
				writer.WriteLine("q");
				if (this.lineColor != null)
				{
					à93(this.lineWidth, this.lineColor, this.lineStyle, ref page, ref writer);
				}
				if (this.fillColor != null)
				{
					à87(this.fillColor, ref page, ref writer);
				}
			}
			if (!this.NoMove)
			{
				à17(writer, this.startX, page.à489(this.startY));
			}
			foreach (SubPath subPath in this.subPaths)
			{
				subPath.à55(ref page, ref writer);
			}
			if (painted && this.graphicsMode == GraphicsMode.fill && this.lineColor != null && this.lineColor.Kind != ColorSpaceKind.Auto)
			{
				// A filled path with a pen is filled and outlined.
				writer.WriteLine(this.closePath ? "b" : "B");
			}
			else
			{
				à393(writer, this.graphicsMode, this.closePath);
			}
			if (painted)
			{
				writer.WriteLine("Q");
			}
		}
	}

	/// <summary>
	/// A straight segment to (x, y), page coordinates.
	/// </summary>
	public class LineSubPath : SubPath
	{
		private float x;
		private float y;

		public LineSubPath(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		internal override void à55(ref à88 page, ref à14 writer)
		{
			GraphicsElement.à18(writer, this.x, page.à489(this.y));
		}
	}

	/// <summary>
	/// A curve to (x, y) bent toward the control point (controlX, controlY), page coordinates;
	/// the quadratic curve is written as the equivalent cubic one.
	/// </summary>
	public class CurveToSubPath : SubPath
	{
		private float x;
		private float y;
		private float controlX;
		private float controlY;

		public CurveToSubPath(float x, float y, float controlX, float controlY)
		{
			this.x = x;
			this.y = y;
			this.controlX = controlX;
			this.controlY = controlY;
		}

		internal override void à55(ref à88 page, ref à14 writer)
		{
			// Both cubic control points sit on the control point, which keeps the corner round
			// without knowing the current point.
			float cy = page.à489(this.controlY);
			GraphicsElement.à19(writer, this.controlX, cy, this.controlX, cy, this.x, page.à489(this.y));
		}
	}
}
