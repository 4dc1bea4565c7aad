/*
 * Reads no bytes itself, and on Apply closes the current frame and then opens a new one.
 */
namespace solroRio.PDFWriter.Emf
{
	internal class ResetStateRecord : ObjectElement
	{
		internal ResetStateRecord() : base(EmfRecordType.c5)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			return true;
		}

		internal override void Apply(ref EmfRenderContext context)
		{
			context.EndFrame();
			context.BeginFrame();
		}
	}
}
