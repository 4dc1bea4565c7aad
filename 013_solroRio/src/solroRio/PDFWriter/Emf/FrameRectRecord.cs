/*
 * Reads a single bounds rectangle. Apply is empty, so the record touches neither the context nor
 * the content stream.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	internal class FrameRectRecord : ObjectElement
	{
		internal Rectangle Bounds;

		internal FrameRectRecord() : base(EmfRecordType.ca)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				Bounds = reader.ReadRectangle();
				success = true;
			}
			catch
			{
				// A short or damaged record yields false instead of an exception.
				success = false;
			}
			return success;
		}

		internal override void Apply(ref EmfRenderContext context)
		{
		}
	}
}
