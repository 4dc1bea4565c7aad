/*
 * Declares Stage, nine consecutive levels numbered 0 to 8, and ByteSet, a struct of ten bytes kept
 * in declaration order.
 */
namespace solroRio.PDFWriter
{
    internal enum Stage
    {
        Level0 = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,
        Level6 = 6,
        Level7 = 7,
        Level8 = 8
    }

	/// <summary>
	/// Sequential layout keeps Byte0 through Byte9 in this order, so the marshalled struct spans
	/// exactly ten bytes.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
    internal struct ByteSet
    {
		internal byte Byte0;
		internal byte Byte1;
		internal byte Byte2;
        internal byte Byte3;
        internal byte Byte4;
        internal byte Byte5;
        internal byte Byte6;
        internal byte Byte7;
        internal byte Byte8;
        internal byte Byte9;
	}
}
