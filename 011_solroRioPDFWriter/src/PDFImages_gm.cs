/*
 * Append-only list of PDFImage_gm that starts with 10 slots and doubles when full. Null and
 * repeated images are accepted. The indexer reads the backing array directly, so an index between
 * Size_gm and the capacity returns null rather than throwing. Clear_gm keeps the capacity.
 */
namespace solroRio.PDFWriter
{
    using solroRio.PDFWriter.Element;

    internal class PDFImages_gm
    {
        #region Constructors and Finalizers
        internal PDFImages_gm()
        {
            _items_pm = new PDFImage_gm[10];
        }
        #endregion
        #region Properties
        internal PDFImage_gm this[int index_pm]
        {
            get { return _items_pm[index_pm]; }
        }

        internal int Size_gm
        {
            get { return _size_pm; }
        }
        #endregion
        #region Methods

        internal void Add_gm(PDFImage_gm pdfimage_pm)
        {
            CheckCapacity_pm();
            _items_pm[_size_pm] = pdfimage_pm;
            _size_pm++;
        }

        /// <summary>
        /// Runs before each insert; when every slot is used it copies the items into an array twice
        /// as long.
        /// </summary>
        private void CheckCapacity_pm()
        {
            if (_size_pm < _items_pm.Length)
                return;

            PDFImage_gm[] items = new PDFImage_gm[2 * _items_pm.Length];
            for (int index = 0; index < _size_pm; index++)
                items[index] = _items_pm[index];
            _items_pm = items;
        }

        /// <summary>
        /// Nulls the used slots so the images are no longer referenced, then resets the count.
        /// </summary>
        internal void Clear_gm()
        {
            for (int index = 0; index < _size_pm; index++)
                _items_pm[index] = null;
            _size_pm = 0;
        }
        #endregion
        #region Vars

        PDFImage_gm[] _items_pm;
        int _size_pm;
        #endregion
    }
}
