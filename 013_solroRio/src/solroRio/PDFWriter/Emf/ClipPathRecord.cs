/*
 * Reads a LogBrush and registers the record as a handler at read time; Replay, reached through
 * ReferenceRecord, first calls Clip with null and only then passes the LogBrush to PenStyle.
 */
namespace solroRio.PDFWriter.Emf
{
	internal class ClipPathRecord : ObjectElement
	{
		internal LogBrush Pen;
		internal ClipPathRecord() : base(EmfRecordType.bg)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				this.Pen = new LogBrush(reader);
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
			// Clip runs even when the LogBrush is null.
			context.Clip(null);
			if (this.Pen != null)
			{
				context.PenStyle(this.Pen);
			}
		}

		internal override void Apply(ref EmfRenderContext context)
		{
		}
	}
}
