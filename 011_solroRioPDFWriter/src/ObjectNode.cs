/*
 * Holds a PDF object with a flag marking it as a root and a list of child nodes, which starts
 * empty.
 */
using System.Collections.Generic;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// A PDF object node with its child nodes.
    /// </summary>
    internal class ObjectNode
    {
        internal bool isRoot;
        internal PdfObject pdfObject;
        internal List<ObjectNode> children;

        internal ObjectNode(PdfObject pdfObject, bool isRoot)
        {
            this.pdfObject = pdfObject;
            this.isRoot = isRoot;
            this.children = new List<ObjectNode>();
        }

        internal int ObjectNumber
        {
            // Reads straight through to the wrapped object, so pdfObject must not be null.
            get { return this.pdfObject.ObjectNumber; }
        }
    }
}
