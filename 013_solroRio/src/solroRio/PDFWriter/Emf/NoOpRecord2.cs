/*
 * Accepts its record without reading any bytes itself, and does nothing on Apply.
 */
namespace solroRio.PDFWriter.Emf
{
	internal class NoOpRecord2 : ObjectElement
	{
		internal NoOpRecord2() : base(EmfRecordType.da)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			return true;
		}

		internal override void Apply(ref EmfRenderContext context)
		{
		}
	}
}
