using System.Text;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter.Form
{
    /// <summary>
    /// The interactive form of a document (the catalog's /AcroForm): its fields, the default font
    /// of their appearances (/DR, /DA) and, for a form read from a file, its XFA packets.
    /// </summary>
    public class PdfForm : PdfObject
    {
        private readonly PdfFields fields = new PdfFields();
        private PDFFont defaultFont;
        private float defaultFontSize = 10f;
        private XfaForm xfaForm;
        private bool xfaLoaded;
        private bool inCatalog;

        /// <summary>
        /// Font entries (/DR /Font) a new form takes over from an imported form.
        /// </summary>
        internal PdfDictionary anp;

        /// <summary>
        /// True when a new form takes over signature fields (written as /SigFlags 3).
        /// </summary>
        internal bool ano;

        /// <summary>
        /// A new form of the document.
        /// </summary>
        internal PdfForm(DocumentBase document)
            : base(document)
        {
            this.isNew = true;
        }

        /// <summary>
        /// The form read from a file: it shares the loaded object's dictionary and numbers.
        /// </summary>
        internal PdfForm(PdfObject source)
            : base(source.document)
        {
            this.isNew = false;
            this.loaded = true;
            this.dictionary = source.dictionary;
            this.pendingOffset = source.pendingOffset;
            this.SetObjectIds(source.ObjectNumber, source.generation);
        }

        /// <summary>
        /// Marks a form whose dictionary is held directly in the catalog (/AcroForm &lt;&lt; ... &gt;&gt;):
        /// it is no object of its own, and closing it updates that dictionary, written with the
        /// catalog.
        /// </summary>
        internal void e()
        {
            this.isNew = false;
            this.loaded = true;
            this.inCatalog = true;
        }

        /// <summary>
        /// The top-level fields of the form.
        /// </summary>
        public PdfFields Fields
        {
            get { return this.fields; }
        }

        /// <summary>
        /// The font field appearances use when they name none; the document's default font when
        /// not set.
        /// </summary>
        public PDFFont DefaultFont
        {
            get
            {
                if (this.defaultFont == null && this.document != null)
                    this.defaultFont = this.document.GetDefaultFont();
                return this.defaultFont;
            }
            set { this.defaultFont = value; }
        }

        /// <summary>
        /// The font size field appearances use when they name none.
        /// </summary>
        public float DefaultFontSize
        {
            get { return this.defaultFontSize; }
            set { this.defaultFontSize = value; }
        }

        /// <summary>
        /// True when the form read from the file carries XFA packets.
        /// </summary>
        public bool IsXFAForm
        {
            get { return !this.isNew && this.GetDictionaryItem("XFA") != null; }
        }

        /// <summary>
        /// The XFA form of a form read from a file (parsed once), or null.
        /// </summary>
        public XfaForm GetXFAForm
        {
            get
            {
                if (!this.xfaLoaded)
                {
                    this.xfaLoaded = true;
                    this.xfaForm = this.LoadXfaForm();
                }
                return this.xfaForm;
            }
        }

        /// <summary>
        /// The /Fields entry of a form read from a file.
        /// </summary>
        internal PdfData ann
        {
            get { return this.GetDictionaryItem("Fields"); }
        }

        /// <summary>
        /// The references of the top-level fields (/Fields) of a form read from a file.
        /// </summary>
        internal PdfEntryList j()
        {
            return _createFields(this.GetDictionaryItem("Fields"), this.isNew, this.document);
        }

        /// <summary>
        /// The references listed in a /Fields or /Kids array (direct or indirect); empty for a new
        /// object or a missing array.
        /// </summary>
        internal static PdfEntryList _createFields(PdfData data, bool isNew, DocumentBase document)
        {
            PdfEntryList list = new PdfEntryList();
            if (isNew || data == null || document == null)
                return list;
            if (data.DataType == PdfDataType.ObjRef)
            {
                PdfObject holder = XRefReader.LoadObject(((PdfObjectReference)data).ObjectNumber(), document);
                data = holder != null ? holder.Data : null;
            }
            if (data == null || data.DataType != PdfDataType.Array)
                return list;
            foreach (PdfData item in ((PdfArray)data).Items)
            {
                if (item != null && item.DataType == PdfDataType.ObjRef)
                    list.AddItem((PdfObjectReference)item);
            }
            return list;
        }

        /// <summary>
        /// The font dictionary (/DR /Font) of a form read from a file, or null.
        /// </summary>
        internal static PdfDictionary e(PdfForm form, DocumentBase document)
        {
            if (form == null)
                return null;
            return GetDRDictionary(form.GetDictionaryItem(PdfKey.DR), document);
        }

        /// <summary>
        /// The font dictionary of a /DR entry (either may be indirect), or null.
        /// </summary>
        internal static PdfDictionary GetDRDictionary(PdfData drData, DocumentBase document)
        {
            if (drData == null)
                return null;
            PdfObject owner;
            PdfDictionary dr = Helper.ResolveDictionary(drData, document, out owner);
            if (dr == null)
                return null;
            PdfData fontData = dr[PdfKey.Font];
            if (fontData == null)
                return null;
            return Helper.ResolveDictionary(fontData, document, out owner);
        }

        /// <summary>
        /// The field with the given name: the full name (parent names joined by dots) when
        /// fullName is true, else the field's own name (/T); searched through the kids too.
        /// </summary>
        internal PdfField GetField(string name, bool fullName)
        {
            return FindField(this.fields, name, fullName, string.Empty);
        }

        private static PdfField FindField(PdfFields fields, string name, bool fullName, string prefix)
        {
            for (int i = 0; i < fields.Size; i++)
            {
                PdfField field = fields[i];
                string fieldName = (fullName && prefix.Length > 0) ? prefix + "." + field.Name : field.Name;
                if (fieldName == name)
                    return field;
                if (field.Kids.Size > 0)
                {
                    PdfField found = FindField(field.Kids, name, fullName, fullName ? fieldName : string.Empty);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the form of a new document: /Fields, /DR with the default font (and the fonts
        /// taken over from imported forms), /DA and /SigFlags.
        /// </summary>
        public override void Write(ref PdfStreamWriter writer)
        {
            if (this.closed)
                return;
            this.Register(this.document);
            PdfEncryption encryption = this.document.encryption;
            if (encryption != null)
                encryption.SetObjectIds(this.ObjectNumber, 0);

            this.document.SetObjectOffset(this.ObjectNumber, (int)writer.Position);
            writer.WriteLine(string.Format("{0} 0 obj", this.ObjectNumber));
            writer.WriteLine("<<");
            writer.WriteLine("/Fields " + this.GetFieldRefs());

            PDFFont font = this.DefaultFont;
            StringBuilder fonts = new StringBuilder();
            if (font != null && font.ObjectNumber > 0)
                fonts.Append(string.Format("/{0} {1} 0 R ", font.ObjectName, font.ObjectNumber));
            if (this.anp != null)
            {
                foreach (string key in this.anp.Items.Keys)
                {
                    PdfData item = this.anp.Items[key];
                    if (item != null && item.DataType == PdfDataType.ObjRef && (font == null || key != font.ObjectName))
                        fonts.Append(string.Format("/{0} {1} 0 R ", key, ((PdfObjectReference)item).ObjectNumber()));
                }
            }
            if (fonts.Length > 0)
                writer.WriteLine("/DR << /Font << " + fonts.ToString() + ">> >>");
            if (font != null && font.ObjectNumber > 0)
            {
                writer.Write("/DA ");
                PdfString.WriteString(ref writer, string.Format("/{0} {1} Tf 0 g", font.ObjectName,
                    PdfNumberFormat.Format(this.defaultFontSize, false)), encryption);
                writer.WriteLine(string.Empty);
            }
            if (this.ano)
                writer.WriteLine("/SigFlags 3");
            writer.WriteLine(">>");
            writer.WriteLine("endobj");
            this.closed = true;
        }

        /// <summary>
        /// Writes the form at the end of an edit: a new form whole, a form read from the file with
        /// its /Fields brought up to date.
        /// </summary>
        public override void Close(ref PdfStreamWriter writer)
        {
            if (this.closed)
                return;
            if (this.isNew)
            {
                this.Write(ref writer);
                return;
            }
            PdfArray refs = new PdfArray();
            for (int i = 0; i < this.fields.Size; i++)
            {
                if (this.fields[i].ObjectNumber > 0)
                    refs.Add(new PdfObjectReference(this.fields[i].ObjectNumber, this.fields[i].generation));
            }
            this.dictionary.AddOrUpdate("Fields", refs);
            if (this.inCatalog)
            {
                this.document.catalog.IsModified = true;
                this.closed = true;
                return;
            }

            PdfEncryption encryption = this.document.encryption;
            if (encryption != null)
                encryption.SetObjectIds(this.ObjectNumber, this.generation);
            this.document.SetObjectOffset(this.ObjectNumber, (int)writer.Position);
            writer.WriteLine(string.Format("{0} {1} obj", this.ObjectNumber, this.generation));
            this.dictionary.Write(ref writer, ref encryption);
            writer.WriteLine(string.Empty);
            writer.WriteLine("endobj");
            this.closed = true;
        }

        private string GetFieldRefs()
        {
            StringBuilder sb = new StringBuilder("[");
            for (int i = 0; i < this.fields.Size; i++)
            {
                PdfField field = this.fields[i];
                if (field.ObjectNumber > 0)
                    sb.Append(string.Format(" {0} 0 R", field.ObjectNumber));
            }
            sb.Append(" ]");
            return sb.ToString();
        }

        /// <summary>
        /// Parses the /XFA entry: one stream holding the whole packet, or an array of packet
        /// names and streams (template and datasets). Streams are read decrypted and decoded.
        /// </summary>
        private XfaForm LoadXfaForm()
        {
            if (this.isNew || this.document == null)
                return null;
            PdfData xfa = this.GetDictionaryItem("XFA");
            if (xfa == null)
                return null;
            if (xfa.DataType == PdfDataType.ObjRef)
            {
                PdfObject xfaObject = this.LoadStream((PdfObjectReference)xfa);
                return xfaObject != null ? XfaForm.ParseObjectForm(this, ref xfaObject) : null;
            }
            if (xfa.DataType != PdfDataType.Array)
                return null;
            PdfDataList packets = ((PdfArray)xfa).Items;
            byte[] template = null;
            PdfObject datasets = null;
            for (int i = 0; i + 1 < packets.Count; i += 2)
            {
                string name = PdfData.GetString(packets[i], true);
                if (packets[i + 1] == null || packets[i + 1].DataType != PdfDataType.ObjRef)
                    continue;
                if (name == "template")
                {
                    PdfObject templateObject = this.LoadStream((PdfObjectReference)packets[i + 1]);
                    if (templateObject != null)
                        template = templateObject.StreamBytes;
                }
                else if (name == "datasets")
                    datasets = this.LoadStream((PdfObjectReference)packets[i + 1]);
            }
            if (template == null)
                return null;
            return XfaForm.ParseStreamForm(this, ref template, ref datasets);
        }

        private PdfObject LoadStream(PdfObjectReference reference)
        {
            PdfObject obj = XRefReader.LoadObject(reference.ObjectNumber(), this.document);
            if (obj != null)
                obj.StreamBytes = PDFEditor.ReadStreamData(reference.ObjectNumber(), obj, this.document, true, true);
            return obj;
        }
    }
}
