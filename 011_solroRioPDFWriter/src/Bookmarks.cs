using System.Collections.Generic;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter.Element
{
    /// <summary>
    /// The document outline's root (/Type /Outlines): holds the top-level bookmarks and writes the
    /// whole outline tree. In the editor it wraps the loaded /Outlines dictionary.
    /// </summary>
    public class BookmarkRoot : PdfObject
    {
        private Bookmarks nodes;
        private PdfObject sourceObject;

        internal BookmarkRoot(DocumentBase doc)
        {
            IsNew = true;
            document = doc;
            nodes = new Bookmarks(this);
        }

        /// <summary>
        /// Wraps the outline dictionary read from an existing document; PDFEditor adds the loaded
        /// bookmarks to Bookmarks().
        /// </summary>
        internal BookmarkRoot(PdfObject template)
        {
            IsNew = false;
            document = template.document;
            dictionary = template.dictionary;
            pendingOffset = template.pendingOffset;
            SetObjectIds(template.ObjectNumber, template.generation);
            sourceObject = template;
            nodes = new Bookmarks(this);
        }

        internal Bookmarks Bookmarks()
        {
            return nodes;
        }

        public override bool IsModified
        {
            get { return modified; }
            set
            {
                modified = value;
                if (sourceObject != null)
                    sourceObject.IsModified = value;
            }
        }

        /// <summary>
        /// Writes the root and every new bookmark; loaded bookmarks get their changed links in
        /// their dictionaries and are written with the other loaded objects.
        /// </summary>
        public override void Write(ref PdfStreamWriter writer)
        {
            Register(document);
            nodes.RegisterAll(document);
            int visible = nodes.VisibleCount();
            if (IsNew)
            {
                PdfEncryption encryption = document.encryption;
                if (encryption != null)
                    encryption.SetObjectIds(ObjectNumber, generation);
                document.SetObjectOffset(ObjectNumber, (int)writer.Position);
                writer.WriteLine(string.Format("{0} 0 obj", ObjectNumber));
                writer.WriteLine("<<");
                writer.WriteLine("/Type /Outlines");
                if (nodes.Count > 0)
                {
                    writer.WriteLine(string.Format("/First {0} 0 R", nodes[0].ObjectNumber));
                    writer.WriteLine(string.Format("/Last {0} 0 R", nodes[nodes.Count - 1].ObjectNumber));
                    writer.WriteLine(string.Format("/Count {0}", visible));
                }
                writer.WriteLine(">>");
                writer.WriteLine("endobj");
            }
            else if (nodes.Count > 0)
            {
                SetDictionaryItem("First", new PdfObjectReference(nodes[0]));
                SetDictionaryItem("Last", new PdfObjectReference(nodes[nodes.Count - 1]));
                SetDictionaryItem("Count", new PdfNumber(visible));
                solroRio.PDFWriter.Bookmarks.WriteDictionaryObject(ref writer, this);
            }
            nodes.WriteAll(ref writer, this);
            closed = true;
        }

        public override void Close(ref PdfStreamWriter writer)
        {
            if (IsClosed)
                return;
            if (IsNew || nodes.HasNew())
                Write(ref writer);
            closed = true;
        }
    }
}

namespace solroRio.PDFWriter
{
    /// <summary>
    /// The bookmarks under the outline root or under one bookmark, in order.
    /// </summary>
    public class Bookmarks
    {
        private readonly List<Bookmark> items = new List<Bookmark>();
        private readonly PdfObject owner;

