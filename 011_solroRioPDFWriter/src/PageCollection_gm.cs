/*
 * Keeps pages in a growable array that starts with 10 slots and doubles when full. Add, Insert and
 * RemoveAt shift elements with Array.Copy so that the pages stay packed in slots 0 to _size_pm -
 * 1. Lookup and Remove compare by reference, not by equality.
 */
namespace solroRio.PDFWriter
{
    using System;

    /// <summary>List of pages.</summary>
    internal class PageCollection_gm
    {
        #region Properties

        #region private . . .

        /// <summary>
        /// Only the first _size_pm slots hold pages; the rest are null spare capacity.
        /// </summary>
        private Page[] _items_pm;
        private int _size_pm;

        #endregion

        #endregion

        #region Constructors and Destructor

        /// <summary>Initializes a new instance of the PageCollection class.</summary>
        internal PageCollection_gm()
        {
            _size_pm = 0;
            _items_pm = new Page[10];
        }
        #endregion

        #region functions . . .

        #region public . . .

        #region Indexer

        internal Page this [int index_pm]
        {
            get
            {
                // This reads the array directly, so an index at or past _size_pm but inside the
                // capacity returns null instead of throwing.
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

        /// <summary>Adds an item to the list.</summary>
        /// <param name="page_pm"></param>
        internal void Add_gm(Page page_pm)
        {
            CheckCapacity_pm();
            _items_pm[_size_pm] = page_pm;
            _size_pm++;
        }

        /// <summary>Inserts an item at the specified index.</summary>
        /// <param name="page_pm"></param>
        /// <param name="index_pm"></param>
        internal void Insert_gm(Page page_pm, int index_pm)
        {
            // An index equal to _size_pm is allowed and acts as an append.
            if (index_pm < 0 || index_pm > _size_pm)
            {
                throw new System.ArgumentOutOfRangeException("index", "ArgumentOutOfRange");
            }

            // Capacity is ensured before the shift, so slot _size_pm exists to receive the last
            // moved page.
            CheckCapacity_pm();

            if (index_pm < _size_pm)
            {
                // Example: [A,B,C] with X inserted at 1 copies B and C one slot right, giving
                // [A,X,B,C].
                Array.Copy(_items_pm, index_pm, _items_pm, index_pm + 1, _size_pm - index_pm);
            }

            _items_pm[index_pm] = page_pm;
            _size_pm++;
        }

        /// <summary>Removes an item at the specified index.</summary>
        /// <param name="index_pm"></param>
        internal void RemoveAt_gm(int index_pm)
        {
            if (index_pm < 0 || index_pm >= _size_pm)
            {
                throw new System.ArgumentOutOfRangeException("index", "ArgumentOutOfRange");
            }

            // Decrementing first makes _size_pm - index_pm the count of pages after the removed
            // one; for size 4 and index 1, two pages move from slot 2 to slot 1.
            _size_pm--;

            if (index_pm < _size_pm)
            {
                Array.Copy(_items_pm, index_pm + 1, _items_pm, index_pm, _size_pm - index_pm);
            }
            // Clears the now-duplicated last slot so that the array no longer references it.
            _items_pm[_size_pm] = null;
        }

        internal void Remove_gm(Page page_pm)
        {
            int index = IndexOf_gm(page_pm);

            // A page that is not in the list is ignored without an exception.
            if (index != -1)
            {
                RemoveAt_gm(index);
            }
        }

        internal int IndexOf_gm(Page page_pm)
        {
            for (int a = 0; a < _size_pm; a++)
            {
                // The casts force a reference comparison, so only the same instance matches, and
                // the first match wins.
                if ((object)page_pm == (object)_items_pm[a])
                {
                    return a;
                }
            }
            return -1;
        }

        #endregion

        #region private . . .

        private void CheckCapacity_pm()
        {
            if (_size_pm < _items_pm.Length)
            {
                return;
            }

            // Growth doubles the capacity (10, 20, 40…); at this point _size_pm equals the old
            // length, so every page is copied.
            Page[] newItems = new Page[2 * _items_pm.Length];
            Array.Copy(_items_pm, newItems, _size_pm);
            _items_pm = newItems;
        }
        #endregion
        #endregion
    }
}
