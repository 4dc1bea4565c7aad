/*
 * Reads an indexed record carrying an ElementRecord payload and registers it in the context by
 * index. On replay the payload is passed to FillBrush.
 */
namespace solroRio.PDFWriter.Emf
{
	internal class ObjectRecord : ObjectElement
	{
		internal int ObjectIndex;
		internal ElementRecord Payload;
		internal ObjectRecord() : base(EmfRecordType.cj)
		{
		}
		internal override bool TryRead(int type, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool result=false;
			// Any exception while reading makes the method return false instead of propagating.
			try
			{
				this.ObjectIndex = reader.ReadUInt32AsInt();
				this.Payload = new ElementRecord(reader);
				// This registration runs only after both reads succeed.
				context.SetRecordHandler(this.ObjectIndex, this);
				result = true;
			}
			catch
			{
				result = false;
			}
			return result;
		}
		internal override void Replay(ref EmfRenderContext context)
		{
			if (this.Payload != null)
			{
				context.FillBrush(this.Payload);
			}
		}
		internal override void Apply(ref EmfRenderContext context)
		{
		}
	}
}
