/*
 * Reads a handle index, skips four 32-bit values, parses a TextLabelRecord and registers itself
 * with the context under that index. On Replay it passes the parsed object, as a LogPen, to
 * context.FillBrush.
 */
using System;

namespace solroRio.PDFWriter.Emf
{
	internal class ObjectHeaderRecord : ObjectElement
	{
		internal int HandleIndex;

		internal TextLabelRecord Object;

		internal ObjectHeaderRecord() : base(EmfRecordType.d4)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				HandleIndex = reader.ReadUInt32AsInt();
				reader.ReadUInt32AsInt();
				reader.ReadUInt32AsInt();
				reader.ReadUInt32AsInt();
				reader.ReadUInt32AsInt();
				Object = new TextLabelRecord(reader);
				// Registration comes after parsing, so a record whose object fails to read is
				// never registered.
				context.SetRecordHandler(HandleIndex, this);
				success = true;
			}
			catch
			{
				success = false;
			}
			return success;
		}

		internal override void Replay(ref EmfRenderContext context)
		{
			if (Object != null)
			{
				context.FillBrush((LogPen)Object);
			}
		}

		internal override void Apply(ref EmfRenderContext context)
		{
		}
	}
}
