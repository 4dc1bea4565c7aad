using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// A generic indirect object: a dictionary, a stream (dictionary and StreamBytes) or another
	/// value (Data). The reader makes one for every object it loads that no richer class wraps;
	/// new ones are written whole by Write.
	/// </summary>
	public class PdfResource : PdfObject
	{
		public PdfResource(DocumentBase document) : base(document)
		{
		}

		/// <summary>
		/// A copy with its own dictionary and value, for import into another document; stream bytes
		/// are set by the caller.
		/// </summary>
		internal PdfResource Clone()
		{
			PdfResource copy = new PdfResource(this.document);
			copy.dictionary = (PdfDictionary)this.dictionary.Clone();
			if (this.Data != null)
			{
				copy.Data = this.Data.Clone();
			}
			copy.pendingOffset = this.pendingOffset;
			copy.SetObjectIds(this.ObjectNumber, this.generation);
			return copy;
		}

		/// <summary>
		/// Writes the object with its number: the value, or the dictionary followed by the stream
		/// when there are stream bytes (Length set to the written count, encrypted when the
		/// document is).
		/// </summary>
		public override void Write(ref PdfStreamWriter writer)
		{
			if (this.ObjectNumber == 0)
			{
				this.Register(this.document);
			}
			PdfEncryption encryption = this.document != null ? this.document.encryption : null;
			if (encryption != null)
			{
				encryption.SetObjectIds(this.ObjectNumber, this.generation);
			}
			this.document.SetObjectOffset(this.ObjectNumber, (int)writer.Position);
			writer.WriteLine(string.Format("{0} {1} obj", this.ObjectNumber, this.generation));
			byte[] bytes = this.StreamBytes;
			if (bytes != null)
			{
				if (encryption != null)
				{
					bytes = encryption.EncryptBytes(bytes, bytes.Length);
				}
				this.dictionary.AddOrUpdate("Length", new PdfNumber(bytes.Length));
				this.dictionary.Write(ref writer, ref encryption);
				writer.WriteStringCrLf("stream");
				writer.WriteBytesWithLength(bytes, bytes.Length);
				writer.WriteStringCrLf(string.Empty);
				writer.WriteLine("endstream");
			}
			else if (this.Data != null)
			{
				this.Data.Write(ref writer, ref encryption);
				writer.WriteLine();
			}
			else
			{
				this.dictionary.Write(ref writer, ref encryption);
			}
			writer.WriteLine("endobj");
			this.closed = true;
		}

		/// <summary>
		/// An object read from a file is written by the editor's save (WriteObject), so only a new one
		/// is written here.
		/// </summary>
		public override void Close(ref PdfStreamWriter writer)
		{
			if (this.IsClosed || !this.IsNew)
			{
				return;
			}
			this.Write(ref writer);
		}
	}
}