        internal Bookmarks(PdfObject owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public Bookmark this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>
        /// Adds a bookmark after the last one.
        /// </summary>
        public void Add(Bookmark bookmark)
        {
            Add(bookmark, false);
        }

        /// <summary>
        /// loaded: the bookmark comes from the file being edited and its links stand as they are.
        /// </summary>
        internal void Add(Bookmark bookmark, bool loaded)
        {
            bookmark.parent = owner;
            items.Add(bookmark);
            if (!loaded)
                owner.IsModified = true;
        }

        internal bool HasNew()
        {
            foreach (Bookmark bookmark in items)
            {
                if (bookmark.IsNew || bookmark.Nodes.HasNew())
                    return true;
            }
            return false;
        }

        internal void RegisterAll(DocumentBase doc)
        {
            foreach (Bookmark bookmark in items)
            {
                bookmark.Register(doc);
                bookmark.Nodes.RegisterAll(doc);
            }
        }

        /// <summary>
        /// The number of entries shown when the outline opens: these bookmarks and, below each
        /// open one, its visible entries.
        /// </summary>
        internal int VisibleCount()
        {
            int count = items.Count;
            foreach (Bookmark bookmark in items)
            {
                if (bookmark.Open)
                    count += bookmark.Nodes.VisibleCount();
            }
            return count;
        }

        /// <summary>
        /// Writes a loaded outline object again from its (changed) dictionary.
        /// </summary>
        internal static void WriteDictionaryObject(ref PdfStreamWriter writer, PdfObject obj)
        {
            PdfEncryption encryption = obj.document.encryption;
            if (encryption != null)
                encryption.SetObjectIds(obj.ObjectNumber, obj.generation);
            obj.document.SetObjectOffset(obj.ObjectNumber, (int)writer.Position);
            writer.WriteLine(string.Format("{0} {1} obj", obj.ObjectNumber, obj.generation));
            obj.dictionary.Write(ref writer, ref encryption);
            writer.WriteLine(string.Empty);
            writer.WriteLine("endobj");
        }

        internal void WriteAll(ref PdfStreamWriter writer, PdfObject parent)
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].WriteLinked(ref writer, parent, i > 0 ? items[i - 1] : null, i + 1 < items.Count ? items[i + 1] : null);
            }
        }
    }

    /// <summary>
    /// One outline entry: a title that goes to a page, with bookmarks below it.
    /// </summary>
    public class Bookmark : PdfObject
    {
        private string title;
        private Page page;
        private float top;
        private bool open;
        private Bookmarks nodes;
        internal PdfObject parent;
        internal PdfObject sourceObject;

        /// <summary>
        /// A bookmark to the top of a page.
        /// </summary>
        public Bookmark(string title, Page page)
            : this(title, page, 0f)
        {
        }

        /// <summary>
        /// A bookmark to a page, top being the distance from the page's top edge.
        /// </summary>
        public Bookmark(string title, Page page, float top)
        {
            IsNew = true;
            this.title = title;
            this.page = page;
            this.top = top;
            nodes = new Bookmarks(this);
        }

        internal Bookmark(PdfObject template)
        {
            IsNew = false;
            document = template.document;
            dictionary = template.dictionary;
            pendingOffset = template.pendingOffset;
            SetObjectIds(template.ObjectNumber, template.generation);
            sourceObject = template;
            title = GetString("Title", true);
            int count;
            open = TryGetInt("Count", out count) && count > 0;
            nodes = new Bookmarks(this);
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                if (!IsNew)
                    SetString("Title", value, true);
            }
        }

        public Page Page
        {
            get { return page; }
        }

        public float Top
        {
            get { return top; }
        }

        /// <summary>
        /// Whether the bookmarks below are shown when the outline opens.
        /// </summary>
        public bool Open
        {
            get { return open; }
            set { open = value; }
        }

        public Bookmarks Nodes
        {
            get { return nodes; }
        }

        public override bool IsModified
        {
            get { return modified; }
            set
            {
                modified = value;
                if (sourceObject != null)
                    sourceObject.IsModified = value;
            }
        }

        /// <summary>
        /// Writes a new bookmark with its links, then its children; a loaded one gets changed links
        /// set in its dictionary.
        /// </summary>
        internal void WriteLinked(ref PdfStreamWriter writer, PdfObject parentObject, Bookmark previous, Bookmark next)
        {
            int visible = nodes.VisibleCount();
            if (IsNew)
            {
                PdfEncryption encryption = document.encryption;
                if (encryption != null)
                    encryption.SetObjectIds(ObjectNumber, generation);
                document.SetObjectOffset(ObjectNumber, (int)writer.Position);
                writer.WriteLine(string.Format("{0} 0 obj", ObjectNumber));
                writer.WriteLine("<<");
                writer.Write("/Title ");
                PdfString.WriteString(ref writer, title, encryption);
                writer.WriteLine(string.Empty);
                writer.WriteLine(string.Format("/Parent {0} 0 R", parentObject.ObjectNumber));
                if (previous != null)
                    writer.WriteLine(string.Format("/Prev {0} 0 R", previous.ObjectNumber));
                if (next != null)
                    writer.WriteLine(string.Format("/Next {0} 0 R", next.ObjectNumber));
                if (nodes.Count > 0)
                {
                    writer.WriteLine(string.Format("/First {0} 0 R", nodes[0].ObjectNumber));
                    writer.WriteLine(string.Format("/Last {0} 0 R", nodes[nodes.Count - 1].ObjectNumber));
                    writer.WriteLine(string.Format("/Count {0}", open ? visible : -nodes.Count));
                }
                if (page != null && page.ObjectNumber > 0)
                {
                    writer.WriteLine(string.Format("/Dest [{0} 0 R /XYZ 0 {1} 0]", page.ObjectNumber, PdfNumberFormat.Format(page.Height - top)));
                }
                writer.WriteLine(">>");
                writer.WriteLine("endobj");
            }
            else
            {
                bool changed = false;
                if (next != null && next.IsNew)
                {
                    SetDictionaryItem("Next", new PdfObjectReference(next));
                    changed = true;
                }
                if (nodes.HasNew())
                {
                    SetDictionaryItem("First", new PdfObjectReference(nodes[0]));
                    SetDictionaryItem("Last", new PdfObjectReference(nodes[nodes.Count - 1]));
                    SetDictionaryItem("Count", new PdfNumber(open ? visible : -nodes.Count));
                    changed = true;
                }
                if (changed)
                    Bookmarks.WriteDictionaryObject(ref writer, this);
            }
            nodes.WriteAll(ref writer, this);
        }
    }
}
