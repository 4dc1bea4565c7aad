/*
 * Parses several point groups that share one record. On Apply it either defers the record into the
 * active collection or writes each group as a move followed by lines, with Y negated. TryRead
 * fills a counts array and a jagged point array together, and Apply relies on their lengths
 * agreeing. When no clip is set, the brush and color steps decide the Stroke and Fill flags
 * applied once after all groups.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	internal class PolyPolygonRecord2 : ObjectElement
	{
		internal Rectangle Bounds;

		/// <summary>
		/// Holds one count per group; an entry must equal the length of the matching PointGroups
		/// array for that group to be drawn.
		/// </summary>
		internal int[] PointCounts;

		internal Point[][] PointGroups;

		internal int FirstIndex;

		internal int LastIndex;

		internal PolyPolygonRecord2() : base(EmfRecordType.bp)
		{
		}

		internal PolyPolygonRecord2(EmfRecordType recordType) : base(recordType)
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
				// The counts alone must fit the record at 4 bytes each, and the long cast avoids
				// int overflow.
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
					// Points are budgeted at 8 bytes each against the running total, so counts 4
					// and 3 need 56 bytes.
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
			GraphicsMode mode = 0;
			if (!context.hasClip)
			{
				if (EmfRenderContext.TryApplyBrush(ref context))
				{
					mode |= GraphicsMode.Stroke;
				}
				if (EmfRenderContext.TryApplyColor(ref context))
				{
					mode |= GraphicsMode.Fill;
				}
			}
			int groupCount = PointCounts.Length;
			for (int i = 0; i < groupCount; i++)
			{
				int count = PointCounts[i];
				// Groups that are empty, or whose stored length disagrees with their count, are
				// skipped without output.
				if (count >= 1 && count == PointGroups[i].Length)
				{
					Point point = PointGroups[i][0];
					GraphicsElement.à17((à588)stream, (float)point.X, context.Negate((float)point.Y));
					for (int j = 1; j < count; j++)
					{
						point = PointGroups[i][j];
						GraphicsElement.à18((à588)stream, (float)point.X, context.Negate((float)point.Y));
					}
					// Every group is closed, and all are painted together after the last one, so
					// that inner groups cut holes into outer ones.
					if (!context.hasClip)
					{
						EmfRenderContext.SetGraphicsMode(ref context, (GraphicsMode)0, true);
					}
				}
			}
			if (!context.hasClip)
			{
				EmfRenderContext.SetGraphicsMode(ref context, mode, false);
			}
		}
	}
}
