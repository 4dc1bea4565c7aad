/*
 * Reads no bytes itself, and on Apply only calls EndFrame, without opening a new frame as
 * ResetStateRecord does.
 */
namespace solroRio.PDFWriter.Emf
{
	internal class RestoreStateRecord : ObjectElement
	{
		internal RestoreStateRecord() : base(EmfRecordType.c6)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			return true;
		}

		internal override void Apply(ref EmfRenderContext context)
		{
			context.EndFrame();
		}
	}
}
