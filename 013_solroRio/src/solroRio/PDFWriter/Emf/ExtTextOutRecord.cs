/*
 * Reads a bounds rectangle, a count, two floats and an AnsiStringTableRecord body, in that order.
 * Apply defers the record into the active collection if one exists, and otherwise calls Body.a on
 * the context.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	internal class ExtTextOutRecord : ObjectElement
	{
		internal Rectangle Bounds;

		internal int Count;

		internal float OffsetX;

		internal float OffsetY;

		internal AnsiStringTableRecord Body;

		internal ExtTextOutRecord() : base(EmfRecordType.ds)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				Bounds = reader.ReadRectangle();
				Count = reader.ReadUInt32AsInt();
				OffsetX = reader.ReadSingle();
				OffsetY = reader.ReadSingle();
				Body = new AnsiStringTableRecord(reader);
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
			// A body that failed to parse stays null, which makes Apply a no-op.
			if (Body != null)
			{
				if (context.ActiveObject() != null)
				{
					context.ActiveObject().Add(this);
					return;
				}
				Body.a(ref context);
			}
		}
	}
}
