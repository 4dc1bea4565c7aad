/*
 * Reads a point, y first, and on Apply writes it with à17, the call the polyline records use for a
 * path's first point; unlike LineToRecord2, no brush step and no graphics mode change happen here.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	internal class MoveToRecord3 : ObjectElement
	{
		internal Point Position;
		internal MoveToRecord3() : base(EmfRecordType.s)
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
			GraphicsElement.à17((à588)context.contentStream, (float)this.Position.X, context.Negate((float)this.Position.Y));
		}
	}
}
