using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// The trailer dictionary of a document. A new document's trailer is written by
	/// DocumentBase.WriteXRefTable; a loaded one holds the file's entries (Root, Info, Encrypt, ID,
	/// Prev, XRefStm), which the editor reads here and updates before writing it back.
	/// </summary>
	internal class PdfTrailer : PdfObject
	{
		internal PdfTrailer(DocumentBase document, bool isNew) : base(document)
		{
			this.isNew = isNew;
		}

		internal PdfObjectReference RootRef()
		{
			return this.GetObjectRef("Root");
		}

		internal PdfObjectReference InfoRef()
		{
			return this.GetObjectRef(PdfKey.Info);
		}

		internal PdfObjectReference EncryptRef()
		{
			return this.GetObjectRef(PdfKey.Encrypt);
		}

		/// <summary>
		/// The byte offset of the previous cross-reference section, or 0 when there is none.
		/// </summary>
		internal int PreviousOffset()
		{
			int offset;
			if (this.TryGetInt("Prev", out offset))
			{
				return offset;
			}
			return 0;
		}

		/// <summary>
		/// The bytes of the first string of the ID array, or null when the trailer has no ID.
		/// </summary>
		internal byte[] GetDocumentId()
		{
			PdfData data = this.GetDictionaryItem("ID");
			if (data == null || data.DataType != PdfDataType.Array)
			{
				return null;
			}
			PdfArray array = (PdfArray)data;
			if (array.Items.Count == 0 || !(array.Items[0] is PdfString))
			{
				return null;
			}
			return PdfString.GetBytes((PdfString)array.Items[0]);
		}
	}
}
