using System.Drawing;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter.Form
{
    /// <summary>
    /// A choice field (/FT /Ch): the common part of list boxes and combo boxes. Its options
    /// (/Opt) are export values, each with an optional display text.
    /// </summary>
    public abstract class PdfChoiceField : PdfField
    {
        private string[] items;
        private string[] itemsTip;

        /// <summary>
        /// The /DA string (font resource, size, colour) built when the field is placed on a page.
        /// </summary>
        internal string m_da;

        internal PdfChoiceField(Page page, DocumentBase doc, PdfObject obj)
            : base(page, doc, obj)
        {
        }

        internal PdfChoiceField(Page page, string name, string[] items, RectangleF bounds, PDFFont font, float fontSize)
            : base(page, page != null ? page.document : null, null)
        {
            this.Name = name;
            this.items = items;
            this.Bounds = bounds;
            this.font = font;
            this.fontSize = fontSize;
        }

        internal override string FieldType
        {
            get { return PdfKey.Ch; }
        }

        public override PDFFont Font
        {
            get { return this.font; }
            set
            {
                this.font = value;
                this.isDirty = true;
            }
        }

        public override float FontSize
        {
            get { return this.fontSize; }
            set
            {
                this.fontSize = value;
                this.isDirty = true;
            }
        }

        /// <summary>
        /// The export values of the options. For a field read from a file they come from /Opt
        /// (the first string of a [export display] pair); setting them rewrites /Opt.
        /// </summary>
        public string[] Items
        {
            get
            {
                if (!this.isNew)
                {
                    string[] display;
                    this.ReadOptions(out this.items, out display);
                }
                if (this.items == null)
                    this.items = new string[0];
                return this.items;
            }
            set
            {
                this.items = value;
                this.itemsTip = null;
                if (!this.isNew)
                {
                    PdfArray opt = new PdfArray();
                    if (value != null)
                    {
                        foreach (string item in value)
                            opt.Add(new PdfString(item ?? string.Empty, false, false, true));
                    }
                    this.SetDictionaryItem(PdfKey.Opt, opt);
                    this.IsModified = true;
                    this.isDirty = true;
                }
            }
        }

        /// <summary>
        /// The texts shown for the options: the display strings of /Opt pairs, else the export
        /// values; a new field shows its items (or the tips set here, when as many).
        /// </summary>
        public string[] ItemsTip
        {
            get
            {
                string[] values = this.Items;
                if (!this.isNew)
                {
                    string[] display;
                    string[] export;
                    this.ReadOptions(out export, out display);
                    return display;
                }
                if (this.itemsTip != null && this.itemsTip.Length == values.Length)
                    return this.itemsTip;
                return values;
            }
            set { this.itemsTip = value; }
        }

        /// <summary>
        /// The options are shown sorted (/Ff Sort).
        /// </summary>
        public bool Sorted
        {
            get { return (this.flags & FieldFlags.Sort) != 0; }
            set { this.SetFlag(FieldFlags.Sort, value); }
        }

        /// <summary>
        /// More than one option can be selected (/Ff MultiSelect).
        /// </summary>
        public bool MultiSelect
        {
            get { return (this.flags & FieldFlags.MultiSelect) != 0; }
            set { this.SetFlag(FieldFlags.MultiSelect, value); }
        }

        /// <summary>
        /// The selection of a choice field is committed as soon as it changes (/Ff
        /// CommitOnSelChange).
        /// </summary>
        public bool CommitOnSelChange
        {
            get { return (this.flags & FieldFlags.CommitOnSelChange) != 0; }
            set { this.SetFlag(FieldFlags.CommitOnSelChange, value); }
        }

        internal void SetFlag(FieldFlags flag, bool value)
        {
            if (value)
                this.flags |= flag;
            else
                this.flags &= ~flag;
            if (!this.isNew)
                this.IsModified = true;
        }

        /// <summary>
        /// Makes the option list usable before an appearance is drawn: never null.
        /// </summary>
        internal void normalize()
        {
            if (this.items == null)
                this.items = new string[0];
        }

        /// <summary>
        /// Adds the texts the appearance draws (the options and the value) to the font, so a
        /// subset font holds their glyphs.
        /// </summary>
        internal override void _generateContent()
        {
            if (this.font == null)
                return;
            foreach (string text in this.ItemsTip)
            {
                if (!string.IsNullOrEmpty(text))
                    this.font.AddText(text);
            }
            if (!string.IsNullOrEmpty(this.Value))
                this.font.AddText(this.Value);
        }

        /// <summary>
        /// Reads /Opt: a string is both export value and display text; an array holds [export
        /// display].
        /// </summary>
        private void ReadOptions(out string[] export, out string[] display)
        {
            PdfArray opt = this.GetArray(PdfKey.Opt);
            int count = opt.Items.Count;
            export = new string[count];
            display = new string[count];
            for (int i = 0; i < count; i++)
            {
                PdfData item = opt.Items[i];
                if (item != null && item.DataType == PdfDataType.Array)
                {
                    PdfArray pair = this.AsArray(item);
                    export[i] = pair.Items.Count > 0 ? PdfData.GetString(pair.Items[0], true) : string.Empty;
                    display[i] = pair.Items.Count > 1 ? PdfData.GetString(pair.Items[1], true) : export[i];
                }
                else
                {
                    export[i] = item != null ? PdfData.GetString(item, true) : string.Empty;
                    display[i] = export[i];
                }
            }
        }
    }
}
