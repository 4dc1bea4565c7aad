namespace solroRio.PDFWriter
{
    /// <summary>A font file read through a position and byte reads (StreamFontSource); Font2 reads it as a FontReader.</summary>
    internal abstract class FontFileSource : FontReader
    {
        internal abstract int Length { get; }

        internal abstract int Position { get; set; }

        internal new abstract byte ReadByte();

        internal override int GetLength()
        {
            return this.Length;
        }

        internal override int GetPosition()
        {
            return this.Position;
        }

        internal override void SetPosition(int param)
        {
            this.Position = param;
        }

        internal override byte ReadRawByte()
        {
            return this.ReadByte();
        }
    }
}
