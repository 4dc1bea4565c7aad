/*
 * Reads a color followed by Height and Width, then on Apply wraps the fill in a PDF q/Q pair, so
 * the fill color set here does not outlast the record.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	internal class ColorDotRecord : ObjectElement
	{
		internal Color FillColor;
		internal int Width;
		internal int Height;
		internal ColorDotRecord() : base(EmfRecordType.ar)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				this.FillColor = reader.ReadRgbColor();
				this.Height = reader.ReadInt16();
				this.Width = reader.ReadInt16();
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
			à14 current = context.contentStream;
			((à588)current).à123("q ");
			new RGBColor(this.FillColor).à119(ref current, false);
			EmfRenderContext.TryApplyColor(ref context);
			// Width and the negated Height fill the position arguments that EllipseRecord2 gives X
			// and Y, and 0.2 fills both size arguments.
			GraphicsElement.à273((à588)current, (float)this.Width, context.Negate((float)this.Height), 0.2f, 0.2f);
			EmfRenderContext.SetGraphicsMode(ref context, (GraphicsMode)4, true);
			((à588)current).à123("Q ");
		}
	}
}
