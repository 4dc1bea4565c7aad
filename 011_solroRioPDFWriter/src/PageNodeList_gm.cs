/*
 * Holds page nodes in an array that starts with 50 slots and doubles when full. The Add, Insert
 * and IndexOf methods pass through to the base list, which works on the array through Items_gm.
 */
using System;

namespace solroRio.PDFWriter
{
    internal class PageNodeList_gm : GenericList
    {
        private PageNode_gm[] _items_pm;

        internal PageNodeList_gm()
        {
            _items_pm = new PageNode_gm[50];
        }

        internal PageNode_gm this[int index]
        {
            get
            {
                // Reads the raw array, so an index at or past the count but under capacity gives
                // null instead of throwing.
                return _items_pm[index];
            }
            set
            {
                _items_pm[index] = value;
            }
        }

        protected override object[] Items_gm
        {
            get
            {
                return _items_pm;
            }
        }

        protected override void CheckCapacity_gm()
        {
            // Grows only when the count reaches the array length; 50 items in 50 slots gives a
            // 100-slot array with the first 50 copied.
            if (size_gm < _items_pm.Length)
                return;

            PageNode_gm[] temp = new PageNode_gm[2 * _items_pm.Length];

            Array.Copy(_items_pm, temp, size_gm);

            _items_pm = temp;
        }

        internal void Add(PageNode_gm objRef)
        {
            Add_gm(objRef);
        }

        internal void Insert(int index, PageNode_gm objRef)
        {
            Insert_gm(index, objRef);
        }

        internal int IndexOf(PageNode_gm objRef)
        {
            return IndexOf_gm(objRef);
        }
    }
}
