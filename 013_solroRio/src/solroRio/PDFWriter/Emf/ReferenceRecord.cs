/*
 * Reads an unsigned 16-bit index and, on Apply, fetches the handler registered under it and calls
 * its Replay; this is how BrushObjectRecord, ClipPathRecord and ImageObjectRecord take effect, and
 * a null result does nothing.
 */
using System;

namespace solroRio.PDFWriter.Emf
{
	internal class ReferenceRecord : ObjectElement
	{
		internal int Index;
		internal ReferenceRecord() : base(EmfRecordType.a1)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				this.Index = reader.ReadUInt16AsInt();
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
			ObjectElement handler = context.GetRecordHandler(this.Index);
			if (handler != null)
			{
				handler.Replay(ref context);
			}
		}
	}
}
