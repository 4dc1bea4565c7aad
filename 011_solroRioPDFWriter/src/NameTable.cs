using System;
using System.Linq;
namespace solroRio.PDFWriter
{
    /// <summary>
    /// Keeps only the first eight name IDs from Windows Unicode US-English records. The table is
    /// read only and is never copied or written into a subset.
    /// </summary>
    internal class NameTable : FontTable
    {
        private int tableStart;
        private ushort recordCount;
        private ushort stringOffset;
        private Record[] records;
        // strings for the names field records
        // in the order specified by the language specification document
        private string[] names = new string[8];

        internal NameTable(Font2 font)
            : base(font)
        {

        }

        protected internal override string TableTag()
        {
            return "name";
        }

        internal override int ComputeSize()
        {
            int storageSize = 0;
            foreach (string str in names)
            {
                if (str != null)
                {
                    // Each character is counted as two bytes, which matches 16-bit storage.
                    storageSize += str.Length * 2;
                }
            }
            return 6 + Record.SizeOf * records.Length + storageSize;
        }

        internal string GetFamilyName()
        {
            return names[1];
        }

        internal string GetFullName()
        {
            return names[4];
        }

        /// return the string corresponding to the name ID in the language specification document
        /// returns an empty string if the name id is beyond the stored names
        internal string GetNameById(int nameId)
        {
            // A negative ID is not guarded here and would throw. Once Release has run, this
            // returns an empty string.
            if (names != null && nameId < names.Length)
            {
                return names[nameId];
            }
            return string.Empty;
        }

        protected override void CopyFrom(FontTable source, SubsetOptions options)
        {
        }

        /// Parses the name table.
        protected override void ReadFrom(FontReader reader)
        {

            // Remember where the table starts, because string offsets are measured relative to it.
            this.tableStart = reader.GetPosition();

            // Version: This is the version number of the font name subtable.
            // Format 0 is currently the only existing version.
            reader.Skip(2);

            this.recordCount = reader.ReadUInt16(); // number of records in this font name table

            this.stringOffset = reader.ReadUInt16();

            this.ReadRecords(reader);
            this.ReadNames(reader);

        }

        protected override void WriteTo(TableWriter writer)
        {
        }

        /// Parse the font subtable
        private void ReadNames(FontReader reader)
        {
            for (int i = 0; i < this.records.Length; i++)
            {
                // the PlatformID 3 - 0 corresponds to symbol font. Not relevant towards
                // PDF specification. Hence those records will be skipped.

                if ((this.records[i].PlatformID == 3) || (this.records[i].PlatformID == 0))
                {
                    if ((this.records[i].PlatformID == 3) && (this.records[i].EncodingID == 1) && (this.records[i].LanguageID == 1033))
                    {
                        // Each string's position is the table start, plus the storage offset, plus
                        // the record offset, so the reader has to seek back to the start for every
                        // record.
                        reader.Seek(this.tableStart);
                        reader.Skip((int)this.stringOffset);
                        reader.Skip((int)this.records[i].StringOffset);
                        // Any name ID outside 0 to 7 has no slot and is ignored.
                        if ((this.records[i].NameID >= 0) && this.records[i].NameID <= 7)
                        {
                            names[this.records[i].NameID] = reader.ReadUnicodeString((int)this.records[i].StringLength);
                        }
                    }
                }
            } // for
        }

        /// Parses the table records from the file
        private void ReadRecords(FontReader reader)
        {
            // All record headers are read first, because ReadNames seeks away from the record
            // list.
            this.records = new Record[this.recordCount];

            for (int i = 0; i < this.recordCount; i++)
            {
                this.records[i].PlatformID = reader.ReadUInt16();
                this.records[i].EncodingID = reader.ReadUInt16();
                this.records[i].LanguageID = reader.ReadUInt16();
                this.records[i].NameID = reader.ReadUInt16();
                this.records[i].StringLength = reader.ReadUInt16();
                this.records[i].StringOffset = reader.ReadUInt16();
            }
        }
        internal override void Release()
        {
            this.records = null;
            this.names = null;
        }
    }
}
