/*
 * Reads one RGB color from the record and, when applied, passes it to the context's BackColor; no
 * bytes beyond the color are read.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	internal class BackgroundColorRecord : ObjectElement
	{
		internal Color Color;
		internal BackgroundColorRecord() : base(EmfRecordType.o)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				this.Color = reader.ReadRgbColor();
				success = true;
			}
			catch
			{
				// A failed read leaves Color at its earlier value.
				success = false;
			}
			return success;
		}

		internal override void Apply(ref EmfRenderContext context)
		{
			context.BackColor(this.Color);
		}
	}
}
