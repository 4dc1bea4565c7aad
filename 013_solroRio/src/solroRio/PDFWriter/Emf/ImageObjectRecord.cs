/*
 * Parses a LogPen and registers itself as a handler during TryRead; Apply does nothing, and the
 * LogPen reaches the context's FillBrush only when a ReferenceRecord replays this record, and only
 * if it is not null.
 */
namespace solroRio.PDFWriter.Emf
{
	internal class ImageObjectRecord : ObjectElement
	{
		internal LogPen Image;
		internal ImageObjectRecord() : base(EmfRecordType.be)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				this.Image = new LogPen(reader);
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
			if (this.Image != null)
			{
				context.FillBrush(this.Image);
			}
		}

		internal override void Apply(ref EmfRenderContext context)
		{
		}
	}
}
