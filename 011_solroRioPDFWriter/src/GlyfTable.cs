/*
 * Holds a font's glyph outlines as byte blocks indexed by glyph id, read from the table's offset
 * through consecutive loca entries. A subset copy keeps only the listed ids in an array as long as
 * the source's, so ids stay put and dropped glyphs are null. ComputeSize and WriteTo both skip
 * nulls and go in id order, so the computed size matches the bytes written.
 */
namespace solroRio.PDFWriter
{
    /// <summary>
    /// The glyph outlines, one Glyph per glyph id (null for an empty glyph), located through loca. A subset keeps
    /// the glyphs the options list and leaves the others empty, so glyph ids do not change.
    /// </summary>
    internal class GlyfTable : FontTable
    {
        private Glyph[] glyphs;

        internal GlyfTable(Font2 font)
            : base(font)
        {
        }

        /// <summary>The glyphs by glyph id.</summary>
        internal new Glyph[] a()
        {
            return glyphs;
        }

        internal override int ComputeSize()
        {
            int size = 0;
            foreach (Glyph glyph in glyphs)
            {
                if (glyph != null)
                {
                    size += glyph.e();
                }
            }
            return size;
        }

        protected internal override string TableTag()
        {
            return "glyf";
        }

        protected override void CopyFrom(FontTable source, SubsetOptions options)
        {
            GlyfTable src = (source as GlyfTable);
            this.glyphs = new Glyph[src.glyphs.Length];
            foreach (ushort id in options.b)
            {
                // Ids at or past the source's glyph count are skipped instead of throwing.
                if (id < glyphs.Length)
                {
                    glyphs[id] = src.glyphs[id];
                }
            }
        }

        protected override void ReadFrom(FontReader reader)
        {
            int start = (int)this.GetEntry().Offset;
            LocaTable loca = base.a().GetLocaTable();
            // loca has one more entry than there are glyphs; its last entry marks the end of the
            // last outline.
            this.glyphs = new Glyph[loca.Count() - 1];
            for (ushort i = 0; i < glyphs.Length; i++)
            {
                // Glyph i spans loca[i] to loca[i+1], so equal entries such as 120 and 120 give
                // size 0 and leave that slot null.
                int size = (int)(loca[(ushort)(i + 1)] - loca[i]);
                if (size > 0)
                {
                    reader.Seek(start + (int)loca[i]);
                    glyphs[i] = new Glyph(size);
                    glyphs[i].Read(reader);
                }
            }
        }

        protected override void WriteTo(TableWriter writer)
        {
            foreach (Glyph glyph in glyphs)
            {
                if (glyph != null)
                {
                    glyph.Write(writer);
                }
            }
        }

        internal override void Release()
        {
            base.Release();
            this.glyphs = null;
        }
    }
}
