/*
 * Decodes a chord record the same way ArcRecord2 does and draws it with DrawArcBetween in mode c;
 * unlike the arc, Apply also calls TryApplyColor and sets graphics mode 6 afterwards.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	internal class ChordRecord2 : ObjectElement
	{
		internal Rectangle Bounds;
		internal Point StartPoint;
		internal Point EndPoint;
		internal ChordRecord2() : base(EmfRecordType.av)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				// The order on the wire is end point, start point, then bottom, right, top, left,
				// with each point read y before x.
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
			// A record whose two points are both (0, 0) draws nothing.
			if (this.StartPoint.IsEmpty && this.EndPoint.IsEmpty)
			{
				return;
			}
			EmfRenderContext.TryApplyBrush(ref context);
			EmfRenderContext.TryApplyColor(ref context);
			GraphicsOperators.DrawArcBetween(ref context.graphics, this.Bounds, this.StartPoint, this.EndPoint, da.c);
			EmfRenderContext.SetGraphicsMode(ref context, (GraphicsMode)6, false);
		}
	}
}
