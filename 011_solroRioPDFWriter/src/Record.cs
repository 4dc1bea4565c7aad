/*
 * One 12-byte name record with six ushort fields, read in this order by NameTable.ReadRecords;
 * NameTable.ComputeSize multiplies SizeOf by the record count.
 */
using System;
namespace solroRio.PDFWriter
{
    public struct Record
    {
        public ushort PlatformID;
        public ushort EncodingID;
        public ushort LanguageID;
        public ushort NameID;
        public ushort StringLength;
        public ushort StringOffset;

        public static int SizeOf
        {
            get { return 12; }
        }
    }
}
