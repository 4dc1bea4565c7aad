/*
 * Growable list of PageContext items on top of GenericList, which operates on the array that Items
 * returns. It starts with 50 slots, and AddItem, InsertItem and IndexOfItem forward to the base
 * operations.
 */
using System;
namespace solroRio.PDFWriter
{
    internal class PdfObjectList : GenericList
    {
        private PageContext[] entries;
        internal PdfObjectList()
        {
            this.entries = new PageContext[50];
        }
        internal PageContext this[int index]
        {
            get
            {
                return this.entries[index];
            }
            set
            {
                this.entries[index] = value;
            }
        }
        protected override object[] Items
        {
            get
            {
                return this.entries;
            }
        }
        /// <summary>
        /// Grows only when ItemCount has reached the array length, copying the live items into an
        /// array twice as long (50 to 100). Items returns the field, so the base then uses the
        /// larger array.
        /// </summary>
        protected override void EnsureCapacity()
        {
            if (base.ItemCount < this.entries.Length)
            {
                return;
            }
            PageContext[] grown = new PageContext[2 * this.entries.Length];
            Array.Copy(this.entries, grown, base.ItemCount);
            this.entries = grown;
        }
        internal void AddItem(PageContext item)
        {
            base.Add(item);
        }
        internal void InsertItem(int index, PageContext item)
        {
            base.Insert(index, item);
        }
        internal int IndexOfItem(PageContext item)
        {
            return base.IndexOf(item);
        }
    }
}
