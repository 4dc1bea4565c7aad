/*
 * Reads one RGB color and, when applied, wraps it in an RGBColor and passes it to the context's
 * FillColor; a failed read returns false and keeps the earlier color.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
	internal class TextColorRecord : ObjectElement
	{
		internal Color TextColor;
		internal TextColorRecord() : base(EmfRecordType.p)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				this.TextColor = reader.ReadRgbColor();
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
			context.FillColor(new RGBColor(this.TextColor));
		}
	}
}
