/*
 * Growable array of TextLine segments with add, clear and remove-at, holding the words and spaces
 * a LineBuilder collects for one line.
 */
using System;
using System.Reflection;

namespace solroRio.PDFWriter
{
    [DefaultMember("Item")]
    internal class LineList
    {
        private TextLine[] items;
        private int count;

        internal LineList()
        {
            items = new TextLine[10];
        }

        internal TextLine Item(int index)
        {
            return items[index];
        }

        internal int Count() => count;

        internal void Add(TextLine line)
        {
            this.EnsureCapacity();
            items[count] = line;
            ++count;
        }

        internal void Clear()
        {
            // Allocates a fresh array of 10 slots, or the old length if larger, so capacity
            // survives while old references are released.
            items = items == null || items.Length <= 10 ? new TextLine[10] : new TextLine[items.Length];
            count = 0;
        }

        internal void RemoveAt(int index)
        {
            if (index < 0 || index >= count)
                throw new ArgumentOutOfRangeException(nameof(index), "ArgumentOutOfRange");
            --count;
            if (index < count)
                Array.Copy(items, index + 1, items, index, count - index);
            items[count] = null;
        }

        private void EnsureCapacity()
        {
            if (count < items.Length)
                return;
            // Plain doubling suffices because the constructor and Clear never leave fewer than 10
            // slots; e.g. 10 grows to 20, then 40.
            TextLine[] larger = new TextLine[2 * items.Length];
            Array.Copy(items, larger, count);
            items = larger;
        }
    }
}
