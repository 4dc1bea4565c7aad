/*
 * Parses several point groups the same way as PolyPolygonRecord2. On Apply it either defers the
 * record into the active collection or writes each group as a move followed by lines, with Y
 * negated. Each group is stroked on its own as soon as it is built, and no fill flag is ever
 * requested.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	internal class PolyPolylineRecord : ObjectElement
	{
		internal Rectangle Bounds;

		internal int[] PointCounts;

		internal Point[][] PointGroups;

		internal int FirstIndex;

		internal int LastIndex;

		internal PolyPolylineRecord() : base(EmfRecordType.bo)
		{
		}

		internal PolyPolylineRecord(EmfRecordType recordType) : base(recordType)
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
				// Group counts are budgeted at 4 bytes each and points at 8, both in long
				// arithmetic so large values cannot wrap.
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
					if (PointCounts[i] < 0 || pointTotal * 8 > size)
					{
						return false;
					}
					PointGroups[i] = new Point[PointCounts[i]];
				}
				for (int j = 0; j < groupCount; j++)
				{
					PointGroups[j] = reader.ReadPoints(PointCounts[j]);
				}
				FirstIndex = 0;
				LastIndex = groupCount - 1;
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
			if (PointGroups == null || PointCounts == null || PointCounts.Length < 1 || PointCounts.Length > PointGroups.Length)
			{
				return;
			}
			if (context.ActiveObject() != null)
			{
				context.ActiveObject().Add(this);
				return;
			}
			à14 stream = context.contentStream;
			bool stroke = false;
			if (!context.hasClip && EmfRenderContext.TryApplyBrush(ref context))
			{
				stroke = true;
			}
			int groupCount = PointCounts.Length;
			for (int i = 0; i < groupCount; i++)
			{
				int count = PointCounts[i];
				// Empty groups, and groups whose array length differs from their count, produce no
				// output.
				if (count >= 1 && count == PointGroups[i].Length)
				{
					Point point = PointGroups[i][0];
					GraphicsElement.à17((à588)stream, (float)point.X, context.Negate((float)point.Y));
					for (int j = 1; j < count; j++)
					{
						point = PointGroups[i][j];
						GraphicsElement.à18((à588)stream, (float)point.X, context.Negate((float)point.Y));
					}
					// If the brush step failed or a clip is set, the path is still built but no
					// mode is applied to it.
					if (!context.hasClip && stroke)
					{
						EmfRenderContext.SetGraphicsMode(ref context, GraphicsMode.Stroke, false);
					}
				}
			}
		}
	}
}
