/*
 * Reads a bounds rectangle, a count, two floats and a StringTableRecord body. On Apply it defers
 * into the active collection if one exists, and otherwise calls Body.a on the context.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	internal class TextOutRecord : ObjectElement
	{
		internal Rectangle Bounds;
		
		internal int Count;
		
		internal float OffsetX;
		
		internal float OffsetY;

		internal StringTableRecord Body;

		internal TextOutRecord() : base(EmfRecordType.ds)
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
				Body = new StringTableRecord(reader);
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
			// A null body, as left by a failed read, makes Apply do nothing.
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
