using System.Collections.Generic;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// An object stream (/Type /ObjStm) read from a file: it holds the objects stored in it, each
	/// found by its number. When one of them changes, the stream is written anew from them.
	/// </summary>
	internal class PdfObjStream : PdfObject
	{
		private List<PdfObject> objects = new List<PdfObject>();

		internal PdfObjStream(DocumentBase document) : base(document)
		{
		}

		internal int Count
		{
			get { return this.objects.Count; }
		}

		internal void Add(PdfObject item)
		{
			this.objects.Add(item);
		}

		/// <summary>
		/// The stored object with that number, or null.
		/// </summary>
		internal PdfObject GetObject(int objectNumber)
		{
			foreach (PdfObject item in this.objects)
			{
				if (item.ObjectNumber == objectNumber)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Writes the stream: N pairs "number offset", then each object's value or dictionary,
		/// Flate-compressed, encrypted as one stream when the document is encrypted.
		/// </summary>
		public override void Write(ref PdfStreamWriter writer)
		{
			PdfEncryption none = null;
			MemoryStreamWriter header = new MemoryStreamWriter();
			PdfStreamWriter body = new MemoryStreamWriter();
			foreach (PdfObject item in this.objects)
			{
				header.Write(string.Format("{0} {1} ", item.ObjectNumber, body.Position));
				if (item.Data != null)
				{
					item.Data.Write(ref body, ref none);
				}
				else
				{
					item.dictionary.Write(ref body, ref none);
				}
				body.WriteLine();
			}
			int first = (int)header.Length;
			header.WriteBytesWithLength(((MemoryStreamWriter)body).Buffer, (int)body.Position);
			MemoryStreamWriter data = Helper.CompressBytes(header.Buffer, (int)header.Length);
			byte[] bytes = data.Content;
			PdfEncryption encryption = this.document.encryption;
			if (encryption != null)
			{
				encryption.SetObjectIds(this.ObjectNumber, this.generation);
				bytes = encryption.EncryptBytes(bytes, bytes.Length);
			}
			this.document.SetObjectOffset(this.ObjectNumber, (int)writer.Position);
			writer.WriteLine(string.Format("{0} {1} obj", this.ObjectNumber, this.generation));
			writer.WriteLine(string.Format("<</Type /ObjStm /N {0} /First {1} /Filter /FlateDecode /Length {2}>>", this.objects.Count, first, bytes.Length));
			writer.WriteStringCrLf("stream");
			writer.WriteBytesWithLength(bytes, bytes.Length);
			writer.WriteStringCrLf(string.Empty);
			writer.WriteLine("endstream");
			writer.WriteLine("endobj");
			this.closed = true;
		}

		public override void Close(ref PdfStreamWriter writer)
		{
			if (this.IsClosed)
			{
				return;
			}
			this.Write(ref writer);
		}
	}
}
