using System;
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{

	/// <summary>
	/// Creates a polygon consisting of an array of points specified by coordinates in the logical coordinate space.
	/// </summary>
	internal class PolylineRecord2 : ObjectElement
	{

		/// <summary>
		/// Bounds of all of the points in the polygon.
		/// </summary>
		internal Rectangle Bounds;
		
		/// <summary>
		/// Number of points in the polygon. This value must be greater than zero. 
		/// </summary>
		internal int PointCount;
		
		///<summary>
		/// Array of points.
		///</summary>
		internal Point[] Points;

		internal PolylineRecord2() : base(EmfRecordType.bk)
		{
		}
		
		internal PolylineRecord2(EmfRecordType recordType) : base(recordType)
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
				// Each point is read as two 32-bit coordinates, 8 bytes, so a count whose points
				// could not fit in the record size is refused before any array is allocated. For
				// example, with size 40 at most 5 points pass.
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
			// A record that failed to read or holds fewer points than it claims draws nothing.
			if (Points == null || PointCount < 1 || PointCount > Points.Length)
			{
				return;
			}
			// While a collection is open, the record is queued on it and replayed later instead of
			// being drawn now.
			if (context.ActiveObject() != null)
			{
				context.ActiveObject().Add(this);
				return;
			}
			à14 stream = context.contentStream;
			GraphicsMode mode = 0;
			if (!context.hasClip)
			{
				// Outside a clip, a usable brush adds stroking and a usable color adds filling;
				// inside a clip only the path is built.
				if (EmfRenderContext.TryApplyBrush(ref context))
				{
					mode |= GraphicsMode.Stroke;
				}
				if (EmfRenderContext.TryApplyColor(ref context))
				{
					mode |= GraphicsMode.Fill;
				}
			}
			// The first point starts the subpath and every later point extends it with a straight
			// segment.
			Point point = Points[0];
			GraphicsElement.à17((à588)stream, (float)point.X, context.Negate((float)point.Y));
			for (int i = 1; i < PointCount; i++)
			{
				point = Points[i];
				GraphicsElement.à18((à588)stream, (float)point.X, context.Negate((float)point.Y));
			}
			// The paint operator is emitted only when a brush or color applied; the true argument
			// is passed here as for the other closed shapes.
			if (!context.hasClip && mode != 0)
			{
				EmfRenderContext.SetGraphicsMode(ref context, mode, true);
			}
		}
	}
}
