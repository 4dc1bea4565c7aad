/*
 * Keeps fields in a typed array of ten starting slots that doubles when full. GenericList reaches
 * that array through the Items override and its growth through EnsureCapacity.
 */
namespace solroRio.PDFWriter
{
    using System;

    /// <summary>
    /// Growable array of fields, indexed by position or by name.
    /// </summary>
    public class XfaFieldList : GenericList
    {
        private XfaField[] items = new XfaField[10];

        internal XfaFieldList()
        {
        }

        public XfaField this[int index]
        {
            get
            {
                // Reads the array directly. An index past the count but inside the capacity gives
                // null, and one past the array's length throws IndexOutOfRangeException.
                return this.items[index];
            }
        }

        public XfaField this[string name]
        {
            get
            {
                int num = base.Count;
                for (int i = 0; i < num; i++)
                {
                    XfaField field = this.items[i];
                    // The comparison is an ordinal string match. The first field with the name
                    // wins, so later duplicates are never returned.
                    if ((field != null) && (field.Name == name))
                    {
                        return field;
                    }
                }
                return null;
            }
        }

        protected override object[] Items
        {
            get
            {
                // Returns the live array, not a copy, so writes through it land in items.
                object[] array = this.items;
                return array;
            }
        }

        protected override void EnsureCapacity()
        {
            if (this.ItemCount >= this.items.Length)
            {
                XfaField[] larger = new XfaField[2 * this.items.Length];
                Array.Copy(this.items, larger, this.ItemCount);
                this.items = larger;
            }
        }

        internal void AddField(XfaField field)
        {
            base.Add(field);
        }
    }
}
