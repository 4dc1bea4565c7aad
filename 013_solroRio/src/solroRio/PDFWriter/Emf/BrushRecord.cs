/*
 * Reads an indexed object record holding a HeaderInfo and registers it in the render context under
 * that index. A read failure of any kind makes TryRead return false.
 */
using solroRio.PDFWriter.Graphics;
using solroRio.PDFWriter.Shading;
using solroRio.PDFWriter.Element;
namespace solroRio.PDFWriter.Emf
{
	internal class BrushRecord : ObjectElement
	{
		internal int ObjectIndex;
		internal HeaderInfo Brush;
		internal BrushRecord() : base(EmfRecordType.ck)
		{
		}
		internal override bool TryRead(int type, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool result=false;
			try
			{
				this.ObjectIndex = reader.ReadUInt32AsInt();
				this.Brush = new HeaderInfo(reader);
				context.SetRecordHandler(this.ObjectIndex, this);
				result = true;
			}
			catch
			{
				result = false;
			}
			return result;
		}
		internal override void Replay(ref EmfRenderContext context)
		{
			// The clip is cleared with null before the pen style is applied.
			context.Clip(null);
			// A record whose read failed part way may have no HeaderInfo, so the style step is
			// skipped.
			if (this.Brush != null)
			{
				context.PenStyle(this.Brush);
			}
		}
		internal override void Apply(ref EmfRenderContext context)
		{
		}
	}
}
