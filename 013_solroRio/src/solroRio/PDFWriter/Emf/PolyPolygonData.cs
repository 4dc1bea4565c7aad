/*
 * Reads a poly-polygon in the short-point layout into the fields of PolyPolylineRecord, whose
 * Apply then strokes each group as its own polyline.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	internal class PolyPolygonData : PolyPolylineRecord
	{
		internal PolyPolygonData() : base(EmfRecordType.dz)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				Bounds = reader.ReadRectangle();
				int groupCount = reader.ReadUInt32AsInt();
				if (groupCount < 0 || (long)groupCount * 4 > size)
				{
					return false;
				}
				reader.ReadUInt32AsInt();
				PointCounts = new int[groupCount];
				PointGroups = new Point[groupCount][];
				long pointTotal = 0;
				for (int i = 0; i < groupCount; i++)
				{
					PointCounts[i] = reader.ReadUInt32AsInt();
					pointTotal += PointCounts[i];
					// A negative count fails at once; otherwise the growing total must fit the
					// record size at 4 bytes per point, so counts 2 and 2 need 16 bytes.
					if (PointCounts[i] < 0 || pointTotal * 4 > size)
					{
						return false;
					}
					PointGroups[i] = new Point[PointCounts[i]];
				}
				for (int j = 0; j < groupCount; j++)
				{
					PointGroups[j] = reader.ReadShortPoints(PointCounts[j]);
				}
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
