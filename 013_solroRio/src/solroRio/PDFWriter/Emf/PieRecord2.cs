/*
 * Decodes a pie record with the same layout as ArcRecord2 and ChordRecord2 and draws it through
 * DrawArcBetween in mode d, applying brush and color first and setting graphics mode 6 afterwards.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	internal class PieRecord2 : ObjectElement
	{
		internal Rectangle Bounds;
		internal Point StartPoint;
		internal Point EndPoint;
		internal PieRecord2() : base(EmfRecordType.a4)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				// The end point comes first, then the start point, then bottom, right, top, left;
				// every point is read y before x.
				int y = reader.ReadInt16();
				int x = reader.ReadInt16();
				this.EndPoint = new Point(x, y);
				y = reader.ReadInt16();
				x = reader.ReadInt16();
				this.StartPoint = new Point(x, y);
				int bottom = reader.ReadInt16();
				int right = reader.ReadInt16();
				y = reader.ReadInt16();
				x = reader.ReadInt16();
				this.Bounds = new Rectangle(x, y, right - x, bottom - y);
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
			// Both points at (0, 0) skip drawing and leave the mode unchanged.
			if (this.StartPoint.IsEmpty && this.EndPoint.IsEmpty)
			{
				return;
			}
			EmfRenderContext.TryApplyBrush(ref context);
			EmfRenderContext.TryApplyColor(ref context);
			GraphicsOperators.DrawArcBetween(ref context.graphics, this.Bounds, this.StartPoint, this.EndPoint, da.d);
			EmfRenderContext.SetGraphicsMode(ref context, (GraphicsMode)6, false);
		}
	}
}
