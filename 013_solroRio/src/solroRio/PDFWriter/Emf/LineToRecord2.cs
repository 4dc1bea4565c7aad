/*
 * Reads one point, y first, and on Apply extends the path to it with à18, the call the polyline
 * records use for every point after the first; this happens after the brush step and before
 * graphics mode 2 is set.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	internal class LineToRecord2 : ObjectElement
	{
		internal Point Position;
		internal LineToRecord2() : base(EmfRecordType.r)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				int y = reader.ReadInt16();
				int x = reader.ReadInt16();
				this.Position = new Point(x, y);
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
			GraphicsElement.à18((à588)context.contentStream, (float)this.Position.X, context.Negate((float)this.Position.Y));
			EmfRenderContext.SetGraphicsMode(ref context, (GraphicsMode)2, false);
		}
	}
}
