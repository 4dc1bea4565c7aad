/*
 * Reads a point, an RGB color and a 32-bit value into Origin, Fill and PaletteIndex. Apply is
 * empty, so nothing is drawn.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	/// <summary>
	/// Sets the color of the pixel at the specified coordinates.
	///</summary>
	internal class SetPixelRecord : ObjectElement
	{
		internal Point Origin;
		
		internal Color Fill;
		
		internal int PaletteIndex;

		internal SetPixelRecord() : base(EmfRecordType.b)
		{
		}

		internal override bool TryRead(int recordType, int size, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				Origin = reader.ReadPoint();
				Fill = reader.ReadRgbColor();
				PaletteIndex = reader.ReadUInt32AsInt();
				success = true;
			}
			catch
			{
				// Any exception during reading leaves the fields partly set and returns false.
				success = false;
			}
			return success;
		}

		internal override void Apply(ref EmfRenderContext context)
		{
		}
	}
}
