/*
 * Reads one bounds rectangle. Apply is empty, so the rectangle never reaches the content stream.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	internal class RectangleRecord : ObjectElement
	{
		internal Rectangle Bounds;

		internal RectangleRecord() : base(EmfRecordType.au)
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
				// Read failures are reported as false rather than thrown.
				success = false;
			}
			return success;
		}

		internal override void Apply(ref EmfRenderContext context)
		{
		}
	}
}
