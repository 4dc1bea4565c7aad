/*
 * Growable list of PdfResource items on top of GenericList, which operates on the array exposed by
 * Items. It starts with room for 50 resources, and AddItem, InsertItem and IndexOfItem forward to
 * the base operations.
 */
using System;
namespace solroRio.PDFWriter
{
    internal class PdfResourceList : GenericList
    {
        private PdfResource[] resources;
        internal PdfResourceList()
        {
            this.resources = new PdfResource[50];
        }
        internal PdfResource this[int index]
        {
            get
            {
                return this.resources[index];
            }
            set
            {
                this.resources[index] = value;
            }
        }
        protected override object[] Items
        {
            get
            {
                return this.resources;
            }
        }
        /// <summary>
        /// Grows only when ItemCount has reached the array length: the live items are copied into
        /// an array twice as long, so 50 slots become 100. Items returns the field, so later
        /// operations use the new array.
        /// </summary>
        protected override void EnsureCapacity()
        {
            if (base.ItemCount < this.resources.Length)
            {
                return;
            }
            PdfResource[] grown = new PdfResource[2 * this.resources.Length];
            Array.Copy(this.resources, grown, base.ItemCount);
            this.resources = grown;
        }
        internal void AddItem(PdfResource item)
        {
            base.Add(item);
        }
        internal void InsertItem(int index, PdfResource item)
        {
            base.Insert(index, item);
        }
        internal int IndexOfItem(PdfResource item)
        {
            return base.IndexOf(item);
        }
    }
}
