/*
 * Reads an ellipse's bounding box and, on Apply, passes x, y through context.Negate, width and
 * height to à273 after the brush and color steps, then sets graphics mode 6 with true.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	internal class EllipseRecord2 : ObjectElement
	{
		internal Rectangle Bounds;
		internal EllipseRecord2() : base(EmfRecordType.aq)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				int bottom = reader.ReadInt16();
				int right = reader.ReadInt16();
				int top = reader.ReadInt16();
				int left = reader.ReadInt16();
				// The fields are stored as bottom, right, top, left; example: left 0, top 0, right
				// 40, bottom 20 give a 40 by 20 box.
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
			GraphicsElement.à273((à588)context.contentStream, (float)this.Bounds.X, context.Negate((float)this.Bounds.Y), (float)this.Bounds.Width, (float)this.Bounds.Height);
			EmfRenderContext.SetGraphicsMode(ref context, (GraphicsMode)6, true);
		}
	}
}
