/*
 * Reads a point count and that many points and on Apply writes an open path through them; unlike
 * PolylineClosedRecord, it takes the brush step but not the color step and finishes with graphics
 * mode 2 and false.
 */
using System;
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	internal class PolylineRecord3 : ObjectElement
	{
		internal int Count;
		internal Point[] Points;
		internal PolylineRecord3() : base(EmfRecordType.y)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				this.Count = reader.ReadUInt16AsInt();
				this.Points = reader.ReadShortPoints(this.Count);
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
			if (this.Points == null || this.Count < 1 || this.Count > this.Points.Length)
			{
				return;
			}
			à14 current = context.contentStream;
			EmfRenderContext.TryApplyBrush(ref context);
			Point point = this.Points[0];
			// The first point starts the path with à17 and each later point adds a line with à18;
			// with Count 1, only the start is written.
			GraphicsElement.à17((à588)current, (float)point.X, context.Negate((float)point.Y));
			for (int i = 1; i < this.Count; i++)
			{
				point = this.Points[i];
				GraphicsElement.à18((à588)current, (float)point.X, context.Negate((float)point.Y));
			}
			EmfRenderContext.SetGraphicsMode(ref context, (GraphicsMode)2, false);
		}
	}
}
