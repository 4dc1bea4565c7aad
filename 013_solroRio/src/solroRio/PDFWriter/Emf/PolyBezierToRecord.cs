/*
 * Reads a bounds rectangle, a point count and the points. On Apply it either defers into the
 * active collection or writes a move to the first point, then one cubic segment per later group of
 * three points, with Y negated. When no clip is set, a successful brush step adds the Stroke flag.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	internal class PolyBezierToRecord : ObjectElement
	{
		internal Rectangle Bounds;

		internal int PointCount;

		internal Point[] Points;

		internal PolyBezierToRecord() : base(EmfRecordType.bj)
		{
		}

		internal PolyBezierToRecord(EmfRecordType recordType) : base(recordType)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				Bounds = reader.ReadRectangle();
				PointCount = reader.ReadUInt32AsInt();
				if (PointCount < 0 || (long)PointCount * 8 > size)
				{
					return false;
				}
				Points = reader.ReadPoints(PointCount);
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
			// This guard also rejects a count larger than the stored array, which keeps the
			// indexing below in range.
			if (Points == null || PointCount < 1 || PointCount > Points.Length)
			{
				return;
			}
			if (context.ActiveObject() != null)
			{
				context.ActiveObject().Add(this);
				return;
			}
			à14 stream = context.contentStream;
			GraphicsMode mode = 0;
			if (!context.hasClip && EmfRenderContext.TryApplyBrush(ref context))
			{
				mode |= GraphicsMode.Stroke;
			}
			Point start = Points[0];
			GraphicsElement.à17((à588)stream, (float)start.X, context.Negate((float)start.Y));
			// The bound i < PointCount - 2 keeps i + 2 in range: with 7 points, segments start at
			// 1 and 4; with 6 points, only index 1 runs and points 4 and 5 are left out.
			int last = this.PointCount - 2;
			for (int i = 1; i < last; i += 3)
			{
				Point first = Points[i];
				Point second = Points[i + 1];
				Point third = Points[i + 2];
				GraphicsElement.à19((à588)stream, (float)first.X, context.Negate((float)first.Y), (float)second.X, context.Negate((float)second.Y), (float)third.X, context.Negate((float)third.Y));
			}
			if (!context.hasClip)
			{
				EmfRenderContext.SetGraphicsMode(ref context, mode, false);
			}
		}
	}
}
