using System.Collections.Generic;

namespace solroRio.PDFWriter.Form
{
    /// <summary>
    /// The fields of a form (/Fields) or the kids of a field (/Kids), in document order.
    /// </summary>
    public class PdfFields
    {
        private readonly List<PdfField> items = new List<PdfField>();
        private readonly PdfField owner;

        /// <summary>
        /// The kids of a field; a field added here gets the owner as its parent.
        /// </summary>
        internal PdfFields(PdfField owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// The top-level fields of a form.
        /// </summary>
        internal PdfFields()
        {
        }

        /// <summary>
        /// The number of fields.
        /// </summary>
        public int Size
        {
            get { return this.items.Count; }
        }

        public PdfField this[int index]
        {
            get { return this.items[index]; }
        }

        /// <summary>
        /// The field with the given name (/T), or null.
        /// </summary>
        public PdfField this[string name]
        {
            get
            {
                foreach (PdfField field in this.items)
                {
                    if (field.Name == name)
                        return field;
                }
                return null;
            }
        }

        /// <summary>
        /// Adds a field once; a kid gets the owner as its parent.
        /// </summary>
        internal void b(PdfField field)
        {
            if (field == null || this.items.Contains(field))
                return;
            if (this.owner != null)
                field.parentField = this.owner;
            this.items.Add(field);
        }

        /// <summary>
        /// Adds a field as it is, keeping its parent (copies of a field tree).
        /// </summary>
        internal void _insertFieldWithoutMember(PdfField field)
        {
            if (field != null)
                this.items.Add(field);
        }

        public void RemoveAt(int index)
        {
            this.items.RemoveAt(index);
        }

        internal int IndexOf(PdfField field)
        {
            return this.items.IndexOf(field);
        }
    }
}
