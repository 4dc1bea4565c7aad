/*
 * Growable array of TextChunk references with add, clear and remove-at, used by LineBuilder to
 * collect a line's chunks and copied by LineSnapshot so a snapshot keeps its own array.
 */
using System;
using System.Reflection;

namespace solroRio.PDFWriter
{
    [DefaultMember("Item")]
    internal class ChunkList
    {
        private TextChunk[] items;
        private int count;

        internal ChunkList()
        {
            count = 0;
            items = new TextChunk[10];
        }

        /// <summary>
        /// Copies the references into a new array sized exactly to the source count, so later adds
        /// or clears on either list leave the other's array alone; the chunk objects themselves are
        /// shared.
        /// </summary>
        internal ChunkList(ChunkList other)
        {
            count = other.count;
            items = new TextChunk[count];
            // Starting from an empty list gives a zero-length array, which EnsureCapacity
            // grows on the first Add.
            for (int index = 0; index < count; ++index)
                items[index] = other.Item(index);
        }

        internal TextChunk Item(int index) => items[index];

        internal int Count() => count;

        internal void Add(TextChunk chunk)
        {
            this.EnsureCapacity();
            items[count] = chunk;
            ++count;
        }

        internal void Clear()
        {
            // Swaps in a fresh array of at least 10 slots, or the old length if larger, so
            // capacity is kept while every old reference is dropped.
            items = items == null || items.Length <= 10 ? new TextChunk[10] : new TextChunk[items.Length];
            count = 0;
        }

        internal void RemoveAt(int index)
        {
            if (index < 0 || index >= count)
                throw new ArgumentOutOfRangeException(nameof(index), "ArgumentOutOfRange");
            --count;
            if (index < count)
                Array.Copy(items, index + 1, items, index, count - index);
            // Nulling the vacated last slot keeps only live chunks referenced; e.g. removing index
            // 1 of 4 shifts items 2 and 3 down and clears slot 3.
            items[count] = null;
        }

        private void EnsureCapacity()
        {
            if (count < items.Length)
                return;
            TextChunk[] larger = new TextChunk[Math.Max(2 * items.Length, 10)];
            Array.Copy(items, larger, count);
            items = larger;
        }
    }
}
