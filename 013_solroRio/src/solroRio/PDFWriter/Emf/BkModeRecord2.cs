/*
 * Reads a single unsigned 16-bit value into BkMode and hands it to the context's SaveDepth when
 * applied; a failed read returns false and keeps the earlier value.
 */
namespace solroRio.PDFWriter.Emf
{
	internal class BkModeRecord2 : ObjectElement
	{
		internal int BkMode;
		internal BkModeRecord2() : base(EmfRecordType.a2)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				this.BkMode = reader.ReadUInt16AsInt();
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
			context.SaveDepth(this.BkMode);
		}
	}
}
