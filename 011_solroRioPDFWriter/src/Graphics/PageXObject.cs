using System.Collections.Generic;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter.Graphics
{
	/// <summary>
	/// A page turned into a form XObject: its content streams joined into the form's stream, its
	/// resources and media box kept, so it can be drawn on another page (PDFGraphics.DrawXObject).
	/// </summary>
	public class PageXObject : PdfObject
	{
		private Page page;
		private List<PdfObject> contents = new List<PdfObject>();
		private bool compress;

		/// <summary>
		/// Takes the page's content streams (loaded from the page's document when the page was
		/// read from a PDF) and its resources; a page of another document gets its resources
		/// imported into document. With compress the joined stream is Flate-encoded.
		/// </summary>
		public PageXObject(Page page, DocumentBase document, bool compress)
		{
			this.page = page;
			this.document = document;
			this.compress = compress;
			this.IsNew = true;
			PdfData data = page.GetDictionaryItem("Contents");
			if (data is PdfObjectReference)
			{
				this.AddContent((PdfObjectReference)data);
			}
			else if (data is PdfArray)
			{
				foreach (PdfData item in ((PdfArray)data).Items)
				{
					if (item is PdfObjectReference)
					{
						this.AddContent((PdfObjectReference)item);
					}
				}
			}
			PdfData resources = page.GetDictionaryItem("Resources");
			if (resources is PdfObjectReference)
			{
				PdfObject loaded = XRefReader.LoadObject(((PdfObjectReference)resources).ObjectNumber(), page.document);
				resources = loaded != null ? loaded.dictionary : null;
			}
			PdfDictionary dictionary = resources as PdfDictionary;
			if (dictionary != null && page.document != document && document is PDFEditor)
			{
				// Object numbers in the copy are renumbered into the target document.
				dictionary = (PdfDictionary)dictionary.Clone();
				PDFEditor editor = (PDFEditor)document;
				PDFEditor.ImportObjectDictionary(ref editor, dictionary.Items, page.document);
			}
			this.resources = dictionary;
		}

		private PdfDictionary resources;

		private void AddContent(PdfObjectReference reference)
		{
			PdfObject content = reference.target ?? XRefReader.LoadObject(reference.ObjectNumber(), this.page.document);
			if (content != null)
			{
				this.contents.Add(content);
			}
		}

		/// <summary>
		/// The decoded bytes of a content stream.
		/// </summary>
		private byte[] ContentBytes(PdfObject content)
		{
			byte[] data = content.StreamBytes;
			if (data == null && !content.IsNew)
			{
				data = PDFEditor.ReadStreamData(content.ObjectNumber, content, content.document, true, false);
			}
			if (data != null && content.dictionary != null && content.GetDictionaryItem("Filter") != null)
			{
				data = Helper.ApplyFilters(data, content.dictionary, content.document);
			}
			return data;
		}

		/// <summary>
		/// The content-stream objects drawn by the form, in order.
		/// </summary>
		public List<PdfObject> Contents
		{
			get { return this.contents; }
		}

		public float Width
		{
			get { return this.page.Width; }
		}

		public float Height
		{
			get { return this.page.Height; }
		}

		public override void Write(ref PdfStreamWriter writer)
		{
			if (this.closed)
			{
				return;
			}
			à14 content = new à14();
			foreach (PdfObject part in this.contents)
			{
				byte[] data = part != null ? this.ContentBytes(part) : null;
				if (data != null)
				{
					content.WriteBytes(data);
					content.WriteLine();
				}
			}
			if (this.compress)
			{
				content.Compress();
			}
			PdfEncryption encryption = this.document.encryption;
			if (encryption != null)
			{
				encryption.SetObjectIds(this.ObjectNumber, 0);
			}
			this.document.SetObjectOffset(this.ObjectNumber, (int)writer.Position);
			writer.WriteLine(string.Format("{0} 0 obj", this.ObjectNumber));
			writer.WriteLine(string.Format("<< /Type /XObject /Subtype /Form /BBox [0 0 {0} {1}]",
				PdfNumberFormat.Format(this.page.Width, false), PdfNumberFormat.Format(this.page.Height, false)));
			if (this.resources != null)
			{
				writer.Write("/Resources ");
				PdfData resources = this.resources;
				resources.Write(ref writer, ref encryption);
				writer.WriteLine();
			}
			int length = encryption != null ? encryption.GetEncryptedLength((int)content.Position) : (int)content.Position;
			writer.WriteLine(string.Format("/Length {0}{1} >>", length, content.Compressed ? " /Filter /FlateDecode" : string.Empty));
			content.WriteStream(writer, this.ObjectNumber, encryption);
			writer.WriteLine("endobj");
			this.closed = true;
		}
	}
}
