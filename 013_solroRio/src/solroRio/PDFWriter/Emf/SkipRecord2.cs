/*
 * Consumes size bytes from the reader and discards them; Apply does nothing.
 */
namespace solroRio.PDFWriter.Emf
{
	internal class SkipRecord2 : ObjectElement
	{
		internal SkipRecord2() : base(EmfRecordType.bv)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				// If ReadBytes throws, the record reports false.
				reader.ReadBytes(size);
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
		}
	}
}
