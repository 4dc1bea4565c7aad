/*
 * Reads an unsigned 16-bit index and, when applied, passes it to RemoveRecordHandler, undoing a
 * registration that the object records made with AddRecordHandler during their own TryRead.
 */
namespace solroRio.PDFWriter.Emf
{
	internal class ModeRecord : ObjectElement
	{
		internal int Value;
		internal ModeRecord() : base(EmfRecordType.bb)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				this.Value = reader.ReadUInt16AsInt();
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
			context.RemoveRecordHandler(this.Value);
		}
	}
}
