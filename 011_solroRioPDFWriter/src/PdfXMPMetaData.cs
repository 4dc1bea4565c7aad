/*
 * Builds the XMP metadata stream of a PDF and writes it. Fields hold the schema objects (XMP
 * basic, PDF, Dublin Core, PDF/A identification, ZUGFeRD), which the constructor, the lazy getters
 * and the internal setters fill in. CreateBuffer turns the schemas that are present into an
 * RDF/XML packet. Write encrypts that packet when the document has encryption, records the
 * object's file offset with the document and emits it as an indirect stream object. A second
 * constructor wraps an object loaded from an existing file and passes modification flags back to
 * it through IsModified.
 */
using System;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// XMPMetaData
    /// </summary>
    public class PdfXMPMetaData : PdfObject
    {
        private PdfXMPBasicSchema _xmpBasicSchema;
        private PdfDublinCoreSchema _dublinCoreSchema;
        private PdfSchema _schema;
        private PdfASchema _pdfASchema;
        private PdfZUGFeRDSchema _zugferdSchema;
        /// <summary>
        /// The loaded object this instance replaces; null for new or cloned metadata.
        /// </summary>
        private PdfObject _oldvalue;

        /// <summary>
        /// Initializes a new instance of the PdfXMPMetaData class
        /// </summary>
        public PdfXMPMetaData()
        {
            isNew = true;

            this.dictionary = new PdfDictionary();

            //Metadata Stream
            this.dictionary.AddOrUpdate(
                PdfKey.Type,
                new PdfName(PdfKey.Metadata));
            this.dictionary.AddOrUpdate(
                PdfKey.Metadata,
                new PdfName(PdfKey.XML));

            // Title and Creator default to a single space, not empty. CreateBuffer always writes
            // these elements, so they get this placeholder content unless the caller sets real
            // values.
            _dublinCoreSchema = new PdfDublinCoreSchema();
            _dublinCoreSchema.Title = " ";
            _dublinCoreSchema.Creator = " ";
            _dublinCoreSchema.Format = "application/pdf";

            _xmpBasicSchema = new PdfXMPBasicSchema();
            _xmpBasicSchema.CreatorTool = "PDF-Writer.NET";
            // DateTime.Now is read once so that the creation and modification dates are identical.
            DateTime now = DateTime.Now;
            _xmpBasicSchema.CreateDate = now;
            _xmpBasicSchema.ModifyDate = now;
        }

        /// <summary>
        /// Gets a XMPBasicSchema Structure
        /// </summary>
        public PdfXMPBasicSchema XMPBasicSchema
        {
            get
            {
                if (_xmpBasicSchema == null)
                {
                    _xmpBasicSchema = new PdfXMPBasicSchema();
                }
                return _xmpBasicSchema;
            }
        }

        /// <summary>
        /// Gets a DublinCoreSchema Structure
        /// </summary>
        public PdfDublinCoreSchema DublinCoreSchema
        {
            get
            {
                if (_dublinCoreSchema == null)
                {
                    _dublinCoreSchema = new PdfDublinCoreSchema();
                }
                return _dublinCoreSchema;
            }
        }

        /// <summary>
        /// Gets a PDFSchema Structure
        /// </summary>
        public PdfSchema PdfSchema
        {
            get
            {
                if (_schema == null)
                {
                    _schema = new PdfSchema();
                }
                return _schema;
            }
        }

        internal void SetPdfAIdentification(string part, string conformance)
        {
            if (_pdfASchema == null)
            {
                _pdfASchema = new PdfASchema();
            }
            this._pdfASchema.Part = part;
            this._pdfASchema.Conformance = conformance;
        }

        internal void SetZugferdConformanceLevel(string conformance)
        {
            if (_pdfASchema == null)
            {
                // ZUGFeRD output needs a PDF/A identification, so part 3, level B is set when none
                // exists yet. An identification the caller set earlier is kept.
                SetPdfAIdentification("3", "B");
            }
            this._zugferdSchema = new PdfZUGFeRDSchema();
            // Default name of the embedded invoice file; ParseObjectRef can replace it later.
            this._zugferdSchema.DocumentFileName = "ZUGFeRD-invoice.xml";
            this._zugferdSchema.Conformance = conformance;
        }

        internal void ParseObjectRef(string filename)
        {
            // A file name arriving before SetZugferdConformanceLevel is dropped, because no
            // ZUGFeRD schema exists yet.
            if (_zugferdSchema == null)
            {
                return;
            }
            this._zugferdSchema.DocumentFileName = filename;
        }

        /// <summary>
        /// Writes this PdfObject to a PdfStreamWriter
        /// </summary>
        /// <param name="writer">PdfStreamWriter</param>
        public override void Write(ref PdfStreamWriter writer)
        {
            //Update des Streams
            byte[] content=null;
            int size = 0;
            // The packet is rebuilt from the current schema fields each time Write runs, so later
            // schema changes are picked up. An empty buffer leaves content null and size 0.
            MemoryStreamWriter buffer = CreateBuffer(this);
            if (buffer.Length > 0)
            {
                content = buffer.Content;
                size = (int)buffer.Length;
            }

            PdfEncryption cs = document.encryption;
            if (cs != null)
            {
                // The object number and generation 0 are passed before encrypting, since the
                // encryption is set per object.
                cs.SetObjectIds(this.ObjectNumber,0);
                if (size > 0)
                {
                    // Encryption can change the byte count, so /Length is taken from the encrypted
                    // result.
                    content = document.encryption.EncryptBytes(content, size);
                    size = content.Length;
                }
            }
            // The offset is recorded before the "obj" line is written, so the cross-reference
            // entry points at the start of the object.
            this.document.SetObjectOffset(this.ObjectNumber, (int)writer.Position);
            //Write the Object
            writer.WriteLine(String.Format("{0} 0 obj",this.ObjectNumber));
            writer.WriteLine("<<");
            // The stream dictionary is written out literally here. Entries placed in
            // this.dictionary, such as those set by the constructor, are not copied into the
            // output.
            writer.WriteLine("/Type /Metadata");
            writer.WriteLine("/Subtype /XML");
            writer.WriteLine(String.Format("/Length {0} ", size));
            // /FlateDecode is written only when the buffer reports compression, so readers know to
            // inflate the bytes.
            if (buffer.Compressed)
            {
                writer.WriteLine("/Filter /FlateDecode ");
            }
            writer.WriteLine(">>");
            writer.WriteStringCrLf("stream");
            if(size>0)
            {
                writer.WriteBytesWithLength(content, size);
            }
            // A carriage return follows the data before endstream; /Length counts only the content
            // bytes.
            writer.WriteRawByte((byte)13);
            writer.WriteLine("endstream");
            writer.WriteLine("endobj");
        }

        internal PdfXMPMetaData(PdfObject origObject)
        {
            // This constructor does not run the public one, so every schema field starts null.
            // CreateBuffer then writes an empty stream until a getter or setter creates a schema.
            isNew = false;
            this.document = origObject.document;
            this.dictionary = origObject.dictionary;
            pendingOffset = origObject.pendingOffset;
            SetObjectIds(origObject.ObjectNumber, origObject.generation);
            _oldvalue = origObject;
        }

        internal PdfXMPMetaData Clone()
        {
            // The public constructor fills in default schemas, which the assignments below
            // replace.
            PdfXMPMetaData clone = new PdfXMPMetaData();
            clone.isNew = this.isNew;
            clone.document = this.document;
            // The dictionary is cloned, but the schema fields below are assigned the same
            // instances, so a change made through one object's getters shows in the other.
            clone.dictionary = (PdfDictionary)this.dictionary.Clone();
            clone.pendingOffset = this.pendingOffset;
            clone.SetObjectIds(this.ObjectNumber, this.generation);

            // The clone is not linked to a loaded object, so its modification flag stays local.
            clone._oldvalue = null;
            clone.closed = false;
            clone.StreamBytes = this.StreamBytes;
            clone._xmpBasicSchema = this._xmpBasicSchema;
            clone._dublinCoreSchema = this._dublinCoreSchema;
            clone._schema = this._schema;
            clone._pdfASchema = this._pdfASchema;
            clone._zugferdSchema = this._zugferdSchema;
            return clone;
        }

        /// <summary>Gets or sets a value indicating whether this instance has been modified since it has been opened.</summary>
        /// <value>
        ///   <c>true</c> if this instance is modified; otherwise, <c>false</c>.
        /// </value>
        public override bool IsModified
        {
            // Reading the property marks the object modified, so the getter always returns true.
            // Only the setter passes the flag on to _oldvalue.
            get { if (!modified) modified = true; return modified; }
            set { modified = value; if (_oldvalue != null) _oldvalue.IsModified = value; }
        }

        /// <summary>
        /// Call before this PdfObject is written to a PdfStreamWriter
        /// </summary>
        /// <param name="writer">PdfStreamWriter</param>
        public override void Close(ref PdfStreamWriter writer)
        {
            if (IsClosed)
            {
                return;
            }
            if (!isNew)
            {
                // For loaded metadata, reading IsModified sets modified to true as a side effect,
                // so a closed loaded object always counts as changed.
                bool update = IsModified;
            }
            // Once closed is set, later Close calls return at the IsClosed check.
            closed = true;
        }

        private static string AddString(string s)
        {
            // Null and empty both give an empty element body; any other text is XML-escaped.
            if (Helper.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            return Helper.EscapeXml(s);
        }

        private static MemoryStreamWriter CreateBuffer(PdfXMPMetaData object_)
        {
            PdfXMPBasicSchema basic = object_._xmpBasicSchema;
            PdfSchema schema = object_._schema;
            PdfDublinCoreSchema dc = object_._dublinCoreSchema;
            PdfASchema pdfa = object_._pdfASchema;
            PdfZUGFeRDSchema zugferd = object_._zugferdSchema;
            
            MemoryStreamWriter buffer = new MemoryStreamWriter();
            // Basic and ZUGFeRD schemas alone do not produce a packet. If the PDF, Dublin Core and
            // PDF/A schemas are all null, the buffer stays empty and Write emits a stream of
            // length 0.
            if (schema == null && dc == null && pdfa == null)
            {
                return buffer;
            }
            buffer.Write("<?xpacket begin=\"ï»¿\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?>");
            buffer.Write("<x:xmpmeta xmlns:x=\"adobe:ns:meta/\">");
            buffer.Write("<rdf:RDF xmlns:rdf =\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\">");

            // Each schema gets its own rdf:Description with rdf:about="" and its own namespace
            // declaration, written in a fixed order: basic, pdf, dc, pdfaid, pdfuaid, then zf.
            if (basic != null)
            {
                buffer.Write("<rdf:Description rdf:about=\"\" xmlns:xmp=\"http://ns.adobe.com/xap/1.0/\">");
                // Free-text values go through WriteEncodedString after escaping; dates and fixed
                // markup use plain Write.
                buffer.WriteEncodedString(String.Format("<xmp:CreatorTool>{0}</xmp:CreatorTool>", AddString(basic.CreatorTool)));
                buffer.Write(String.Format("<xmp:CreateDate>{0}</xmp:CreateDate>", PdfNumberFormat.FormatXmpDate(basic.CreateDate)));
                buffer.Write(String.Format("<xmp:ModifyDate>{0}</xmp:ModifyDate>", PdfNumberFormat.FormatXmpDate(basic.ModifyDate)));
                buffer.Write("</rdf:Description>");
            }

            if (schema != null)
            {
                buffer.Write("<rdf:Description rdf:about=\"\" xmlns:pdf=\"http://ns.adobe.com/pdf/1.3/\">");
                buffer.WriteEncodedString(String.Format("<pdf:Keywords>{0}</pdf:Keywords>", AddString(schema.Keywords)));
                buffer.WriteEncodedString(String.Format("<pdf:Copyright>{0}</pdf:Copyright>", AddString(schema.Copyright)));
                buffer.WriteEncodedString(String.Format("<pdf:Producer>{0}</pdf:Producer>", AddString(schema.Producer)));
                buffer.Write("</rdf:Description>");
            }

            if (dc != null)
            {
                buffer.Write("<rdf:Description rdf:about=\"\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\">");
                // Title, creator, format and date are written every time, even when empty. The
                // optional Dublin Core elements below appear only when their value is non-empty.
                buffer.WriteEncodedString(String.Format("<dc:title><rdf:Alt><rdf:li xml:lang=\"x-default\">{0}</rdf:li></rdf:Alt></dc:title>", AddString(dc.Title)));
                buffer.WriteEncodedString(String.Format("<dc:creator><rdf:Seq><rdf:li>{0}</rdf:li></rdf:Seq></dc:creator>", AddString(dc.Creator)));
                buffer.WriteEncodedString(String.Format("<dc:format>{0}</dc:format>", AddString(dc.Format)));

                if (!Helper.IsNullOrEmpty(dc.Subject))
                {
                    buffer.WriteEncodedString(String.Format("<dc:subject><rdf:Bag><rdf:li>{0}</rdf:li></rdf:Bag></dc:subject>", AddString(dc.Subject)));
                }
                if (!Helper.IsNullOrEmpty(dc.Description))
                {
                    buffer.WriteEncodedString(String.Format("<dc:description><rdf:Alt><rdf:li xml:lang=\"x-default\">{0}</rdf:li></rdf:Alt></dc:description>", AddString(dc.Description)));
                }
                if (!Helper.IsNullOrEmpty(dc.Publisher))
                {
                    buffer.WriteEncodedString(String.Format("<dc:publisher><rdf:Bag><rdf:li>{0}</rdf:li></rdf:Bag></dc:publisher>", AddString(dc.Publisher)));
                }
                if (!Helper.IsNullOrEmpty(dc.Contributor))
                {
                    buffer.WriteEncodedString(String.Format("<dc:contributor><rdf:Bag><rdf:li>{0}</rdf:li></rdf:Bag></dc:contributor>", AddString(dc.Contributor)));
                }
                if (!Helper.IsNullOrEmpty(dc.Type))
                {
                    buffer.WriteEncodedString(String.Format("<dc:type><rdf:Bag><rdf:li>{0}</rdf:li></rdf:Bag></dc:type>", AddString(dc.Type)));
                }
                // The date is written whether or not the caller set it, so dc.Date's value on a
                // new schema ends up in the packet.
                buffer.Write(String.Format("<dc:date><rdf:Seq><rdf:li>{0}</rdf:li></rdf:Seq></dc:date>", PdfNumberFormat.FormatXmpDate(dc.Date)));
                if (!Helper.IsNullOrEmpty(dc.Identifier))
                {
                    buffer.WriteEncodedString(String.Format("<dc:identifier>{0}</dc:identifier>", AddString(dc.Identifier)));
                }
                if (!Helper.IsNullOrEmpty(dc.Source))
                {
                    buffer.WriteEncodedString(String.Format("<dc:source>{0}</dc:source>", AddString(dc.Source)));
                }
                if (!Helper.IsNullOrEmpty(dc.Language))
                {
                    buffer.WriteEncodedString(String.Format("<dc:language><rdf:Bag><rdf:li>{0}</rdf:li></rdf:Bag></dc:language>", AddString(dc.Language)));
                }
                if (!Helper.IsNullOrEmpty(dc.Relation))
                {
                    buffer.WriteEncodedString(String.Format("<dc:relation><rdf:Bag><rdf:li>{0}</rdf:li></rdf:Bag></dc:relation>", AddString(dc.Relation)));
                }
                if (!Helper.IsNullOrEmpty(dc.Coverage))
                {
                    buffer.WriteEncodedString(String.Format("<dc:coverage>{0}</dc:coverage>", AddString(dc.Coverage)));
                }
                if (!Helper.IsNullOrEmpty(dc.Rights))
                {
                    buffer.WriteEncodedString(String.Format("<dc:rights><rdf:Alt><rdf:li xml:lang=\"x-default\">{0}</rdf:li></rdf:Alt></dc:rights>", AddString(dc.Rights)));
                }

                buffer.Write("</rdf:Description>");
            }

            if (pdfa != null)
            {
                buffer.Write("<rdf:Description rdf:about=\"\" xmlns:pdfaid=\"http://www.aiim.org/pdfa/ns/id/\">");
                // Part and conformance are written unescaped through plain Write.
                buffer.Write(String.Format("<pdfaid:part>{0}</pdfaid:part>",pdfa.Part));
                buffer.Write(String.Format("<pdfaid:conformance>{0}</pdfaid:conformance>",pdfa.Conformance));
                buffer.Write("</rdf:Description>");
            }

            // The PDF/UA identification is based on the document's conformance level, not on a
            // schema field, and is written only when a document is attached.
            if (object_.document != null && object_.document.ComformanceLevel == ComformanceLevel.PDFUA)
            {
                buffer.Write("<rdf:Description rdf:about=\"\" xmlns:pdfuaid=\"http://www.aiim.org/pdfua/ns/id/\">");
                buffer.Write("<pdfuaid:part>1</pdfuaid:part>");
                buffer.Write("</rdf:Description>");
            }

            if (zugferd != null)
            {
                buffer.Write("<rdf:Description rdf:about=\"\" xmlns:zf=\"urn:ferd:pdfa:invoice:1p0#\">");
                // Conformance is written unescaped, and DocumentFileName bypasses AddString, so
                // both are inserted as given.
                buffer.Write(String.Format("<zf:ConformanceLevel>{0}</zf:ConformanceLevel>", zugferd.Conformance));
                buffer.WriteEncodedString(String.Format("<zf:DocumentFileName>{0}</zf:DocumentFileName>", zugferd.DocumentFileName));
                buffer.Write("<zf:DocumentType>INVOICE</zf:DocumentType>");
                buffer.Write("<zf:Version>1.0</zf:Version>");
                buffer.Write("</rdf:Description>");
                // The extension-schema block describes the four zf properties above (file name,
                // type, version, conformance level) with their names, value types and categories.
                buffer.Write("<rdf:Description rdf:about=\"\" xmlns:pdfaExtension=\"http://www.aiim.org/pdfa/ns/extension/\"  xmlns:pdfaSchema=\"http://www.aiim.org/pdfa/ns/schema#\" xmlns:pdfaProperty=\"http://www.aiim.org/pdfa/ns/property#\">");
                buffer.Write("<pdfaExtension:schemas>");
                buffer.Write("<rdf:Bag>");
                buffer.Write("<rdf:li rdf:parseType=\"Resource\">");
                buffer.Write("<pdfaSchema:schema>ZUGFeRD PDFA Extension Schema</pdfaSchema:schema>");
                buffer.Write("<pdfaSchema:namespaceURI>urn:ferd:pdfa:invoice:1p0#</pdfaSchema:namespaceURI>");
                buffer.Write("<pdfaSchema:prefix>zf</pdfaSchema:prefix>");
                buffer.Write("<pdfaSchema:property>");
                buffer.Write("<rdf:Seq>");
                buffer.Write("<rdf:li rdf:parseType=\"Resource\">");
                buffer.Write("<pdfaProperty:name>DocumentFileName</pdfaProperty:name>");
                buffer.Write("<pdfaProperty:valueType>Text</pdfaProperty:valueType>");
                buffer.Write("<pdfaProperty:category>external</pdfaProperty:category>");
                buffer.Write("<pdfaProperty:description>name of the embedded XML invoice file</pdfaProperty:description>");
                buffer.Write("</rdf:li>");
                buffer.Write("<rdf:li rdf:parseType=\"Resource\">");
                buffer.Write("<pdfaProperty:name>DocumentType</pdfaProperty:name>");
                buffer.Write("<pdfaProperty:valueType>Text</pdfaProperty:valueType>");
                buffer.Write("<pdfaProperty:category>external</pdfaProperty:category>");
                buffer.Write("<pdfaProperty:description>INVOICE</pdfaProperty:description>");
                buffer.Write("</rdf:li>");
                buffer.Write("<rdf:li rdf:parseType=\"Resource\">");
                buffer.Write("<pdfaProperty:name>Version</pdfaProperty:name>");
                buffer.Write("<pdfaProperty:valueType>Text</pdfaProperty:valueType>");
                buffer.Write("<pdfaProperty:category>external</pdfaProperty:category>");
                buffer.Write("<pdfaProperty:description>The actual version of the ZUGFeRD data</pdfaProperty:description>");
                buffer.Write("</rdf:li>");
                buffer.Write("<rdf:li rdf:parseType=\"Resource\">");
                buffer.Write("<pdfaProperty:name>ConformanceLevel</pdfaProperty:name>");
                buffer.Write("<pdfaProperty:valueType>Text</pdfaProperty:valueType>");
                buffer.Write("<pdfaProperty:category>external</pdfaProperty:category>");
                buffer.Write("<pdfaProperty:description>The conformance level of the ZUGFeRD data</pdfaProperty:description>");
                buffer.Write("</rdf:li>");
                buffer.Write("</rdf:Seq>");
                buffer.Write("</pdfaSchema:property>");
                buffer.Write("<pdfaSchema:valueType>");
                buffer.Write("<rdf:Seq/>");
                buffer.Write("</pdfaSchema:valueType>");
                buffer.Write("</rdf:li>");
                buffer.Write("</rdf:Bag>");
                buffer.Write("</pdfaExtension:schemas>");
                buffer.Write("</rdf:Description>");
            }

            
            // The packet's closing tags use WriteLine, unlike the single-line body written with
            // Write.
            buffer.WriteLine("</rdf:RDF>");
            buffer.WriteLine("</x:xmpmeta>");
            // 47 spaces of padding come before the closing xpacket instruction, whose end="w"
            // marks the packet as writable.
            buffer.WriteLine(new string(' ', 47));            
            buffer.Write("<?xpacket end=\"w\"?>");
            return buffer;
        }


    }

}
