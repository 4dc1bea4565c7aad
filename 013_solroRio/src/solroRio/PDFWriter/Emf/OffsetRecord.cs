/*
 * Reads one point into Position. Apply is empty, so nothing reaches the context or the content
 * stream.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	internal class OffsetRecord : ObjectElement
	{
		internal Point Position;
		
		internal OffsetRecord() : base(EmfRecordType.b7)
		{
		}
		
		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				Position = reader.ReadPoint();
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
		}
	}
}
