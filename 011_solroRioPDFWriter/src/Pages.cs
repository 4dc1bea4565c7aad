using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// The page tree. A new document's tree holds its pages in order (Add) and writes them with
	/// itself. A tree read by the editor keeps its dictionary (/Kids, /Count); the editor works on
	/// the flat list of its pages (PageList: one PageContext per page, holding the page and the tree
	/// node it hangs in), and adding, inserting, deleting and moving pages update both.
	/// </summary>
	public class Pages : PdfObject
	{
		private PageCollection pages = new PageCollection();
		internal PdfObjectList PageList;
		internal Pages Parent;

		internal Pages(DocumentBase document) : base(document)
		{
			this.isNew = true;
		}

		/// <summary>
		/// Wraps a /Type /Pages dictionary read from an existing document.
		/// </summary>
		internal Pages(PdfObject source)
		{
			this.isNew = false;
			this.document = source.document;
			this.dictionary = source.dictionary;
			this.pendingOffset = source.pendingOffset;
			this.SetObjectIds(source.ObjectNumber, source.generation);
		}

		/// <summary>
		/// The number of pages: a new document's pages, else the editor's flat list (or the
		/// tree's /Count before the tree is read).
		/// </summary>
		public int Count
		{
			get
			{
				if (this.isNew && this.PageList == null)
				{
					return this.pages.Count;
				}
				if (this.PageList != null)
				{
					return this.PageList.Count;
				}
				int count;
				return this.TryGetInt(PdfKey.Count, out count) ? count : 0;
			}
		}

		/// <summary>
		/// The page at a 0-based index.
		/// </summary>
		public Page this[int index]
		{
			get
			{
				if (this.isNew && this.PageList == null)
				{
					return this.pages[index];
				}
				return this.PageList[index].CurrentPage;
			}
		}

		/// <summary>
		/// Adds a page at the end of a new document. In single-pass mode the document header is
		/// written when the first page comes.
		/// </summary>
		public void Add(Page page)
		{
			if (page == null)
			{
				return;
			}
			page.SetDocument(this.document);
			page.Parent = this;
			this.pages.Add(page);
			this.document.Prepare();
		}

		/// <summary>
		/// A new tree: writes its pages, then itself (/Kids, /Count). A tree of the editor writes
		/// its dictionary.
		/// </summary>
		public override void Write(ref PdfStreamWriter writer)
		{
			if (this.ObjectNumber == 0)
			{
				this.Register(this.document);
			}
			PdfEncryption encryption = this.document.encryption;
			if (this.isNew)
			{
				PdfArray kids = this.GetArray(PdfKey.Kids);
				for (int i = 0; i < this.pages.Count; i++)
				{
					Page page = this.pages[i];
					page.SetDocument(this.document);
					page.Parent = this;
					page.Write(ref writer);
					kids.Add(new PdfObjectReference(page.ObjectNumber, 0));
				}
				this.dictionary.AddOrUpdate(PdfKey.Type, new PdfName("Pages"));
				this.dictionary.AddOrUpdate(PdfKey.Kids, kids);
				this.dictionary.AddOrUpdate(PdfKey.Count, new PdfNumber(kids.Items.Count));
			}
			if (encryption != null)
			{
				encryption.SetObjectIds(this.ObjectNumber, this.generation);
			}
			this.document.SetObjectOffset(this.ObjectNumber, (int)writer.Position);
			writer.WriteLine(string.Format("{0} {1} obj", this.ObjectNumber, this.generation));
			this.dictionary.Write(ref writer, ref encryption);
			writer.WriteLine("endobj");
			this.closed = true;
		}

		/// <summary>
		/// The editor's save: a new tree is written whole; a loaded one is written by the editor
		/// with its other changed objects (its cross-reference entry points at this tree).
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
			}
			this.closed = true;
		}

		/// <summary>
		/// Reads the tree below this node into list, in page order: a /Pages kid is read as a
		/// subtree, any other kid as a page.
		/// </summary>
		internal void ReadPages(Pages parent, PDFEditor editor, ref PdfObjectList list)
		{
			this.Parent = parent;
			if (parent == null)
			{
				XrefEntry root = ((DocumentBase)editor).xrefTable.GetEntry(this.ObjectNumber);
				if (root != null)
				{
					root.Target = this;
				}
			}
			PdfArray kids = this.GetArray(PdfKey.Kids);
			foreach (PdfData kid in kids.Items)
			{
				PdfObjectReference reference = kid as PdfObjectReference;
				if (reference == null)
				{
					continue;
				}
				PdfObject node = XRefReader.LoadObject(reference.ObjectNumber(), editor);
				if (node == null)
				{
					continue;
				}
				PdfName type = node.GetDictionaryItem(PdfKey.Type) as PdfName;
				if (type != null && type.RawData == "Pages")
				{
					Pages subtree = new Pages(node);
					XrefEntry entry = ((DocumentBase)editor).xrefTable.GetEntry(reference.ObjectNumber());
					if (entry != null)
					{
						entry.Target = subtree;
					}
					subtree.ReadPages(this, editor, ref list);
					continue;
				}
				Page page = editor.ResolvePage(reference);
				if (page != null)
				{
					page.Parent = this;
					list.AddItem(new PageContext(reference, page, this));
				}
			}
		}

		/// <summary>
		/// Adds a page after the last one (editor).
		/// </summary>
		internal void AddPage(PDFEditor editor, Page page)
		{
			this.InsertPage(editor, page, this.Count);
		}

		/// <summary>
		/// Inserts a page after page pageNumber (1-based; 0 puts it first). A page of another
		/// document is imported; a new page is numbered in the editor's document.
		/// </summary>
		internal void InsertPage(PDFEditor editor, Page page, int pageNumber)
		{
			if (pageNumber < 0)
			{
				pageNumber = 0;
			}
			if (pageNumber > this.Count)
			{
				pageNumber = this.Count;
			}
			Pages tree = this;
			int kidIndex = -1;
			if (pageNumber > 0)
			{
				PageContext previous = this.PageList[pageNumber - 1];
				tree = previous.PageTree;
				kidIndex = tree.IndexOfKid(previous.Reference.ObjectNumber()) + 1;
			}
			else if (this.Count > 0)
			{
				PageContext first = this.PageList[0];
				tree = first.PageTree;
				kidIndex = tree.IndexOfKid(first.Reference.ObjectNumber());
			}
			if (!page.IsNew && page.document != null && page.document != editor)
			{
				page = PDFEditor.ImportPage(page, editor, tree, false);
			}
			else
			{
				// A new page is written whole when the editor closes its pages; its number's entry
				// keeps no target, so the editor's pass over changed objects does not write it again.
				page.SetDocument(editor);
				page.Register(editor);
				page.SetDictionaryItem(PdfKey.Parent, new PdfObjectReference(tree.ObjectNumber, tree.generation));
			}
			page.Parent = tree;
			PdfObjectReference reference = new PdfObjectReference(page.ObjectNumber, page.generation);
			reference.target = page;
			PdfArray kids = tree.GetArray(PdfKey.Kids);
			if (kidIndex < 0 || kidIndex > kids.Items.Count)
			{
				kidIndex = kids.Items.Count;
			}
			kids.Items.Insert(kidIndex, reference);
			tree.SetDictionaryItem(PdfKey.Kids, kids);
			tree.AddToCount(1);
			if (this.PageList == null)
			{
				this.PageList = new PdfObjectList();
			}
			this.PageList.InsertItem(pageNumber, new PageContext(reference, page, tree));
		}

		/// <summary>
		/// Removes page pageNumber (1-based); a number outside the document changes nothing.
		/// </summary>
		internal void DeletePage(int pageNumber)
		{
			if (this.PageList == null || pageNumber < 1 || pageNumber > this.PageList.Count)
			{
				return;
			}
			PageContext context = this.PageList[pageNumber - 1];
			Pages tree = context.PageTree;
			PdfArray kids = tree.GetArray(PdfKey.Kids);
			int index = tree.IndexOfKid(context.Reference.ObjectNumber());
			if (index >= 0)
			{
				kids.Items.RemoveAt(index);
				tree.SetDictionaryItem(PdfKey.Kids, kids);
				tree.AddToCount(-1);
			}
			this.PageList.RemoveAt(pageNumber - 1);
		}

		/// <summary>
		/// Moves page from (1-based) so that it becomes page to.
		/// </summary>
		internal void MovePage(int from, int to)
		{
			if (this.PageList == null || from < 1 || from > this.PageList.Count || to < 1 || to > this.PageList.Count || from == to)
			{
				return;
			}
			PageContext context = this.PageList[from - 1];
			this.DeletePage(from);
			Pages tree = this;
			int kidIndex;
			if (to - 1 < this.PageList.Count)
			{
				PageContext next = this.PageList[to - 1];
				tree = next.PageTree;
				kidIndex = tree.IndexOfKid(next.Reference.ObjectNumber());
			}
			else
			{
				PageContext last = this.PageList[this.PageList.Count - 1];
				tree = last.PageTree;
				kidIndex = tree.IndexOfKid(last.Reference.ObjectNumber()) + 1;
			}
			PdfArray kids = tree.GetArray(PdfKey.Kids);
			if (kidIndex < 0 || kidIndex > kids.Items.Count)
			{
				kidIndex = kids.Items.Count;
			}
			kids.Items.Insert(kidIndex, context.Reference);
			tree.SetDictionaryItem(PdfKey.Kids, kids);
			tree.AddToCount(1);
			context.CurrentPage.Parent = tree;
			context.CurrentPage.SetDictionaryItem(PdfKey.Parent, new PdfObjectReference(tree.ObjectNumber, tree.generation));
			this.PageList.InsertItem(to - 1, new PageContext(context.Reference, context.CurrentPage, tree));
		}

		private int IndexOfKid(int objectNumber)
		{
			PdfArray kids = this.GetArray(PdfKey.Kids);
			for (int i = 0; i < kids.Items.Count; i++)
			{
				PdfObjectReference reference = kids.Items[i] as PdfObjectReference;
				if (reference != null && reference.ObjectNumber() == objectNumber)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Changes /Count of this node and of every node above it.
		/// </summary>
		private void AddToCount(int change)
		{
			for (Pages node = this; node != null; node = node.Parent)
			{
				int count;
				if (!node.TryGetInt(PdfKey.Count, out count))
				{
					count = 0;
				}
				node.SetDictionaryItem(PdfKey.Count, new PdfNumber(count + change));
			}
		}
	}
}
