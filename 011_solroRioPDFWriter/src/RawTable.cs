namespace solroRio.PDFWriter
{
    /// <summary>A table kept as its bytes (the hinting tables prep, cvt and fpgm), copied into a subset unchanged.</summary>
    internal class RawTable : FontTable
    {
        private string tag;
        private byte[] data;

        internal RawTable(Font2 font, string tag)
            : base(font)
        {
            this.tag = tag;
        }

        internal override int ComputeSize()
        {
            // This is the unpadded byte count. data is only set after ReadFrom or CopyFrom and
            // becomes null again after Release.
            return data.Length;
        }

        protected internal override string TableTag()
        {
            return tag;
        }

        internal byte[] GetData()
        {
            return data;
        }

        protected override void CopyFrom(FontTable source, SubsetOptions options)
        {
            // The subset gets its own array, so releasing the source table does not touch it.
            this.data = (byte[])(source as RawTable).data.Clone();
        }

        protected override void ReadFrom(FontReader reader)
        {
            // The length comes from this table's entry in the font's table directory.
            this.data = reader.ReadBytes((int)this.GetEntry().Length);
        }

        protected override void WriteTo(TableWriter writer)
        {
            writer.WriteBytes(data);
        }

        internal override void Release()
        {
            base.Release();
            this.data = null;
        }
    }
}
