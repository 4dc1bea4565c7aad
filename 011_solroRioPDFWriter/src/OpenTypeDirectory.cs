using System;
namespace solroRio.PDFWriter
{
    /// <summary>
    /// Reads three more 32-bit words straight after the base offsets list.
    /// </summary>
    internal class OpenTypeDirectory : TrueTypeDirectory
    {
        internal uint Version;
        internal uint DsigTag;
        internal uint DsigLength;

        internal override void ReadHeader(BigEndianReader reader)
        {
            // The base header has to be read first, because these fields follow the offsets.
            base.ReadHeader(reader);
            this.Version = reader.b();
            this.DsigTag = reader.b();
            this.DsigLength = reader.b();
        }
    }
}
