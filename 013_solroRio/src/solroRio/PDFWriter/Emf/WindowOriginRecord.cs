/*
 * Reads a point stored y first, then x, and passes it to the context's WindowOrigin when applied;
 * example: stored 5 then 10 gives the origin (10, 5).
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	internal class WindowOriginRecord : ObjectElement
	{
		internal Point Origin;
		internal WindowOriginRecord() : base(EmfRecordType.aa)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				int y = reader.ReadInt16();
				int x = reader.ReadInt16();
				this.Origin = new Point(x, y);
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
			context.WindowOrigin(this.Origin);
		}
	}
}
