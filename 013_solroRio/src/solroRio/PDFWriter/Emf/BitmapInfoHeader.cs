/*
 * Parses a fixed-layout bitmap info header from an EmfReader into plain fields. The constructor
 * reads each value in stream order, so the field sequence must stay exactly as written.
 */
namespace solroRio.PDFWriter.Emf
{
	internal class BitmapInfoHeader
	{
		internal static int HeaderSize = 40;
		internal int Width;
		internal int Height;
		internal int Planes;
		internal int BitCount;
		internal int Compression;
		internal int SizeImage;
		internal int XPelsPerMeter;
		internal int YPelsPerMeter;
		internal int ColorsUsed;
		internal int ColorsImportant;
		internal BitmapInfoHeader(EmfReader reader)
		{
			// The leading 32-bit value is read only to move the reader past it; it is not stored.
			reader.ReadUInt32AsInt();
			this.Width = reader.ReadSignedLong();
			this.Height = reader.ReadSignedLong();
			this.Planes = reader.ReadUInt16AsInt();
			this.BitCount = reader.ReadUInt16AsInt();
			this.Compression = reader.ReadUInt32AsInt();
			this.SizeImage = reader.ReadUInt32AsInt();
			this.XPelsPerMeter = reader.ReadSignedLong();
			this.YPelsPerMeter = reader.ReadSignedLong();
			this.ColorsUsed = reader.ReadUInt32AsInt();
			this.ColorsImportant = reader.ReadUInt32AsInt();
		}
	}
}
