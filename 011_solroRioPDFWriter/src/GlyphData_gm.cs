/*
 * Holds one glyph record from a font's glyph data. Read_gm takes the contour count and bounding
 * box, then passes the remaining bytes to a simple or composite description. Write_gm writes the
 * same fields back in the same order.
 */
namespace solroRio.PDFWriter
{
    class GlyphData_gm
    {
        private GlyphDescription_gm _description_pm;

        private short _maxContours_pm;

        private int _size_pm;

        private short _xMax_pm;

        private short _xMin_pm;

        private short _yMax_pm;

        private short _yMin_pm;

        /// <summary>
        /// size_pm is the glyph's total byte length, header included, and ReadDescription_pm uses
        /// it to size the description.
        /// </summary>
        internal GlyphData_gm(int size_pm)
        {
            _size_pm = size_pm;
        }

        internal GlyphDescription_gm Description_gm
        {
            get
            {
                return _description_pm;
            }
        }

        internal int Size_gm
        {
            get
            {
                return _size_pm;
            }
        }

        internal short XMax_gm
        {
            get
            {
                return _xMax_pm;
            }
        }

        internal short XMin_gm
        {
            get
            {
                return _xMin_pm;
            }
        }

        internal short YMax_gm
        {
            get
            {
                return _yMax_pm;
            }
        }

        internal short YMin_gm
        {
            get
            {
                return _yMin_pm;
            }
        }

        internal void Read_gm(InputBuffer_gm stream_pm)
        {
            _maxContours_pm = stream_pm.ReadShort_gm();
            _xMin_pm = stream_pm.ReadShort_gm();
            _yMin_pm = stream_pm.ReadShort_gm();
            _xMax_pm = stream_pm.ReadShort_gm();
            _yMax_pm = stream_pm.ReadShort_gm();
            ReadDescription_pm(stream_pm);
        }

        private void ReadDescription_pm(InputBuffer_gm stream_pm)
        {
            // A contour count of zero or more means a simple glyph, and a negative count selects
            // CompositeGlyph_gm.
            if (_maxContours_pm >= 0)
            {
                _description_pm = new GlyphDescription_gm();
            }
            else
            {
                _description_pm = new CompositeGlyph_gm();
            }

            // The five shorts already read take 10 bytes, so a 60-byte glyph leaves 50 for the
            // description.
            _description_pm.Read_gm(stream_pm, _size_pm - 10);
        }

        internal void Write_gm(OutputBuffer_gm stream_pm)
        {
            stream_pm.WriteShort_gm(_maxContours_pm);
            stream_pm.WriteShort_gm(_xMin_pm);
            stream_pm.WriteShort_gm(_yMin_pm);
            stream_pm.WriteShort_gm(_xMax_pm);
            stream_pm.WriteShort_gm(_yMax_pm);

            // Until Read_gm has run there is no description, so only the 10-byte header is
            // written.
            if (_description_pm != null)
            {
                _description_pm.Write_gm(stream_pm);
            }
        }
    }
}
