/*
 * Reads the PolyBezierToRecord layout with short points, budgeting 4 bytes per point in the size
 * check, and inherits drawing unchanged.
 */
namespace solroRio.PDFWriter.Emf
{
	/// <summary>
	/// Draws a series of cubic Bezier curves.
	/// </summary>
	internal class PolyBezierToDataRecord : PolyBezierToRecord
	{
		internal PolyBezierToDataRecord() : base(EmfRecordType.du)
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
				// For example, 10 points need 40 bytes, so a size of 36 rejects the record.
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
