/*
 * Reads a point list in the short-point layout, budgeting 4 bytes per point in the size check, and
 * keeps Apply from PolyBezierRecord.
 */
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	internal class PolylineDataRecord : PolyBezierRecord
	{
		internal PolylineDataRecord() : base(EmfRecordType.dx)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				Bounds = reader.ReadRectangle();
				PointCount = reader.ReadUInt32AsInt();
				// For example, 5 points need 20 bytes of record size.
				if (PointCount < 0 || (long)PointCount * 4 > size)
				{
					return false;
				}
				Points = reader.ReadShortPoints(PointCount);
				success = true;
			}
			catch
			{
				success = false;
			}
			return success;
		}
	}
}
