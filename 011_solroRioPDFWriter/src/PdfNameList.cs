/*
 * Public growable list of PdfName values on top of GenericList, which reads and writes through the
 * array exposed by Items. It starts with room for 50 names, and the typed Add, Insert and IndexOf
 * pass through to the base.
 */
using System;
using System.Diagnostics.CodeAnalysis;
namespace solroRio.PDFWriter
{
    public class PdfNameList : GenericList
    {
        private PdfName[] names;
        internal PdfNameList()
        {
            this.names = new PdfName[50];
        }
        public PdfName this[int index]
        {
            get
            {
                return this.names[index];
            }
            set
            {
                this.names[index] = value;
            }
        }
        protected override object[] Items
        {
            get
            {
                return this.names;
            }
        }
        /// <summary>
        /// Once ItemCount equals the array length, the names are copied into an array of double
        /// size, for example from 50 to 100; below that length nothing changes.
        /// </summary>
        protected override void EnsureCapacity()
        {
            if (base.ItemCount < this.names.Length)
            {
                return;
            }
            PdfName[] grown = new PdfName[2 * this.names.Length];
            Array.Copy(this.names, grown, base.ItemCount);
            this.names = grown;
        }
        public void Add(PdfName pdfName)
        {
            base.Add(pdfName);
        }
        public void Insert(int index, PdfName pdfName)
        {
            base.Insert(index, pdfName);
        }
        public int IndexOf(PdfName pdfName)
        {
            return base.IndexOf(pdfName);
        }
    }
}
