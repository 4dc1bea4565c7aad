/*
 * Growable array of underline records. It starts with room for 10, and Add_gm doubles the capacity
 * when full (10, 20, 40 and so on), copying the existing entries across. The indexer reads the
 * backing array directly, so callers should keep the index below Size_gm.
 */
namespace solroRio.PDFWriter
{
    using System;

    internal class UnderlineList_gm
    {
        private UnderlineInfo_gm[] _items_pm;

        private int _size_pm;

        internal UnderlineList_gm()
        {
            _items_pm = new UnderlineInfo_gm[10];
        }

        internal UnderlineInfo_gm this[int index_pm]
        {
            get { return _items_pm[index_pm]; }
        }

        internal int Size_gm
        {
            get { return _size_pm; }
        }

        internal void Add_gm(UnderlineInfo_gm info_pm)
        {
            CheckCapacity_pm();
            _items_pm[_size_pm] = info_pm;
            _size_pm++;
        }

        private void CheckCapacity_pm()
        {
            if (_size_pm < _items_pm.Length)
                return;

            UnderlineInfo_gm[] ditems_pm = new UnderlineInfo_gm[2 * _items_pm.Length];
            Array.Copy(_items_pm, ditems_pm, _size_pm);
            _items_pm = ditems_pm;
        }
    }
}
