using System;
using System.Drawing;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Standard page sizes, in points (1/72 inch).
	/// </summary>
	public enum PageSize
	{
		A3,
		A4,
		A5,
		Letter,
		Legal
	}

	/// <summary>
	/// A page. A new page has a size and a drawing surface (Graphics) whose elements become its
	/// content stream when it is written. A page read by the editor keeps its dictionary; what is
	/// drawn on its Graphics is added as one more content stream over the existing content.
	/// Coordinates on the Graphics start at the top left; InvertY turns them into PDF's bottom-up
	/// ones.
	/// </summary>
	public class Page : PdfObject, IPageTemplate
	{
		private float width;
		private float height;
		private PageRotate rotate = PageRotate.Angle0;
		private RectangleF cropBox = RectangleF.Empty;
		private RectangleF artBox = RectangleF.Empty;
		private PDFGraphics graphics;
		internal Pages Parent;

		public Page(float width, float height)
		{
			this.isNew = true;
			this.width = width;
			this.height = height;
		}

		public Page(PageSize size)
		{
			this.isNew = true;
			SizeF points = GetSize(size);
			this.width = points.Width;
			this.height = points.Height;
		}

		/// <summary>
		/// Wraps a page dictionary read from an existing document; the size comes from its
		/// MediaBox (else A4).
		/// </summary>
		internal Page(PdfObject source)
		{
			this.isNew = false;
			this.document = source.document;
			this.dictionary = source.dictionary;
			this.pendingOffset = source.pendingOffset;
			this.SetObjectIds(source.ObjectNumber, source.generation);
			RectangleF box;
			if (this.TryGetRectangle(PdfKey.MediaBox, 0f, out box))
			{
				this.width = box.Width;
				this.height = box.Height;
			}
			else
			{
				SizeF points = GetSize(PageSize.A4);
				this.width = points.Width;
				this.height = points.Height;
			}
			int degrees;
			if (this.TryGetInt(PdfKey.Rotate, out degrees))
			{
				this.rotate = ToPageRotate(degrees);
			}
		}

		/// <summary>
		/// A copy of a loaded page with its own dictionary (for import into another document).
		/// </summary>
		internal Page Clone()
		{
			Page copy = new Page(this);
			copy.dictionary = (PdfDictionary)this.dictionary.Clone();
			copy.contentStripped = this.contentStripped;
			return copy;
		}

		private static SizeF GetSize(PageSize size)
		{
			switch (size)
			{
				case PageSize.A3:
					return new SizeF(842f, 1191f);
				case PageSize.A5:
					return new SizeF(420f, 595f);
				case PageSize.Letter:
					return new SizeF(612f, 792f);
				case PageSize.Legal:
					return new SizeF(612f, 1008f);
				default:
					return new SizeF(595f, 842f);
			}
		}

		private static PageRotate ToPageRotate(int degrees)
		{
			switch (((degrees % 360) + 360) % 360)
			{
				case 90:
					return PageRotate.Angle90;
				case 180:
					return PageRotate.Angle180;
				case 270:
					return PageRotate.Angle270;
				default:
					return PageRotate.Angle0;
			}
		}

		public float Width
		{
			get { return this.width; }
		}

		public float Height
		{
			get { return this.height; }
		}

		public DocumentBase Document
		{
			get { return this.document; }
		}

		public bool UseColors
		{
			get { return true; }
		}

		/// <summary>
		/// Setting it on a loaded page updates its /Rotate entry.
		/// </summary>
		public PageRotate PageRotate
		{
			get { return this.rotate; }
			set
			{
				this.rotate = value;
				if (!this.isNew)
				{
					this.SetDictionaryItem(PdfKey.Rotate, new PdfNumber((int)value));
				}
			}
		}

		/// <summary>
		/// The page's media box, top-down (Y measured from the top).
		/// </summary>
		public RectangleF MediaBox
		{
			get { return this.GetBox(PdfKey.MediaBox, new RectangleF(0f, 0f, this.width, this.height)); }
		}

		/// <summary>
		/// Empty when the page has none.
		/// </summary>
		public RectangleF CropBox
		{
			get { return this.GetBox(PdfKey.CropBox, this.cropBox); }
			set { this.cropBox = value; }
		}

		/// <summary>
		/// Empty when the page has none.
		/// </summary>
		public RectangleF ArtBox
		{
			get { return this.GetBox(PdfKey.ArtBox, this.artBox); }
			set { this.artBox = value; }
		}

		private RectangleF GetBox(string key, RectangleF newPageValue)
		{
			if (this.isNew)
			{
				return newPageValue;
			}
			RectangleF box;
			if (this.TryGetRectangle(key, this.height, out box))
			{
				return box;
			}
			return RectangleF.Empty;
		}

		/// <summary>
		/// The drawing surface of the page.
		/// </summary>
		public PDFGraphics Graphics
		{
			get
			{
				if (this.graphics == null)
				{
					this.graphics = new PDFGraphics(this);
				}
				return this.graphics;
			}
		}

		/// <summary>
		/// Turns a top-down y into PDF's bottom-up one (and back): 100 on a page 792 high gives 692.
		/// </summary>
		public float InvertY(float y)
		{
			return this.height - y;
		}

		/// <summary>
		/// Draws a template's elements on this page after its own (the batch template of
		/// PDFMerge); a null template changes nothing.
		/// </summary>
		public void Copy(PDFGraphics template)
		{
			if (template == null || template.Elements.Count == 0)
			{
				return;
			}
			this.Graphics.Elements.AddRange(template.Elements);
			this.IsModified = true;
		}

		/// <summary>
		/// Hands each text shown in this page's content streams to the evaluator and writes the
		/// replacements it returns back into the content (TextRewriter).
		/// </summary>
		public void ReplaceText(PdfTextEvaluator evaluator)
		{
			new TextRewriter(this, evaluator).ProcessContent();
		}

		/// <summary>
		/// Writes the page's content stream and the page object. A loaded page is written only
		/// when it was changed; what is drawn on it becomes one more content stream, the
		/// existing content saved and restored around it (q ... Q).
		/// </summary>
		public override void Write(ref PdfStreamWriter writer)
		{
			if (this.ObjectNumber == 0)
			{
				this.Register(this.document);
			}
			if (this.isNew)
			{
				this.WriteNewPage(ref writer);
			}
			else
			{
				this.WriteLoadedPage(ref writer);
			}
			this.closed = true;
		}

		/// <summary>
		/// The editor's save: a new page is written whole; on a loaded page only what was drawn
		/// is written (as a new content stream, its resources merged into the page dictionary),
		/// and the editor then writes the changed dictionary with its other changed objects.
		/// </summary>
		public override void Close(ref PdfStreamWriter writer)
		{
			if (this.IsClosed)
			{
				return;
			}
			if (this.isNew)
			{
				this.Write(ref writer);
				return;
			}
			this.WriteOverlay(ref writer);
			this.closed = true;
		}

		/// <summary>
		/// The resource context the page's elements register their fonts, images ... in: the
		/// document's object store, with this page as the one drawn on.
		/// </summary>
		private à88 CreateResources()
		{
			DocumentResources store = this.document.objectStore;
			return new à88(this, this.Graphics, ref store);
		}

		private void WriteNewPage(ref PdfStreamWriter writer)
		{
			à88 resources = this.CreateResources();
			int contentNumber = this.WriteContent(ref writer, ref resources, false);
			PdfEncryption encryption = this.document.encryption;
			if (encryption != null)
			{
				encryption.SetObjectIds(this.ObjectNumber, 0);
			}
			this.document.SetObjectOffset(this.ObjectNumber, (int)writer.Position);
			writer.WriteLine(string.Format("{0} 0 obj", this.ObjectNumber));
			writer.WriteLine("<<");
			writer.WriteLine("/Type /Page");
			if (this.Parent != null)
			{
				writer.WriteLine(string.Format("/Parent {0} 0 R", this.Parent.ObjectNumber));
			}
			writer.WriteLine(string.Format("/MediaBox [0 0 {0} {1}]", PdfNumberFormat.Format(this.width), PdfNumberFormat.Format(this.height)));
			this.WriteBox(ref writer, PdfKey.CropBox, this.cropBox);
			this.WriteBox(ref writer, PdfKey.ArtBox, this.artBox);
			if (this.rotate != PageRotate.Angle0)
			{
				writer.WriteLine(string.Format("/Rotate {0}", (int)this.rotate));
			}
			PDFGraphics.WriteResources(writer, resources);
			if (contentNumber > 0)
			{
				writer.WriteLine(string.Format("/Contents {0} 0 R", contentNumber));
			}
			à593 annots = resources.à594;
			if (annots.Count > 0)
			{
				writer.Write("/Annots [");
				for (int i = 0; i < annots.Count; i++)
				{
					writer.Write(string.Format("{0} 0 R ", annots[i].ObjectNumber));
				}
				writer.WriteLine("]");
			}
			// Entries set through SetDictionaryItem (for example /StructParents) are written too,
			// except the ones written above.
			foreach (string key in this.dictionary.Items.Keys)
			{
				PdfData value = this.dictionary.Items[key];
				if (value == null || Array.IndexOf(WrittenKeys, key) >= 0)
				{
					continue;
				}
				writer.Write("/" + key + " ");
				value.Write(ref writer, ref encryption);
				writer.WriteLine();
			}
			writer.WriteLine(">>");
			writer.WriteLine("endobj");
		}

		private static readonly string[] WrittenKeys = { "Type", "Parent", "MediaBox", "CropBox", "ArtBox", "Rotate", "Resources", "Contents", "Annots" };

		private void WriteBox(ref PdfStreamWriter writer, string key, RectangleF box)
		{
			if (box.IsEmpty)
			{
				return;
			}
			writer.WriteLine(string.Format("/{0} {1}", key, PdfNumberFormat.FormatRect(box.Left, this.InvertY(box.Bottom), box.Right, this.InvertY(box.Top))));
		}

		/// <summary>
		/// Writes the Graphics elements as a content stream object and returns its number, 0 when
		/// there is nothing drawn. The resources the elements use are registered in resources.
		/// With wrap set the stream starts by restoring the state saved before the existing
		/// content ("Q"), so it draws in the page's own coordinates.
		/// </summary>
		private int WriteContent(ref PdfStreamWriter writer, ref à88 resources, bool wrap)
		{
			if (this.graphics == null || this.graphics.Elements.Count == 0)
			{
				return 0;
			}
			à14 content = new à14();
			if (wrap)
			{
				content.WriteLine("Q");
			}
			this.graphics.à55(ref resources, ref content);
			if (this.document.Compress)
			{
				content.Compress();
			}
			int number = this.document.AllocateObjectNumber();
			WriteStreamObject(ref writer, this.document, number, content.Content, content.Compressed);
			return number;
		}

		/// <summary>
		/// Writes "n 0 obj &lt;&lt;/Length ..&gt;&gt; stream .. endstream endobj", encrypted when the
		/// document is.
		/// </summary>
		private static void WriteStreamObject(ref PdfStreamWriter writer, DocumentBase document, int number, byte[] data, bool compressed)
		{
			PdfEncryption encryption = document.encryption;
			if (encryption != null)
			{
				encryption.SetObjectIds(number, 0);
				data = encryption.EncryptBytes(data, data.Length);
			}
			document.SetObjectOffset(number, (int)writer.Position);
			writer.WriteLine(string.Format("{0} 0 obj", number));
			writer.WriteLine(string.Format(compressed ? "<</Length {0} /Filter /FlateDecode>>" : "<</Length {0}>>", data.Length));
			writer.WriteStringCrLf("stream");
			writer.WriteBytesWithLength(data, data.Length);
			writer.WriteStringCrLf(string.Empty);
			writer.WriteLine("endstream");
			writer.WriteLine("endobj");
		}

		/// <summary>
		/// A loaded page written whole (PDFMerge): what was drawn, then the page dictionary.
		/// </summary>
		private void WriteLoadedPage(ref PdfStreamWriter writer)
		{
			this.WriteOverlay(ref writer);
			PdfEncryption encryption = this.document.encryption;
			if (encryption != null)
			{
				encryption.SetObjectIds(this.ObjectNumber, this.generation);
			}
			this.document.SetObjectOffset(this.ObjectNumber, (int)writer.Position);
			writer.WriteLine(string.Format("{0} {1} obj", this.ObjectNumber, this.generation));
			this.dictionary.Write(ref writer, ref encryption);
			writer.WriteLine("endobj");
		}

		/// <summary>
		/// Writes what was drawn on a loaded page as a content stream after its own ("q" before
		/// the existing streams, "Q" and the new content after) and merges its resources and
		/// annotations into the page dictionary. Nothing drawn changes nothing.
		/// </summary>
		private void WriteOverlay(ref PdfStreamWriter writer)
		{
			if (this.graphics != null && this.graphics.Elements.Count > 0)
			{
				à88 resources = this.CreateResources();
				int contentNumber = this.WriteContent(ref writer, ref resources, true);
				int saveNumber = this.document.AllocateObjectNumber();
				WriteStreamObject(ref writer, this.document, saveNumber, new byte[] { (byte)'q', 10 }, false);
				PdfArray contents = new PdfArray();
				contents.Add(new PdfObjectReference(saveNumber, 0));
				PdfData existing = this.GetDictionaryItem("Contents");
				if (existing is PdfArray)
				{
					contents.Items.AddRange(((PdfArray)existing).Items);
				}
				else if (existing != null)
				{
					contents.Add(existing);
				}
				contents.Add(new PdfObjectReference(contentNumber, 0));
				this.SetDictionaryItem("Contents", contents);
				DocumentBase document = this.document;
				bool modified = false;
				MergeResources(ref document, ref this.dictionary, ref resources, ref modified);
				à593 annots = resources.à594;
				if (annots.Count > 0)
				{
					PdfArray annotArray = this.GetArray(PdfKey.Annots);
					for (int i = 0; i < annots.Count; i++)
					{
						annotArray.Add(new PdfObjectReference(annots[i].ObjectNumber, 0));
					}
					this.SetDictionaryItem(PdfKey.Annots, annotArray);
				}
				this.graphics.Elements.Clear();
			}
		}

		/// <summary>
		/// Adds the resources registered in resources (fonts, ExtGStates, images and form
		/// XObjects, colour spaces, patterns, shadings, layers) to a page dictionary's /Resources,
		/// under their resource names. An indirect /Resources is loaded and copied into the page,
		/// so the shared object stays unchanged. modified is set when an entry was added.
		/// </summary>
		internal static void MergeResources(ref DocumentBase document, ref PdfDictionary pageDictionary, ref à88 resources, ref bool modified)
		{
			PdfDictionary target = null;
			PdfData current = pageDictionary[PdfKey.Resources];
			if (current is PdfDictionary)
			{
				target = (PdfDictionary)current;
			}
			else if (current is PdfObjectReference)
			{
				PdfObject loaded = XRefReader.LoadObject(((PdfObjectReference)current).ObjectNumber(), document);
				if (loaded != null && loaded.dictionary != null)
				{
					target = (PdfDictionary)loaded.dictionary.Clone();
				}
			}
			if (target == null)
			{
				target = new PdfDictionary();
			}
			bool added = false;
			added |= MergeCategory(document, target, "Font", resources.à599, null);
			added |= MergeCategory(document, target, "ExtGState", resources.à597, null);
			added |= MergeCategory(document, target, "XObject", resources.à598, resources.à1539);
			added |= MergeCategory(document, target, "ColorSpace", resources.à601, resources.à602);
			added |= MergeCategory(document, target, "Pattern", resources.à605, resources.à604);
			added |= MergeCategory(document, target, "Shading", resources.à603, null);
			PDFLayers layers = resources.à600;
			if (layers.Size > 0)
			{
				PdfDictionary properties = GetCategory(document, target, "Properties");
				for (int i = 0; i < layers.Size; i++)
				{
					properties.AddOrUpdate("L" + layers[i].ObjectNumber, new PdfObjectReference(layers[i].ObjectNumber, 0));
				}
				added = true;
			}
			if (added || !(current is PdfDictionary))
			{
				pageDictionary.AddOrUpdate(PdfKey.Resources, target);
			}
			if (added)
			{
				modified = true;
			}
		}

		private static bool MergeCategory(DocumentBase document, PdfDictionary resources, string category, à593 first, à593 second)
		{
			bool added = false;
			foreach (à593 list in new à593[] { first, second })
			{
				if (list == null || list.Count == 0)
				{
					continue;
				}
				PdfDictionary entries = GetCategory(document, resources, category);
				for (int i = 0; i < list.Count; i++)
				{
					PdfObject item = list[i];
					string name = item is PDFImage ? ((PDFImage)item).r : (item.ObjectName ?? item.Name);
					if (string.IsNullOrEmpty(name))
					{
						continue;
					}
					entries.AddOrUpdate(name, new PdfObjectReference(item.ObjectNumber, 0));
					added = true;
				}
			}
			return added;
		}

		/// <summary>
		/// The sub-dictionary of a resource category, made direct (an indirect one is copied).
		/// </summary>
		private static PdfDictionary GetCategory(DocumentBase document, PdfDictionary resources, string category)
		{
			PdfData value = resources[category];
			PdfDictionary result = null;
			if (value is PdfDictionary)
			{
				result = (PdfDictionary)value;
			}
			else if (value is PdfObjectReference)
			{
				PdfObject loaded = XRefReader.LoadObject(((PdfObjectReference)value).ObjectNumber(), document);
				if (loaded != null && loaded.dictionary != null)
				{
					result = (PdfDictionary)loaded.dictionary.Clone();
				}
			}
			if (result == null)
			{
				result = new PdfDictionary();
			}
			resources.AddOrUpdate(category, result);
			return result;
		}
	}
}
