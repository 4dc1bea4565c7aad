using System;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// One glyph of the glyf table, kept as its bytes: the header (contour count and bounding box) and the
    /// description, a simple outline or the list of component glyphs of a composite glyph.
    /// </summary>
    internal class Glyph
    {
        private byte[] data;
        private GlyphDescription description;

        internal Glyph(int size)
        {
            this.data = new byte[size];
        }

        /// <summary>Reads the glyph's bytes at the reader's position.</summary>
        internal void Read(FontReader reader)
        {
            this.data = reader.ReadBytes(data.Length);
            // A negative contour count marks a composite glyph.
            if (this.GetContourCount() < 0)
            {
                this.description = new CompositeGlyph(data, 10);
            }
            else
            {
                this.description = new GlyphDescription(data, 10);
            }
        }

        internal void Write(TableWriter writer)
        {
            writer.WriteBytes(data);
        }

        internal short GetContourCount()
        {
            return (short)((data[0] << 8) | data[1]);
        }

        /// <summary>The glyph's bytes as they stand in glyf.</summary>
        internal byte[] GetData()
        {
            return data;
        }

        /// <summary>Size of the glyph in bytes.</summary>
        internal int e()
        {
            return data.Length;
        }

        /// <summary>The description: a CompositeGlyph when the glyph is built from others.</summary>
        internal GlyphDescription f()
        {
            return description;
        }
    }

    /// <summary>The part of a glyph after its header.</summary>
    internal class GlyphDescription
    {
        protected byte[] data;
        protected int offset;

        internal GlyphDescription(byte[] data, int offset)
        {
            this.data = data;
            this.offset = offset;
        }
    }
}
