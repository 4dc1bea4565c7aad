/*
 * Reads an index and a FileHeader, then registers itself under that index. On Replay it passes the
 * header's Metrics, as a LogFont, to context.TextFormat.
 */
namespace solroRio.PDFWriter.Emf
{
	internal class ObjectReferenceRecord : ObjectElement
	{
		internal int ObjectIndex;
		
		internal FileHeader ObjectData;

		internal ObjectReferenceRecord() : base(EmfRecordType.dr)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				ObjectIndex = reader.ReadUInt32AsInt();
				ObjectData = new FileHeader(reader);
				context.SetRecordHandler(ObjectIndex, this);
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
			// Replay does nothing when the header or its Metrics is missing.
			if (ObjectData == null || ObjectData.Metrics == null)
			{
				return;
			}
			context.TextFormat((LogFont)ObjectData.Metrics);
		}

		internal override void Apply(ref EmfRenderContext context)
		{
		}
	}
}
