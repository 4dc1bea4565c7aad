/*
 * Reads a size stored height first, then width, and passes it to SetWindowExtent when applied;
 * example: stored 300 then 400 gives a width of 400 and a height of 300.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	internal class WindowExtentRecord : ObjectElement
	{
		internal Size Extent;
		internal WindowExtentRecord() : base(EmfRecordType.ab)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				int height = reader.ReadInt16();
				int width = reader.ReadInt16();
				this.Extent = new Size(width, height);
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
			context.SetWindowExtent(this.Extent);
		}
	}
}
