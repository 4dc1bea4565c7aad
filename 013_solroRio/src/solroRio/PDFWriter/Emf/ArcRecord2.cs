/*
 * Decodes an arc record and draws it: TryRead fills the end point, start point and bounding box
 * from the reader, and Apply later draws the arc through DrawArcBetween in mode a, then sets
 * graphics mode 2 without the color step the closed shapes take.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	internal class ArcRecord2 : ObjectElement
	{
		internal Rectangle Bounds;
		internal Point StartPoint;
		internal Point EndPoint;
		internal ArcRecord2() : base(EmfRecordType.a3)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				// Each point is stored y first, and the end point comes before the start point.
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
			// When both points are (0, 0), nothing is drawn and the mode is left unchanged.
			if (this.StartPoint.IsEmpty && this.EndPoint.IsEmpty)
			{
				return;
			}
			EmfRenderContext.TryApplyBrush(ref context);
			GraphicsOperators.DrawArcBetween(ref context.graphics, this.Bounds, this.StartPoint, this.EndPoint, da.a);
			EmfRenderContext.SetGraphicsMode(ref context, (GraphicsMode)2, false);
		}
	}
}
