/*
 * Reads a bounds rectangle, a count, and then that many points and bytes. Apply leaves the context
 * and output unchanged, so the record only holds parsed data.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	internal class BitmapRecordA : ObjectElement
	{
		internal Rectangle Bounds;
		
		internal Point[] Points;

		internal byte[] Data;
		
		internal BitmapRecordA() : base(EmfRecordType.d1)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				Bounds = reader.ReadRectangle();
				int count = reader.ReadUInt32AsInt();
				// The long cast stops the product from wrapping: a count of 536870912 gives
				// 4294967296, not 0, and is rejected.
				if (count < 0 || (long)count * 8 > size)
				{
					return false;
				}
				Points = reader.ReadPoints(count);
				Data = reader.ReadBytes(count);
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
