/*
 * Growable list of cross-reference entries that starts with 50 slots and doubles when full. It
 * exposes its array to the GenericList base, which keeps the count, and adding, inserting and
 * searching are handed to that base.
 */
using System;

namespace solroRio.PDFWriter
{

    class XRefList_gm : GenericList
    {
        XRef_gm[] _items_pm;

        internal XRefList_gm()
        {
            _items_pm = new XRef_gm[50];
        }

        internal XRef_gm this[int index]
        {
            get
            {
                return _items_pm[index];
            }
            set
            {
                // The setter replaces a slot directly and does not change size_gm.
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
            if (size_gm < _items_pm.Length)
            {
                return;
            }

            XRef_gm[] newArray_pm = new XRef_gm[2 * _items_pm.Length];

            // Only the first size_gm entries are copied, so when all 50 slots are full the next
            // add moves them into 100.
            Array.Copy(_items_pm, newArray_pm, size_gm);
            _items_pm = newArray_pm;
        }

        internal void Add(XRef_gm xref_pm)
        {
            Add_gm(xref_pm);
        }

        internal void Insert(int index, XRef_gm xref_pm)
        {
            Insert_gm(index, xref_pm);
        }

        internal int IndexOf(XRef_gm xref_pm)
        {
            return IndexOf_gm(xref_pm);
        }
    }
}
