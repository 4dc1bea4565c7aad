/*
 * Represents a PDF indirect reference, written as "id gen R". A reference either wraps a
 * PdfObject, in which case the stored id stays -1 and the numbers are read from that object, or it
 * carries explicit numbers from the second constructor or from Update_gm.
 */
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    internal class ObjectRef_gm : PdfData
    {
        private int _id_pm;
        private int _genNum_pm;
        internal PdfObject pdfObject_gm;

        internal ObjectRef_gm(PdfObject po)
            : base(PdfDataType_gm.ObjRef)
        {
            pdfObject_gm = po;
            _id_pm = -1;
            _genNum_pm = 0;
        }

        internal ObjectRef_gm(int id_pm, int genNum_pm)
            : base(PdfDataType_gm.ObjRef)
        {
            _id_pm = id_pm;
            _genNum_pm = genNum_pm;
        }

        internal int Id
        {
            get
            {
                // A stored id of -1 with an object attached means the object's own index is used,
                // so a reference made before the object is numbered still writes the current
                // number; objIndex_gm 7 with genNum_gm 0 writes "7 0 R".
                if (_id_pm == -1 && pdfObject_gm != null)
                    return (pdfObject_gm.objIndex_gm);
                else
                    return _id_pm;
            }
        }

        internal int GenNum_gm
        {
            get
            {
                if (_id_pm == -1 && pdfObject_gm != null)
                    return pdfObject_gm.genNum_gm;
                else
                    return _genNum_pm;
            }
        }

        internal override void ToPdf_gm(ref BufferStream_gm bs_pm, ref Encryptor_gm e)
        {

            // Ids of zero or below write nothing.
            if (Id > 0)
            {
                bs_pm.Write_gm(string.Format("{0} {1} R", Id, GenNum_gm));
            }
        }

        internal void Update_gm(int id_pm, int genNum_pm)
        {
            _id_pm = id_pm;
            _genNum_pm = genNum_pm;
        }

        internal override PdfData Clone_gm()
        {
            // The clone copies the stored numbers and shares the same PdfObject, so a clone of an
            // unnumbered reference follows that object too.
            ObjectRef_gm cln = new ObjectRef_gm(_id_pm, _genNum_pm);
            cln.pdfObject_gm = pdfObject_gm;
            return cln;
        }
    }
}
