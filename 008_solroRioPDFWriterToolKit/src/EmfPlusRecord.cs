/*
 * Base of every EMF+ object: it keeps the one-byte ID passed at construction, and subclasses
 * report their kind and render against the parser.
 */
using solroRio.PDFWriter.ToolKit;
using solroRio.PDFWriter;

namespace solroRio.PDFWriter.ToolKit {
	internal abstract class EmfPlusRecord {
		private byte _objectID;

		internal EmfPlusRecord (byte objID) {
			this._objectID = objID;
		}

		internal abstract ElementKind Kind { get; }
		internal abstract void Render (ref EmfPlusParser b);

		internal byte Id { get { return _objectID; } }
	}
	// EOC
}
