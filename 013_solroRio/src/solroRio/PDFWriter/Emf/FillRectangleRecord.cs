/*
 * Reads a rectangle and fills it through the same DrawArcBetween helper the arc records use,
 * passing mode b and two empty points, then sets graphics mode 6 with false.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	internal class FillRectangleRecord : ObjectElement
	{
		internal Rectangle Bounds;
		internal FillRectangleRecord() : base(EmfRecordType.aj)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				// Example: bottom 50, right 80, top 10, left 20, read in that order, give a 60 by
				// 40 box at (20, 10).
				int bottom = reader.ReadInt16();
				int right = reader.ReadInt16();
				int top = reader.ReadInt16();
				int left = reader.ReadInt16();
				this.Bounds = new Rectangle(left, top, right - left, bottom - top);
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
			EmfRenderContext.TryApplyBrush(ref context);
			EmfRenderContext.TryApplyColor(ref context);
			GraphicsOperators.DrawArcBetween(ref context.graphics, this.Bounds, Point.Empty, Point.Empty, da.b);
			EmfRenderContext.SetGraphicsMode(ref context, (GraphicsMode)6, false);
		}
	}
}
