/*
 * Holds four edge values; the reader constructor takes one byte each, in left, top, right, bottom
 * order.
 */
namespace solroRio.PDFWriter.Emf
{
	internal class Bounds
	{
		internal int Left;
		internal int Top;
		internal int Right;
		internal int Bottom;
		internal Bounds()
		{
		}
		internal Bounds(EmfReader reader)
		{
			this.Left = reader.ReadByte();
			this.Top = reader.ReadByte();
			this.Right = reader.ReadByte();
			this.Bottom = reader.ReadByte();
		}
	}
}
