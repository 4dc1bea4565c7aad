/*
 * Carries no data: TryRead reads nothing and always succeeds, and Apply calls the context's
 * SaveState.
 */
namespace solroRio.PDFWriter.Emf
{
	internal class SaveStateRecord2 : ObjectElement
	{
		internal SaveStateRecord2() : base(EmfRecordType.au)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			return true;
		}

		internal override void Apply(ref EmfRenderContext context)
		{
			context.SaveState();
		}
	}
}
