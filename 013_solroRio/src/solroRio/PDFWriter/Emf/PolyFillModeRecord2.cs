/*
 * Reads one unsigned 16-bit value into FillMode and, when applied, passes it to the context's
 * StrokeWidth; a failed read returns false and leaves the earlier value.
 */
namespace solroRio.PDFWriter.Emf
{
	internal class PolyFillModeRecord2 : ObjectElement
	{
		internal int FillMode;
		internal PolyFillModeRecord2() : base(EmfRecordType.d)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				this.FillMode = reader.ReadUInt16AsInt();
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
			context.StrokeWidth(this.FillMode);
		}
	}
}
