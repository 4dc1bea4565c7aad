/*
 * Parses a LogFont from the reader and registers itself with AddRecordHandler during TryRead, so
 * it acts only when a ReferenceRecord later looks it up and calls Replay, which passes the LogFont
 * to TextFormat; Apply does nothing.
 */
namespace solroRio.PDFWriter.Emf
{
	internal class BrushObjectRecord : ObjectElement
	{
		internal LogFont Brush;
		internal BrushObjectRecord() : base(EmfRecordType.bf)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			bool success = false;
			try
			{
				this.Brush = new LogFont(context.byteBuffer);
				context.AddRecordHandler(this);
				success = true;
			}
			catch
			{
				success = false;
			}
			return success;
		}

		internal override void Replay(ref EmfRenderContext context)
		{
			if (this.Brush == null)
			{
				return;
			}
			context.TextFormat(this.Brush);
		}

		internal override void Apply(ref EmfRenderContext context)
		{
		}
	}
}
