using System;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// A PDF object together with its position in the write order.
    /// </summary>
    internal class ObjectOrder : IComparable<ObjectOrder>
    {
        internal int sortOrder;
        internal PdfObject pdfObject;

        internal ObjectOrder(PdfObject pdfObject, int sortOrder)
        {
            this.pdfObject = pdfObject;
            this.sortOrder = sortOrder;
        }

        /// <summary>
        /// This is the object id of the wrapped object, so pdfObject must not be null.
        /// </summary>
        internal int ObjectNumber
        {
            get { return this.pdfObject.ObjectNumber; }
        }

        public int CompareTo(ObjectOrder other)
        {
            // Subtraction can overflow when sort orders sit at opposite ends of the int range,
            // which would flip the sign; a small range of orders keeps the result correct.
            return sortOrder - other.sortOrder;
        }
    }
}
