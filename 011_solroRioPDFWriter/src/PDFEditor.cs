/*
 * Loads an existing PDF from a file, a stream or a freshly generated blank document into an
 * editable object model, then writes it back either as a full rewrite or as an incremental update
 * appended to the original bytes. ReadPdfCore drives loading. It builds the cross-reference
 * reader, then loads the trailer-driven objects: encryption, catalog, form, bookmarks, page tree,
 * fields and info. The source reader stays open afterwards, because unchanged objects are read or
 * copied from it later. Save closes objects in dependency order, walks the cross-reference table
 * to rewrite modified objects through WriteObject and byte-copy the others, and ends with a table
 * or stream xref. Static helpers import pages and objects from other documents, flatten annotation
 * appearances, and detect or strip JavaScript actions.
 */
using System;
using System.Data;
using System.Text;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Web;
using System.Text.RegularExpressions;
using System.Globalization;

using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Form;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// This class let user read existed pdf file and edit content.
    /// </summary>
    public class PDFEditor : DocumentBase
    {
        #region fields
        /// <summary>
        /// Reader over the source bytes. It stays open after ReadPdfCore returns, because lazy
        /// object loads, ReadStreamData, CopyObject, WriteObject and incremental saves all seek
        /// back into the source; Close releases it.
        /// </summary>
        private StreamReader2 reader;
        /// <summary>
        /// Pieces that Save concatenates in a fixed order, passes through PdfTextEncoder.FixString
        /// and writes as the third comment line of a fully rewritten file.
        /// </summary>
        private static string[] headerParts;
        internal Dictionary<string, FontBase> resourceCache = new Dictionary<string, FontBase>();
        /// <summary>
        /// Set by the first Close, so repeated calls, including the one at the end of every Save,
        /// close the reader only once.
        /// </summary>
        private bool closed = false;

        internal new à593 xrefTable;
        /// <summary>
        /// For each source document, maps source object numbers to the entries of their copies in
        /// this editor. It is keyed by the source document's hash code as text, so importing the
        /// same object twice reuses the first copy instead of duplicating it.
        /// </summary>
        private Dictionary<string, XrefEntry[]> loadedPdfPages = new Dictionary<string, XrefEntry[]>();
        /// <summary>
        /// Maps a /Type name to a dictionary key that ImportObject deletes from matching source
        /// objects before copying them; MergeAnnots seeds it with Annot mapped to P.
        /// </summary>
        private Dictionary<string, string> excludeInfoTypeKeys = new Dictionary<string, string>();
        #endregion

        #region private fields for readPdfBase
        /// <summary>
        /// Bytes of the keyword endobj, kept as ints so CopyUntilEndObj can compare them directly
        /// with ReadRawByte, which returns -1 at the end of input.
        /// </summary>
        private static int charE;
        private static int charN;
        private static int charD;
        private static int charO;
        private static int charB;
        private static int charJ;
        #endregion

        #region patterns for search javascript only in stream
        /// <summary>
        /// Built on first use by InitJavascriptNameChars. Row i holds the i-th letter of JavaScript
        /// and the two hex digits of that letter's #xx escape in a PDF name; row 4 also serves
        /// IsJsName for the S of JS.
        /// </summary>
        private static Dictionary<int, char[]> javascriptNameChars;

        /// <summary>
        /// Finds a name token made of a slash followed by J, or its escape #4A, and then any run of
        /// the letters, digits and # that can spell JavaScript or JS. Group 1 is the name without
        /// the slash, which IsJsName and IsJavaScriptName then check exactly.
        /// </summary>
        private static Regex javascriptNamePattern = new Regex("\\s*/(J[avScript#0-9]+|#4A[avScript#0-9]+)", RegexOptions.Compiled);
        #endregion

        /// <summary>
        /// Fills the static lookup values once, before any instance or static member of the class
        /// is used.
        /// </summary>
        static PDFEditor()
        {
            charE = 'e';
            charN = 'n';
            charD = 'd';
            charO = 'o';
            charB = 'b';
            charJ = 'j';

            // Stored as escaped characters; Save only concatenates and re-encodes them.
            headerParts = new string[] { "\x00d1\x00c5\x00c7\x00ac\x00d6\x00f3\x00e8", "\x00e5\x00e3\x00c0\x00f4\x00f5\x00ee\x00d5", "\x00f3\x00e0\x00e2\x00ea\x00a1\x00cd\x00f5\x00e5", "\x00d2\x00c8\x00ce\x00cf\x00a8", "\x00af\x00a1\x00a9\x00c4\x00d7\x00c0\x00cd\x00d4\x00c0", "\x00f5\x00e4\x00f3\x00af\x00cf\x00c4\x00d5\x00a1", "\x00d5\x00c8\x00ce\x00cf\x00a1\x00d7\x00c4\x00d3" };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFEditor"/> class.
        /// </summary>
        public PDFEditor() : this(EditorMode.b)
        {
            // Runs after the internal constructor. Only this public path creates the object store,
            // so code using the internal constructor must set objectStore itself before fonts,
            // fields or Save touch it.
            base.objectStore = new DocumentResources(this);
        }

        internal PDFEditor(EditorMode mode)
            : base(mode)
        {
            // Kept locally; ReadPdfCore and ImportPage compare it with EditorMode.c to change how
            // forms are handled.
            this.documentMode = mode;
            // A per-instance stamp; FlattenPage embeds the page document's stamp in the XObject
            // names it generates.
            base.fileId = Helper.UniqueFileStamp();
        }

        #region PDFDocument Property

        /// <summary>
        /// Gets all the pages in existing document.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Pages Pages
        {
            get { return base.Pages; }
        }

        /// <summary>
        /// Gets count of pages in existing document.
        /// </summary>
        public int PageCount
        {
            get { return base.pages.Count; }
        }

        /// <summary>
        /// Get or set the document’s page mode, 
        /// specifying how to display the document on exiting 
        /// the full-screen mode.
        /// </summary>
        public override PageMode PageMode
        {
            get
            {
                // Falls back to UseNone when the catalog has no /PageMode, when the entry isn't a
                // name, or when Enum.Parse rejects it. The parse is case-sensitive, so a
                // lower-case usenone also falls back.
                PageMode uSeNone = PageMode.UseNone;
                PdfData dictionaryItem = base.catalog.GetDictionaryItem(PdfKey.PageMode);
                if ((dictionaryItem != null) && (dictionaryItem.DataType == PdfDataType.Name))
                {
                    try
                    {
                        uSeNone = (PageMode)Enum.Parse(typeof(PageMode), dictionaryItem.RawData);
                    }
                    catch
                    {
                        uSeNone = PageMode.UseNone;
                    }
                }
                return uSeNone;

            }
            set    
            {
                // Does nothing before a document is loaded. The enum member's name is written
                // verbatim as the PDF name, so PageMode.UseNone becomes /UseNone.
                if (base.catalog != null)
                {
                    base.catalog.SetDictionaryItem(PdfKey.PageMode, new PdfName(value.ToString()));
                }
            }
        }

        /// <summary>
        /// Get or set a flag specifying whether to hide the 
        /// viewer application’s tool bars when the document is active.
        /// </summary>
        public override bool HideToolbar
        {
            get
            {
                // Reads the catalog flag through ParseObjectRef, and reads false when there is no
                // catalog. The other viewer flags below follow the same pattern with their own
                // keys.
                return ((base.catalog != null) && base.catalog.ParseObjectRef(PdfKey.HideToolbar));
            }
            set
            {
                if (base.catalog != null)
                {
                    // Writes the value through the catalog's GetString overload that takes the key
                    // and the bool.
                    base.catalog.GetString(PdfKey.HideToolbar, value);
                }
            }
        }

        /// <summary>
        /// Get or set a flag specifying whether to hide the viewer 
        /// application’s menu bar when the document is active.
        /// </summary>
        public override bool HideMenubar
        {
            get
            {
                return ((base.catalog != null) && base.catalog.ParseObjectRef(PdfKey.HideMenubar));
            }
            set
            {
                if (base.catalog != null)
                {
                    base.catalog.GetString(PdfKey.HideMenubar, value);
                }
            }
        }

        /// <summary>
        /// Get or set a flag specifying whether to hide user interface 
        /// elements in the document’s window (such as scroll bars and 
        /// navigation controls), leaving only the document’s contents displayed.
        /// </summary>
        public override bool HideWindowUI
        {
            get
            {
                return ((base.catalog != null) && base.catalog.ParseObjectRef(PdfKey.HideWindowUI));
            }
            set
            {
                if (base.catalog != null)
                {
                    base.catalog.GetString(PdfKey.HideWindowUI, value);
                }
            }
        }

        /// <summary>
        /// Get or set a flag specifying whether to resize the document’s window to
        /// fit the size of the first displayed page.
        /// </summary>
        public override bool FitWindow
        {
            get
            {
                return ((base.catalog != null) && base.catalog.ParseObjectRef(PdfKey.FitWindow));
            }
            set
            {
                if (base.catalog != null)
                {
                    base.catalog.GetString(PdfKey.FitWindow, value);
                }
            }
        }

        /// <summary>
        /// Get or set a flag specifying whether to position the document’s window in the
        /// center of the screen.
        /// </summary>
        public override bool CenterWindow
        {
            get
            {
                return ((base.catalog != null) && base.catalog.ParseObjectRef(PdfKey.CenterWindow));
            }
            set
            {
                if (base.catalog != null)
                {
                    base.catalog.GetString(PdfKey.CenterWindow, value);
                }
            }
        }

        /// <summary>
        /// Get or set a flag specifying whether the window’s title bar should
        /// display the document title taken from the Title entry of the document
        /// information dictionary, rather than the name of the PDF file.
        /// </summary>
        public override bool DisplayDocTitle
        {
            get
            {
                return ((base.catalog != null) && base.catalog.ParseObjectRef(PdfKey.DisplayDocTitle));
            }
            set
            {
                if (base.catalog != null)
                {
                    base.catalog.GetString(PdfKey.DisplayDocTitle, value);
                }
            }
        }

        /// <summary>
        /// Get or set The document’s page mode, specifying how to display the
        /// document on exiting full-screen mode. This entry is meaningful 
        /// only if the value of the PageMode entry is FullScreen; 
        /// it shall be ignored otherwise.
        /// </summary>
        public override PageMode NonFullScreenPageMode
        {
            get
            {
                PageMode uSeNone = PageMode.UseNone;
                // Looks the entry up in /ViewerPreferences rather than in the catalog itself. A
                // missing dictionary, a missing or non-name entry, or an unknown name all yield
                // UseNone.
                PdfDictionary preferences = base.catalog.ViewerPreferences;
                if (preferences != null)
                {
                    PdfData data = preferences[PdfKey.NonFullScreenPageMode];
                    if ((data != null) && (data.DataType == PdfDataType.Name))
                    {
                        try
                        {
                            uSeNone = (PageMode)Enum.Parse(typeof(PageMode), data.RawData);
                        }
                        catch
                        {
                            uSeNone = PageMode.UseNone;
                        }
                    }
                }
                return uSeNone;

            }
            set
            {
                if (base.catalog != null)
                {
                    // SetViewerPreferenceItem places the entry under the catalog's viewer
                    // preferences, not directly in the catalog.
                    base.catalog.SetViewerPreferenceItem(PdfKey.NonFullScreenPageMode,
                        new PdfName(value.ToString()) as PdfData);
                }
            }
        }
        #endregion

        #region PDFInfo

        ///<summary>
        /// Get or set the name of the document. Depending on the conforming 
        /// reader’s user interface, this might be displayed in the 
        /// window’s title bar.
        ///</summary>
        public override string Title
        {
            get
            {
                // A new info object keeps typed properties, while one loaded from the file is read
                // from its dictionary; every info property below uses the same split. With no info
                // object the getter returns null.
                if (this.info != null)
                {
                    if (this.info.IsNew)
                    {
                        return this.info.Title;
                    }
                    else
                    {
                        return (this.info.GetString(PdfKey.Title, true));
                    }
                }
                return null;

            }
            set
            {
                // Assignments are silently ignored when there is no info object.
                if (this.info != null)
                {
                    if (this.info.IsNew)
                    {
                        this.info.Title = value;
                    }
                    else
                    {
                        this.info.SetString(PdfKey.Title,value,true);
                    }
                }
            }
        }

        ///<summary>
        /// Get or set the name of the person who created the document.
        ///</summary>
        public override string Author
        {
            get
            {
                if (this.info != null)
                {
                    if (this.info.IsNew)
                    {
                        return this.info.Author;
                    }
                    else
                    {
                        return (this.info.GetString(PdfKey.Author, true));
                    }
                }
                return null;
            }
            set
            {
                if (this.info != null)
                {
                    if (this.info.IsNew)
                    {
                        this.info.Author = value;
                    }
                    else
                    {
                        this.info.SetString(PdfKey.Author, value, true);
                    }
                }
            }
        }

        ///<summary>
        /// Get or set the subject of the document.
        ///</summary>
        public override string Subject
        {
            get
            {
                if (this.info != null)
                {
                    if (this.info.IsNew)
                    {
                        return this.info.Subject;
                    }
                    else
                    {
                        return (this.info.GetString(PdfKey.Subject, true));
                    }
                }
                return null;

            }
            set
            {
                if (this.info != null)
                {
                    if (this.info.IsNew)
                    {
                        this.info.Subject = value;
                    }
                    else
                    {
                        this.info.SetString(PdfKey.Subject, value, true);
                    }
                }
            }
        }


        ///<summary>
        /// Get or set the keywords associated with the document.
        ///</summary>
        public override string Keywords
        {
            get
            {
                if (this.info != null)
                {
                    if (this.info.IsNew)
                    {
                        return this.info.Keywords;
                    }
                    else
                    {
                        return (this.info.GetString(PdfKey.Keywords, true));
                    }
                }
                return null;
            }
            set
            {
                if (this.info != null)
                {
                    if (this.info.IsNew)
                    {
                        this.info.Keywords = value;
                    }
                    else
                    {
                        this.info.SetString(PdfKey.Keywords, value, true);
                    }
                }
            }
        }

        ///<summary>
        /// Get or set the name of the application (for example, Microsoft Word)
        /// that created the original document, if the document was converted to PDF 
        ///from another form.
        ///</summary>
        public override string Creator
        {
            get
            {
                if (this.info != null)
                {
                    if (this.info.IsNew)
                    {
                        return this.info.Creator;
                    }
                    else
                    {
                        return (this.info.GetString(PdfKey.Creator, true));
                    }
                }
                return null;

            }
            set
            {
                if (this.info != null)
                {
                    if (this.info.IsNew)
                    {
                        this.info.Creator = value;
                    }
                    else
                    {
                        this.info.SetString(PdfKey.Creator, value, true);
                    }
                }
            }
        }

        ///<summary>
        /// Get or set the name of the conforming PDF writer that is producing 
        /// the PDF file.
        ///</summary>
        public override string Producer
        {
            get
            {
                if (this.info != null)
                {
                    if (this.info.IsNew)
                    {
                        return this.info.Producer;
                    }
                    else
                    {
                        return (this.info.GetString(PdfKey.Producer, true));
                    }
                }
                return null;

            }
            set
            {
                if (this.info != null)
                {
                    if (this.info.IsNew)
                    {
                        this.info.Producer = value;
                    }
                    else
                    {
                        this.info.SetString(PdfKey.Producer, value, true);
                    }
                }
            }
        }

        ///<summary>
        /// Get or set the date and time the document was created.
        ///</summary>
        public override DateTime CreationDate
        {
            get
            {
                // With no info object the getter answers the current time, not a stored date. For
                // a loaded dictionary, the stored string is parsed by PdfNumberFormat.ParseDate.
                DateTime now = DateTime.Now;
                if (this.info != null)
                {
                    if (this.info.IsNew)
                    {
                        return this.info.CreationDate;
                    }
                    else
                    {
                        return (PdfNumberFormat.ParseDate(this.info.GetString(PdfKey.CreationDate, false)));
                    }
                }
                return now;

            }
            set
            {
                if (this.info != null)
                {
                    if (this.info.IsNew)
                    {
                        this.info.CreationDate = value;
                    }
                    else
                    {
                        // A loaded dictionary stores the date as text produced by
                        // PdfNumberFormat.FormatDate; the flag passed is false here, unlike the
                        // text properties, which pass true.
                        this.info.SetString(PdfKey.CreationDate, PdfNumberFormat.FormatDate(value), false);
                    }
                }
            }
        }

        ///<summary>
        /// Get or set the date and time the document was most recently modified.
        ///</summary>
        public override DateTime ModDate
        {
            get
            {
                // Same fallback as CreationDate: the current time when no info object exists.
                DateTime now = DateTime.Now;
                if (this.info != null)
                {
                    if (this.info.IsNew)
                    {
                        return this.info.ModDate;
                    }
                    else
                    {
                        return (PdfNumberFormat.ParseDate(this.info.GetString(PdfKey.ModDate, false)));
                    }
                }
                return now;

            }
            set
            {
                if (this.info != null)
                {
                    if (this.info.IsNew)
                    {
                        this.info.ModDate = value;
                    }
                    else
                    {
                        this.info.SetString(PdfKey.ModDate, PdfNumberFormat.FormatDate(value), false);
                    }
                }
            }
        }
        #endregion

        #region bookmarks

        /// <summary>
        /// Gets a collection of bookmarks of document.
        /// </summary>
        /// <value>The bookmarks.</value>
        public override Bookmarks Bookmarks
        {
            get
            {
                // Created lazily and marked new, so Save links it from the catalog's /Outlines.
                // Reading this property on a document without outlines therefore adds an outline
                // root to the output.
                if (base.contentElement == null)
                {
                    base.contentElement = new BookmarkRoot(this);
                    base.contentElement.IsNew = true;
                }
                return base.contentElement.Bookmarks();
            }
        }
        #endregion

        #region layers

        ///<summary>
        ///Gets the layers.
        ///</summary>
        public override PDFLayers Layers
        {
            get { return base.catalog.Layers; }
        }
        #endregion

        /// <summary>
        /// Gets or sets the open action java script. 
        /// If the open action is not java script or other kind of action, 
        /// the get property will return empty.
        /// </summary>
        /// <value>The open action java script.</value>
        public override string OpenActionJavaScript
        {
            get
            {
                // Delegates to the static helper, which returns an empty string unless a
                // JavaScript string is found.
                return GetOpenActionJavaScript(this);
            }
            set
            {
                SetOpenActionJavaScript(value, this);
            }
        }

        /// <summary>
        /// Gets the open action of the document.
        /// </summary>
        /// <value>The open action.</value>
        public override PdfAction OpenAction
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        #region overrided methods

        internal override void Prepare()
        {

        }

        ///<summary>
        /// Add a custom property to information dictionary of PDF document
        ///</summary>
        ///<param name="key">The key of the property</param>
        ///<param name="value">The value of the property</param>
        public override void AddCustomProperty(string key, string value)
        {
            // Custom properties are dropped when there is no info object; after a successful read
            // LoadInfo always supplies one.
            if (this.info != null)
            {
                this.info.AddUserProperty(key, value);
            }
        }
        #endregion

        #region pages

        /// <summary>
        /// Get the page by page number of existed document.
        /// </summary>
        /// <param name="pageNum">The page number</param>
        /// <returns>return an instance of type Page</returns>
        public Page GetPage(int pageNum)
        {
            // Page numbers are 1-based: pageNum 1 reads PageList[0], while 0, negative numbers and
            // numbers past the end return null.
            if (pageNum <= 0 || base.pages == null || base.pages.PageList == null || pageNum > base.pages.PageList.Count)
            {
                return null;
            }
            return base.pages.PageList[pageNum - 1].CurrentPage;
        }

        ///<summary>
        /// add page in to end of existed document.
        ///</summary>
        ///<param name="page">object of Pages or Page</param>
        public void AddPage(Page page)
        {
            // A null page, or an editor with no page tree loaded, is ignored without error;
            // InsertPage, DeletePage and ReOrderPage below guard the page tree the same way.
            if (page == null || base.pages == null)
            {
                return;
            }
            base.pages.AddPage(this, page);
        }

        ///<summary>
        /// insert page after the page by page number.
        ///</summary>
        ///<param name="page">object to be inserted</param>
        ///<param name="pageNum">page number</param>
        public void InsertPage(Page page, int pageNum)
        {
            if (page == null || base.pages == null)
            {
                return;
            }
            base.pages.InsertPage(this, page, pageNum);
        }

        ///<summary>
        /// delete page by page number.
        ///</summary>
        ///<param name="pageNum">page number</param>
        public void DeletePage(int pageNum)
        {
            if (base.pages == null)
            {
                return;
            }
            base.pages.DeletePage(pageNum);
        }

        ///<summary>
        /// reorder pages.
        ///</summary>
        ///<param name="orginalPageNum">original page number</param>
        ///<param name="newPageNum">new page number</param>
        public void ReOrderPage(int orginalPageNum, int newPageNum)
        {
            if (base.pages == null)
            {
                return;
            }
            base.pages.MovePage(orginalPageNum, newPageNum);
        }

        /// <summary>
        /// Turns a page reference into a Page and caches the result so later lookups are direct. It
        /// returns null for a null reference, a number past the table, a missing entry, an
        /// unloadable object, or an object whose /Type is not /Page. In the last case the raw
        /// object is still stored on an entry that was empty.
        /// </summary>
        internal Page ResolvePage(PdfObjectReference reference)
        {
            if (reference == null)
            {
                return null;
            }
            // A reference that already points at a Page skips the table lookup.
            if ((reference.target != null) && (reference.target is Page))
            {
                return (Page)reference.target;
            }
            if (reference.ObjectNumber() > base.xrefTable.Count)
            {
                return null;
            }
            XrefEntry entry = base.xrefTable.GetEntry(reference.ObjectNumber());
            if (entry == null)
            {
                return null;
            }
            Page result = null;
            if ((entry.Target != null) && (entry.Target is Page))
            {
                result = (Page)entry.Target;
                // Cached on the reference, so the next ResolvePage for it returns at once.
                reference.target = result;
            }
            else
            {
                solroRio.PDFWriter.Element.PdfObject po = entry.Target;
                if (po == null)
                {
                    // Loads from the file only when the entry holds no object yet, so a previously
                    // loaded non-page object is reused.
                    po = XRefReader.LoadObject(reference.ObjectNumber(), this);
                    if (po == null)
                    {
                        return null;
                    }
                }
                PdfData data = po.GetDictionaryItem("Type");
                if ((data is PdfName)
                    && (((PdfName)data).RawData == "Page"))
                {
                    // Wraps the loaded object and stores it on the entry. The reference's target
                    // is not set on this path, so the next call goes through the entry again.
                    result = new Page(po);
                    entry.Target = result;
                }
                else if (entry.Target == null)
                {
                    // A non-page object is kept on the entry only when nothing was there before.
                    entry.Target = po;
                }
            }
            return result;
        }
        #endregion

        #region reader information
        ///<summary>
        /// Get the errors when reading pdf.
        ///</summary>
        public ReadErrors ReadErrors
        {
            get
            {
                return this.readErrors;
            }
        }
        #endregion



        #region read pdf

        /// <summary>
        /// Creates the a new pdf document for edit.
        /// </summary>
        public void CreateNewDocument()
        {
            // Defaults to a classic cross-reference table.
            CreateNewDocument(XRefType.Table);
        }

        /// <summary>
        /// Creates a new pdf document for edit with the specified xrefTtype.
        /// </summary>
        /// <param name="xrefType">type of the xref.</param>
        public void CreateNewDocument(XRefType xrefType)
        {
            // Builds a blank document in memory and reads it back, so a new document goes through
            // the same loading path and object model as a file read from disk.
            Document doc = new Document();
            MemoryStream docStream = new MemoryStream();
            doc.Generate(docStream);
            // Uses an empty password and removes signatures; isFileStream is passed as true for
            // this memory stream.
            this.ReadPdfCore(docStream, string.Empty, true, true);
            // Set after ReadPdfCore, which calls base.Initialize, so the requested type is what
            // Save uses.
            base.xrefType = xrefType;
            if (xrefType == XRefType.Stream)
            {
                // Cross-reference streams were introduced in PDF 1.5, so the version is raised to
                // match.
                this.Version = PDFVersion.PDF15;
            }
        }

        /// <summary>
        /// Read the pdf document with specified file name.
        /// </summary>
        /// <param name="fileName">name of the file.</param>
        /// <returns>Return true if success.</returns>
        public bool ReadPdf(string fileName)
        {
            // Uses an empty password and removes signature fields.
            return this.ReadPdf(fileName, string.Empty, true);
        }

        /// <summary>
        /// Open existed pdf document from specified file.
        /// </summary>
        /// <param name="fileName">name of the file.</param>
        /// <param name="password">The password.</param>
        /// <returns>Return true if success.</returns>
        public bool ReadPdf(string fileName, string password)
        {
            return ReadPdf(fileName, password, true);
        }

        /// <summary>
        ///  Open existed pdf document from specified file.
        /// </summary>
        /// <param name="fileName">name of the file.</param>
        /// <param name="password">The password.</param>
        /// <param name="removeSignature">if set to <c>true</c> remove signature.</param>
        /// <returns>Return true if success.</returns>
        public bool ReadPdf(string fileName, string password, bool removeSignature)
        {
            bool flag = false;
            // A missing file returns false without touching readErrors.
            if (!File.Exists(fileName))
            {
                return flag;
            }
            // Code access security demand for read access to this path. It sits outside the try
            // block, so a denied permission throws to the caller before any file is opened.
            FileIOPermission permission = new FileIOPermission(FileIOPermissionAccess.Read, fileName);
            permission.Demand();
            FileStream input = null;
            try
            {
                // FileShare.Read lets other readers open the file. On success the stream is not
                // closed here: the reader built from it keeps reading the file until Close or
                // Save.
                input = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                input.Seek(0L, SeekOrigin.Begin);
                flag = this.ReadPdfCore(input, password, removeSignature, true);
            }
            catch
            {
                // Only a failure closes the stream here. ReadPdfCore turns its own exceptions into
                // false, so this handler covers errors outside that, such as opening the file.
                flag = false;
                if (input != null)
                {
                    input.Close();
                    input.Dispose();
                }
            }
            return flag;
        }

        /// <summary>
        /// Read the pdf from stream.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>Return true if success.</returns>
        public bool ReadPdf(Stream input)
        {
            // Passes a null password rather than the empty string the path overloads use.
            return ReadPdf(input, null, true);
        }

        /// <summary>
        /// Read the pdf from stream.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="password">The password.</param>
        /// <returns>Return true if success.</returns>
        public bool ReadPdf(Stream input, string password)
        {
            return this.ReadPdf(input, password, true);
        }

        /// <summary>
        /// Read the pdf from stream.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="password">The password.</param>
        /// <param name="removeSignature">if set to <c>true</c> [remove signature].</param>
        /// <returns>Return true if success.</returns>
        public bool ReadPdf(Stream input, string password, bool removeSignature)
        {
            // Passes isFileStream as false, unlike the path overloads.
            return this.ReadPdfCore(input, password, removeSignature, false);
        }

        /// <summary>
        /// Resets the read state and loads the whole object model from input. Returns false, with
        /// flags and messages in readErrors, when the input is empty or when the xref, trailer,
        /// encryption or catalog can't be established. Any exception thrown inside the main block
        /// is swallowed and also yields false. The thread culture is switched to the invariant
        /// culture for the duration and restored in finally.
        /// </summary>
        private bool ReadPdfCore(Stream input, string password, bool removeSignature, bool isFileStream)
        {
            bool flag = false;
            this.readErrors.Clear();

            // Null or zero-length input is rejected before the old reader is closed and before
            // base.Initialize runs, so a previously read document stays in place.
            if ((input == null) || (input.Length <= 0L))
            {
                this.readErrors.acr = true;
                this.readErrors.f = this.readErrors.f + "Input Empty";
                return false;
            }
            // A second read on the same editor first releases the previous source.
            if (this.reader != null)
            {
                this.reader.Close();
            }
            base.Initialize();
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // PDF numbers always use a dot as decimal separator; under a culture such as
                // de-DE, culture-sensitive parsing of 1.5 would misread it.
                Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

                this.reader = new StreamReader2(input, isFileStream);

                this.StringHelper = new XRefReader(this, this.reader);

                // SkipWhitespaceNoComments supplies the version. The checks below read
                // base.xrefTable and base.trailer only after this call and SkipInlineImageEnd have
                // run, so these two calls must stay first.
                this.Version = this.StringHelper.SkipWhitespaceNoComments();
                this.StringHelper.SkipInlineImageEnd();
                // Encodes which parts are missing: 1 when only the xref is absent, 2 when only the
                // trailer is absent, and 3 when both are; 0 falls through with no error.
                switch ((((base.xrefTable != null) ? 0 : 1) + ((base.trailer != null) ? 0 : 2)))
                {
                    case 1:
                        {
                            this.readErrors.b = true;
                            this.readErrors.f = this.readErrors.f + "Xref Not Valid ";
                            break;
                        }
                    case 2:
                        {
                            this.readErrors.c = true;
                            this.readErrors.f = this.readErrors.f + "Trailer Not Valid ";
                            break;
                        }
                    case 3:
                        {
                            this.readErrors.b = true;
                            this.readErrors.f = this.readErrors.f + "Xref Not Valid ";
                            this.readErrors.c = true;
                            this.readErrors.f = this.readErrors.f + "Trailer Not Valid ";
                            break;
                        }
                }
                if ((base.xrefTable == null) || (base.trailer == null))
                {
                    return false;
                }

                // Without a file ID, the trailer gets a two-element /ID built from the hex of
                // base.documentId. Otherwise the file's ID becomes documentId, which
                // LoadEncryption later hands to ApplySecurity.
                byte[] idBytes = base.trailer.GetDocumentId();
                if (idBytes == null)
                {
                    PdfArray pairValue = new PdfArray();
                    PdfString secondValue = new PdfString(Helper.BytesToHex(base.documentId), true);
                    pairValue.Add(secondValue);
                    pairValue.Add(secondValue);
                    // Both array elements hold the same PdfString instance.
                    base.trailer.SetDictionaryItem("ID", pairValue);
                }
                else
                {
                    base.documentId = idBytes;
                }
                // Trailer strings are never encrypted in PDF, so the ID must bypass string
                // decryption.
                PdfString.KeepUnencrypted(base.trailer.GetDictionaryItem("ID"));
                
                // Must follow the ID step, because LoadEncryption passes documentId to
                // ApplySecurity.
                base.encryption = this.LoadEncryption(password);
                if (this.readErrors.EncryptorError)
                {
                    return false;
                }
                // From here on, strings read from objects are decrypted when the file is
                // encrypted.
                this.StringHelper.DecryptStrings = base.encryption != null;
                
                base.catalog = this.LoadCatalog();
                
                if (base.catalog == null)
                {
                    this.readErrors.d = true;
                    this.readErrors.f = this.readErrors.f + "Catalog Not Valid ";
                    return false;
                }
                // Drops the catalog's /Perms entry and marks the catalog modified, so Save
                // rewrites it without that entry.
                if (((solroRio.PDFWriter.Element.PdfObject)base.catalog).dictionary != null)
                {
                    ((solroRio.PDFWriter.Element.PdfObject)base.catalog).dictionary.Remove("Perms");
                    base.catalog.IsModified = true;
                }
                this.Form = this.LoadForm();
                if (this.documentMode == EditorMode.c)
                {
                    object annotations = this.Form.ann;
                }

                // An outline root is optional; without one, contentElement stays null until the
                // Bookmarks property creates one.
                base.contentElement = this.LoadBookmarkRoot();
                if (base.contentElement != null)
                {
                    this.LoadBookmarks(base.contentElement);
                }
                // ReadPages flattens the page tree into pageList, which GetPage indexes.
                base.pages = this.LoadPages();
                if (base.pages != null)
                {
                    PdfObjectList pageList = new PdfObjectList();
                    base.pages.ReadPages(null, this, ref pageList);
                    base.pages.PageList = pageList;
                }
                // Fields load after pages because LoadFields resolves each field's /P through
                // ResolvePage and, failing that, searches pages through GetPage.
                if ((this.Form != null) && !this.Form.IsNew)
                {
                    this.LoadFields(this.Form.j(), this.Form.Fields, null);
                    if (removeSignature)
                    {
                        // Signature fields are removed from the tree and /SigFlags is deleted.
                        // Form.changed is then set for every loaded form, whether or not anything
                        // was removed.
                        RemoveSignatureFields(this.Form, this);
                        this.Form.dictionary.Remove("SigFlags");
                    }
                    this.Form.changed = true;
                }
                // LoadInfo never returns null, so the info properties work after any successful
                // read.
                base.info = this.LoadInfo();
                flag = true;
            }
            catch
            {
                // Any exception after validation results in false, with no message added to
                // readErrors.
                flag = false;
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = currentCulture;
            }
            return flag;
        }

        /// <summary>
        /// Follows the trailer's /Root. A missing reference, one beyond the table, or an unloadable
        /// object yields null, which ReadPdfCore reports as an invalid catalog.
        /// </summary>
        private PdfCatalog LoadCatalog()
        {
            PdfObjectReference rootRef = base.trailer.RootRef();
            if (rootRef == null || rootRef.ObjectNumber() > base.xrefTable.Count)
            {
                return null;
            }

            solroRio.PDFWriter.Element.PdfObject pdfObject = XRefReader.LoadObject(rootRef.ObjectNumber(), this);
            if (pdfObject == null)
            {
                return null;
            }
            
            return (new PdfCatalog(pdfObject));
        }

        private Pages LoadPages()
        {
            PdfObjectReference pagesRef = base.catalog.GetPagesRef();
            return this.LoadPageTree(pagesRef);
        }

        /// <summary>
        /// Also used for page subtrees; returns null for a missing or out-of-range reference or an
        /// unloadable object.
        /// </summary>
        internal Pages LoadPageTree(PdfObjectReference reference)
        {
            if (reference == null || reference.ObjectNumber() > base.xrefTable.Count)
            {
                return null;
            }

            solroRio.PDFWriter.Element.PdfObject pdfObject = XRefReader.LoadObject(reference.ObjectNumber(), this);
            if (pdfObject == null)
            {
                return null;
            }
            return (new Pages(pdfObject));
        }

        /// <summary>
        /// Falls back to a fresh PdfInfo bound to this editor when /Info is absent, out of range or
        /// unloadable.
        /// </summary>
        private PdfInfo LoadInfo()
        {
            PdfInfo item = null;
            PdfObjectReference infoRef = base.trailer.InfoRef();
            if ((infoRef == null) || (infoRef.ObjectNumber() > base.xrefTable.Count))
            {
                item = null;
            }
            else
            {
                solroRio.PDFWriter.Element.PdfObject pdfObject = XRefReader.LoadObject(infoRef.ObjectNumber(), this);
                if (pdfObject != null)
                {
                    item = new PdfInfo(pdfObject);
                }
            }
            if (item == null)
            {
                item = new PdfInfo(this);
            }

            return item;
        }

        /// <summary>
        /// Returns null for files without /Encrypt. When /Encrypt resolves, the object is wrapped
        /// in PdfEncryption, stored back on its cross-reference entry, and initialised with the
        /// password and document ID.
        /// </summary>
        private PdfEncryption LoadEncryption(string password)
        {
            PdfObjectReference encryptRef = base.trailer.EncryptRef();
            if (encryptRef == null || encryptRef.ObjectNumber() > base.xrefTable.Count)
            {
                return null;
            }

            solroRio.PDFWriter.Element.PdfObject pdfObject = XRefReader.LoadObject(encryptRef.ObjectNumber(), this);
            if (pdfObject == null)
            {
                return null;
            }
            // A SecurityManager is created on demand, so IsPDFParsed and WriteObject can read its
            // flags for files that were encrypted on input.
            if (this.SecurityManager == null)
            {
                this.SecurityManager = new SecurityManager();
            }
            PdfEncryption item = new PdfEncryption(pdfObject);
            // The /O and /U values of the encryption dictionary are stored as they are and must
            // not pass through string decryption.
            PdfString.KeepUnencrypted(item.GetDictionaryItem("O"));
            PdfString.KeepUnencrypted(item.GetDictionaryItem("U"));
            // Storing the wrapper on the entry is what lets Save find, rewrite or clear this
            // object by its number.
            base.xrefTable.GetEntry(encryptRef.ObjectNumber()).Target = item;
            item.ApplySecurity(password, base.documentId);
            return item;
        }

        /// <summary>
        /// Handles three cases, and the result is never null. An /AcroForm reference that loads
        /// becomes the form and replaces its entry's target. A reference that doesn't load, or
        /// whose number is not below the table count, gives a new empty form. With no reference, an
        /// inline form dictionary in the catalog is adopted as a loaded form; otherwise a new form
        /// is created.
        /// </summary>
        private PdfForm LoadForm()
        {
            PdfForm form = null;
            PdfObjectReference formRef = base.catalog.GetAcroFormRef();
            if (formRef != null)
            {
                solroRio.PDFWriter.Element.PdfObject pdfObject = null;
                if ((formRef.ObjectNumber() < base.xrefTable.Count))
                {
                    pdfObject = XRefReader.LoadObject(formRef.ObjectNumber(), this);
                    if (pdfObject != null)
                    {
                        form = new PdfForm(pdfObject);
                        // The form replaces the raw object on its entry, so Save writes the form.
                        base.xrefTable.GetEntry(formRef.ObjectNumber()).Target = form;
                    }
                }
                if (pdfObject == null)
                {
                    form = new PdfForm(this);
                    form.IsNew = true;
                }
            }
            else
            {
                form = new PdfForm(this);
                PdfData data = base.catalog.GetDictionaryItem(solroRio.PDFWriter.PdfKey.AcroForm);
                if (data != null && data.DataType == PdfDataType.Dictionary)
                {
                    form.dictionary = (PdfDictionary) data;
                    form.IsNew = false;
                    form.e();
                }
                else
                {
                    form.IsNew = true;
                }
            }
            return form;
        }

        /// <summary>
        /// Searches every page's /Annots linearly, whether it is an inline array or an indirect
        /// object holding an array, for a reference to objectNumber. Returns the first page that
        /// lists it, or null. LoadFields uses it when a field's /P doesn't resolve.
        /// </summary>
        private Page FindPageByAnnotReference(int objectNumber)
        {
            Page page = null;
            // count is one past the last page number, because pages are numbered from 1.
            int count = (this.Pages.Count + 1);
            PdfData item = null;
            PdfArray array = null;
            for (int i = 1; i < count; i++)
            {
                page = this.GetPage(i);
                item = page.GetDictionaryItem(solroRio.PDFWriter.PdfKey.Annots);
                if (item != null)
                {
                    array = null;
                    if (item.DataType == PdfDataType.Array)
                    {
                        array = (PdfArray)item;
                    }
                    else
                    {
                        if (item.DataType == PdfDataType.ObjRef)
                        {
                            solroRio.PDFWriter.Element.PdfObject pdfObject = XRefReader.LoadObject(((PdfObjectReference)item).ObjectNumber(), this);
                            if (pdfObject.Data != null && pdfObject.Data is PdfArray)
                            {
                                array = (PdfArray)pdfObject.Data;
                            }
                        }
                    }
                    if (array != null)
                    {
                        List<PdfData> items = array.Items;
                        {
                            int num2 = array.Items.Count;
                            for (int j = 0; j < num2; j++)
                            {
                                item = items[j];
                                // Only references can match; inline annotation dictionaries in
                                // /Annots are passed over.
                                if (item.DataType == PdfDataType.ObjRef)
                                {
                                    if (((PdfObjectReference)item).ObjectNumber() == objectNumber)
                                    {
                                        return page;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the field tree recursively from a list of references, loading each referenced
        /// object once. A field's type comes from /FT, its flags from /Ff and its page from /P;
        /// when /P doesn't resolve, the page is found by searching annotations. Kids of a typed
        /// parent are created as copies of that parent, so they inherit its kind.
        /// </summary>
        private void LoadFields(PdfEntryList fieldRefs, PdfFields fields, PdfField parent)
        {
            if (fieldRefs == null || (fieldRefs.Count == 0))
            {
                return;
            }

            string acroFieldType = string.Empty;
            PdfObjectReference referencePdfData;
            PdfData referenceData;
            Page page;
            int flagValue = 0;
            for (int i = 0; i < fieldRefs.Count; i++)
            {
                // Reset for each field so one field's type or flags never carry over to the next.
                flagValue = 0;
                acroFieldType = null;
                referencePdfData = fieldRefs[i];
                // target is set once a field is built, so a reference that is already linked is
                // skipped; this also ends cycles in the kids graph. Null references and numbers
                // past the table are skipped too.
                if (referencePdfData != null && referencePdfData.target == null && referencePdfData.ObjectNumber() <= base.xrefTable.Count )
                {
                    XrefEntry entry = base.xrefTable.GetEntry(referencePdfData.ObjectNumber());
                    if (entry != null)
                    {
                        solroRio.PDFWriter.Element.PdfObject pdfObject = XRefReader.LoadObject(referencePdfData.ObjectNumber(), this);
                        if (pdfObject != null)
                        {
                            PdfDictionary dictionary = pdfObject.dictionary;
                            if (dictionary != null)
                            {
                                referenceData = dictionary[PdfKey.FT];
                                if (referenceData != null && referenceData.DataType == PdfDataType.Name)
                                {
                                    acroFieldType = referenceData.RawData;
                                }
                                referenceData = dictionary[PdfKey.P];
                                page = null;
                                if (referenceData != null && referenceData.DataType == PdfDataType.ObjRef)
                                {
                                    page = this.ResolvePage((PdfObjectReference)referenceData);
                                    if (page == null)
                                    {
                                        PdfObjectReference reference = (PdfObjectReference)referenceData;
                                        // Searches by the field's own object number, since a
                                        // widget is listed in its page's /Annots. When it is
                                        // found, /P is rewritten to that page and the object is
                                        // marked for rewriting.
                                        page = this.FindPageByAnnotReference(referencePdfData.ObjectNumber());
                                        if ((page != null) && (reference.ObjectNumber() != page.ObjectNumber))
                                        {
                                            reference.SetReference(page.ObjectNumber, page.generation);
                                            pdfObject.IsModified = true;
                                        }
                                    }
                                }
                                referenceData = dictionary[solroRio.PDFWriter.PdfKey.Ff];
                                if (referenceData != null && referenceData.DataType == PdfDataType.Number)
                                {
                                    int flag = 0;
                                    // A non-numeric or unparsable /Ff leaves the flags at 0.
                                    if (Helper.TryParseInt(referenceData.RawData, out flag))
                                    {
                                        flagValue = flag;
                                    }
                                }
                                PdfField field;
                                // A kid of a field that already has a type is made from the
                                // parent, so a terminal widget without its own /FT still gets the
                                // parent's kind.
                                if (parent != null && parent.FieldType != null)
                                {
                                    field = solroRio.PDFWriter.Form.PdfField.CreateFieldCopy(parent, page, this, pdfObject);
                                }
                                else
                                {
                                    field = solroRio.PDFWriter.Form.PdfField.CreateField(acroFieldType, flagValue, page, this, pdfObject);
                                }

                                // Excluded fields are not added, and their kids are not visited.
                                if (field != null && !field.Excluded)
                                {
                                    field._setModified();
                                    fields.b(field);
                                    // Linking the field on both the entry and the reference makes
                                    // Save write the field object, and stops a second visit
                                    // through another reference.
                                    entry.Target = field;
                                    referencePdfData.target = field;
                                    referenceData = field.GetDictionaryItem(solroRio.PDFWriter.PdfKey.AP);
                                    if (referenceData != null)
                                    {
                                        solroRio.PDFWriter.Element.PdfObject po;
                                        PdfDictionary dict = Helper.ResolveDictionary(
                                            referenceData,this, out po);

                                        if (dict != null)
                                        {
                                            referenceData = dict[PdfKey.N];
                                            if ((referenceData != null)
                                               && (referenceData.DataType == PdfDataType.ObjRef))
                                            {
                                                // A normal appearance that points at or past the
                                                // table count would leave a dangling reference, so
                                                // the /N entry is dropped.
                                                if (((PdfObjectReference)referenceData).ObjectNumber() >= base.xrefTable.Count)
                                                {
                                                    dict.Remove(solroRio.PDFWriter.PdfKey.N);
                                                }
                                            }
                                        }
                                    }
                                    // Recurses with this field as parent; GetKids supplies the
                                    // child references and field.Kids receives the results.
                                    this.LoadFields(field.GetKids(), field.Kids, field);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the top-level fields and deletes each signature field whose /V refers to an
        /// in-range object with /Type /Sig. Signature fields without such a value, and kids of
        /// other fields, stay.
        /// </summary>
        private static void RemoveSignatureFields(PdfForm form, DocumentBase document)
        {
            if (form == null)
            {
                return;
            }
            solroRio.PDFWriter.Form.PdfFields Fields = form.Fields;
            {
                solroRio.PDFWriter.Form.PdfField item;
                PdfData data;
                int num = 0;
                // The index advances only when nothing was removed, because RemoveAt shifts the
                // next field into the current slot.
                while (num < Fields.Size)
                {
                    item = Fields[num];
                    if (((item != null)
                        && Helper.StringEquals(((solroRio.PDFWriter.Element.PdfObject)item).GetString(PdfKey.FT, false),
                        solroRio.PDFWriter.PdfKey.Sig, false)))
                    {
                        data = item.GetDictionaryItem(solroRio.PDFWriter.PdfKey.V);
                        if (((data != null)
                            && (data.DataType == PdfDataType.ObjRef)))
                        {
                            PdfObjectReference referenceData = (PdfObjectReference)data;
                            // The value is deleted only when it is in range, has an entry, and
                            // loads as /Type /Sig.
                            if ((referenceData.ObjectNumber() <= document.xrefTable.Count
                                && (document.xrefTable.GetEntry(referenceData.ObjectNumber()) != null)))
                            {
                                solroRio.PDFWriter.Element.PdfObject pdfObject
                                    = XRefReader.LoadObject(referenceData.ObjectNumber(), document);
                                if ((pdfObject != null)
                                    &&(
                                    Helper.StringEquals(
                                    pdfObject.GetString(solroRio.PDFWriter.PdfKey.Type, false),
                                    solroRio.PDFWriter.PdfKey.Sig, false)
                               ) )
                                {
                                    // Clearing both entries keeps the signature value and the
                                    // field itself out of the output.
                                    document.xrefTable.SetEntry(referenceData.ObjectNumber(), null);
                                    document.xrefTable.SetEntry(item.ObjectNumber, null);
                                    // The widget leaves its page's /Annots too (it pointed at the freed object).
                                    if (item.Page != null)
                                    {
                                        PdfArray annots = item.Page.GetArray(PdfKey.Annots);
                                        annots.Items.RemoveAll(a => a is PdfObjectReference && ((PdfObjectReference)a).ObjectNumber() == item.ObjectNumber);
                                        item.Page.SetDictionaryItem(PdfKey.Annots, annots);
                                    }
                                    Fields.RemoveAt(num);
                                    continue;
                                }
                            }
                        }
                    }
                    num++;
                }
            }

            return;
        }

        /// <summary>
        /// Follows /Outlines; returns null when it is absent, out of range or unloadable, and the
        /// document then has no loaded bookmarks.
        /// </summary>
        private BookmarkRoot LoadBookmarkRoot()
        {
            PdfObjectReference outlinesRef = base.catalog.GetOutlinesRef();
            if (outlinesRef == null || outlinesRef.ObjectNumber() > base.xrefTable.Count)
            {
                return null;
            }

            solroRio.PDFWriter.Element.PdfObject pdfObject = XRefReader.LoadObject(outlinesRef.ObjectNumber(), this);
            if (pdfObject == null)
            {
                return null;
            }

            BookmarkRoot result = new BookmarkRoot(pdfObject);

            return result;
        }

        #region readbookmarks
        /// <summary>
        /// Reads the top-level outline items by following /First and then each item's /Next. Both
        /// /First and /Last must be present and in range, or nothing is loaded. The walk stops at
        /// the first item that fails to load and keeps the items read before it.
        /// </summary>
        private void LoadBookmarks(BookmarkRoot root)
        {
            PdfObjectReference first = base.contentElement.GetObjectRef(PdfKey.First);
            if ((first == null) || (first.ObjectNumber() > base.xrefTable.Count))
            {
                return;
            }
            PdfObjectReference last = base.contentElement.GetObjectRef(PdfKey.Last);
            if ((last == null) || (last.ObjectNumber() > base.xrefTable.Count))
            {
                return;
            }
            Bookmarks nodes = base.contentElement.Bookmarks();
            PdfObjectReference reference = first;
            // The loop also ends at a reference at or past the table count, or at an item without
            // /Next.
            while ((reference != null) && (reference.ObjectNumber() < base.xrefTable.Count))
            {
                Bookmark aBookmark = LoadBookmark(reference, this);
                if (aBookmark == null)
                {
                    return;
                }
                nodes.Add(aBookmark, true);
                reference = aBookmark.GetObjectRef(PdfKey.Next);
            }
            return;
        }

        /// <summary>
        /// Loads one outline item and, depth first, all of its descendants through /First and
        /// /Next. A child that fails to load ends that level, and the item is returned with the
        /// children read so far. Null comes back only when the item itself or its entry is missing.
        /// </summary>
        private static Bookmark LoadBookmark(PdfObjectReference reference, PDFEditor editor)
        {
            DocumentBase document = editor;
            solroRio.PDFWriter.Element.PdfObject pdfObject = XRefReader.LoadObject(reference.ObjectNumber(), editor);
            if (pdfObject == null)
            {
                return null;
            }
            Bookmark bookmark = new Bookmark(pdfObject);
            XrefEntry entry = document.xrefTable.GetEntry(reference.ObjectNumber());
            if (entry == null)
            {
                return null;
            }
            // Registered on the entry before its children are read, so Save writes the Bookmark.
            entry.Target = bookmark;
            reference = bookmark.GetObjectRef(PdfKey.First);
            Bookmarks nodes = bookmark.Nodes;
            while ((reference != null) && (reference.ObjectNumber() < document.xrefTable.Count))
            {
                Bookmark aBookmark = LoadBookmark(reference, editor);
                if (aBookmark == null)
                {
                    return bookmark;
                }
                nodes.Add(aBookmark, true);
                reference = aBookmark.GetObjectRef(PdfKey.Next);
            }
            return bookmark;
        }

        #endregion

        /// <summary>
        /// True when SecurityManager.m is set or the current encryption object is new.
        /// SecurityManager must be non-null when this is called.
        /// </summary>
        internal bool IsPDFParsed()
        {
            bool flag = false;
            if (this.SecurityManager.m)
            {
                flag = true;
            }
            else if ((base.encryption != null) && base.encryption.IsNew)
            {
                flag = true;
            }
            return flag;
        }
        #endregion

        #region save
        ///<summary>
        /// save the pdf file to byte array.
        ///</summary>
        public byte[] SavePDF()
        {
            // Full rewrite into a byte array.
            return SavePDF(false);
        }
        ///<summary>
        /// save the pdf file to byte array.
        ///</summary>
        ///<param name="incrementalUpdate">update incrementally</param>
        public byte[] SavePDF(bool incrementalUpdate)
        {
            // Buffers the whole output in memory, then returns the writer's buffer after flushing.
            MemoryStreamWriter memoryOutput = new MemoryStreamWriter();
            this.Save(memoryOutput, incrementalUpdate);
            memoryOutput.Flush();
            return memoryOutput.Buffer;
        }

        ///<summary>
        ///Saves the PDF file to the specified filename path
        ///</summary>
        ///<param name="filename">The output file path</param>
        public void SavePDF(string filename)
        {
            this.SavePDF(filename, false);
        }
        ///<summary>
        ///Saves the PDF file to the specified filename path,
        ///and support incremental update.
        ///</summary>
        ///<param name="filename">The output file path</param>
        ///<param name="incrementalUpdate">update incrementally</param>
        public void SavePDF(string filename, bool incrementalUpdate)
        {
            // Demands a FileIOPermission built with NoAccess for the path before the file is
            // created.
            FileIOPermission permission= new FileIOPermission(FileIOPermissionAccess.NoAccess,filename);
            permission.Demand();
            // FileMode.Create truncates any existing file. The target must not be the file this
            // editor was read from, because unchanged objects are copied from that source during
            // Save.
            FileStream stream = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
            stream.Seek(0L, SeekOrigin.Begin);
            try
            {
                StreamOutputStream outputStream = new StreamOutputStream(stream);
                this.Save(outputStream, incrementalUpdate);
            }
            finally
            {
                // The file is flushed and closed even when Save throws.
                stream.Flush();
                stream.Close();
                stream.Dispose();
            }
        }


        ///<summary>
        /// save the pdf file to stream.
        ///</summary>
        ///<param name="output">output stream</param>
        public void SavePDF(Stream output)
        {
            this.SavePDF(output, false);
        }
        ///<summary>
        /// save the pdf file to stream.
        ///</summary>
        ///<param name="output">output stream</param>
        ///<param name="incrementalUpdate">update incrementally</param>
        public void SavePDF(Stream output, bool incrementalUpdate)
        {
            // Wraps the caller's stream; the stream is not closed here.
            PdfStreamWriter outputStream = new StreamOutputStream(output);
            this.Save(outputStream, incrementalUpdate);
        }

        ///<summary>
        /// save to Http response stream.
        ///</summary>
        ///<param name="response">the Http response</param>
        ///<param name="filename">The output file name</param>
        public void SaveToResponse(HttpResponse response, string filename)
        {
            // Defaults to inline display and a full rewrite.
            this.SaveToResponse(response, filename, true,false);
        }
        ///<summary>
        /// save to Http response stream.
        ///</summary>
        ///<param name="response">the Http response</param>
        ///<param name="filename">The output file name</param>
        ///<param name="incrementalUpdate">update incrementally</param>
        public void SaveToResponse(HttpResponse response, string filename, bool incrementalUpdate)
        {
            this.SaveToResponse(response, filename, true, incrementalUpdate);
        }
        ///<summary>
        /// save to Http response stream.
        ///</summary>
        ///<param name="response">the Http response</param>
        ///<param name="filename">The output file name</param>
        ///<param name="IsInline">If true, Content-Disposition header will be set to "inline; filename=". Otherwise, this value will be set to "attachment; filename="</param>
        ///<param name="incrementalUpdate">update incrementally</param>
        public void SaveToResponse(HttpResponse response, string filename, bool IsInline, bool incrementalUpdate)
        {
            SaveToResponse(response, filename, IsInline, null,incrementalUpdate);
        }
        ///<summary>
        /// save to Http response stream.
        ///</summary>
        ///<param name="response">the Http response</param>
        ///<param name="filename">The output file name</param>
        ///<param name="IsInline">If true, Content-Disposition header will be set to "inline; filename=". Otherwise, this value will be set to "attachment; filename="</param>
        ///<param name="headers"></param>
        public void SaveToResponse(HttpResponse response, string filename, bool IsInline, NameValueCollection headers)
        {
            SaveToResponse(response, filename, IsInline, headers,false);
        }
        ///<summary>
        /// save to Http response stream.
        ///</summary>
        ///<param name="response">the Http response</param>
        ///<param name="filename">The output file name</param>
        ///<param name="IsInline">If true, Content-Disposition header will be set to "inline; filename=". Otherwise, this value will be set to "attachment; filename="</param>
        ///<param name="headers"></param>
        ///<param name="incrementalUpdate">update incrementally</param>
        public void SaveToResponse(HttpResponse response, string filename, bool IsInline, NameValueCollection headers, bool incrementalUpdate)
        {
            // Builds the complete PDF in memory first, then hands the bytes to the shared response
            // writer.
            byte[] buffer = SavePDF(incrementalUpdate);
            DocumentBase.WritePdfResponse(response, buffer, filename, IsInline, headers);
        }

        /// <summary>
        /// Writes the whole document to output. Objects are closed in dependency order first:
        /// encryption, signature, info, pages and their trees, form fields, outlines, catalog, and
        /// shared resources. The cross-reference table is then walked and each entry is rewritten,
        /// copied or skipped. Last come the xref and the trailer. An incremental save copies the
        /// original bytes verbatim and appends only modified objects and a new xref section.
        /// </summary>
        private void Save(PdfStreamWriter output, bool incrementalUpdate)
        {
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

                // Output always uses compression.
                base.Compress = true;

                Page page;
                // Marks the first page modified, so it is always rewritten even when nothing on it
                // changed.
                if ((base.pages.Count > 0))
                {
                    page = this.GetPage(1);
                    if (page != null)
                    {
                        page.IsModified = true;
                    }
                }
                // flag2 means objects must be re-serialised rather than byte-copied: their source
                // bytes are encrypted (existing encryption), or they must become encrypted (new
                // encryption below).
                bool flag2 = base.encryption != null;
                // Applying encryption changes every string and stream, so an incremental update
                // isn't possible and a full rewrite is forced.
                if (this.SecurityManager != null && this.SecurityManager.UseEncryption == true)
                {
                    incrementalUpdate = false;
                }
                List<int> list = null;
                // list collects the object numbers written in the appended section; incremental
                // sections are always written with a classic table.
                if (incrementalUpdate)
                {
                    list = new List<int>();
                    base.xrefType = XRefType.Table;
                }
                // Reassigns Creator through the property, so the value in info.Creator is written
                // again by the setter's route for the current info object.
                if ((this.info != null) && !incrementalUpdate)
                {
                    this.Creator = this.info.Creator;
                }

                // With no objects there is nothing to save; finally still closes the editor.
                if ((base.xrefTable == null) || (base.xrefTable.Count < 1))
                {
                    return;
                }
            
                if (incrementalUpdate)
                {
                    // The untouched original file comes first; everything below is appended after
                    // it.
                    this.reader.CopyRangeTo(output, 0, this.reader.GetLength());
                }
                else
                {
                    output.WriteLine("%PDF-" + base.GetVersionString());
                    // A comment line of characters above 127, the usual PDF way to mark the file
                    // as binary for transfer tools.
                    output.WriteLine("%\u00e2\u00e3\u00cf\u00d3");
                    output.WriteLine('%' + PdfTextEncoder.FixString(
                        headerParts[0] + headerParts[5] + headerParts[1] + headerParts[2] + headerParts[4] + headerParts[6] + headerParts[3]));
                }
                
                XrefEntry entry;
                solroRio.PDFWriter.Element.PdfObject po;
                int count = base.xrefTable.Count;
                bool flag3 = false;
                // flag3 tells the writers whether the encryption setup has changed. It is true for
                // newly created encryption; otherwise it is true only when IsPDFParsed holds and
                // the existing encryption isn't new.
                if (this.SecurityManager != null && this.SecurityManager.UseEncryption == true)
                {
                    flag2 = true;
                    if (base.encryption == null)
                    {
                        // A new encryption object is registered with the editor and counts as a
                        // changed setup.
                        base.encryption = new PdfEncryption(this);
                        base.encryption.Register(this);
                        flag3 = true;
                    }
                    else
                    {
                        flag3 = this.IsPDFParsed() && !base.encryption.IsNew;
                    }
                    base.encryption.encryptionEnabled = true;
                    base.encryption.SetString(this.SecurityManager.k, this.SecurityManager.j, flag3);

                    // Writing the encryption object here gives it an object number before the
                    // trailer's /Encrypt reference is made.
                    base.encryption.Close(ref output);

                    // /Encrypt in the trailer points at the encryption object's number and
                    // generation.
                    base.trailer.SetDictionaryItem(PdfKey.Encrypt, new PdfObjectReference(base.encryption.ObjectNumber, ((solroRio.PDFWriter.Element.PdfObject)base.encryption).generation));
                }

                else
                {
                    // Saving without encryption: the trailer loses /Encrypt, and a loaded
                    // encryption object is disabled. flag2 stays true for an encrypted source,
                    // which keeps that source's objects from being byte-copied.
                    base.trailer.dictionary.Remove(PdfKey.Encrypt);

                    if (base.encryption != null)
                    {
                        base.encryption.encryptionEnabled = false;
                        // The encryption object's entry is cleared only when its number is within
                        // the table's count at this point, so the old dictionary isn't written.
                        if (base.encryption.ObjectNumber < count)
                        {
                            base.xrefTable.SetEntry(base.encryption.ObjectNumber, null);
                        }
                    }
                }
                // The signature object is registered and written before the other objects; its
                // Close runs only after the xref at the end.
                if (base.digitalSignature != null)
                {
                    base.digitalSignature.Register(this);
                    base.digitalSignature.Write(ref output);
                }

                // Only a new info object is written here and linked from /Info; a loaded one is
                // written by the table walk when modified.
                if ((this.info != null) && this.info.IsNew)
                {
                    this.info.Close(ref output);

                    base.trailer.SetDictionaryItem("Info", new PdfObjectReference(this.info));
                }

                PdfObjectList pageList = base.pages.PageList;
                PageContext context;
                Pages tmpPages = null;
                // Closes each page, and each page tree once per run of consecutive pages that
                // share it. For pages A and B under T1, then C under T2, the order is A, B, C, T1
                // (closed when C changes the tree), then T2 after the loop, then the root.
                for (int i = 0; i < pageList.Count; i++)
                {
                    context = pageList[i];
                    if (context.CurrentPage != null)
                    {
                        context.CurrentPage.Close(ref output);
                        if (tmpPages != context.PageTree)
                        {
                            if (tmpPages != null)
                            {
                                tmpPages.Close(ref output);
                            }
                            tmpPages = context.PageTree;
                        }
                    }
                }
                if (tmpPages != null)
                {
                    tmpPages.Close(ref output);
                }
                base.pages.Close(ref output);

                if (this.Form != null)
                {
                    // For an XFA form, a fixed suffix produced by PdfTextEncoder.FixString is
                    // appended to each non-empty text field value, up to eleven values. The XFA
                    // data is then written back into its PDF object.
                    if ((base.form.GetXFAForm != null))
                    {
                        XfaForm form = base.form.GetXFAForm;
                        XfaField field;
                        string xfatext = PdfTextEncoder.FixString("¡«ÕÓÈÀÍ«");
                        int defaultXfaTextIndex = 0;
                        foreach(XfaElement element in form.fieldsByName.Values)
                        {
                            if (defaultXfaTextIndex > 10)
                            {
                                break;
                            }
                            if (element == null || !(element is XfaField))
                            {
                                continue;
                            }

                            field = (XfaField)element;
                            if (field.ValueType == XfaValueType.Text || field.UIType == XfaUIType.TextEdit)
                            {   
                                if (!Helper.IsNullOrEmpty(field.Value))
                                {
                                    field.Value = field.Value + xfatext;
                                    defaultXfaTextIndex += 1;
                                }
                            }                            
                        }
                        base.form.GetXFAForm.WriteToPdfObject();
                    }

                    // Resolves the form's default font through the object store, writes every
                    // field depth first, then closes the form itself. /AcroForm is pointed at the
                    // form when the form is new or the catalog lacked the entry.
                    if (this.Form.Fields.Size > 0)
                    {
                        this.Form.DefaultFont= base.objectStore.GetFont(this.Form.DefaultFont);
                        PdfFields Fields = this.Form.Fields;
                        for (int i = 0; i < Fields.Size; i++)
                        {
                            this.WriteField(Fields[i], ref output);
                        }
                        base.form.Close(ref output);
                        if (base.form.IsNew || (base.catalog.GetDictionaryItem(PdfKey.AcroForm) == null))
                        {
                            base.catalog.SetDictionaryItem(PdfKey.AcroForm, new PdfObjectReference(base.form.ObjectNumber, base.form.generation));
                        }
                    }
                    else if (!base.form.IsNew)
                    {
                        // A loaded form whose fields were all removed (removeSignature) still gets its /Fields rewritten.
                        base.form.Close(ref output);
                    }

                }

                // A new outline root, or one the catalog doesn't reference, is linked from
                // /Outlines after being written.
                if (base.contentElement != null)
                {
                    base.contentElement.Close(ref output);
                    if (base.contentElement.IsNew || (base.catalog.GetDictionaryItem(PdfKey.Outlines) == null))
                    {
                        base.catalog.SetDictionaryItem(PdfKey.Outlines, new PdfObjectReference(base.contentElement.ObjectNumber, base.contentElement.generation));
                    }
                }

                // The catalog is closed after every object it may point to has its number.
                base.catalog.Close(ref output);
                // Shared resources gathered in the object store, such as the fonts resolved above,
                // are written after the pages and fields that use them.
                à593 resourceObjects = base.objectStore.GetObjects();
                for (int i = 0; i < resourceObjects.Count; i++ )
                {
                    resourceObjects[i].Close(ref output);
                }
                // Re-read because the closes above may have allocated new object numbers.
                count = base.xrefTable.Count;
                // Starts at 1, because object 0 is the head of the free list and is never written
                // as an object.
                for (int num4 = 1; num4 < count; num4++)
                {
                    
                    entry = base.xrefTable.GetEntry(num4);
                    // Several kinds of entries are skipped: null entries, entries marked Dirty
                    // (such as JavaScript actions found by RemoveJavascript), entries inside an
                    // object stream whose object hasn't changed, and empty entries with no object.
                    // In-stream entries are listed as type 2 by WriteXrefStream.
                    if (((entry == null || entry.Dirty || ((entry.HasStreamIndex() && !(entry.Target != null && (entry.Target.IsModified || entry.Target.changed || entry.Target.skipCache))) || (entry.IsEmptyEntry() && entry.Target == null)))))
                    {
                        continue;
                    }

                    po = entry.Target;
                    if (po != null)
                    {
                        // Modified objects are always written; Close runs first only for objects
                        // not already marked changed.
                        if (((po.IsModified || po.changed) || po.skipCache))
                        {
                            if (!po.changed)
                            {
                                po.Close(ref output);
                            }
                            // Passes flag3, so stream data read from the source is decrypted when
                            // the encryption setup changed.
                            this.WriteObject(po, num4, entry, output, flag3);
                            if (list != null)
                            {
                                list.Add(num4);
                            }
                        }
                       
                        else if (!incrementalUpdate)
                        {
                            // An unchanged object is left out of an incremental section, since it
                            // is already in the copied original. In a full rewrite it is
                            // re-serialised when encryption is involved, and byte-copied
                            // otherwise.
                            if (flag2)
                            {

                                this.WriteObject(po, num4, entry, output, flag3);
                            }
                            else
                            {

                                this.CopyObject(num4, entry, output);
                            }
                        }
                    }
                    else if (incrementalUpdate)
                    {
                        // Free entries are recorded so the appended xref lists them as free.
                        if ((entry.IsFreeEntry() && (list != null)))
                        {
                            list.Add(num4);
                        }
                    }
                        
                    else if (flag2)
                    {
                        // Loads the object when needed so it can be written through the encryption
                        // path; if it can't be loaded, its raw bytes are copied.
                        if (entry.GetObjectNumber() != -1)
                        {
                            po = (entry.Target != null) ? entry.Target : XRefReader.LoadObjectResolved(num4, this, false);
                            if (po != null)
                            {
                                this.WriteObject(po, num4, entry, output, flag3);
                            }
                            else
                            {
                                this.CopyObject(num4, entry, output);
                            }
                        }
                    }
                    else
                    {
                        this.CopyObject(num4, entry, output);
                    }
                }
                // Both entries describe the source file's xref layout, so they are removed before
                // the new xref is written.
                base.trailer.dictionary.Remove("XRefStm");
                base.trailer.dictionary.Remove("Prev");
        
                if (incrementalUpdate)
                {
                    if (base.xrefType == XRefType.Table)
                    {
                        this.WriteXRefTable(output, -1, -1, list,true);
                    }
                    else
                    {
                        this.WriteXrefStream(output, list,true);
                    }
                    
                }
                else if (base.xrefType == XRefType.Hybrid)
                {
                    // Hybrid files get an xref stream first and then a classic table, which is
                    // given the stream's object number and the offset taken from the stream's
                    // entry.
                    int xrefStreamIndex = this.WriteXrefStream(output,null,false);
                    int tableCount = base.xrefTable.GetEntry(xrefStreamIndex).Offset;
                    this.WriteXRefTable(output, xrefStreamIndex, tableCount, null, false);
                }
                else if (base.xrefType == XRefType.Table)
                {
                    this.WriteXRefTable(output, -1, -1, null,false);
                }
                else
                {
                    this.WriteXrefStream(output, null, false);
                }
                // The signature is finished last, after every object and the xref have been
                // written.
                if (base.digitalSignature != null)
                {
                    base.digitalSignature.Close(ref output);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
               // Every save, successful or not, ends by closing the editor, which closes the
               // source reader.
               this.Close();
               Thread.CurrentThread.CurrentCulture = currentCulture;
            }
        }

        ///<summary>
        /// save and close
        ///</summary>
        public void Close()
        {
            // Only the first call closes the reader.
            if (this.closed == true)
            {
                return;
            }
            this.closed = true;
            if (this.reader != null)
            {
                this.reader.Close();
            }
        }

        /// <summary>
        /// Writes a field, then its kids recursively, parent before children.
        /// </summary>
        private void WriteField(PdfField field, ref PdfStreamWriter output)
        {
            if (field == null)
            {
                return;
            }
            field.Close(ref output);
            solroRio.PDFWriter.Form.PdfFields fields = field.Kids;
            if (fields == null)
            {
                return;
            }
            {
                solroRio.PDFWriter.Form.PdfField item;
                int num = 0;
                while (num < fields.Size)
                {
                    item = fields[num];
                    this.WriteField(item, ref output);
                    num++;
                }
            }
            return;
        }


        ///<summary>
        /// write the cross-reference stream
        ///</summary>
        ///<param name="output">output stream</param>
        ///<param name="objectNumbers">numbers of the objects to be listed</param>
        ///<param name="incrementalUpdate">incrementally update</param>
        ///<returns>number of the cross-reference stream object</returns>
        internal int WriteXrefStream(PdfStreamWriter output, List<int> objectNumbers, bool incrementalUpdate)
        {
            XRefTable table;
            StringBuilder sb=null;
            int startOffset;
            int offsetWidth;
            int xrefObjectNumber;
            uint mask;
            XrefEntry item;
            int index;
            int field3;
            int entryType;
            int field2;
            à14 stream;
            PdfEncryption streamEncryption;
            // An incremental section puts only the listed entries into a temporary table, while sb
            // accumulates /Index pairs of start and count for runs of consecutive numbers. For the
            // list 3, 4, 5, 9 the pairs are 0 0, 3 3 and 9 1. A full write uses the whole table
            // with /Index [0 Count].
            if (incrementalUpdate && (objectNumbers != null))
            {
                int first = 0;
                int count = 0;
                table = new XRefTable();
                sb = new StringBuilder();
                foreach (int number in objectNumbers)
                {
                    table.AddEntry(base.xrefTable.GetEntry(number));
                    if ((first + count) == number)
                    {
                        count++;
                    }
                    else
                    {
                        sb.Append(string.Format("{0} {1} ", first, count));
                        first = number;
                        count = 1;
                    }
                }
                sb.Append(string.Format("{0} {1} ", first, count));
            }
            else
            {
                table = base.xrefTable;
            }
            // The stream starts after every object written so far, so its own offset bounds the
            // type 1 offsets in its rows.
            startOffset = (int)output.Position;
            // The xref stream needs its own object number, which is allocated together with its
            // offset.
            xrefObjectNumber = this.AllocateObjectNumberAt(startOffset);
            // Chooses the byte width of field 2: start at 4 and drop leading zero bytes of
            // startOffset, down to 1. For startOffset 70000 (0x00011170) the top byte is zero and
            // the next isn't, so the width is 3.
            offsetWidth = 4;
            mask = 0xff000000;
            while (offsetWidth > 1)
            {
                if ((mask & startOffset) != 0L)
                {
                    break;
                }
                mask = mask >> 8;
                offsetWidth--;
            }

            // Rows are collected in a separate stream object, which is compressed before its
            // length is written.
            stream = new à14();
                
            index = 0;
            while (index < table.Count)
            {
                item = table.GetEntry(index);
                // Type 0 (free) covers missing or empty entries and, in a hybrid file, entries not
                // in use other than this stream's own. Type 1 gives offset and generation. Type 2
                // takes field 2 from GetStreamIndex and field 3 from GetObjectNumber.
                if (item == null || item.IsEmptyEntry() || (base.xrefType == XRefType.Hybrid && xrefObjectNumber != index && !item.IsInUse()))
                {
                    entryType = 0;
                    field2 = 0;
                    field3 = 0;
                }
                else if (!item.HasStreamIndex())
                {
                    
                    entryType = 1;
                    field2 = item.Offset;
                    field3 = item.GetGenerationNumber();
                }
                else
                {
                    
                    entryType = 2;
                    field2 = item.GetStreamIndex();
                    field3 = item.GetObjectNumber();
                }
                ((PdfStreamWriter)stream).WriteRawByte((byte)entryType);
                // Each row is one type byte, offsetWidth bytes of field 2 in big-endian order,
                // then two bytes of field 3, matching /W [1 w 2]. With width 3 and offset 70000,
                // the field 2 bytes are 01 11 70.
                int m = offsetWidth;
                while ((m = (m - 1)) >= 0)
                {
                    ((PdfStreamWriter)stream).WriteRawByte((byte)((field2 >> (8 * m)) & 255));
                }
                ((PdfStreamWriter)stream).WriteRawByte((byte)((field3 >> 8) & 255));
                ((PdfStreamWriter)stream).WriteRawByte((byte)(field3 & 255));
                index++;
            }
            stream.Compress();
            // /Size always covers the whole table, also in an incremental section.
            base.trailer.SetDictionaryItem("Size", new PdfNumber(base.xrefTable.Count));
            output.WriteLine(string.Format("{0} 0 obj", xrefObjectNumber));
            output.WriteLine("<<");
            output.WriteLine("/Type /XRef ");
            // /W tells readers the row layout chosen above.
            output.WriteLine(string.Format("/W [1 {0} 2]", offsetWidth));
            if (incrementalUpdate)
            {
                // An incremental section chains to the previous xref through /Prev and lists only
                // its own subsections in /Index.
                output.WriteLine(string.Format("/Prev {0} ", PdfNumberFormat.Format(base.previousXRefOffset)));
                output.WriteLine(string.Format("/Index [{0}]", sb.ToString()));
            }
            else
            {
                output.WriteLine(string.Format("/Index [0 {0}]", base.xrefTable.Count));
            }
            if (stream.Compressed)
            {
                output.Write(string.Format("/Length {0} /Filter /FlateDecode ", stream.Length));
            }
            else
            {
                output.Write(string.Format("/Length {0} ", stream.Length));
            }
            // The trailer entries are written straight into the xref stream's dictionary, which
            // serves as the trailer in this format; OmitDelimiters suppresses the trailer's own <<
            // and >>.
            PdfDictionary po = base.trailer.dictionary;
            po.OmitDelimiters =true;
            po.Write(ref output, ref this.encryption);

            po.OmitDelimiters = false;
            output.WriteLine(">>");
            // The cross-reference stream is written without encryption, as PDF requires for this
            // stream.
            streamEncryption = null;
            stream.WriteStream(output, xrefObjectNumber, streamEncryption);
            output.WriteLine("endobj");
            // Only a pure stream layout ends the file here; a hybrid save continues with a table.
            if (base.xrefType == XRefType.Stream)
            {
                output.WriteLine("startxref");
                output.WriteLine(PdfNumberFormat.Format(startOffset));
                output.WriteLine("%%EOF");
            }
            return xrefObjectNumber;
        }
        
        ///<summary>
        /// write an object to the output.
        ///</summary>
        ///<param name="pdfObject">object to be written</param>
        ///<param name="objectNumber">number of the object</param>
        ///<param name="entry">cross-reference entry of the object</param>
        ///<param name="output">output stream</param>
        ///<param name="encryptionChanged">whether the encryption has been newly set up</param>
        internal void WriteObject(PdfObject pdfObject, int objectNumber, XrefEntry entry, PdfStreamWriter output, bool encryptionChanged)
        {
            if (pdfObject == null)
            {
                return;
            }

            string type;
            PdfEncryption encryption;
            // For an unchanged loaded object at a plain file offset, first confirms that the
            // source still holds its n g obj header. If it doesn't match, nothing is written and
            // the entry keeps its old offset.
            if (!pdfObject.changed && !pdfObject.skipCache && !pdfObject.IsNew && !entry.HasStreamIndex())
            {
                // reader.Seek takes the entry's GetObjectNumber(), the same value CopyObject seeks
                // to.
                this.reader.Seek(entry.GetObjectNumber());
                string tmpStr = null;
                // Skips blank lines before the header and stops at the end of the source.
                while (Helper.IsNullOrEmpty(tmpStr) && (this.reader.GetPosition() < this.reader.GetLength()))
                {
                    tmpStr =this.reader.ReadLine();
                }
                if (!this.IsObjectHeader(tmpStr, objectNumber, entry.GetGenerationNumber()))
                {
                    return;
                }
            }
            // The entry now records the object's new position in the output.
            entry.Offset = (int)output.Position;
            // A modified object stream serialises itself completely.
            if (pdfObject.IsModified && pdfObject is PdfObjStream)
            {
                pdfObject.Write(ref output);
                return;
            }
            output.WriteLine(string.Format("{0} {1} obj", objectNumber, entry.GetGenerationNumber()));
            type =  pdfObject.GetString("Type", false);
            // Every object except an xref stream gets per-object encryption parameters; an xref
            // stream's encryption stays null, so it is written in clear.
            if (type != "XRef")
            {
                encryption = base.encryption;
                if (encryption != null && encryption.encryptionEnabled)
                {
                    encryption.SetObjectIds(pdfObject.ObjectNumber, pdfObject.generation);
                }
            }
            else
            {
                encryption = null;
            }
            // Objects holding a direct value instead of a dictionary write that value directly.
            if (pdfObject.Data != null)
            {
                pdfObject.Data.Write(ref output, ref encryption);
            }
            else if (pdfObject.dictionary != null)
            {
                bool flag2;
                // flag2 is set when there is encryption and at least one of three holds:
                // IsPDFParsed is true, the output isn't being encrypted, or the object changed.
                if ((encryption != null)
                    && (this.IsPDFParsed() || (!this.SecurityManager.UseEncryption 
                    || pdfObject.changed)))
                {
                    flag2 = true;
                }
                else
                {
                    flag2 = false;
                }

                // The encryption dictionary itself is written here and finished without further
                // processing.
                if (flag2 && (base.encryption != null && base.encryption.ObjectNumber == pdfObject.ObjectNumber))
                {
                    pdfObject.dictionary.Write(ref output, ref encryption);
                    output.WriteLine("endobj");
                    return;
                }
                if (flag2 || pdfObject.changed || pdfObject.skipCache)
                {
                    int num = 0;
                    // A /Length entry marks a stream object.
                    if (pdfObject.TryGetInt("Length", out num))
                    {
                        // Stripped content is replaced by an empty stream with /Length 0.
                        if (pdfObject.contentStripped)
                        {
                            output.WriteLine("<</Length 0>>");
                            output.WriteStringCrLf("stream");
                            output.WriteLine("endstream");
                            output.WriteLine("endobj");
                            return;
                        }

                        byte[] buffer;
                        // Changed objects supply their own bytes. Others are read from the source,
                        // with decryption requested when encryptionChanged is set.
                        if (pdfObject.changed || pdfObject.skipCache)
                        {
                            buffer = pdfObject.StreamBytes;
                        }
                        else
                        {
                            buffer = ReadStreamData(pdfObject.ObjectNumber,
                                pdfObject, pdfObject.document, encryptionChanged, false);
                        }
                        if (buffer != null && buffer.Length != 0)
                        {
                            // Only encrypted output re-encrypts the bytes, using the output object
                            // number and generation.
                            if (flag2 && this.SecurityManager.UseEncryption == true)
                            {
                                buffer = base.encryption.EncryptStream(
                                    objectNumber, entry.GetGenerationNumber(), buffer, buffer.Length, encryptionChanged);
                            }
                            // Decrypting or encrypting with AES changes the length (IV and padding).
                            if (num != buffer.Length)
                            {
                                pdfObject.SetDictionaryItem("Length", new PdfNumber(buffer.Length));
                            }
                            pdfObject.dictionary.Write(ref output, ref encryption);
                            output.WriteStringCrLf("stream");
                            output.WriteBytesWithLength(buffer, buffer.Length);
                            // A carriage return separates the data from endstream.
                            output.WriteRawByte((byte)13);
                            output.WriteLine("endstream");
                            output.WriteLine("endobj");
                            return;
                        }
                        // An empty or unreadable stream is written as an empty stream, with the
                        // dictionary left as it is.
                        pdfObject.dictionary.Write(ref output, ref encryption);
                        output.WriteStringCrLf("stream");
                        output.WriteLine("endstream");
                        output.WriteLine("endobj");
                        return;
                    }
                }
                // Objects that need no re-encoding write only their dictionary here; the rest
                // comes from the source below.
                pdfObject.dictionary.Write(ref output, ref encryption);
            }
            if (pdfObject.changed || pdfObject.IsNew || entry.HasStreamIndex())
            {
                if (pdfObject.Data != null)
                {
                    // Direct values get a carriage return before endobj.
                    output.WriteRawByte((byte)13);
                }
                output.WriteLine("endobj");
                // An object taken out of its object stream is listed at its new place.
                entry.StreamIndex = -1;
                return;
            }
            // For unchanged loaded objects, everything after the dictionary, including any stream
            // keyword and data, is copied raw from pendingOffset up to endobj.
            this.reader.Seek(pdfObject.pendingOffset);
            this.CopyUntilEndObj(output);
        }

        ///<summary>
        ///copy an object unchanged from the source.
        ///</summary>
        ///<param name="objectNumber">number of the object</param>
        ///<param name="entry">cross-reference entry of the object</param>
        ///<param name="output">output stream</param>
        private void CopyObject(int objectNumber, XrefEntry entry, PdfStreamWriter output)
        {
            // Copies an object byte for byte from the source. Entries whose GetObjectNumber() is
            // -1 are skipped, as are objects whose header at that position doesn't match
            // objectNumber and the entry's generation.
            if ((entry == null) || (entry.GetObjectNumber() == -1))
            {
                return;
            }
            this.reader.Seek(entry.GetObjectNumber());
            string tmpStr = null;
            while (Helper.IsNullOrEmpty(tmpStr) && (this.reader.GetPosition() < this.reader.GetLength()))
            {
                tmpStr = this.reader.ReadLine();
            }
            if (!this.IsObjectHeader(tmpStr, objectNumber, entry.GetGenerationNumber()))
            {
                return;
            }
            // Rewinds to the header, so the header is copied too.
            this.reader.Seek(entry.GetObjectNumber());
            entry.Offset = (int)output.Position;
            this.CopyUntilEndObj(output);
        }

        private void CopyUntilEndObj(PdfStreamWriter output)
        {
            // Copies source bytes to output until the sequence e, n, d, o, b, j has been copied,
            // then adds a carriage return and stops. Each byte read is written, whether it matches
            // or not. At the end of input it returns without the carriage return.
            int num;
            while ((num = this.reader.ReadRawByte()) != -1)
            {
                if (num != charE)
                {
                    if (num != -1)
                    {
                        output.WriteRawByte((byte)num);
                    }
                }
                else
                {
                    output.WriteRawByte((byte)num);
                    num = this.reader.ReadRawByte();
                    if (num != charN)
                    {
                        if (num != -1)
                        {
                            output.WriteRawByte((byte)num);
                        }
                    }
                    else
                    {
                        output.WriteRawByte((byte)num);
                        num = this.reader.ReadRawByte();
                        if (num != charD)
                        {
                            if (num != -1)
                            {
                                output.WriteRawByte((byte)num);
                            }
                        }
                        else
                        {
                            output.WriteRawByte((byte)num);
                            num = this.reader.ReadRawByte();
                            if (num != charO)
                            {
                                if (num != -1)
                                {
                                    output.WriteRawByte((byte)num);
                                }
                            }
                            else
                            {
                                output.WriteRawByte((byte)num);
                                num = this.reader.ReadRawByte();
                                if (num != charB)
                                {
                                    if (num != -1)
                                    {
                                        output.WriteRawByte((byte)num);
                                    }
                                }
                                else
                                {
                                    output.WriteRawByte((byte)num);
                                    num = this.reader.ReadRawByte();
                                    if (num != charJ)
                                    {
                                        if (num != -1)
                                        {
                                            output.WriteRawByte((byte)num);
                                        }
                                    }
                                    else
                                    {
                                        output.WriteRawByte((byte)num);
                                        output.WriteRawByte((byte)13);
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private bool IsObjectHeader(string line, int objectNumber, int generation)
        {
            bool flag = false;
            if (Helper.IsNullOrEmpty(line))
            {
                return false;
            }
            line = line.Trim();
            int index = line.IndexOf("obj", StringComparison.Ordinal);

            if (index < 0)
            {
                return false;
            }
            line = line.Substring(0, index + 3);
            string[] strArray = line.Split(Helper.SpaceChars, StringSplitOptions.RemoveEmptyEntries);
            if (strArray.Length < 3)
            {
                return false;
            }
            int result = 0;
            if (((Helper.TryParseInt(strArray[0], out result) && (objectNumber == result)) 
                && (Helper.TryParseInt(strArray[1], out result)) 
                && ((generation == result)))
                && ((strArray[2] != null) && strArray[2].Trim().Equals("obj")))
            {
                flag = true;
            }
            else
            {
                flag = false;
            }
            return flag;
        }

        #endregion

        #region open action javascript

        /// <summary>
        /// Returns the /JS string of the catalog's /OpenAction when it resolves to a dictionary,
        /// hex-decoding hex strings. Otherwise it returns the empty string, as it also does for a
        /// new or missing catalog. A /JS given as a stream is not read.
        /// </summary>
        private static string GetOpenActionJavaScript(PDFEditor editor)
        {
            string str = string.Empty;

            if (editor.catalog == null || editor.catalog.IsNew || ((solroRio.PDFWriter.Element.PdfObject)editor.catalog).dictionary == null)
            {
                return str;
            }

            PdfData data = editor.catalog.GetDictionaryItem("OpenAction");
            solroRio.PDFWriter.Element.PdfObject po=null;
            PdfDictionary action =Helper.ResolveDictionary(data, editor, out po);
            if (action != null)
            {
                data = action["JS"];
                if ((data != null) && (data.DataType == PdfDataType.String))
                {
                    if (data.IsHex)
                    {
                        str = PdfString.HexDecode(data.RawData);
                    }
                    else
                    {
                        str = data.RawData;
                    }
                }
            }

            return str;
        }

        /// <summary>
        /// Writes script as a JavaScript open action. Null or empty scripts are ignored, as are
        /// catalogs that are new or lack a dictionary. An existing action dictionary is updated in
        /// place and keeps its other keys. When /OpenAction doesn't resolve to a dictionary, a new
        /// inline action replaces it.
        /// </summary>
        private static void SetOpenActionJavaScript(string script, PDFEditor editor)
        {
            if ((Helper.IsNullOrEmpty(script) || (editor.catalog == null)) || (editor.catalog.IsNew || (((solroRio.PDFWriter.Element.PdfObject)editor.catalog).dictionary == null)))
            {
                return;
            }
            PdfData dictionaryItem = editor.catalog.GetDictionaryItem("OpenAction");

            solroRio.PDFWriter.Element.PdfObject po;
            PdfDictionary action = Helper.ResolveDictionary(dictionaryItem, editor, out po);
            // Both the catalog and any separate object holding the action are marked, so Save
            // rewrites them.
            editor.catalog.IsModified = true;
            if (po != null)
            {
                po.IsModified = true;
            }
            if (action == null)
            { 
                action = new PdfDictionary();
                
                // A new action is stored inline in the catalog.
                editor.catalog.SetDictionaryItem("OpenAction", action);
            }

           
            ((PdfDictionary)action).AddOrUpdate("S",  new PdfName("JavaScript"));
            ((PdfDictionary)action).AddOrUpdate("JS", new PdfString(script,false));
        }
        #endregion

        #region other static methods
   
        /// <summary>
        /// Collects the already loaded objects behind a page's /Contents array; references past the
        /// table, or without a loaded target, are left out.
        /// </summary>
        internal static List<solroRio.PDFWriter.Element.PdfObject> GetContentObjects(ref Page page, ref PDFEditor editor)
        {
            List<solroRio.PDFWriter.Element.PdfObject> list = new List<solroRio.PDFWriter.Element.PdfObject>();
            DocumentBase document = editor;
            int num;
            PdfArray array = ((solroRio.PDFWriter.Element.PdfObject)page).GetArray("Contents");


            if (array != null)
            {
                int count = array.Items.Count;
                PdfData data;
                for (int i = 0; i < count; i++)
                {
                    data = array.Items[i];
                    if (((data != null)
                        && (data.DataType == PdfDataType.ObjRef)))
                    {
                        num = ((PdfObjectReference)data).ObjectNumber();
                        if (num < document.xrefTable.Count)
                        {
                            XrefEntry entry = document.xrefTable.GetEntry(num);
                            if (entry != null && entry.Target != null)
                            {
                                list.Add(entry.Target);
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Sets contentStripped on a changed page and on its loaded content objects. Without force
        /// it only clears the flag: it acts only when the page is currently stripped and stripped
        /// is false. With force it can set either state. Nothing happens when the state already
        /// matches.
        /// </summary>
        private static void SetContentStripped(ref Page page, bool stripped, ref PDFEditor editor, bool force)
        {
            if ((!page.changed || (page.contentStripped == stripped))
                || !force && !page.contentStripped)
            {
                return;
            }
            page.contentStripped = stripped;
            List<PdfObject> list = GetContentObjects(ref page, ref editor);
            int j=list.Count;
            for (int i = 0; i < j; i++)
            {
                list[i].contentStripped = stripped;
            }
        }

        /// <summary>
        /// Copies a page from another document into editor and returns the copy. Pages that are new
        /// or have no document are returned as they are. Each source document has a map from source
        /// object numbers to copies, so importing the same page twice returns the first copy. The
        /// page's referenced objects are imported through the same map.
        /// </summary>
        internal static Page ImportPage(Page page, PDFEditor editor, Pages parent, bool stripContent)
        {
            DocumentBase sourceDocument=null;
            XrefEntry[] entries=null;
            if (page == null || page.IsNew || page.document == null)
            {
                return page;
            }

            XrefEntry entry=null;
            sourceDocument = page.document;
            entries = null;
            // Field count before the import; a higher count afterwards shows that fields came
            // along with the page.
            int num = (editor.form != null) ? editor.form.Fields.Size : 0;
            bool flag = editor.documentMode == EditorMode.c;

            // The map key is the source document's hash code as text, shared with
            // GetImportedEntries.
            string hashCode = PdfNumberFormat.Format(sourceDocument.GetHashCode());
            if (!editor.loadedPdfPages.ContainsKey(hashCode))
            {
                entries = new XrefEntry[sourceDocument.xrefTable.Count];
                editor.loadedPdfPages.Add(hashCode, entries);
            }
            else
            {
                entries = editor.loadedPdfPages[hashCode];
            }

            // Only page numbers inside the map are looked up, so a page numbered -1 is always
            // copied anew.
            if (page.ObjectNumber > -1 && page.ObjectNumber < entries.Length)
            {
                entry = entries[page.ObjectNumber];
                if (((entry != null) && (entry.Target != null)) && (entry.Target is Page))
                {
                    Page importedPage = (Page)entry.Target;
                    // A repeat import that asks for content returns the earlier copy with
                    // stripping cleared.
                    if (!stripContent && importedPage.contentStripped)
                    {
                        SetContentStripped(ref importedPage, stripContent, ref editor, false);
                    }
                    return importedPage;
                }
            }
            
            // The clone is recorded under its source number before renumbering, so references back
            // to this page from its own resources resolve to the copy.
            page = page.Clone();
            page.IsNew = false;
            page.changed = true;
            page.IsModified = true;
            if (page.ObjectNumber < entries.Length)
            {
                entry = new XrefEntry(page.ObjectNumber, page.generation);
                entry.Target = page;
                entries[page.ObjectNumber] = entry;
            }
            // Gets a fresh number and generation 0 in the editor.
            page.ObjectNumber = editor.AllocateObjectNumber();
            page.document = editor;
            page.generation = 0;
            entry = ((DocumentBase)editor).xrefTable.GetEntry(page.ObjectNumber);
            entry.Target = page;
            if (editor.xrefTable != null)
            {
                editor.xrefTable.Add(page);
            }
            PdfForm sourceForm = sourceDocument.form;
            if (!page.IsNew && page.dictionary != null )
            {
                PdfDictionary dictionary1 = page.dictionary;
                // The source /Parent is dropped; the right one is set after the imports.
                dictionary1.Remove(PdfKey.Parent);
                // Outside EditorMode.c, pages of a source whose form carries /XFA lose their
                // /Annots.
                if (!flag && sourceForm != null && sourceForm.GetDictionaryItem(PdfKey.XFA) != null)
                {
                    dictionary1.Remove(PdfKey.Annots);
                }
                // Imports every object the page dictionary refers to and rewrites those references
                // to the copies' numbers.
                ImportDictionaryItems(ref page, ref editor, dictionary1.Items, ref sourceDocument, ref entries);
            }

            if (parent != null)
            {
                page.SetDictionaryItem(PdfKey.Parent, new PdfObjectReference(parent.ObjectNumber, parent.generation));
            }
            PdfForm tmpForm = editor.form;
            if (!flag)
            {
                // When fields came in, the source dictionary returned by PdfForm.e is cloned and
                // its references imported. Its reference entries are then added to the target's
                // counterpart: tmpForm.anp for a new form, and PdfForm.e of the target otherwise.
                if (((tmpForm != null) ? tmpForm.Fields.Size : 0) > num)
                {

                    if (sourceForm != null && !sourceForm.IsNew)
                    {
                        PdfDictionary defaultResources = PdfForm.e(sourceForm, sourceDocument);
                        if (defaultResources != null)
                        {
                            defaultResources = (PdfDictionary)defaultResources.Clone();
                            ImportDictionaryItems(ref page, ref editor, defaultResources.Items, ref sourceDocument, ref entries);
                            PdfDictionary dictionary6;
                            if (tmpForm.IsNew)
                            {
                                if (tmpForm.anp == null)
                                {
                                    tmpForm.anp = new PdfDictionary();
                                }
                                dictionary6 = tmpForm.anp;
                            }
                            else
                            {
                                dictionary6 = solroRio.PDFWriter.Form.PdfForm.e(tmpForm, editor);
                            }
                            if (dictionary6 != null)
                            {
                                Dictionary<string,PdfData> items = defaultResources.Items ;
                                PdfData data;
                                foreach (string key in items.Keys)
                                {
                                    data = items[key];
                                    if (data != null && data.DataType == PdfDataType.ObjRef)
                                    {
                                         dictionary6.AddOrUpdate(key, data);
                                    }
                                }
                            }
                        }
                        // For a new target form, a source /SigFlags sets tmpForm.ano.
                        if (tmpForm.IsNew)
                        {
                            PdfData data2 = sourceForm.GetDictionaryItem("SigFlags");
                            if (data2 != null)
                            {
                                if (tmpForm.IsNew)
                                {
                                    tmpForm.ano = true;
                                }
                                else
                                {
                                    tmpForm.dictionary.AddOrUpdate("SigFlags",data2);
                                }
                            }
                        }
                    }
                    // The target form is marked modified whenever fields were added.
                    editor.form.IsModified = true;
                }
            }
            // Stripping is forced on the new copy.
            if (stripContent)
            {
                SetContentStripped(ref page, stripContent, ref editor, true);
            }

            return page;
        }

        /// <summary>
        /// Walks a dictionary's values recursively and imports each reference it finds.
        /// ImportObject updates the reference object in place, so the dictionary ends up pointing
        /// at the copies.
        /// </summary>
        private static void ImportDictionaryItems(ref Page page, ref PDFEditor editor, Dictionary<string, PdfData> items, ref DocumentBase sourceDocument, ref XrefEntry[] entries)
        {
            if (items == null)
            {
                return;
            }

            foreach (PdfData data in items.Values)
            {
                if (data != null)
                {
                    if (data.DataType == PdfDataType.ObjRef)
                    {
                        PdfObjectReference tmpRef = (PdfObjectReference)data;
                        ImportObject(ref page, ref editor, ref tmpRef, null, ref sourceDocument, ref entries);
                    }
                    else if (data.DataType == PdfDataType.Dictionary)
                    {
                        ImportDictionaryItems(ref page, ref editor, ((PdfDictionary)data).Items, ref sourceDocument, ref entries);
                    }
                    else if (data.DataType == PdfDataType.Array)
                    {
                        ImportListItems(ref page, ref editor, ((PdfArray)data).Items, ref sourceDocument, ref entries);
                    }
                }
            }
        }
        /// <summary>
        /// Array counterpart of ImportDictionaryItems, with the same recursion into nested
        /// dictionaries and arrays.
        /// </summary>
        private static void ImportListItems(ref Page page, ref PDFEditor editor, List<PdfData> items, ref DocumentBase sourceDocument, ref XrefEntry[] entries)
        {
            if (items == null)
            {
                return;
            }

            int count = items.Count;
            for (int i = 0; i < count; i++)
            {
                PdfData data = items[i];
                if (data != null)
                {
                    if (data.DataType == PdfDataType.ObjRef)
                    {
                        PdfObjectReference tmpRef = (PdfObjectReference)data;
                        ImportObject(ref page, ref editor, ref tmpRef, null, ref sourceDocument, ref entries);
                    }
                    else if (data.DataType == PdfDataType.Dictionary)
                    {
                        ImportDictionaryItems(ref page, ref editor, ((PdfDictionary)data).Items, ref sourceDocument, ref entries);
                    }
                    else if (data.DataType == PdfDataType.Array)
                    {
                        ImportListItems(ref page, ref editor, ((PdfArray)data).Items, ref sourceDocument, ref entries);
                    }
                }
            }
        }

        ///<summary>
        /// copy an object and the objects it refers to into the editor.
        ///</summary>
        ///<param name="page">The page the object belongs to</param>
        ///<param name="editor">The target document</param>
        ///<param name="reference">The reference to the object, updated to the new number</param>
        ///<param name="source">The object, used when no reference is given</param>
        ///<param name="sourceDocument">The source document</param>
        ///<param name="entries">Objects already imported from the source document</param>
        private static solroRio.PDFWriter.Element.PdfObject ImportObject(ref Page page, ref PDFEditor editor, ref PdfObjectReference reference, solroRio.PDFWriter.Element.PdfObject source, ref DocumentBase sourceDocument, ref XrefEntry[] entries)
        {
            if (reference == null && source == null)
            {
                return source;
            }
            XrefEntry entry;
            if (reference != null)
            {
                // A source number already in the map is not copied again: the reference is
                // rewritten to the earlier copy's number and generation.
                if (reference.ObjectNumber() < entries.Length)
                {
                    entry = entries[reference.ObjectNumber()];
                    if (entry != null && entry.Target != null)
                    {
                        source = entry.Target;
                        reference.SetReference(source.ObjectNumber, source.generation);
                        return source;
                    }
                }
                // Loads from the source document; for an unloadable reference, null is returned
                // and the reference keeps its old number.
                source = XRefReader.LoadObject(reference.ObjectNumber(), sourceDocument);
                if (source == null)
                {
                    return source;
                }
            }
            else if (source != null && source.ObjectNumber < entries.Length)
            {
                // Without a reference, an object that is itself the recorded copy is returned
                // unchanged.
                entry = entries[source.ObjectNumber];
                if (entry != null && entry.Target != null && entry.Target == source)
                {
                    return source;
                }
            }

            // A loaded outline entry stands in the table as a Bookmark over the object read: that object is copied.
            if (source is Bookmark && ((Bookmark)source).sourceObject != null)
                source = ((Bookmark)source).sourceObject;
            // The listed key is removed from the loaded source object itself, before any copy is
            // made; MergeAnnots uses this to drop /P from annotations.
            if (source.dictionary != null && editor.excludeInfoTypeKeys.Count > 0)
            {
                foreach (string typeName in editor.excludeInfoTypeKeys.Keys)
                {
                    PdfData type = source.dictionary[PdfKey.Type];
                    if (type != null && type.RawData == typeName)
                    {
                        source.dictionary.Remove(editor.excludeInfoTypeKeys[typeName]);
                    }
                }
            }

            PdfField field = null;
            // The source number is kept for reading stream data and for matching top-level fields
            // after the copy is renumbered.
            int originalNumber = source.ObjectNumber;
            // Only resources, fields, piece info and images are copied; any other object is
            // returned with its reference left on the source number.
            if (source is PdfResource)
            {
                // The clone receives the stream bytes read from the source object before cloning.
                byte[] data = source.StreamBytes;
                source = ((PdfResource)source).Clone();
                source.StreamBytes = data;
            }
            else if (source is PdfField)
            {
                // A field becomes a tree child node; if that fails, null is returned and the
                // reference is not rewritten.
                field = ((PdfField)source)._asTreeChildNode();
                if (field == null)
                {
                    return null;
                }
                // The copy is tied to the page being imported, which is null for the non-page
                // import helpers.
                field.page = page;
                source = field;
            }
            else if (source is PieceInfo)
            {
                source = ((PieceInfo)source).Clone();
            }
            else if (source is PDFImage)
            {
                source = ((PDFImage)source).e();
            }
            else
            {
                return source;
            }

            source.changed = true;
            source.document = editor;
            // Recorded under the source number before recursing, so cycles such as a field and its
            // /Parent end at the copy instead of looping.
            if (source.ObjectNumber < entries.Length)
            {
                entry = new XrefEntry(source.ObjectNumber, source.generation);
                entry.Target = source;
                entries[source.ObjectNumber] = entry;
            }
            source.ObjectNumber = editor.AllocateObjectNumber();
            source.generation = 0;
            entry = ((DocumentBase)editor).xrefTable.GetEntry(source.ObjectNumber);
            entry.Target = source;
            if (reference != null)
            {
                // The reference that led here now points at the copy.
                reference.SetReference(source.ObjectNumber, source.generation);
            }
            if (editor.xrefTable != null)
            {
                editor.xrefTable.Add(source);
            }

            // A copied top-level field of the source form joins the target form. If another target
            // field has the same name, the copy is renamed with Helper.TimestampedKey and its /T
            // is updated.
            if (field != null)
            {
                PdfForm sourceForm = sourceDocument.form;
                PdfForm targetForm = editor.form;
                if (targetForm != null && sourceForm != null)
                {
                    bool duplicateName = false;
                    for (int i = 0; i < sourceForm.Fields.Size; i++)
                    {
                        if (sourceForm.Fields[i].ObjectNumber == originalNumber)
                        {
                            targetForm.Fields.b(field);
                            PdfField existing = null;
                            for (int j = 0; j < targetForm.Fields.Size; j++)
                            {
                                existing = targetForm.Fields[j];
                                if (existing != field && existing.Name == field.Name)
                                {
                                    duplicateName = true;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    if (duplicateName)
                    {
                        field.m_szTitle = Helper.TimestampedKey(field.Name);
                        ((solroRio.PDFWriter.Element.PdfObject)field).dictionary.AddOrUpdate(PdfKey.T, new PdfString(field.m_szTitle, false, false, true));
                    }
                }
            }

            if (source.dictionary != null)
            {
                // Stream data is read from the source decrypted but still filtered; then every
                // object the copy refers to is imported.
                if (source.StreamBytes == null)
                {
                    source.StreamBytes = ReadStreamData(originalNumber, source, sourceDocument, true, false);
                }
                ImportDictionaryItems(ref page, ref editor, source.dictionary.Items, ref sourceDocument, ref entries);
            }
            // Array-valued objects have their elements imported too.
            if (source.Data != null && source.Data.DataType == PdfDataType.Array)
            {
                ImportListItems(ref page, ref editor, ((PdfArray)source.Data).Items, ref sourceDocument, ref entries);
            }
            return source;
        }

        #region copy pdf
        ///<summary>
        /// copy the pdf stream to current pdf.
        ///</summary>
        ///<param name="editor">The pdfdocument</param>
        ///<param name="items">the pdfdata</param>
        ///<param name="sourceDocument">document</param>
        internal static void ImportObjectList(ref PDFEditor editor, List<PdfData> items, DocumentBase sourceDocument)
        {
            // Imports every reference inside items into editor, with no page for copied fields to
            // attach to.
            XrefEntry[] ess = null;
            GetImportedEntries(ref editor, ref sourceDocument, out ess);
            Page aNull = null;
            ImportListItems(ref aNull, ref editor, items, ref sourceDocument, ref ess);
        }

        ///<summary>
        /// copy the pdf stream to current pdf.
        ///</summary>
        ///<param name="editor">The pdfdocument</param>
        ///<param name="items">The dictionary</param>
        ///<param name="sourceDocument">document</param>
        internal static void ImportObjectDictionary(ref PDFEditor editor, Dictionary<string, PdfData> items, DocumentBase sourceDocument)
        {
            // Dictionary counterpart of ImportObjectList, with no page for copied fields.
            XrefEntry[] ess = null;
            GetImportedEntries(ref editor, ref sourceDocument, out ess);
            Page aNull = null;
            ImportDictionaryItems(ref aNull, ref editor, items, ref sourceDocument, ref ess);
        }

        ///<summary>
        /// copy the pdf stream to current pdf.
        ///</summary>
        ///<param name="editor">The pdfdocument</param>
        ///<param name="reference">The reference</param>
        ///<param name="sourceDocument">document</param>
        internal static void ImportObjectReference(ref PDFEditor editor, PdfObjectReference reference, DocumentBase sourceDocument)
        {
            // Imports one referenced object; the reference is rewritten to the copy when the
            // object's kind is copied.
            XrefEntry[] ess = null;
            GetImportedEntries(ref editor, ref sourceDocument, out ess);
            Page aNull = null;
            ImportObject(ref aNull, ref editor, ref reference, null, ref sourceDocument, ref ess);
        }


        ///<summary>
        /// copy the pdf stream to current pdf.
        ///</summary>
        ///<param name="editor">The pdfdocument</param>
        ///<param name="po">object to be copied</param>
        public static PdfObject ImportPdfObject(ref PDFEditor editor, PdfObject po)
        {
            // Null, and objects already belonging to editor, are returned as they are. Otherwise
            // the copy comes back, or the object itself when its kind is not copied.
            if (po == null || po.document == editor)
            {
                return po;
            }
            
            DocumentBase sourceDocument = po.document;
            XrefEntry[] ess = null;
            GetImportedEntries(ref editor, ref sourceDocument, out ess);

            Page aNull = null;
            PdfObjectReference eNull = null;
            po = ImportObject(ref aNull, ref editor, ref eNull, po, ref sourceDocument, ref ess);
            return po;
        }


        ///<summary>
        /// get the objects already imported from a document.
        ///</summary>
        ///<param name="editor">The pdfdocument</param>
        ///<param name="sourceDocument">document</param>
        ///<param name="entries">The imported objects</param>
        private static void GetImportedEntries(ref PDFEditor editor, ref DocumentBase sourceDocument,out XrefEntry[] entries)
        {
            // Gets the map for sourceDocument, or creates it sized to that document's xref count
            // at the time of creation.
            entries = null;
            string key = PdfNumberFormat.Format(sourceDocument.GetHashCode());
            if (!editor.loadedPdfPages.ContainsKey(key))
            {
                entries = new XrefEntry[sourceDocument.xrefTable.Count];
                editor.loadedPdfPages.Add(key, entries);
            }
            else
            {
                entries = editor.loadedPdfPages[key];
            }
        }
        #endregion

        /// <summary>
        /// Loads the stream data of the specified object.
        /// </summary>
        /// <param name="objectNumber">The reference number.</param>
        /// <param name="pdfObject">The obj.</param>
        /// <param name="document">The PdfDoc.</param>
        /// <param name="decrypt">if set to <c>true</c> to decrypt.</param>
        /// <param name="decode">if set to <c>true</c> to F filter.</param>
        /// <returns></returns>
        internal static byte[] ReadStreamData(int objectNumber,
            solroRio.PDFWriter.Element.PdfObject pdfObject,
            DocumentBase document, bool decrypt, bool decode)
        {
            // Returns null when there is no object, no document, or no /Length.
            if (pdfObject == null || document == null || pdfObject.GetDictionaryItem("Length") == null)
            {
                return null;
            }
            byte[] result = null;
            // Reads the raw stream bytes at pendingOffset through StringHelper.IsEndOfLine and
            // trims the end-of-line before endstream. When the document has loaded encryption, the
            // bytes go through EncryptObjectData with the object's number and generation, and
            // decrypt is passed on to it.
            MemoryStreamWriter rawData = document.StringHelper.IsEndOfLine( pdfObject.pendingOffset );
            if ((rawData != null) && (rawData.Length > 0L))
            {
                rawData.TrimEndOfLine();
                if ((document.encryption != null) && !document.encryption.IsNew)
                {
                    result = document.encryption.EncryptObjectData(objectNumber, pdfObject.generation, rawData.Buffer, (int)rawData.Length, decrypt);
                }
                else
                {
                    // Copies exactly Length bytes out of the writer's buffer.
                    result = new byte[rawData.Length];
                    Array.Copy(rawData.Buffer, result, (int)rawData.Length);
                }
            }
            // decode applies the stream's /Filter chain from its dictionary; ImportObject passes
            // false, so copies keep their compressed bytes.
            if (decode)
            {
            result = Helper.ApplyFilters(result, pdfObject.dictionary, document);
            }
            return result;
        }

        /// <summary>
        /// Get images in the page
        /// </summary>
        /// <param name="page">The page to be parsed</param>
        /// <returns></returns>
        public static List<PDFImage> GetPageImages(Page page)
        {
            // Lists image XObjects named directly in the page's /Resources /XObject. Returns null
            // for new or detached pages, and when /Resources or /XObject is missing or not an
            // inline dictionary. Form XObjects, and images nested inside them, are not included.
            if (page == null || page.IsNew || page.document == null || page.dictionary == null)
            {
                return null;
            }

            PdfData tmpData = page.dictionary[PdfKey.Resources];
            if (tmpData == null || tmpData.DataType != PdfDataType.Dictionary)
            {
                return null;
            }
            
            tmpData = (tmpData as PdfDictionary)["XObject"];

            if (tmpData == null || tmpData.DataType != PdfDataType.Dictionary)
            {
                return null;
            }

            List<PDFImage> imageList = new List<PDFImage>();

            foreach (PdfData data in (tmpData as PdfDictionary).Items.Values)
            {
                // Only references are followed; other values are skipped.
                if (data == null || data.DataType != PdfDataType.ObjRef)
                {
                    continue;
                }
               solroRio.PDFWriter.Element.PdfObject obj = XRefReader.LoadObject(((PdfObjectReference)data).ObjectNumber(), page.document);
                if (obj == null || obj.dictionary == null)
                {
                    continue;
                }

                PdfData subtype = (obj.dictionary as PdfDictionary)["Subtype"];
                if (subtype == null || subtype.DataType != PdfDataType.Name)
                {
                    continue;
                }
                if (subtype.RawData != "Image")
                {
                    continue;
                }
                imageList.Add(new PDFImage(obj));
            }

            return imageList;
        }

        /// <summary>
        /// Get list of annots in the page
        /// </summary>
        /// <param name="page">The page to be parsed</param>
        /// <returns></returns>
        public static List<PdfObject> GetPageAnnots(Page page)
        {
            // Loads the page's annotations without duplicates. /Annots may be an inline array or a
            // reference to an array object; a reference to any other object that isn't a field is
            // returned as a single item. Returns null when the page is new, detached, or has no
            // /Annots.
            if (page == null || page.IsNew || page.document == null || page.dictionary == null)
            {
                return null;
            }

            PdfData tmpData = page.dictionary[PdfKey.Annots];

            if (tmpData == null)
            {
                return null;
            }

            List<solroRio.PDFWriter.Element.PdfObject> annots = new List<solroRio.PDFWriter.Element.PdfObject>();
            Dictionary<int, bool> uniqueAnnots = new Dictionary<int, bool>();

            if (tmpData.DataType == PdfDataType.ObjRef)
            {
                PdfObject obj = XRefReader.LoadObject(((PdfObjectReference)tmpData).ObjectNumber(), page.document);
                // A single referenced field is not returned as an annotation.
                if (obj != null && !(obj is PdfField))
                {
                    if (obj.Data != null && obj.Data is PdfArray)
                    {
                        List<PdfData> items = ((PdfArray)obj.Data).Items;
                        DocumentBase document = page.document;
                        AddAnnotObjects(ref annots, ref items, ref document, ref uniqueAnnots);
                    }
                    else if (!uniqueAnnots.ContainsKey(obj.ObjectNumber))
                    {
                        annots.Add(obj);
                        uniqueAnnots.Add(obj.ObjectNumber, true);
                    }
                }
            }
            else if (tmpData.DataType == PdfDataType.Array)
            {
                List<PdfData> items = ((PdfArray)tmpData).Items;
                DocumentBase document = page.document;
                AddAnnotObjects(ref annots, ref items, ref document, ref uniqueAnnots);
            }

            return annots;
        }

        private static void AddAnnotObjects(ref List<solroRio.PDFWriter.Element.PdfObject> annots, ref List<PdfData> items, ref DocumentBase document, ref Dictionary<int, bool> uniqueAnnots)
        {
            // Loads each referenced annotation once; references that don't load are skipped.
            PdfObject obj=null;
            for (int m = 0; m < items.Count; m++)
            {
                PdfData data = items[m];
                if (data != null && data.DataType == PdfDataType.ObjRef)
                {
                    // Duplicates are recognised by object number, so an annotation listed twice is
                    // returned once.
                    int reference = ((PdfObjectReference)data).ObjectNumber();
                    if (!uniqueAnnots.ContainsKey(reference))
                    {
                        obj = XRefReader.LoadObject(reference, document);
                        if (obj != null)
                        {
                            annots.Add(obj);
                            uniqueAnnots.Add(obj.ObjectNumber, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Remove annots from list of annots of the page
        /// </summary>
        /// <param name="page">the page to be removed annots</param>
        /// <param name="removeAnnots">list of annots to remove</param>
        public static void RemovePageAnnots(Page page, List<PdfObject> removeAnnots)
        {
            // Removes from the page every annotation whose number is in removeAnnots, plus those
            // whose /Parent is one of them, such as the widgets of a removed field. /Annots is
            // rebuilt as an inline array of the rest only when something was removed. References
            // that GetPageAnnots couldn't load are not carried over. removeAnnots must not be
            // null.
            List<PdfObject> pageAnnots = GetPageAnnots(page);
            if (pageAnnots == null || pageAnnots.Count == 0)
            {
                return;
            }

            bool foundAnnot = false;
            for (int j = 0, o = removeAnnots.Count; j < o; j++)
            {
                int reference = removeAnnots[j].ObjectNumber;
                int i = 0;
                // The index advances only when the current item stays, since RemoveAt shifts the
                // list.
                while (i < pageAnnots.Count)
                {
                    bool removeItem = false;
                    solroRio.PDFWriter.Element.PdfObject obj = pageAnnots[i];
                    if (obj.ObjectNumber == reference)
                    {
                        removeItem = true;
                    }
                    else
                    {
                        // Every loaded annotation is expected to have a dictionary here.
                        PdfData tmpData = obj.dictionary[PdfKey.Parent];
                        if (tmpData != null && tmpData.DataType == PdfDataType.ObjRef && ((PdfObjectReference)tmpData).ObjectNumber() == reference)
                        {
                            removeItem = true;
                        }
                    }

                    if (removeItem)
                    {
                        foundAnnot = true;
                        pageAnnots.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
            }
            if (foundAnnot)
            {
                // Each remaining annotation becomes a fresh reference to its object.
                PdfArray resultAnnots = new PdfArray();
                for (int i = 0, o = pageAnnots.Count; i < o; i++)
                {
                    resultAnnots.Add(new PdfObjectReference(pageAnnots[i]));
                }
                page.SetDictionaryItem(PdfKey.Annots, resultAnnots);
            }
        }

        /// <summary>
        /// Merge annots of source page with destination page
        /// </summary>
        /// <param name="sourcePage"></param>
        /// <param name="destinationPage"></param>
        /// <param name="editor"></param>
        public static void MergeAnnots(Page sourcePage, Page destinationPage, PDFEditor editor)
        {
            // Imports the source page's annotations into editor and appends them to the
            // destination's /Annots, creating an inline array when it has none. Imported fields
            // are not appended. The destination page is marked modified only when something was
            // added.
            if (sourcePage == null || sourcePage.IsNew || sourcePage.document == null || sourcePage.dictionary == null
                || destinationPage == null || destinationPage.dictionary == null)
            {
                return;
            }

            // The first call also makes every later import on this editor drop /P from /Annot
            // objects.
            if (editor.excludeInfoTypeKeys.Count == 0)
            {
                editor.excludeInfoTypeKeys.Add("Annot", PdfKey.P);
            }

            DocumentBase pdfDoc = null;
            XrefEntry[] pdfDataArray = null;


            pdfDoc = sourcePage.document;
            pdfDataArray = null;

            string hashCode = pdfDoc.GetHashCode().ToString();
            if (!editor.loadedPdfPages.ContainsKey(hashCode))
            {
                pdfDataArray = new XrefEntry[pdfDoc.xrefTable.Count];
                editor.loadedPdfPages.Add(hashCode, pdfDataArray);
            }
            else
            {
                pdfDataArray = editor.loadedPdfPages[hashCode];
            }

            PdfData srcAnnotsValue = sourcePage.dictionary[PdfKey.Annots];
            if (srcAnnotsValue == null)
            {
                return;
            }

            PdfDictionary destDict = destinationPage.dictionary;
            PdfData destAnnotsValue = destDict[PdfKey.Annots];
            PdfArray destAnnotsArray = null;

            if (destAnnotsValue == null)
            {
                destAnnotsArray = new PdfArray(); 
                destDict.AddOrUpdate(PdfKey.Annots,destAnnotsArray);
            }
            else if (destAnnotsValue != null)
            {
                PdfObject oTemp = null;
                // An indirect /Annots array is edited in place and its holder marked for
                // rewriting; a value that doesn't resolve to an array stops the merge.
                destAnnotsArray = Helper.ResolveArray(destAnnotsValue, editor, out oTemp);
                
                if (destAnnotsArray == null)
                {
                    return;
                }
                if (oTemp != null)
                {
                    oTemp.IsModified = true;
                }
            }
            if (destAnnotsArray == null)
            {
                return;
            }

            bool modified = false;
            if (srcAnnotsValue.DataType == PdfDataType.ObjRef)
            {
                PdfObjectReference tmpDataRef = (PdfObjectReference)srcAnnotsValue;
            
                // Imported into the editor first, so the appended references use the copies'
                // numbers.
                PdfObject sourceObj = ImportObject(ref destinationPage,
                    ref editor, ref tmpDataRef, null, ref pdfDoc, ref pdfDataArray);

                if (sourceObj != null && !(sourceObj is PdfField))
                {
                    // When the imported object holds an array, its items are appended; otherwise
                    // the rewritten reference itself is appended.
                    if (sourceObj.Data != null && sourceObj.Data is PdfArray)
                    {
                        List<PdfData> items = ((PdfArray)sourceObj.Data).Items;
                        for (int m = 0; m < items.Count; m++)
                        {
                            destAnnotsArray.Add(items[m]);
                        }
                    }
                    else
                    {
                        destAnnotsArray.Add(tmpDataRef);
                    }
                    modified = true;
                }
            }
            else if (srcAnnotsValue.DataType == PdfDataType.Array)
            {
                PdfObject oRef = null;
                List<PdfData> items = ((PdfArray)srcAnnotsValue).Items;
                for (int m = 0; m < items.Count; m++)
                {
                    PdfData oTemp = items[m];
                    // Only references are imported; inline annotation dictionaries in the source
                    // array are not copied.
                    if (oTemp != null && oTemp.DataType == PdfDataType.ObjRef)
                    {
                        PdfObjectReference tmpDataRef = (PdfObjectReference)oTemp;
                        oRef = ImportObject(ref destinationPage,
                            ref editor, ref tmpDataRef, null, ref pdfDoc, ref pdfDataArray);
                        if (oRef != null && !(oRef is PdfField))
                        {
                            destAnnotsArray.Add(tmpDataRef);
                            modified = true;
                        }
                    }
                }
            }

            if (modified)
            {
                destinationPage.IsModified = true;            
            }
        }
        #endregion

        #region detect javascript

        /// <summary>
        /// Fills the lookup table once; later calls return immediately.
        /// </summary>
        static void InitJavascriptNameChars()
        {
            if (javascriptNameChars != null)
            {
                return;
            }
            javascriptNameChars = new Dictionary<int, char[]>();
            javascriptNameChars.Add(0, new char[]{'J','4','A'});
            javascriptNameChars.Add(1, new char[]{'a','6','1'});
            javascriptNameChars.Add(2, new char[]{'v','7','6'});
            javascriptNameChars.Add(3, new char[]{'a','6','1'});
            javascriptNameChars.Add(4, new char[]{'S','5','3'});
            javascriptNameChars.Add(5, new char[]{'c','6','3'});
            javascriptNameChars.Add(6, new char[]{'r','7','2'});
            javascriptNameChars.Add(7, new char[]{'i','6','9'});
            javascriptNameChars.Add(8, new char[]{'p','7','0'});
            javascriptNameChars.Add(9, new char[]{'t','7','4'});
        }

        /// <summary>
        /// Matches the name JS as captured by the regex, whose first character is already J or #4A.
        /// The character after the J must be S, and nothing may follow it: JS and #4AS pass, while
        /// JSX and Jx fail.
        /// </summary>
        static bool IsJsName(string name)
        {
            if (name == null || name.Length < 1 
                || (name[0] == '#' && name.Length <4)
                )
            {
                return false;
            }
            bool result = false;
            int i = 0;
            if (name[0] == '#')
            {
                // Skips the three-character #4A escape of the leading J.
                i = 3;
            }
            else{
                i = 1;
            }
            char c = name[i];
            if (c == '#')
            {
                if ((i+2 < name.Length) &&  name[i + 1] == javascriptNameChars[4][1] && name[i + 2] == javascriptNameChars[4][2])
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else if (c == 'S')
            {
                result = true;
            }
            else
            {
                result = false;    
            }
            if (i + 1 < name.Length)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Checks a captured name against JavaScript letter by letter, after the leading J or #4A.
        /// Each letter may appear literally or as its #xx escape, which takes three characters. A
        /// mismatch stops at once with false, and any characters left over also make it false.
        /// JavaScript, Jav#61Script and #4AavaScript pass; JavaScripts fails.
        /// </summary>
        static bool IsJavaScriptName(string name)
        {
            if (name == null || name.Length < 1
                || (name[0] == '#' && name.Length < 4)
                )
            {
                return false;
            }

            bool result = false; 
            int j = 1;
            int i = 1;
            if (name[0] == '#')
            {
                j = 3;
            }
            else
            {
                j = 1;
            }

            for (; i < javascriptNameChars.Count && j < name.Length; i++, j++)
            {
                char c = name[j];
                if (c == '#')
                {
                    if ((j + 2 < name.Length) && name[j + 1] == javascriptNameChars[i][1] && name[j + 2] == javascriptNameChars[i][2])
                    {
                        j += 2;
                        result = true;
                        continue;
                    }
                    result = false;
                    break;
                }

                if (c == javascriptNameChars[i][0])
                {
                    result = true;
                }
                else
                {
                    result = false;
                    break;
                }
                
            }

             if (j < name.Length)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Contains ignore pdf bug javascript.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public static bool ContainsJavascript(string fileName)
        {
            // Opens the file for reading; the stream is closed by the Stream overload and again by
            // using.
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                    fs.Position = 0;
                    return ContainsJavascript(fs);
            }
        }

        /// <summary>
        /// Contains ignore pdf bug javascript.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public static bool ContainsJavascript(byte[] data)
        {
            using (MemoryStream ms = new MemoryStream(data))
            {
                return ContainsJavascript(ms);
            }
        }

        /// <summary>
        /// Contains ignore pdf bug javascript.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public static bool ContainsJavascript(Stream data)
        {
            // Reads the data as text line by line and returns true at the first /JS or /JavaScript
            // name, literal or #-escaped, that passes the exact checks. Disposing the StreamReader
            // also closes the caller's stream.
            InitJavascriptNameChars();
            bool result = false;

            string value;
           
            System.IO.StreamReader reader = new StreamReader(data);
            try
            {
                string row = reader.ReadLine();
                while (row != null)
                {
                    if (!string.IsNullOrEmpty(row))
                    {
                        MatchCollection matches = javascriptNamePattern.Matches(row);
                        if (matches != null)
                        {
                            foreach (Match m in matches)
                            {
                                value = m.Groups[1].Value;
                                if (IsJsName(value) || IsJavaScriptName(value))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    row = reader.ReadLine();
                }
            }
            finally
            {
                reader.Dispose();
            }

            return result;
        }
        #endregion
        #region finalize delay sign

        ///<summary>
        /// finalize the sign. it's used with delay sign. 
        ///</summary>
        ///<param name="fileName">the filename</param>
        ///<param name="signBytes">byte[]</param>
        ///<param name="signInsertIndex">index at file where need to insert sign bytes.Usually, the reserved area's start address.</param>
        ///<param name="maxSignLength">Max length of the reserved area</param>
        public static void FinalizeDelaySign(string fileName, byte[] signBytes, int signInsertIndex, int maxSignLength)
        {
            // Does nothing when the file is missing or the inputs are empty; otherwise the file is
            // opened for read and write and closed after patching.
            if (!File.Exists(fileName) || maxSignLength <= 0 || signBytes == null || signBytes.Length == 0)
            {
                return;
            }
            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite))
            {
                FinalizeDelaySign(fileStream,signBytes, signInsertIndex, maxSignLength);
            }
        }


        ///<summary>
        ///used to finalize the sign.it's used with delay sign. 
        ///</summary>
        ///<param name="fileStream">stream of file</param>
        ///<param name="signBytes">byte[]</param>
        ///<param name="signInsertIndex">index at file where need to insert sign bytes.Usually, the reserved area's start address.</param>
        ///<param name="maxSignLength">Max length of the reserved area</param>
        public static void FinalizeDelaySign(Stream fileStream, byte[] signBytes, int signInsertIndex, int maxSignLength)
        {
            if ( fileStream==null || maxSignLength <= 0 || signBytes == null || signBytes.Length == 0)
            {
                return;
            }

            // Fills the reserved area. signBytes are copied into a zeroed buffer of maxSignLength
            // bytes, hex-encoded with Helper.BytesToHex, converted by Helper.à586, and written at
            // signInsertIndex over the placeholder. If signBytes is longer than maxSignLength,
            // Array.Copy throws. The stream is neither flushed nor closed here.
            byte[] value = new byte[maxSignLength];
            Array.Copy(signBytes, 0, value, 0, signBytes.Length);
            value = Helper.à586(Helper.BytesToHex(value));
            fileStream.Position = signInsertIndex;
            fileStream.Write(value, 0, value.Length);
        }
        #endregion

        #region flatten PdfPage

        ///<summary>
        /// flatten page to pdf stream.
        ///</summary>
        ///<param name="pdfEditor">PDFEditor</param>
        ///<param name="pageNo">page index</param>
        public static bool FlattenPage(PDFEditor pdfEditor, int pageNo)
        {
            // Flattens every annotation, signature fields included.
            return FlattenPage(pdfEditor, pageNo, false);
        }

        ///<summary>
        /// flatten page to pdf stream. exlude signature field. so user can sign the document in future.
        ///</summary>
        ///<param name="pdfEditor">PDFEditor</param>
        ///<param name="pageNo">page index</param>
        ///<param name="skipSignField">Exclude signature field.</param>
        public static bool FlattenPage(PDFEditor pdfEditor, int pageNo, bool skipSignField)
        {
            // Draws each visible annotation's normal appearance onto the page as an XObject placed
            // at its rectangle. Hidden annotations and, with skipSignField, signature fields are
            // kept. An annotation without a usable rectangle or appearance is also kept, unless it
            // is a widget, which is dropped when /Annots is rebuilt. Page changes apply only when
            // at least one appearance was drawn. Returns false when the page, its resources or its
            // annotations are missing, and true otherwise.
            if (pdfEditor == null)
            {
                return false;
            }
            
            Page tmpPage = pdfEditor.GetPage(pageNo);
            if (tmpPage == null)
            {
                return false;
            }

            DocumentBase doc = tmpPage.document;

            // The page resources, inline or referenced, receive the XObjects of the drawn
            // appearances.
            PdfData tmpData = tmpPage.GetDictionaryItem(PdfKey.Resources);
            if (tmpData == null)
            {
                return false; 
            }

            PdfDictionary resourceDict = null;
            solroRio.PDFWriter.Element.PdfObject objResources=null;
            resourceDict = Helper.ResolveDictionary(tmpData, tmpPage.document, out objResources);
            if (resourceDict == null)
            {
                return false;
            }
           
            List<PdfObject> annotList = GetPageAnnots(tmpPage);
            if (annotList == null || annotList.Count == 0) 
            {
                return false;
            }

            // All appearances are collected on one canvas, which is added to the page at the end.
            PdfCanvas resultCanvas = new PdfCanvas(tmpPage);

            PdfArray annotRef = new PdfArray();

            tmpData = resourceDict["XObject"];
            PdfObject xObj = null;
            // An existing /XObject dictionary is extended in place; a new one is attached only if
            // something is added to it.
            PdfDictionary xObjectDict = tmpData != null ? Helper.ResolveDictionary(tmpData, tmpPage.document, out xObj): null;
            if(xObjectDict == null) 
            {
                xObjectDict = new PdfDictionary();
            }

            solroRio.PDFWriter.Element.PdfObject annot = null;
            RectangleF aRect;
            bool isWidget = false;
            int resourceIndex = 1;
            for (int i = 0, o = annotList.Count; i < o; i++)
            {
                annot = annotList[i];
                isWidget = false;
                // Hidden annotations stay on the page untouched.
                if (!IsVisibleAnnot(annot, true))
                {
                    annotRef.Add(new PdfObjectReference(annot));
                    continue;
                }
                isWidget = IsWidget(annot);
                if (skipSignField)
                {
                    if (IsSignatureField(annot))
                    {
                        annotRef.Add(new PdfObjectReference(annot));
                        continue;
                    }
                }

                // Without a /Rect there is no place to draw: widgets are dropped, others kept.
                if (!annot.TryGetRectangle(PdfKey.Rect, 0f, out aRect))
                {
                    if (!isWidget)
                    {
                        annotRef.Add(new PdfObjectReference(annot));
                    }
                    continue;
                }

                //try to get normal appearance for annot.
                tmpData = annot.Dictionary[PdfKey.AP];
                if (tmpData == null)
                {
                    if (!isWidget)
                    {
                        annotRef.Add(new PdfObjectReference(annot));
                    }
                    continue;
                }

                PdfDictionary apDict = null;
                if (tmpData.DataType == PdfDataType.Dictionary)
                {
                    apDict = (PdfDictionary)tmpData;
                }
                else if (tmpData.DataType == PdfDataType.ObjRef)
                {
                    // A referenced /AP object must carry a dictionary.
                    solroRio.PDFWriter.Element.PdfObject apObject = XRefReader.LoadObject( ((PdfObjectReference)tmpData).ObjectNumber(),tmpPage.document);
                    if (apObject != null && apObject.dictionary != null)
                    {
                        apDict = apObject.dictionary;
                    }
                }

                if (apDict == null)
                {
                    if (!isWidget)
                    {
                        annotRef.Add(new PdfObjectReference(annot));
                    }
                    continue;
                }

                PdfData subDict = apDict["N"];
						
				if (subDict == null)
				{
                    if (!isWidget)
                    {
                        annotRef.Add(new PdfObjectReference(annot));
                    }
                    continue;
				}
                
                // /AS selects the appearance state, such as a check box's on or off appearance.
                PdfData subState = annot.Dictionary[PdfKey.AS];

                PdfObject appearanceStreamObj = null;

                // An /N dictionary maps appearance states to streams, chosen by /AS or else the
                // first entry. An /N reference is used directly when it is an XObject, and is
                // otherwise treated as such a state dictionary.
                if(subDict.DataType == PdfDataType.Dictionary)
                {
                    appearanceStreamObj = GetAppearanceStream( subDict, subState, tmpPage.document);
                }
                else if (subDict.DataType == PdfDataType.ObjRef)
                {
                    solroRio.PDFWriter.Element.PdfObject ss = XRefReader.LoadObject(((PdfObjectReference)subDict).ObjectNumber(), tmpPage.document);
                    if (ss!=null && ss.dictionary != null)
                    {
                        if (IsXObject(ss.dictionary))
                        {
                            appearanceStreamObj = ss;
                        }
                        else
                        {
                            appearanceStreamObj = GetAppearanceStream(ss.dictionary, subState, tmpPage.document);
                        }
                    }
                }

                // The chosen appearance must be an /XObject stream; otherwise the annotation is
                // treated like one without an appearance.
                if (appearanceStreamObj == null || !IsXObject(appearanceStreamObj.Dictionary))
                {
                    if (!isWidget)
                    {
                        annotRef.Add(new PdfObjectReference(annot));
                    }
                    continue;
                }

               
                //create resourcename
                tmpData = appearanceStreamObj.GetDictionaryItem(PdfKey.Name);
                // Appearance streams without a /Name get one of the form
                // AS{fileId}_{pageNo}_{index}, where index starts at 2; on page 3 the first
                // unnamed stream gets index 2 and the next gets 3.
                if (tmpData == null || tmpData.DataType != PdfDataType.Name || Helper.IsNullOrEmpty(tmpData.RawData))
                {
                    resourceIndex += 1;
                    tmpData = new PdfName(string.Format("AS{0}_{1}_{2}", doc.fileId, pageNo, resourceIndex));
                    appearanceStreamObj.SetDictionaryItem("Name", tmpData);
                }
                
                //add into xobj dict
                resultCanvas.j();
                resultCanvas.ConcatTransform(1.0f, 0, 0, 1.0f, aRect.X, aRect.Y - aRect.Height);//(x,y-height)
                resultCanvas.AddDoCommand(tmpData.RawData);
                resultCanvas.k();

                // Registered under its name, so the Do command on the canvas finds it in the page
                // resources.
                xObjectDict.AddOrUpdate(tmpData.RawData,new PdfObjectReference(appearanceStreamObj));
            }

            // Without any drawn appearance the page is left unchanged, including widgets that
            // would otherwise be dropped.
            if (resultCanvas.ElementCount > 0)
            {
                tmpPage.Graphics.Elements.Add(resultCanvas);
                if (annotRef.Items.Count > 0)
                {
                    tmpPage.Dictionary.AddOrUpdate(PdfKey.Annots, annotRef);
                }
                else
                {
                    // An empty remainder removes /Annots altogether.
                    tmpPage.Dictionary.Remove(PdfKey.Annots);
                }
                if (xObjectDict.Items.Count > 0)
                {
                    // Stores the dictionary inline in the resources, also when it was reached
                    // through a reference.
                    resourceDict.AddOrUpdate("XObject",xObjectDict);
                }
            }

            return true;
        }
        #region some helper methods
        /// <summary>
        /// True only for /Subtype /Widget.
        /// </summary>
        static bool IsWidget(PdfObject annot)
        {
            if (annot != null)
            {
                PdfData tmpData = annot.GetDictionaryItem(PdfKey.SubType);
                if (tmpData != null && tmpData.DataType == PdfDataType.Name && tmpData.RawData == "Widget")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the annotation's own dictionary lookup yields /FT /Sig.
        /// </summary>
        static bool IsSignatureField(PdfObject annot)
        {
            if (annot != null)
            {
                PdfData fieldType = annot.GetDictionaryItem(PdfKey.FT);
                if ((fieldType != null) && ((fieldType.DataType == PdfDataType.Name) && (fieldType.RawData == PdfKey.Sig)))
                {
                    return true;
                }
            }
            return false;
        }

        static bool IsVisibleAnnot(solroRio.PDFWriter.Element.PdfObject annot, bool forFlatten)
        {
            // Popups are never treated as visible; an annotation without /F is treated as visible.
            PdfData tmpData = annot.GetDictionaryItem(PdfKey.SubType);
            if (tmpData != null)
            {
                if (tmpData.DataType == PdfDataType.Name && tmpData.RawData == "Popup")
                {
                    return false;
                }
            }

            int flagValue = 0;
            if (annot.TryGetInt("F", out flagValue))
            {
                // Any /F with PdfAnnotBase.b set is invisible. For flattening, PdfAnnotBase.a also
                // hides the annotation; otherwise PdfAnnotBase.c must be set.
                if ((flagValue & PdfAnnotBase.b) == PdfAnnotBase.b)
                {
                    return false;
                }

                if (forFlatten)
                {
                    if ((flagValue & PdfAnnotBase.a) == PdfAnnotBase.a)
                    {
                        return false;
                    }
                }
                else if ((flagValue & PdfAnnotBase.c) != PdfAnnotBase.c)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Picks the stream for state from an appearance subdictionary, or its first entry when
        /// there is no state. Only entries that are references to loadable objects with a
        /// dictionary are returned; inline entries and missing states give null.
        /// </summary>
        static solroRio.PDFWriter.Element.PdfObject GetAppearanceStream(PdfData appearance, PdfData state, DocumentBase document)
        {
            solroRio.PDFWriter.Element.PdfObject objResult = null;
            if(appearance.DataType == PdfDataType.Dictionary)
            {
                var dict = ((PdfDictionary)appearance);
                PdfData data = null;
                if (dict.Items.Count > 0)
                {
                    if (state != null)
                    {
                        data = dict[state.RawData];
                    }
                    else
                    {
                        foreach (string key in (dict).Items.Keys)
                        {
                            data = dict[key];
                            break;
                        }
                    }
                    if (data != null)
                    {
                        if (data.DataType == PdfDataType.ObjRef)
                        {
                            solroRio.PDFWriter.Element.PdfObject tmpObj = XRefReader.LoadObject(((PdfObjectReference)data).ObjectNumber(), document);
                            if (tmpObj != null && tmpObj.dictionary != null)
                            {
                                objResult = tmpObj;
                            }
                        }
                       
                    }
                }
            }
            return objResult;
        }

        /// <summary>
        /// True only for a dictionary with /Type /XObject.
        /// </summary>
        static bool IsXObject(PdfData dictionary)
        {
            if (dictionary != null && dictionary.DataType == PdfDataType.Dictionary)
            {
                PdfData data = (dictionary as PdfDictionary)["Type"];
                if ((data != null)
                    && (data.DataType == PdfDataType.Name)
                    && (data.RawData == "XObject"))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #endregion

        #region remove javascript

        ///<summary>
        ///remove all javascript in the pdf file.
        ///</summary>
        public void RemoveJavascript()
        {
            // Uses RemoveActionOption.Javascript.
            RemoveJavascript(RemoveActionOption.Javascript);
        }

        ///<summary>
        ///remove all action in the pdf file.
        ///</summary>
        public void RemoveJavascript(RemoveActionOption removeOption)
        {
            
            // Visits the catalog's /OpenAction and /AA, each page's /AA and annotations, and the
            // top-level form fields, each object once. Entries whose action tree contains /S
            // /JavaScript are removed, and the action objects are marked Dirty so Save skips them.
            // removeOption also removes whole entries: All or OpenAction for /OpenAction, All or
            // AdditionalAction for /AA, All or Action for /A.
            Dictionary<int, bool> javascriptActionDict = new Dictionary<int, bool>();
            Dictionary<int, bool> documentVisitedDict = new Dictionary<int, bool>();

            PdfData data;
            bool hasDeleteAction = false;
            //document openaction, document AA
            if (base.catalog != null && ((solroRio.PDFWriter.Element.PdfObject)base.catalog).dictionary != null)
            {
                // The catalog is marked visited, so references back to it are not scanned again.
                documentVisitedDict.Add(base.catalog.ObjectNumber, true);
                Dictionary<string, PdfData> docItems = ((solroRio.PDFWriter.Element.PdfObject)base.catalog).dictionary.Items;
                
                if (docItems.TryGetValue("OpenAction", out data) && data != null)
                {
                    hasDeleteAction = false;
                    // An /OpenAction array is a destination rather than an action, so it isn't
                    // scanned, though it can still be removed by option.
                    if (data.DataType != PdfDataType.Array)
                    {
                        var dataRefAndDict =this.ResolveDictionary(data);
                        var findResult = this.ScanDictionary(dataRefAndDict.Item1, dataRefAndDict.Item2,
                            ref  documentVisitedDict, ref  javascriptActionDict);
                        // A JavaScript action anywhere in the tree removes the whole /OpenAction;
                        // a tree that was only edited marks the catalog for rewriting.
                        if (findResult != null)
                        {
                            if (findResult.Item1)
                            {
                                hasDeleteAction = true;
                                base.catalog.RemoveDictionaryItem("OpenAction");
                            }
                            else if (findResult.Item2)
                            {
                                base.catalog.IsModified = true;
                            }
                        }
                    }

                    if (hasDeleteAction == false)
                    {
                        // Removal by option happens only when the scan hasn't already removed the
                        // entry.
                        if ((removeOption & RemoveActionOption.All) == RemoveActionOption.All ||
                            (removeOption & RemoveActionOption.OpenAction) == RemoveActionOption.OpenAction)
                        {
                            base.catalog.RemoveDictionaryItem("OpenAction");
                        }
                    }
                }
                //document AA
                if (docItems.TryGetValue("AA", out data) && data != null)
                {
                    hasDeleteAction = false;
                    var dataRefAndDict = this.ResolveDictionary(data);
                    var findResult = this.ScanDictionary(dataRefAndDict.Item1, dataRefAndDict.Item2,
                            ref  documentVisitedDict, ref  javascriptActionDict);
                    if (findResult != null)
                    {
                        if (findResult.Item1)
                        {
                            hasDeleteAction = true;
                            base.catalog.RemoveDictionaryItem("AA");
                        }
                        else if (findResult.Item2)
                        {
                            base.catalog.IsModified = true;
                        }
                    }
                    if (hasDeleteAction == false)
                    {
                        if ((removeOption & RemoveActionOption.All) == RemoveActionOption.All ||
                            (removeOption & RemoveActionOption.AdditionalAction) == RemoveActionOption.AdditionalAction)
                        {
                            base.catalog.RemoveDictionaryItem("AA");
                        }
                    }
                }
            }
            // Each page object is handled once, even when it is reached again through another
            // path.
            for (int i = 1, o = this.PageCount; i <= o; i++)
            {
                Page page = this.GetPage(i);
                if (!page.IsNew && !(documentVisitedDict.ContainsKey(page.ObjectNumber)))
                {
                    documentVisitedDict.Add(page.ObjectNumber, true);
                    Dictionary<string, PdfData> pageItems = page.dictionary.Items;
                    data = null;
                    //page AA
                    if (pageItems.TryGetValue("AA", out data) && data != null)
                    {
                        hasDeleteAction = false;
                        var dataRefAndDict = this.ResolveDictionary(data);
                        var findResult = this.ScanDictionary(dataRefAndDict.Item1, dataRefAndDict.Item2,
                            ref  documentVisitedDict, ref  javascriptActionDict);
                        if (findResult != null)
                        {
                            if (findResult.Item1)
                            {
                                hasDeleteAction = true;
                                page.RemoveDictionaryItem("AA");
                            }
                            else if (findResult.Item2)
                            {
                                page.IsModified = true;
                            }
                        }
                        if (hasDeleteAction == false)
                        {
                            if ((removeOption & RemoveActionOption.All) == RemoveActionOption.All ||
                                (removeOption & RemoveActionOption.AdditionalAction) == RemoveActionOption.AdditionalAction)
                            {
                                page.RemoveDictionaryItem("AA");
                            }
                        }
                    }

                    //page annotation
                    data = null;
                    if (pageItems.TryGetValue("Annots", out data) && data !=null)
                    {
                        this.RemoveAnnotActions(data, ref documentVisitedDict, ref javascriptActionDict, removeOption);
                    }
                }
            }

            //form field
            if (base.form != null && base.form.Fields.Size > 0)
            {
                PdfFields fields = base.form.Fields;
                for (int i = 0, o = fields.Size; i <o; i++)
                {
                    solroRio.PDFWriter.Form.PdfField tmpField = fields[i];
                    // Only loaded fields with a dictionary are visited; new fields and kids of
                    // fields are not.
                    if (!tmpField.IsNew && !documentVisitedDict.ContainsKey(tmpField.ObjectNumber)) 
                    {
                        if (((solroRio.PDFWriter.Element.PdfObject)tmpField).dictionary != null)
                        {
                            documentVisitedDict.Add(tmpField.ObjectNumber, true);
                            this.RemoveObjectActions(tmpField, ref documentVisitedDict, ref javascriptActionDict, removeOption);
                        }
                    }
                }
            }

            //javascript action objects are marked so they are not written
            foreach (int pdfRefIndex in javascriptActionDict.Keys)
            {
                base.xrefTable.GetEntry(pdfRefIndex).Dirty = true;
            }
        }

        /// <summary>
        /// Returns an inline array, or the array held by a referenced object, and null for anything
        /// else.
        /// </summary>
        PdfArray ResolveArray(PdfData data)
        {
            PdfArray dataArrayResult = null;

            if (data.DataType == PdfDataType.Array)
            {
                dataArrayResult = (PdfArray)data;
            }
            else if (data.DataType == PdfDataType.ObjRef)
            {
                solroRio.PDFWriter.Element.PdfObject obj = XRefReader.LoadObject(((PdfObjectReference)data).ObjectNumber(),this);
                if (obj.Data != null && obj.Data is PdfArray)
                {
                    dataArrayResult = (PdfArray)obj.Data;
                }
            }

            return dataArrayResult;
        }

        /// <summary>
        /// Returns the holder object, which is null for an inline dictionary, together with the
        /// dictionary. The dictionary is null when the value is neither a dictionary nor a loadable
        /// reference.
        /// </summary>
        System.Tuple<PdfObject, PdfDictionary> ResolveDictionary(PdfData data)
        {
            PdfObject refObj = null;
            PdfDictionary dictResult = null;
            if (data.DataType == PdfDataType.Dictionary)
            {
                dictResult = (PdfDictionary)data;
            }
            else if((data.DataType==PdfDataType.ObjRef))
            {
                refObj = XRefReader.LoadObject(((PdfObjectReference)data).ObjectNumber(),this);
                if (refObj != null)
                {
                    dictResult = refObj.Dictionary;
                }
            }
            return new Tuple<PdfObject, PdfDictionary>(refObj, dictResult);
        }

        /// <summary>
        /// Applies RemoveObjectActions to every referenced annotation not yet visited; inline
        /// annotation dictionaries in the array are not processed.
        /// </summary>
        void RemoveAnnotActions(PdfData annots, ref Dictionary<int, bool> visited, ref Dictionary<int, bool> javascriptActions, RemoveActionOption removeOption)
        {
            PdfArray dataArray = this.ResolveArray(annots);
            if (dataArray == null)
            {
                return;
            }
            List<PdfData> items = dataArray.Items;

            for (int i = 0, o = items.Count; i < o; i++)
            {
                annots = items[i];
                if (annots.DataType == PdfDataType.ObjRef)
                {
                    solroRio.PDFWriter.Element.PdfObject obj = XRefReader.LoadObject(((PdfObjectReference)annots).ObjectNumber(),this);

                    if (obj != null && obj.dictionary != null && !visited.ContainsKey(obj.ObjectNumber))
                    {
                        visited.Add(obj.ObjectNumber, true);

                        this.RemoveObjectActions(obj, ref visited, ref javascriptActions, removeOption);
                    }
                }
            }
        }

        /// <summary>
        /// Handles an object's /AA and /A the way the catalog entries are handled. Each is removed
        /// when JavaScript is found in it or when removeOption selects it; otherwise the object is
        /// marked for rewriting when the tree changed.
        /// </summary>
        void RemoveObjectActions(PdfObject pdfObject, ref Dictionary<int, bool> visited, ref Dictionary<int, bool> javascriptActions, RemoveActionOption removeOption)
        {
            Dictionary<string,PdfData> pdfDocItems = pdfObject.dictionary.Items;
            PdfData data = null;

            bool findResult = false;
            pdfObject.loaded = true;
            if (pdfDocItems.TryGetValue("AA", out data) && data != null )
            {
                findResult = false;
                var dataRefAndDict = this.ResolveDictionary(data);
                // /AA is processed only when it resolves to a dictionary.
                if(dataRefAndDict.Item2!=null)
                {
                    var returnValue = this.ScanDictionary(dataRefAndDict.Item1, dataRefAndDict.Item2,
                            ref  visited, ref  javascriptActions);
                    if (returnValue != null)
                    {
                        if (returnValue.Item1)
                        {
                            findResult = true;
                            pdfObject.RemoveDictionaryItem("AA");
                        }
                        // A changed tree marks the object for rewriting even when the entry itself
                        // is then removed.
                        if (returnValue.Item2)
                        {
                            pdfObject.IsModified = true;
                        }
                    }

                    if (findResult == false)
                    {
                        if ((removeOption & RemoveActionOption.All) == RemoveActionOption.All ||
                            (removeOption & RemoveActionOption.AdditionalAction) == RemoveActionOption.AdditionalAction)
                        {
                            pdfObject.RemoveDictionaryItem("AA");
                        }
                    }
                }
            }
            data = null;
            if (pdfDocItems.TryGetValue("A", out data) && data !=null)
            {
                 findResult = false;
                var dataRefAndDict = this.ResolveDictionary(data);
                var returnValue = this.ScanDictionary(dataRefAndDict.Item1, dataRefAndDict.Item2,
                            ref  visited, ref  javascriptActions);
                if (returnValue != null)
                {
                    if (returnValue.Item1)
                    {
                        findResult = true;
                        pdfObject.RemoveDictionaryItem("A");
                    }
                    if (returnValue.Item2)
                    {
                        pdfObject.IsModified = true;
                    }
                }

                if (findResult == false)
                {
                    if ((removeOption & RemoveActionOption.All) == RemoveActionOption.All ||
                        (removeOption & RemoveActionOption.Action) == RemoveActionOption.Action)
                    {
                        pdfObject.RemoveDictionaryItem("A");
                    }
                }
            }
        }

        /// <summary>
        /// Only referenced objects are scanned, and the results are discarded, so references inside
        /// the array are not removed. Any JavaScript action objects found are still recorded and
        /// later marked Dirty.
        /// </summary>
        void ScanArray(PdfArray array, ref Dictionary<int, bool> visited, ref Dictionary<int, bool> javascriptActions)
        {
            foreach (PdfData data in array.Items)
            {
                if (data.DataType == PdfDataType.ObjRef)
                {
                    this.ScanReference((PdfObjectReference)data, ref visited, ref javascriptActions);
                }
            }
        }

        /// <summary>
        /// Scans a referenced object once. An object already known as a JavaScript action answers
        /// (true, false) again, so each referrer cuts its reference. An unloadable or already
        /// visited object answers null, meaning nothing to do.
        /// </summary>
        System.Tuple<bool, bool> ScanReference(PdfObjectReference reference, ref Dictionary<int, bool> visited, ref Dictionary<int, bool> javascriptActions)
        {
            
            PdfObject obj = XRefReader.LoadObject(reference.ObjectNumber(),this);
            if (obj == null || obj.dictionary == null)
            {
                return null;
            }
            
            //detect document exclude change
            if (javascriptActions.ContainsKey(obj.ObjectNumber))
            {
                return new System.Tuple<bool, bool>(true,false);
            }
            

            if (visited.ContainsKey(obj.ObjectNumber))
            {
                return null;
            }
            visited.Add(reference.ObjectNumber(), true);

            return this.ScanDictionary(obj, obj.dictionary, ref visited, ref javascriptActions);
        }

        /// <summary>
        /// Returns (contains JavaScript, changed) for a dictionary and everything it references.
        /// Child entries containing JavaScript are removed after the loop, since a Dictionary can't
        /// change while being enumerated. Example: an /AA whose /O points to object 15 with /S
        /// /JavaScript gets (true, true) back. Object 15 is recorded, /O is dropped and (true,
        /// true) is returned, so the caller removes the whole /AA, other triggers included.
        /// </summary>
        System.Tuple<bool,bool> ScanDictionary(PdfObject owner, PdfDictionary dictionary, ref Dictionary<int, bool> visited, ref Dictionary<int, bool> javascriptActions)
        {
            bool result = false;
            bool changed = false;

            Dictionary<string, PdfData> items = dictionary.Items;
            
            PdfData item = null;

            List<string> toBeRemoveItems = new List<string>();

            foreach (string key in items.Keys)
            {
                if (key == null)
                    continue;
                item = items[key];
                if (item == null)
                {
                    continue;
                }
                if (item.DataType == PdfDataType.Name)
                {
                    // Only the exact pair /S /JavaScript counts; a /JS entry on its own does not.
                    if (key == "S" && item.RawData == "JavaScript")
                    {
                        result = true;
                        changed = true;
                        // Inline dictionaries are scanned with a null owner, so their JavaScript
                        // is not recorded as an object to skip; the parent only drops the entry.
                        if (owner != null)
                        {
                            javascriptActions[owner.ObjectNumber] = true;
                        }
                    }
                }
                else if (item.DataType == PdfDataType.ObjRef)
                {
                    System.Tuple<bool, bool> returnValue = this.ScanReference((PdfObjectReference)item, ref visited, ref javascriptActions);

                    if (returnValue != null)
                    {
                        // Once true, result stays true, so one JavaScript action marks the whole
                        // tree.
                        if (result == false)
                        {
                            result = returnValue.Item1;
                        }
                        if (changed == false)
                        {
                            if (result || returnValue.Item2)
                            { 
                                changed = true;
                            }
                        }

                        if (returnValue.Item1)
                        {
                            toBeRemoveItems.Add(key);
                        }
                    }
                }
                else if (item.DataType == PdfDataType.Array)
                {
                    this.ScanArray((PdfArray)item, ref visited, ref javascriptActions);
                }
                else if (item.DataType == PdfDataType.Dictionary)
                {
                    System.Tuple<bool, bool> returnValue = this.ScanDictionary(null,(PdfDictionary)item, ref visited, ref javascriptActions);

                    if (returnValue != null)
                    {
                        if (result == false)
                        {
                            result = returnValue.Item1;
                        }
                        if (changed == false)
                        {
                            if (result || returnValue.Item2)
                            {
                                changed = true;
                            }
                        }

                        if (returnValue.Item1)
                        {
                            toBeRemoveItems.Add(key);
                        }
                    }
                }
            }
            //remove item
            foreach (string key in toBeRemoveItems)
            {
                dictionary.Remove(key);
            }

            // The owning object is marked for rewriting whenever its dictionary lost entries,
            // contains JavaScript, or has a changed subtree.
            if ((toBeRemoveItems.Count>0 || result || changed) && owner!=null)
            {
                owner.IsModified = true;
            }           

            return new Tuple<bool,bool> (result,changed);//has javascript, changed
        }
        #endregion
    }
}
