/*
 * Reads several polygons and writes them as one path. TryRead takes the polygon count, skips a
 * 32-bit value, reads every point count before any points, then reads each point set. Apply moves
 * to each polygon's first point, draws lines to the rest and closes it.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	internal class PolyPolygonRecord3 : ObjectElement
	{
		internal int[] Counts;
		internal Point[][] PointSets;
		internal PolyPolygonRecord3() : base(EmfRecordType.ao)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				int polygonCount = reader.ReadUInt16AsInt();
				reader.ReadUInt32AsInt();
				this.Counts = new int[polygonCount];
				this.PointSets = new Point[polygonCount][];
				for (int i = 0; i < polygonCount; i++)
				{
					this.Counts[i] = reader.ReadUInt16AsInt();
					// This array is replaced by ReadShortPoints in the next loop, because all
					// counts come before all points.
					this.PointSets[i] = new Point[this.Counts[i]];
				}
				for (int j = 0; j < polygonCount; j++)
				{
					this.PointSets[j] = reader.ReadShortPoints(this.Counts[j]);
				}
				success = true;
			}
			catch
			{
				success = false;
			}
			return success;
		}

		internal override void Apply(ref EmfRenderContext context)
		{
			// A Counts.Length above PointSets.Length would overrun the loop, so such a record
			// draws nothing, and neither does one with no polygons.
			if (this.PointSets == null || this.Counts == null || this.Counts.Length < 1 || this.Counts.Length > this.PointSets.Length)
			{
				return;
			}
			à14 current = context.contentStream;
			EmfRenderContext.TryApplyBrush(ref context);
			EmfRenderContext.TryApplyColor(ref context);
			int polygonCount = this.Counts.Length;
			bool drawn = false;
			for (int i = 0; i < polygonCount; i++)
			{
				int pointCount = this.Counts[i];
				// A polygon whose count is zero or does not match its array length is skipped;
				// example: counts 3, 0 and 4 draw the first and third polygons.
				if (pointCount >= 1 && pointCount == this.PointSets[i].Length)
				{
					Point point = this.PointSets[i][0];
					GraphicsElement.à17((à588)current, (float)point.X, context.Negate((float)point.Y));
					for (int j = 1; j < pointCount; j++)
					{
						point = this.PointSets[i][j];
						GraphicsElement.à18((à588)current, (float)point.X, context.Negate((float)point.Y));
					}
					current.à123("h");
					drawn = true;
				}
			}
			// Each polygon is closed, and the mode is set once after all of them, so the subpaths are
			// painted together.
			if (drawn)
			{
				EmfRenderContext.SetGraphicsMode(ref context, (GraphicsMode)6, true);
			}
		}
	}
}
