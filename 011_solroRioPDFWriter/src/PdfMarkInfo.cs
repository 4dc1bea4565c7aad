using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
	public class PdfMarkInfo :
		 PdfObject
	{
		private PdfObject source;

		public PdfMarkInfo()
		 : base()
		{
			this.isNewObject = true;
			base.dictionary = new PdfDictionary();
		}

		public override void Write(ref PdfStreamWriter writer)
		{
			// The offset is taken before the "obj" header is written, so the cross-reference entry
			// points at the header.
			base.document.SetObjectOffset(ObjectNumber, (int)writer.Position);
			PdfEncryption encryption = base.document.Encryption;
			writer.WriteLine(string.Format("{0} 0 obj", (object)ObjectNumber));
			if (encryption != null)
			{
				// Object number and generation 0 are set before the dictionary is written, so its
				// strings are encrypted for this object.
				encryption.SetObjectIds(ObjectNumber, 0);
			}
			base.dictionary.Write(ref writer, ref encryption);
			writer.WriteLine("endobj");
		}

		internal PdfMarkInfo(PdfObject original)
		{
			this.isNewObject = false;
			base.document = original.document;
			base.dictionary = original.dictionary;
			base.pendingOffset = original.pendingOffset;
			base.SetObjectIds(original.ObjectNumber, original.generation);
			// Kept so that setting IsModified here also marks the wrapped object.
			this.source = original;
		}

		internal PdfMarkInfo Clone()
		{
			PdfMarkInfo pdfMarkInfo = new PdfMarkInfo()
			{
				isNewObject = this.isNewObject,
				document = base.document,
				dictionary = (PdfDictionary)base.dictionary.Clone(),
				pendingOffset = base.pendingOffset,
			};
			pdfMarkInfo.SetObjectIds(base.ObjectNumber, this.generation);
			// The clone has no source, so changing its IsModified never reaches this object.
			pdfMarkInfo.source = (PdfObject)null;
			pdfMarkInfo.closed = false;
			pdfMarkInfo.extraData = base.extraData;
			return pdfMarkInfo;
		}

		public override bool IsModified
		{
			get
			{
				if (!this.isModified)
				{
					this.isModified = true;
				}
				return this.isModified;
			}
			set
			{
				this.isModified = value;
				if (this.source != null)
				{
					this.source.IsModified = value;
				}
			}
		}

		public override void Close(ref PdfStreamWriter writer)
		{
			if (this.IsClosed)
				return;
			if (!this.isNewObject)
			{
				bool isModified = this.IsModified;
			}
			this.closed = true;
		}
	}
}
