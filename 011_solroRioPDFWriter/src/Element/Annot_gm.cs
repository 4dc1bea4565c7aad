/*
 * Holds a PDF annotation's rectangle and colour and writes its object into the output buffer.
 * Close_gm is the entry point: the first close of a newly constructed annotation calls Write_gm,
 * which records the object's byte offset with the owning document and then emits the object header
 * and the start of its dictionary.
 */
namespace solroRio.PDFWriter.Element
{
    using System.Drawing;

    using solroRio.PDFWriter.Graphics;

    /// <summary>Annotation object of a PDF document.</summary>
    internal class Annot_gm : PdfObject
    {
        #region properties . . .

        #region internal . . .

        internal RectangleF _bound_gm;
        internal RGBColor _color_gm;

        #endregion

        #endregion

        #region constructors and destructor . . .

        internal Annot_gm(DocumentBase doc_pm, RectangleF bound_pm, RGBColor color_pm)
        {
            doc_gm = doc_pm;
            _bound_gm = bound_pm;
            _color_gm = color_pm;
            _isNew_gm = true;
        }

        #endregion

        #region functions . . .

        #region public . . .

        public override void Write_gm(ref BufferStream_gm bs_pm)
        {
            // The offset is read before any byte of this object is written, so the cross-reference
            // entry points at the "N 0 obj" line; moving it after the writes would record a later
            // offset.
            doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs_pm.Size_gm);
            bs_pm.Write13_gm(string.Format("{0} 0 obj", objIndex_gm));
            bs_pm.Write13_gm("<<");
            bs_pm.Write13_gm("/Type /Annot ");
        }

        #endregion

        #region internal . . .

        internal override bool IsModified_gm
        {
            get { return _modified_gm; }
            set { _modified_gm = value; }
        }

        #endregion

        #endregion

        #region IPdfWriteable Members

        public override void Close_gm(ref BufferStream_gm bs_pm)
        {
            if (IsClosed)
            {
                return;
            }

            // The constructor always sets the new flag, so a fresh annotation is written on its
            // first close; closed_gm is then set whether or not anything was written.
            if (_isNew_gm)
            {
                Write_gm(ref bs_pm);
            }
            closed_gm = true;
        }

        #endregion

    }
}
