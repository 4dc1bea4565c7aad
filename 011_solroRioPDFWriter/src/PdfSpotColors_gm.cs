/*
 * Append-only list of PdfSpotColor_gm that starts with 10 slots and doubles when full. Null and
 * duplicate entries are accepted. The indexer reads the backing array directly, so an index beyond
 * Size_gm but within capacity returns null. Clear_gm drops the references but keeps the capacity.
 */
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
	internal class PdfSpotColors_gm
    {
        #region Constructors and Finalizers
        internal PdfSpotColors_gm()
        {
            _items_pm= new PdfSpotColor_gm[10];
        } 
        #endregion

        #region Properties
        internal PdfSpotColor_gm this[int idx_pm]
        {
            get {return _items_pm[idx_pm];}
        }

        internal int Size_gm
        {
            get {return _size_pm; }
        } 
        #endregion
        #region Methods (3)

        internal void Add_gm(PdfSpotColor_gm spotColor_pm)
        {
            CheckCapacity_pm();
            _items_pm[_size_pm] = spotColor_pm;
            _size_pm++;
        }

        /// <summary>
        /// Copies into an array twice as long once all slots are used, so the next Add_gm always
        /// has a free slot.
        /// </summary>
        private void CheckCapacity_pm()
        {
            if(_size_pm < _items_pm.Length)
                return;

            PdfSpotColor_gm[] items = new PdfSpotColor_gm[2*_items_pm.Length];
            for(int index=0; index<_size_pm; index++)
                items[index] = _items_pm[index];
            _items_pm = items;
        }

        internal void Clear_gm()
        {
            for(int index=0; index<_size_pm; index++)
                _items_pm[index] = null;
            _size_pm = 0;
        }
        #endregion Methods
        #region Vars (2)

        // Privates (2) 

        PdfSpotColor_gm[] _items_pm;
        /// <summary>
        /// Number of used slots, which is also the index the next Add_gm writes to.
        /// </summary>
        int _size_pm; 

        #endregion Vars
    }
}
