/*
 * A growable array of LayoutSpan items. Add calls EnsureCapacity, which doubles the backing array
 * when it is full; Clear nulls the used slots and resets the count; ToArray copies out exactly
 * Count items.
 */
using System;
namespace solroRio.DataReports
{
    internal class ItemList
    {
        private LayoutSpan[] items;
        private int count;
        internal ItemList() : this(10)
        {
        }
        /// <summary>
        /// A capacity of zero or less falls back to 10, so doubling never starts from an empty
        /// array.
        /// </summary>
        internal ItemList(int capacity)
        {
            if (capacity <= 0)
            {
                capacity = 10;
            }
            items = new LayoutSpan[capacity];
        }
        /// <summary>
        /// Reads the backing array directly, so an index at or past Count but within capacity
        /// returns null rather than throwing.
        /// </summary>
        internal LayoutSpan this[int index]
        {
            get
            {
                return items[index];
            }
        }
        internal int Count()
        {
            return count;
        }
        internal void Add(LayoutSpan item)
        {
            this.EnsureCapacity();
            items[count] = item;
            count++;
        }
        private void EnsureCapacity()
        {
            if (count >= items.Length)
            {
                // For example, capacity 10 grows to 20 on the eleventh Add.
                LayoutSpan[] array = new LayoutSpan[2 * items.Length];
                Array.Copy(items, array, count);
                items = array;
            }
        }
        internal void Clear()
        {
            for (int i = 0; i < count; i++)
            {
                items[i] = null;
            }
            count = 0;
        }
        /// <summary>
        /// Returns null rather than an empty array when there are no items.
        /// </summary>
        internal LayoutSpan[] ToArray()
        {
            LayoutSpan[] array = null;
            if (count > 0)
            {
                array = new LayoutSpan[count];
                Array.Copy(items, array, count);
            }
            return array;
        }
    }
}
