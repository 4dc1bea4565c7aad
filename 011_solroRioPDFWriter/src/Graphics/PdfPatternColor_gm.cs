/*
 * Writes a pattern color space object for one color. The constructor names it Pc plus an index, so
 * index 4 gives Pc4. Register_gm takes an object number once, and Close_gm writes the object at
 * most once and only if it is new. Write_gm picks the underlying color space from the color type
 * and records the byte offset for the cross-reference table before writing the object.
 */
namespace solroRio.PDFWriter.Graphics
{
    using solroRio.PDFWriter.Element;

    class PdfPatternColor_gm : PdfObject
    {
        PDFColor _color_pm;

        string _pdfname_pm;

        /// <summary>
        /// For a separation color this must be set and registered before Write_gm, because its
        /// object number is written as a reference.
        /// </summary>
        internal PdfSpotColor_gm SpotColor_gm;

        internal PdfPatternColor_gm(PDFColor color_pm, int nameIndex_pm)
        {
            _color_pm = color_pm;
            _pdfname_pm = string.Format("Pc{0}", nameIndex_pm);
            _isNew_gm = true;
        }

        internal PDFColor Color_gm
        {
            get
            {
                return _color_pm;
            }
        }

        public override string NameRef_gm
        {
            get
            {
                return _pdfname_pm;
            }
        }

        internal override void Register_gm()
        {
            if (objIndex_gm > 0)
            {
                return;
            }

            objIndex_gm = doc_gm.RegisterNewObject_gm();
        }

        public override void Write_gm(ref BufferStream_gm bs_pm)
        {
            // Color types other than gray, CMYK and separation keep DeviceRGB, so the output is "[
            // /Pattern /DeviceRGB ]".
            string refColorSpace_pm = "/DeviceRGB";

            if (_color_pm.ColorType_gm != ColorType_gm.RGB_gm)
            {
                if (_color_pm.ColorType_gm == ColorType_gm.GRAY_gm)
                {
                    refColorSpace_pm = "/DeviceGray";
                }
                else if (_color_pm.ColorType_gm == ColorType_gm.CMYK_gm)
                {
                    refColorSpace_pm = "/DeviceCMYK";
                }
                else if (_color_pm.ColorType_gm == ColorType_gm.Seperation_gm)
                {
                    refColorSpace_pm = string.Format("{0} 0 R", SpotColor_gm.objIndex_gm);
                }
            }

            // The offset is taken before anything is written, so it points at the start of the obj
            // line.
            doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int) bs_pm.Size_gm);
            bs_pm.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
            bs_pm.Write13_gm(string.Format("[ /Pattern {0} ]", refColorSpace_pm));
            bs_pm.Write13_gm("endobj");
        }

        internal override bool IsModified_gm
        {
            get
            {
                return _modified_gm;
            }
            set
            {
                _modified_gm = value;
            }
        }

        public override void Close_gm(ref BufferStream_gm bs_pm)
        {
            if (IsClosed)
            {
                return;
            }

            if (_isNew_gm)
            {
                Write_gm(ref bs_pm);
            }

            closed_gm = true;
        }
    }
}
