/*
 * Holds a PDF indirect reference, written as "id gen R", either as fixed numbers or tied to a
 * PdfObject. When built from a PdfObject, objectId stays -1 and Id and Generation read the
 * object's evb and ade on every call. SetIds replaces that link with fixed numbers.
 */
namespace solroRio.PDFWriter
{
    using solroRio.PDFWriter.Element;
    
    internal class PdfObjectReference:PdfData
    {
        private int objectId;
        private int generation;
        internal PdfObject PdfObject;
        
        internal PdfObjectReference(PdfObject po):base((PdfValueType.ObjRef))
        {
            this.PdfObject = po;
            this.objectId = -1;
            this.generation = 0;
        }
        
        internal PdfObjectReference(int a, int b):base((PdfValueType.ObjRef))
        {
            this.objectId = a;
            this.generation = b;
        }
        
        /// <summary>
        /// objectId -1 with a PdfObject present defers to that object; otherwise the stored number
        /// is returned, -1 included.
        /// </summary>
        internal int Id
        {
            get
            {
                if (((this.objectId == -1) 
                            && (this.PdfObject != null)))
                {
                    return this.PdfObject.evb;
                }
                return this.objectId;
            }
        }
        
        internal int Generation
        {
            get
            {
                if (((this.objectId == -1) 
                            && (this.PdfObject != null)))
                {
                    return this.PdfObject.ade;
                }
                return this.generation;
            }
        }
        
        /// <summary>
        /// A reference whose Id is 0 or less writes nothing; object 12 with generation 0 writes "12
        /// 0 R".
        /// </summary>
        internal override void Write(ref PdfWriter a, ref XRefTable e)
        {
            if ((this.Id > 0))
            {
                a.afl(string.Format("{0} {1} R", this.Id, this.Generation));
            }
        }
        
        internal void SetIds(int a, int b)
        {
            this.objectId = a;
            this.generation = b;
        }
        
        /// <summary>
        /// The clone keeps objectId -1 when the original has it, along with the same PdfObject, so
        /// it follows that object just as the original does.
        /// </summary>
        internal override PdfData Clone()
        {
            PdfObjectReference a = new PdfObjectReference(this.objectId, this.generation);
            a.PdfObject = this.PdfObject;
            return a;
        }
    }
}
