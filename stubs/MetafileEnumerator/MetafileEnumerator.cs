// Stand-in for System.Drawing.Graphics.EnumerateMetafile, which Mono 6.8 does not implement (it throws
// NotImplementedException). The ToolKit (008) reads every EMF, WMF and EMF+ record through that call; this walker goes over the
// metafile's own bytes instead and calls the same callback with the same arguments GDI+ gives it:
//   EMF:  type = the record's iType (the EmfPlusRecordType value), flags 0, data = record + 8, size = nSize - 8;
//   EMF+: the records inside an EMR_COMMENT that starts with "EMF+" are handed on one by one in its place:
//         type = the EMF+ Type (0x4000...), flags = its Flags, data = record + 12, size = its DataSize;
//   WMF:  the placeable header (0x9AC6CDD7) and the META header are skipped; type = 0x10000 | rdFunction,
//         flags 0, data = record + 6, size = rdSize * 2 - 6.
// A record without data gets IntPtr.Zero. Enumeration stops when the callback returns false, at the end record or at the end of
// the bytes, or at a record whose size does not fit.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace solroRio.PDFWriter.ToolKit
{
    internal static class MetafileEnumerator
    {
        private const uint PlaceableKey = 0x9AC6CDD7;
        private const int EmrEof = 14;
        private const int EmrComment = 70;
        private const int EmfPlusSignature = 0x2B464D45; // "EMF+"
        private const int WmfRecordBase = 0x10000;

        /// <summary>
        /// Walks the records of the metafile held in <paramref name="bytes"/> (an EMF or a WMF file, as read from disk) and calls
        /// <paramref name="callback"/> for each, as Graphics.EnumerateMetafile would. Returns false when the bytes are no metafile.
        /// </summary>
        internal static bool EnumerateMetafile(byte[] bytes, System.Drawing.Graphics.EnumerateMetafileProc callback)
        {
            if (bytes == null || bytes.Length < 8 || callback == null)
                return false;

            GCHandle pin = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                IntPtr start = pin.AddrOfPinnedObject();
                if (ReadInt32(bytes, 0) == 1 && ReadInt32(bytes, 40) == 0x464D4520) // EMR_HEADER with " EMF"
                    WalkEmf(bytes, start, callback);
                else
                    return WalkWmf(bytes, start, callback);
                return true;
            }
            finally
            {
                pin.Free();
            }
        }

        private static void WalkEmf(byte[] bytes, IntPtr start, System.Drawing.Graphics.EnumerateMetafileProc callback)
        {
            int pos = 0;
            while (pos + 8 <= bytes.Length)
            {
                int type = ReadInt32(bytes, pos);
                int size = ReadInt32(bytes, pos + 4);
                if (size < 8 || pos + size > bytes.Length)
                    return;

                if (type == EmrComment && size >= 16 && ReadInt32(bytes, pos + 12) == EmfPlusSignature)
                {
                    // EMR_COMMENT: nSize, cbData (at +8), then the data; EMF+ records follow the signature.
                    int end = pos + 12 + Math.Min(ReadInt32(bytes, pos + 8), size - 12);
                    int p = pos + 16;
                    while (p + 12 <= end)
                    {
                        int plusType = ReadUInt16(bytes, p);
                        int plusFlags = ReadUInt16(bytes, p + 2);
                        int plusSize = ReadInt32(bytes, p + 4);
                        int dataSize = ReadInt32(bytes, p + 8);
                        if (plusSize < 12 || p + plusSize > end || dataSize < 0 || dataSize > plusSize - 12)
                            break;
                        if (!Call(callback, plusType, plusFlags, dataSize, start, p + 12))
                            return;
                        p += plusSize;
                    }
                }
                else if (!Call(callback, type, 0, size - 8, start, pos + 8))
                {
                    return;
                }

                if (type == EmrEof)
                    return;
                pos += size;
            }
        }

        private static bool WalkWmf(byte[] bytes, IntPtr start, System.Drawing.Graphics.EnumerateMetafileProc callback)
        {
            int pos = 0;
            if ((uint)ReadInt32(bytes, 0) == PlaceableKey)
                pos = 22;
            if (pos + 18 > bytes.Length)
                return false;

            // META header: mtType (1 memory, 2 disk), mtHeaderSize in 16-bit words (9).
            int mtType = ReadUInt16(bytes, pos);
            int headerWords = ReadUInt16(bytes, pos + 2);
            if ((mtType != 1 && mtType != 2) || headerWords != 9)
                return false;
            pos += headerWords * 2;

            while (pos + 6 <= bytes.Length)
            {
                long words = (uint)ReadInt32(bytes, pos);
                int function = ReadUInt16(bytes, pos + 4);
                if (words < 3 || pos + words * 2 > bytes.Length)
                    break;
                if (!Call(callback, WmfRecordBase | function, 0, (int)words * 2 - 6, start, pos + 6))
                    break;
                if (function == 0) // META_EOF
                    break;
                pos += (int)words * 2;
            }
            return true;
        }

        private static bool Call(System.Drawing.Graphics.EnumerateMetafileProc callback, int type, int flags, int dataSize, IntPtr start, int offset)
        {
            IntPtr data = dataSize > 0 ? new IntPtr(start.ToInt64() + offset) : IntPtr.Zero;
            return callback((EmfPlusRecordType)type, flags, dataSize, data, null);
        }

        private static int ReadInt32(byte[] bytes, int pos)
        {
            if (pos + 4 > bytes.Length)
                return 0;
            return bytes[pos] | (bytes[pos + 1] << 8) | (bytes[pos + 2] << 16) | (bytes[pos + 3] << 24);
        }

        private static int ReadUInt16(byte[] bytes, int pos)
        {
            return bytes[pos] | (bytes[pos + 1] << 8);
        }
    }
}
