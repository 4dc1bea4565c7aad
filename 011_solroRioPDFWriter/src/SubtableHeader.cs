/*
 * Six ushort header fields at two bytes each, so Size returns 12; no behaviour is defined here.
 */
using System;
namespace solroRio.PDFWriter
{
    internal struct SubtableHeader
    {
        internal ushort Format;
        internal ushort Length;
        internal ushort Language;
        internal ushort Reserved;
        internal ushort Flags;
        internal ushort Count;

        internal static int Size()
        {
            return 12;
        }
    }
}
