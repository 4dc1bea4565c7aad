/*
 * Reads a poly-polygon in the short-point layout and keeps the group count in GroupCount; drawing
 * is inherited from PolyPolygonRecord2.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	internal class PolyPolygonCopyData : PolyPolygonRecord2
	{
		internal int GroupCount;

		internal PolyPolygonCopyData() : base(EmfRecordType.d0)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				Bounds = reader.ReadRectangle();
				this.GroupCount = reader.ReadUInt32AsInt();
				// The group-count check allows 4 bytes per count entry.
				if (this.GroupCount < 0 || (long)this.GroupCount * 4 > size)
				{
					return false;
				}
				reader.ReadUInt32AsInt();
				PointCounts = new int[this.GroupCount];
				PointGroups = new Point[this.GroupCount][];
				long pointTotal = 0;
				for (int i = 0; i < this.GroupCount; i++)
				{
					PointCounts[i] = reader.ReadUInt32AsInt();
					pointTotal += PointCounts[i];
					// The running total is checked after each group at 4 bytes per point: with
					// size 30, counts 3 and 5 pass at 12 bytes and then fail at 32.
					if (PointCounts[i] < 0 || pointTotal * 4 > size)
					{
						return false;
					}
					PointGroups[i] = new Point[PointCounts[i]];
				}
				for (int j = 0; j < this.GroupCount; j++)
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
