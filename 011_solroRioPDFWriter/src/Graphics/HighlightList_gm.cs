/*
 * Growable list of highlight entries backed by an array that starts with 10 slots and doubles when
 * full, so the eleventh Add_gm grows it to 20.
 */
using System;



namespace solroRio.PDFWriter.Graphics
{
    class HighlightList_gm
    {
        HighlightInfo_gm[] _items_pm;

        int _size_pm;

        internal HighlightList_gm()
        {
            _items_pm = new HighlightInfo_gm[10];
        }

        internal HighlightInfo_gm this[int index_pm]
        {
            get
            {
                // Nothing is checked against Size_gm here. An index past the count but inside
                // capacity returns null, and an index past capacity throws.
                return _items_pm[index_pm];
            }
        }

        internal int Size_gm
        {
            get
            {
                return _size_pm;
            }
        }

        internal void Add_gm(HighlightInfo_gm info_pm)
        {
            CheckCapacity_pm();
            _items_pm[_size_pm] = info_pm;
            _size_pm++;
        }

        private void CheckCapacity_pm()
        {
            if (_size_pm < _items_pm.Length)
            {
                return;
            }

            HighlightInfo_gm[] newArray_pm = new HighlightInfo_gm[2 * _items_pm.Length];

            Array.Copy(_items_pm, newArray_pm, _size_pm);
            _items_pm = newArray_pm;
        }
    }
}
