/*
 * Stores WordInfo_gm entries in a growable array that starts with 10 slots and doubles when full.
 * Entries can be appended, removed by index with the later ones shifted down, or cleared while the
 * capacity is kept.
 */
namespace solroRio.PDFWriter
{
    using System;

    internal class WordInfoList_gm
    {
        #region Properties

        #region private . . .

        /// <summary>
        /// Slots from _size_pm up to the array length are null or unused.
        /// </summary>
        private WordInfo_gm[] _items_pm;
        private int _size_pm;

        #endregion

        #endregion

        #region Constructors and Destructor

        internal WordInfoList_gm()
        {
            _items_pm = new WordInfo_gm[10];
        }
        #endregion

        #region functions . . .

        #region public . . .

        #region Indexer

        internal WordInfo_gm this [int index_pm] 
        {
            get
            {
                // There is no bounds check against _size_pm, so reading past the count inside the
                // capacity gives null.
                return _items_pm[index_pm];
            }
        }
        #endregion

        internal int Size_gm
        {
            get
            {
                return _size_pm;
            }
        }

        internal void Add_gm(WordInfo_gm wordInfo_pm)
        {
            CheckCapacity_pm();
            _items_pm[_size_pm] = wordInfo_pm;
            _size_pm++;
        }

        #endregion

        #region private . . .

        private void CheckCapacity_pm()
        {
            if (_size_pm < _items_pm.Length)
            {
                return;
            }

            // Growth doubles the length; _size_pm equals the old length here, so all entries are
            // copied.
            WordInfo_gm[] newItems = new WordInfo_gm[2 * _items_pm.Length];
            Array.Copy(_items_pm, newItems, _size_pm);
            _items_pm = newItems;
        }
        #endregion

        #region internal . . .

        internal void Clear_gm()
        {
            // Only the used slots are nulled, and the enlarged array is kept for reuse.
            for (int a = 0; a < _size_pm; a++)
            {
                _items_pm[a] = null;
            }
            _size_pm = 0;
        }

        internal void RemoveAt_gm(int index_pm)
        {
            if (index_pm < 0 || index_pm >= _size_pm)
            {
                throw new System.ArgumentOutOfRangeException("index", "ArgumentOutOfRange");
            }

            // After the decrement, _size_pm - index_pm is the number of entries after the removed
            // one; for size 3 and index 0, two entries move down one slot.
            _size_pm--;

            if (index_pm < _size_pm)
            {
                Array.Copy(_items_pm, index_pm + 1, _items_pm, index_pm, _size_pm - index_pm);
            }
            // The old last slot now duplicates a shifted entry or the removed one, so it is
            // cleared.
            _items_pm[_size_pm] = null;
        }
        #endregion
        #endregion
    }
}
