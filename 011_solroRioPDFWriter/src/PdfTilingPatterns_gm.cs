/*
 * Growable array of tiling patterns. Capacity starts at 10 and doubles when an add finds the array
 * full, and Clear_gm empties the list while keeping the grown array.
 */
using System;



namespace solroRio.PDFWriter
{
    using Graphics;

    class PdfTilingPatterns_gm
    {
        PDFTilingPattern[] _items_pm;

        int _size_pm;

        internal PdfTilingPatterns_gm()
        {
            _items_pm = new PDFTilingPattern[10];
        }

        internal PDFTilingPattern this[int idx_pm]
        {
            get
            {
                // Indexes between Size_gm and capacity return null instead of throwing.
                return _items_pm[idx_pm];
            }
        }

        internal int Size_gm
        {
            get
            {
                return _size_pm;
            }
        }

        internal void Add_gm(PDFTilingPattern pattern_pm)
        {
            CheckCapacity_pm();
            _items_pm[_size_pm] = pattern_pm;
            _size_pm++;
        }

        private void CheckCapacity_pm()
        {
            if (_size_pm < _items_pm.Length)
            {
                return;
            }

            PDFTilingPattern[] newarray_pm = new PDFTilingPattern[2 * _items_pm.Length];

            Array.Copy(_items_pm, newarray_pm, _size_pm);
            _items_pm = newarray_pm;
        }

        internal void Clear_gm()
        {
            // Only the used slots are set to null, which lets the patterns be collected. The count
            // then resets, so the next Add_gm writes to slot 0.
            for (int ii = 0; ii < _size_pm; ii++)
            {
                _items_pm[ii] = null;
            }

            _size_pm = 0;
        }
    }
}
