using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	internal class RoundRectangleRecord : ObjectElement
	{
		internal Rectangle Bounds;
		internal Size CornerSize;
		internal RoundRectangleRecord() : base(EmfRecordType.@as)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				// Corner height comes before width, and the edges come in bottom, right, top, left
				// order.
				int height = reader.ReadInt16();
				int width = reader.ReadInt16();
				this.CornerSize = new Size(width, height);
				int bottom = reader.ReadInt16();
				int right = reader.ReadInt16();
				int top = reader.ReadInt16();
				int left = reader.ReadInt16();
				// Example: left 10, right 50, top 5, bottom 25 gives a 40 by 20 rectangle.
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
			// The path is built from the unnegated bounds: the page writer negates y as the
			// other records do. The record gives the size of the corner ellipse; the path takes its radii.
			RoundRectanglePath.à282((float)this.Bounds.X, (float)this.Bounds.Y, (float)this.Bounds.Width, (float)this.Bounds.Height, this.CornerSize.Width / 2f, this.CornerSize.Height / 2f).RenderPath(ref context.pageWriter, ref context.contentStream);
			EmfRenderContext.SetGraphicsMode(ref context, (GraphicsMode)6, true);
		}
	}
}
