/*
 * Growable list of PdfObject that starts with at least 10 slots and doubles when full. Add_gm
 * ignores null and any object already held, compared with ==. Items can be removed by their
 * objIndex_gm or by position, and later items shift down to keep the list contiguous. The indexer
 * reads the backing array directly, so an index past Size_gm but within capacity returns null.
 */
using System;
using solroRio.PDFWriter.Element; 

namespace solroRio.PDFWriter
{
    public class PdfObjects_gm
    {
        #region Constructors and Finalizers
        internal PdfObjects_gm()
        {
            _items_pm = new PdfObject[10];
        }

        /// <summary>
        /// Capacities below 10 are raised to 10.
        /// </summary>
        internal PdfObjects_gm(int capacity_pm)
        {
            if (capacity_pm < 10)
                capacity_pm = 10;
            _items_pm = new PdfObject[capacity_pm];
        }
        #endregion

        #region Properties
        public PdfObject this[int index_pm]
        {
            get {return _items_pm[index_pm];}
        }

        public int Size_gm
        {
            get {return _size_pm; }
        } 
        #endregion
        #region Methods

        /// <summary>
        /// Does a linear duplicate scan before each insert, so adding n objects costs O(n²)
        /// comparisons.
        /// </summary>
        internal void Add_gm(PdfObject pdfobject_pm)
        {
            if (pdfobject_pm != null)
            {
                for (int index = 0; index < _size_pm; index++)
                    if (pdfobject_pm == _items_pm[index])
                        return;
                CheckCapacity_pm();
                _items_pm[_size_pm] = pdfobject_pm;
                _size_pm++;
            }
        }

        /// <summary>
        /// Removes and returns the first object whose objIndex_gm equals objIndex_pm, or returns
        /// null when none does.
        /// </summary>
        internal PdfObject Remove_gm(int objIndex_pm)
        {
            PdfObject removeObj = null;
            for (int index = 0; index < _size_pm; index++)
            {
                removeObj = _items_pm[index];
                if (objIndex_pm == removeObj.objIndex_gm)
                {
                    RemoveAt_gm(index);
                    return removeObj;
                }
            }
            return null;
        }

        /// <summary>
        /// Throws for an index outside 0..Size_gm-1. With size 4, removing index 1 copies items
        /// 2..3 down to 1..2 and nulls slot 3.
        /// </summary>
        internal void RemoveAt_gm(int index)
        {
            if (index < 0 || index >= _size_pm)
                throw new ArgumentOutOfRangeException("index", "ArgumentOutOfRange");
            _size_pm--;
            if (index < _size_pm)
                Array.Copy(_items_pm, index + 1, _items_pm, index, _size_pm - index);
            _items_pm[_size_pm] = null;
        }

        /// <summary>
        /// Doubles the array only when every slot is in use, copying the current items over.
        /// </summary>
        private void CheckCapacity_pm()
        {
            if (_size_pm < _items_pm.Length)
                return;

            PdfObject[] items = new PdfObject[2 * _items_pm.Length];
            for (int index = 0; index < _size_pm; index++)
                items[index] = _items_pm[index];
            _items_pm = items;
        }

        internal void Clear_gm()
        {
            for (int index = 0; index < _size_pm; index++)
                _items_pm[index] = null;
            _size_pm = 0;
        } 
        #endregion

        #region Vars 
        PdfObject[] _items_pm;
        int _size_pm;
        #endregion
    }
}
