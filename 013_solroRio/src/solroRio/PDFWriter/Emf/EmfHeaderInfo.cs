/*
 * Plain holder for header values, with public fields and no behavior: bounds and frame edges,
 * counts, a three by three matrix of doubles in M11 through M33, and a byte payload beside a
 * separate PayloadSize field. The internal constructor limits creation to this assembly.
 */
using System;

namespace solroRio.PDFWriter.Emf
{
	internal class EmfHeaderInfo
	{
		public string Description;
		public int BoundsLeft;
		public int BoundsTop;
		public short Reserved;
		public int BoundsRight;
		public int BoundsBottom;
		public int FrameLeft;
		public int FrameTop;
		public int FrameRight;
		public int FrameBottom;
		public int Signature;
		public int Version;
		public int FileBytes;
		public int RecordCount;
		public int HandleCount;
		public double M11;
		public double M12;
		public double M13;
		public double M21;
		public double M22;
		public double M23;
		public double M31;
		public double M32;
		public double M33;
		public int Flags;
		public int ColorSpace;
		public int IntentValue;
		public int Offset;
		public byte[] Payload;
		public int PayloadSize;
		public int PaletteOffset;
		public int ArcDrawer;
		public int Checksum;
		internal EmfHeaderInfo()
		{
		}
	}
}
