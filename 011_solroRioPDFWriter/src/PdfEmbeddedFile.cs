/*
 * Writes an attached file as two PDF objects: a file specification dictionary, and after it the
 * embedded file stream that its /EF entry points to. The bytes are taken when the object is built,
 * either from an array or by copying a whole stream. On its first run, Write reserves a second
 * object number for the stream. When the document's conformance level is PDF3B or one of the three
 * ZUGFeRD levels, the specification's number is added once to the catalog's associated file list,
 * and /AFRelationship is written. The stream's bytes are deflated when the document compresses and
 * are then encrypted under the stream's own object number.
 */
using System;
using System.IO;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// A file attached to the document (Document.EmbeddedFiles): a file specification
    /// (/Type /Filespec) listed in the catalog's /Names /EmbeddedFiles tree, and the embedded file
    /// stream it points to. Under PDF/A-3 and ZUGFeRD the file is also an associated file of the
    /// document (/AF), with its relationship (for the ZUGFeRD invoice: Alternative).
    /// </summary>
    public class PdfEmbeddedFile : PdfObject
    {
        private string fileName;
        private byte[] data;
        private string description;
        private string mimeType;
        private string relationship;
        private DateTime modDate;
        /// <summary>
        /// Object number of the embedded file stream. It stays 0 until Write allocates it, so
        /// writing again reuses the same number.
        /// </summary>
        private int streamNumber;

        public PdfEmbeddedFile(string fileName, byte[] data)
        {
            IsNew = true;
            this.fileName = fileName;
            // A null array becomes an empty one, so Write needs no null test: /Size is then 0 and
            // no compression is tried.
            this.data = data ?? new byte[0];
            // This is the default relationship. It is written only at the associated-file
            // conformance levels.
            this.relationship = "Unspecified";
            this.modDate = DateTime.Now;
        }

        public PdfEmbeddedFile(string fileName, Stream stream)
            : this(fileName, ReadAll(stream))
        {
        }

        private static byte[] ReadAll(Stream stream)
        {
            using (MemoryStream copy = new MemoryStream())
            {
                // Copies from the stream's current position to its end.
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        /// <summary>
        /// The name the file is listed under and saved as.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
        }

        public byte[] Data
        {
            get { return data; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// The file's media type (/Subtype), e.g. text/xml.
        /// </summary>
        public string MimeType
        {
            get { return mimeType; }
            set { mimeType = value; }
        }

        /// <summary>
        /// /AFRelationship: Source, Data, Alternative, Supplement or Unspecified.
        /// </summary>
        public string Relationship
        {
            get { return relationship; }
            set { relationship = value; }
        }

        public DateTime ModDate
        {
            get { return modDate; }
            set { modDate = value; }
        }

        private bool IsAssociated
        {
            get
            {
                ComformanceLevel level = document.ComformanceLevel;
                return level == ComformanceLevel.PDF3B || level == ComformanceLevel.ZUGFeRDBasic
                    || level == ComformanceLevel.ZUGFeRDComfort || level == ComformanceLevel.ZUGFeRDExtended;
            }
        }

        /// <summary>
        /// Writes the file specification and the embedded file stream.
        /// </summary>
        public override void Write(ref PdfStreamWriter writer)
        {
            Register(document);
            if (streamNumber == 0)
            {
                streamNumber = document.AllocateObjectNumber();
            }
            bool associated = IsAssociated;
            // The Contains check keeps the catalog list free of duplicates when Write runs more
            // than once.
            if (associated && !document.catalog.AssociatedFileRefs.Contains(ObjectNumber))
            {
                document.catalog.AssociatedFileRefs.Add(ObjectNumber);
            }

            PdfEncryption encryption = document.encryption;
            if (encryption != null)
                encryption.SetObjectIds(ObjectNumber, 0);
            document.SetObjectOffset(ObjectNumber, (int)writer.Position);
            writer.WriteLine(string.Format("{0} 0 obj", ObjectNumber));
            writer.WriteLine("<<");
            writer.WriteLine("/Type /Filespec");
            writer.Write("/F ");
            PdfString.WriteString(ref writer, fileName, encryption, false);
            writer.WriteLine(string.Empty);
            writer.Write("/UF ");
            PdfString.WriteString(ref writer, fileName, encryption, true);
            writer.WriteLine(string.Empty);
            if (!string.IsNullOrEmpty(description))
            {
                writer.Write("/Desc ");
                PdfString.WriteString(ref writer, description, encryption);
                writer.WriteLine(string.Empty);
            }
            if (associated)
            {
                writer.WriteLine("/AFRelationship /" + relationship);
            }
            // Both /F and /UF of /EF refer to the one stream object.
            writer.WriteLine(string.Format("/EF << /F {0} 0 R /UF {0} 0 R >>", streamNumber));
            writer.WriteLine(">>");
            writer.WriteLine("endobj");

            byte[] content = data;
            bool compressed = false;
            // An empty file is written as is, with no /Filter.
            if (document.Compress && content.Length > 0)
            {
                using (MemoryStream deflated = new MemoryStream())
                {
                    ZDeflaterOutputStream zip = new ZDeflaterOutputStream(deflated, DocumentBase.CompressionLevel);
                    zip.Write(content, 0, content.Length);
                    zip.Finish();
                    content = deflated.ToArray();
                }
                compressed = true;
            }
            if (encryption != null)
            {
                // The stream is compressed before it is encrypted, so /FlateDecode applies to the
                // decrypted bytes.
                encryption.SetObjectIds(streamNumber, 0);
                content = encryption.EncryptBytes(content, content.Length);
            }
            document.SetObjectOffset(streamNumber, (int)writer.Position);
            writer.WriteLine(string.Format("{0} 0 obj", streamNumber));
            writer.WriteLine("<<");
            writer.WriteLine("/Type /EmbeddedFile");
            if (!string.IsNullOrEmpty(mimeType))
            {
                // A slash inside a name would begin a new name, so it is escaped; for example,
                // text/xml becomes /text#2Fxml.
                writer.WriteLine("/Subtype /" + mimeType.Replace("/", "#2F"));
            }
            // /Size is the original byte count, taken from data and not from content. For example,
            // 1000 bytes deflated to 300 give /Size 1000 and /Length 300.
            writer.Write(string.Format("/Params << /Size {0} /ModDate ", data.Length));
            PdfString.WriteString(ref writer, PdfNumberFormat.FormatDate(modDate), encryption);
            writer.WriteLine(" >>");
            if (compressed)
            {
                writer.WriteLine("/Filter /FlateDecode");
            }
            // /Length counts the bytes actually written, after compression and encryption.
            writer.WriteLine(string.Format("/Length {0}", content.Length));
            writer.WriteLine(">>");
            writer.WriteLine("stream");
            writer.WriteBytes(content);
            writer.WriteLine(string.Empty);
            writer.WriteLine("endstream");
            writer.WriteLine("endobj");
            closed = true;
        }
    }
}
