using System;
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{

	/// <summary>
	/// Draws cubic Bezier curves by using the endpoints and control points specified by coordinates in the logical coordinate space.
	/// </summary>
	internal class PolyBezierRecord : ObjectElement
	{
		
		/// <summary>
		/// Bounds of all of the points in the input polybezier records.
		/// </summary>
		internal Rectangle Bounds;

		/// <summary>
		/// Number of points in the polybezier record. 
		/// </summary>
		internal int PointCount;

		/// <summary>
		/// Array of points in the input polybezier records.
		/// </summary>
		internal Point[] Points;

		internal PolyBezierRecord() : base(EmfRecordType.bm)
		{
		}

		internal PolyBezierRecord(EmfRecordType recordType) : base(recordType)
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
				// Each point takes 8 bytes; a count that cannot fit in the record size is refused.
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
			if (Points == null || PointCount < 1 || PointCount > Points.Length)
			{
				return;
			}
			// The curve continues the figure a move started, as lines do; with no figure open it
			// joins the path being collected.
			if (context.SelectedObject() != null)
			{
				context.SelectedObject().Add(this);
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
			// Points are used three at a time, and a final group of fewer than three is dropped.
			// For example, 7 points give curves at indices 0 and 3, and index 6 is ignored.
			int last = PointCount - 2;
			for (int i = 0; i < last; i += 3)
			{
				Point first = Points[i];
				Point second = Points[i + 1];
				Point third = Points[i + 2];
				GraphicsElement.à19((à588)stream, (float)first.X, context.Negate((float)first.Y), (float)second.X, context.Negate((float)second.Y), (float)third.X, context.Negate((float)third.Y));
			}
			if (!context.hasClip)
			{
				// When no brush applied, the mode is zero.
				EmfRenderContext.SetGraphicsMode(ref context, mode, false);
			}
		}
	}
}
