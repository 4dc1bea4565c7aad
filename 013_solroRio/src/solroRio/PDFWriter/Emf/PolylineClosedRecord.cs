/*
 * Reads a point count and that many points, then on Apply writes a path from the first point
 * through the rest after the brush and color steps, and sets graphics mode 6 with true.
 */
using System;
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	internal class PolylineClosedRecord : ObjectElement
	{
		internal int Count;
		internal Point[] Points;
		internal PolylineClosedRecord() : base(EmfRecordType.x)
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
			// A count below 1, or above the number of points read, means nothing is written;
			// example: Count 4 with three points draws nothing.
			if (this.Points == null || this.Count < 1 || this.Count > this.Points.Length)
			{
				return;
			}
			à14 current = context.contentStream;
			EmfRenderContext.TryApplyBrush(ref context);
			EmfRenderContext.TryApplyColor(ref context);
			Point point = this.Points[0];
			GraphicsElement.à17((à588)current, (float)point.X, context.Negate((float)point.Y));
			for (int i = 1; i < this.Count; i++)
			{
				point = this.Points[i];
				GraphicsElement.à18((à588)current, (float)point.X, context.Negate((float)point.Y));
			}
			EmfRenderContext.SetGraphicsMode(ref context, (GraphicsMode)6, true);
		}
	}
}
