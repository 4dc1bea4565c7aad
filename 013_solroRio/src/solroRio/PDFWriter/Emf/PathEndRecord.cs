/*
 * Reads a 32-bit value into StateIndex, which stays -1 if the read fails, and on Apply calls
 * RestoreState, the counterpart of the SaveState call made by SaveStateRecord2.
 */
namespace solroRio.PDFWriter.Emf
{
	internal class PathEndRecord : ObjectElement
	{
		internal int StateIndex = -1;
		internal PathEndRecord() : base(EmfRecordType.k)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				this.StateIndex = reader.ReadUInt32AsInt();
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
			context.RestoreState();
		}
	}
}
