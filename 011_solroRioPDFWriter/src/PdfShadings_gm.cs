/*
 * Keeps PDF shadings in an append-only growable array that starts with 10 slots and doubles when
 * full. Entries are found by reference identity, and Clear_gm empties the list but keeps the
 * allocated capacity.
 */
namespace solroRio.PDFWriter
{
    internal class PdfShadings_gm
    {
        #region Properties

        #region private . . .

        private PDFShading[] _items;
        private int _size;

        #endregion

        #endregion

        #region Constructors and Destructor

        internal PdfShadings_gm()
        {
            _items = new PDFShading[10];
        }
        #endregion

        #region functions . . .

        #region public . . .

        #region Indexer

        /// <summary>
        /// The array is indexed directly, so an index between Size_gm and the capacity yields null
        /// rather than an exception.
        /// </summary>
        internal PDFShading this [int idx_pm] 
        {
            get
            {
                return _items[idx_pm];
            }
        }
        #endregion

        internal int Size_gm
        {
            get
            {
                return _size;
            }
        }

        /// <summary>
        /// Works as a membership test: it returns the argument itself when that exact instance is
        /// stored, otherwise null.
        /// </summary>
        internal PDFShading GetItem_gm(PDFShading s)
        {
            for (int a = 0; a < _size; a++)
            {
                if ((object)_items[a] == (object)s)
                {
                    return s;
                }
            }

            return null;
        }

        internal void Add_gm(PDFShading shading_pm)
        {
            CheckCapacity_pm();
            _items[_size] = shading_pm;
            _size++;
        }
        
        #endregion

        #region private . . .

        private void CheckCapacity_pm()
        {
            if (_size < _items.Length)
            {
                return;
            }

            // Doubling runs only when every slot is full, for example 10 growing to 20.
            PDFShading[] newItems = new PDFShading[2 * _items.Length];
            System.Array.Copy(_items, newItems, _size);
            _items = newItems;
        }

        #endregion

        #region internal . . .

        internal void Clear_gm()
        {
            // Nulls only the used slots, then resets the count; the array keeps its current length
            // for later adds.
            for (int a = 0; a < _size; a++)
            {
                _items[a] = null;
            }
            _size = 0;
        }

        #endregion
        #endregion
    }
}
