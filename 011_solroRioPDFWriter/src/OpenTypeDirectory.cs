/*
 * Extends the base header read with three more 32-bit words, Version, DsigTag and DsigLength,
 * taken straight after the offset list. TableDirectory.ReadDirectory picks this class whenever the
 * word at byte 4 is not 0x10000.
 */
using System;
namespace solroRio.PDFWriter
{
    internal class OpenTypeDirectory : TrueTypeDirectory
    {
        internal uint Version;
        internal uint DsigTag;
        internal uint DsigLength;

        internal override void ReadHeader(FontReader reader)
        {
            base.ReadHeader(reader);
            this.Version = reader.ReadUInt32();
            this.DsigTag = reader.ReadUInt32();
            this.DsigLength = reader.ReadUInt32();
        }
    }
}
