/*
 * Keeps PDFTilingPattern values in a growable array: Add appends at count, and the backing array
 * starts with 10 slots and doubles when full.
 */
namespace solroRio.PDFWriter
{
    using solroRio.PDFWriter.Graphics;
    using System;
    
    internal class TilingPatternList
    {
        private PDFTilingPattern[] items;
        private int count;
        
        internal TilingPatternList()
        {
            this.items = new PDFTilingPattern[10];
        }
        
        /// <summary>
        /// The index is checked only against the backing array's length, not count, so an index
        /// from count up to capacity - 1 returns null.
        /// </summary>
        internal PDFTilingPattern this[int a]
        {
            get
            {
                return this.items[a];
            }
        }
        
        internal int Count
        {
            get
            {
                return this.count;
            }
        }
        
        internal void Add(PDFTilingPattern a)
        {
            this.EnsureCapacity();
            this.items[this.count] = a;
            this.count++;
        }
        
        /// <summary>
        /// Grows only when every slot is used, from 10 to 20 to 40, copying the count items already
        /// stored.
        /// </summary>
        private void EnsureCapacity()
        {
            PDFTilingPattern[] a;
            if ((this.count < this.items.Length))
            {
                return;
            }
            a = new PDFTilingPattern[(2 * this.items.Length)];
            System.Array.Copy(this.items, a, this.count);
            this.items = a;
        }
        
        /// <summary>
        /// Nulls the used slots but keeps the current capacity.
        /// </summary>
        internal void Clear()
        {
            for (int a = 0; (a < this.count); a++)
            {
                this.items[a] = null;
            }
            this.count = 0;
        }
    }
}
