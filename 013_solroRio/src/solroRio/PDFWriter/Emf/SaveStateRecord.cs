/*
 * On Apply, replaces the active collection with an empty one, so later shape records append
 * themselves to it until ClipRecord replays them.
 */
namespace solroRio.PDFWriter.Emf
{
	internal class SaveStateRecord : ObjectElement
	{
		internal SaveStateRecord() : base(EmfRecordType.c4)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			return true;
		}

		internal override void Apply(ref EmfRenderContext context)
		{
			context.ActiveObject(new RecordCollection());
		}
	}
}
