/*
 * Reads one 32-bit value. On Apply it removes the record handler registered under that index, such
 * as one set by ObjectHeaderRecord or ObjectReferenceRecord.
 */
namespace solroRio.PDFWriter.Emf
{
	internal class SelectClipRecord : ObjectElement
	{
		internal int Mode;
		
		internal SelectClipRecord() : base(EmfRecordType.cl)
		{
		}
		
		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				Mode = reader.ReadUInt32AsInt();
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
			context.RemoveRecordHandler(Mode);
		}
	}
}
