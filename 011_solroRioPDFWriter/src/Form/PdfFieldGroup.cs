using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Form
{
    /// <summary>
    /// A non-terminal field read from a file (no /FT of its own): a named node whose kids are the
    /// fields or widgets below it; its value and flags are inherited by them.
    /// </summary>
    public class PdfFieldGroup : PdfField
    {
        internal PdfFieldGroup(Page page, DocumentBase doc, PdfObject obj)
            : base(page, doc, obj)
        {
        }

        /// <summary>
        /// A group has no field type (/FT) of its own: null, so its kids are not taken for widgets
        /// of a typed field.
        /// </summary>
        internal override string FieldType
        {
            get { return null; }
        }

        public override PDFFont Font
        {
            get { return this.font; }
            set { this.font = value; }
        }

        public override float FontSize
        {
            get { return this.fontSize; }
            set { this.fontSize = value; }
        }

        /// <summary>
        /// The group draws nothing; its kids prepare their own texts.
        /// </summary>
        internal override void _generateContent()
        {
            for (int i = 0; i < this.kids.Size; i++)
                this.kids[i]._generateContent();
        }

        /// <summary>
        /// A group has no widget: its changed entries (/Ff, /Q) are written into its dictionary,
        /// and its kids are written by the base after it.
        /// </summary>
        internal override void _InternalWriteObject(ref PdfStreamWriter oWriter)
        {
            this._generateField();
        }

        /// <summary>
        /// Only reached for a group with no kids: an empty appearance of its bounds.
        /// </summary>
        internal override void _writeAppearance(int nRefNum, PdfEncryption encryption, ref PdfStreamWriter oWriter)
        {
            à14 stream = new à14();
            PdfField.DrawBackgroundAndBorder(ref stream, this, this.Bounds);
            this.WriteXObject(nRefNum, encryption, ref stream, ref oWriter);
        }

        /// <summary>
        /// A new group writes its name, flags and kids.
        /// </summary>
        public override void Write(ref PdfStreamWriter f)
        {
            PdfEncryption encryption = this.document.encryption;
            if (encryption != null)
                encryption.SetObjectIds(this.ObjectNumber, 0);
            this.document.SetObjectOffset(this.ObjectNumber, (int)f.Position);
            f.WriteLine(string.Format("{0} 0 obj", this.ObjectNumber));
            f.WriteLine("<<");
            f.Write("/T ");
            PdfString.WriteString(ref f, this.Name, encryption);
            if ((int)this.flags != 0)
                f.WriteLine(string.Format("/Ff {0} ", (int)this.flags));
            f.Write("/Kids [");
            for (int i = 0; i < this.kids.Size; i++)
            {
                if (this.kids[i].ObjectNumber > 0)
                    f.Write(string.Format(" {0} 0 R", this.kids[i].ObjectNumber));
            }
            f.WriteLine(" ]");
            f.WriteLine(">>");
            f.WriteLine("endobj");
        }

        internal override PdfField _asTreeChildNode()
        {
            PdfFieldGroup clone = new PdfFieldGroup(null, null, null);
            base.CopyTo(clone);
            return clone;
        }
    }
}
