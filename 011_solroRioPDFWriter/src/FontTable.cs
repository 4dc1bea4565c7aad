using System;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// Base of the tables of a TrueType font (Font2). A table finds its bytes through the font's table directory,
    /// copies itself from the same table of a source font when a subset is built, and writes itself into the
    /// subset, where its offset and length go back into the directory.
    /// </summary>
    internal abstract class FontTable
    {
        private Font2 font;
        private TableDirectoryEntry entry;

        /// <summary>True once the table was read from the file or copied from a source font.</summary>
        internal bool c;

        /// <summary>
        /// True when the font must hold the table: reading a font without it fails. Optional tables (prep, cvt,
        /// fpgm, and the glyph tables of a CFF font) are skipped when the directory does not list them.
        /// </summary>
        internal bool d = true;

        internal FontTable(Font2 font)
        {
            this.font = font;
        }

        /// <summary>The font that holds this table.</summary>
        internal Font2 a()
        {
            return font;
        }

        /// <summary>The directory entry the table was read from, or null.</summary>
        protected TableDirectoryEntry GetEntry()
        {
            return entry;
        }

        /// <summary>Byte count of the table as it is written.</summary>
        internal abstract int ComputeSize();

        /// <summary>The four-character tag of the table in the directory.</summary>
        protected internal abstract string TableTag();

        protected abstract void CopyFrom(FontTable source, SubsetOptions options);

        protected abstract void ReadFrom(FontReader reader);

        protected abstract void WriteTo(TableWriter writer);

        /// <summary>Seeks to the table through the directory and reads it.</summary>
        internal void a(FontReader reader)
        {
            this.entry = font.GetDirectory().GetEntry(this.TableTag());
            if (this.entry == null)
            {
                this.c = false;
                if (this.d)
                {
                    throw new Exception("Font file has no " + this.TableTag() + " table");
                }
                return;
            }
            reader.Seek((int)this.entry.Offset);
            this.ReadFrom(reader);
            this.c = true;
        }

        /// <summary>Copies the table of the source font as it is.</summary>
        internal void a(FontTable source)
        {
            this.a(source, null);
        }

        /// <summary>Copies the table of the source font for the subset the options describe, and lists it in
        /// this font's directory.</summary>
        internal void a(FontTable source, SubsetOptions options)
        {
            this.CopyFrom(source, options);
            this.c = true;
            font.GetDirectory().Add(this.TableTag());
        }

        /// <summary>Writes the table at the writer's position, records where it lies in the directory and pads
        /// it to a four-byte boundary.</summary>
        internal void a(TableWriter writer)
        {
            int start = writer.GetPosition();
            this.WriteTo(writer);
            int length = writer.GetPosition() - start;
            this.entry = font.GetDirectory().SetEntry(this.TableTag(), start, length);
            while (writer.GetPosition() % 4 != 0)
            {
                writer.WriteByte(0);
            }
        }

        internal virtual void Release()
        {
            this.entry = null;
        }
    }
}
