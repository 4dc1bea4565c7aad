/*
 * Reads a bounds rectangle, two counts and a kind value, followed by that many PenRecord items and
 * then that many entries whose type depends on the kind. Apply is empty.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	internal class ObjectTableRecord : ObjectElement
	{
		internal Rectangle Bounds;
		
		internal int Kind2;

		internal PenRecord[] Items;

		internal EmfRecord[] Entries;

		internal ObjectTableRecord() : base(EmfRecordType.ep)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				Bounds = reader.ReadRectangle();
				int itemCount = reader.ReadUInt32AsInt();
				int entryCount = reader.ReadUInt32AsInt();
				// The sum is checked in long arithmetic against the record size before either
				// array is allocated.
				if (itemCount < 0 || entryCount < 0 || (long)itemCount + entryCount > size)
				{
					return false;
				}
				Items = new PenRecord[itemCount];
				Entries = new EmfRecord[entryCount];
				Kind2 = reader.ReadUInt32Index();
				for (int i = 0; i < Items.Length; i++)
				{
					Items[i] = new PenRecord(reader);
				}
				for (int j = 0; j < Entries.Length; j++)
				{
					// Kind 2 makes every entry a ScaleRecord, and any other kind gives SizeRecord;
					// for example, kind 1 with two entries reads two SizeRecords.
					if (Kind2 == 2)
					{
						Entries[j] = new ScaleRecord(reader);
					}
					else
					{
						Entries[j] = new SizeRecord(reader);
					}
				}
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
