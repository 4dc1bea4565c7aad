/*
 * Reads a length and a flags value, and builds a BoundsRecord payload from the following bytes
 * only when the length exceeds 8. Apply changes nothing.
 */
using System;

namespace solroRio.PDFWriter.Emf
{
	internal class CommentRecord : ObjectElement
	{
		internal int Flags;

		internal BoundsRecord Payload;

		internal CommentRecord() : base(EmfRecordType.dj)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				int length = reader.ReadUInt32AsInt();
				Flags = reader.ReadUInt32AsInt();
				// With a length of 8 or less, Payload stays null and no further bytes are read
				// here.
				if (length > 8)
				{
					Payload = new BoundsRecord(reader);
				}
				else
				{
					Payload = null;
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
