/*
 * Growable list of PdfObjectReference items on top of GenericList, which works over the array that
 * Items returns. It starts with 50 slots, and AddItem, InsertItem and IndexOfItem pass straight to
 * the base operations.
 */
using System;
namespace solroRio.PDFWriter
{
    internal class PdfEntryList : GenericList
    {
        private PdfObjectReference[] entries;
        internal PdfEntryList()
        {
            this.entries = new PdfObjectReference[50];
        }
        internal PdfObjectReference this[int index]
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
        /// Grows only once ItemCount has reached the array length: the live items are copied into
        /// an array twice as long, so 50 slots become 100, then 200. Items returns the field, so
        /// the base sees the new array afterward.
        /// </summary>
        protected override void EnsureCapacity()
        {
            if (base.ItemCount < this.entries.Length)
            {
                return;
            }
            PdfObjectReference[] grown = new PdfObjectReference[2 * this.entries.Length];
            Array.Copy(this.entries, grown, base.ItemCount);
            this.entries = grown;
        }
        internal void AddItem(PdfObjectReference item)
        {
            base.Add(item);
        }
        internal void InsertItem(int index, PdfObjectReference item)
        {
            base.Insert(index, item);
        }
        internal int IndexOfItem(PdfObjectReference item)
        {
            return base.IndexOf(item);
        }
    }
}
