/*
 * A placeholder PdfObject that writes nothing: Write is empty, Close only marks the object closed,
 * and IsModified reads and writes the inherited modified field directly.
 */
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    internal class NullPdfObject : PdfObject
    {
        #region Internal Constructors
        internal NullPdfObject() { }
        #endregion

        #region Public Methods
        public override void Write(ref PdfStreamWriter pdf) { }
        #endregion

        #region Public Properties
        public override bool IsModified
        {
            get
            {
                return modified;
            }
            set
            {
                modified = value;
            }
        }
        #endregion

        #region Internal Methods
        public override void Close(ref PdfStreamWriter pdf)
        {
            // Later Close calls return here, so closing more than once changes nothing.
            if (this.IsClosed)
                return;

            closed = true;
        } 
        #endregion
    }
}
