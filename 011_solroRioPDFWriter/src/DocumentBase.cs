/*
 * Abstract base for a PDF document that holds the document-wide settings, the shared default fonts
 * and the cross-reference table that maps object numbers to byte offsets. Object numbers come from
 * AllocateObjectNumber or ReserveObjectNumbers, and each object's position is recorded later with
 * SetObjectOffset. WriteXRefTable then writes the xref section, the trailer, startxref and %%EOF
 * from that table. ApplyConformance fills XMP metadata and sets the version for the chosen PDF/A
 * level. DrawOverlay stamps a small notice box on pages, using strings decoded lazily from a
 * static table. WritePdfResponse sends finished bytes through an ASP.NET HttpResponse.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Web;
using System.Xml.Serialization;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Form;
using solroRio.PDFWriter.Graphics;
namespace solroRio.PDFWriter
{
    public abstract class DocumentBase
    {
        private PDFVersion version;
        private bool compress;
        private SecurityManager securityManager;
        private bool cacheImages;
        private bool useNativeImageProcessor;
        private OCGListMode ocgListMode;
        internal PDFDigitalSignature digitalSignature;
        internal PdfForm form;
        /// <summary>
        /// Sixteen bytes of a fresh GUID, set in Initialize; the hand-written trailer puts it in
        /// /ID twice, as both items of the array.
        /// </summary>
        internal byte[] documentId;
        internal DocumentResources objectStore;
        internal PdfEncryption encryption;
        internal PdfTrailer trailer;
        internal PdfInfo info;
        internal PdfCatalog catalog;
        internal Pages pages;
        internal solroRio.PDFWriter.Element.BookmarkRoot contentElement;
        internal string fileId;
        internal XRefType xrefType;
        /// <summary>
        /// Indexed by object number: AllocateObjectNumber hands out the current Count, so entry n
        /// describes object n.
        /// </summary>
        internal XRefTable xrefTable;
        /// <summary>
        /// Byte offset of an earlier xref section; WriteXRefTable writes it as /Prev only in
        /// incremental mode.
        /// </summary>
        internal int previousXRefOffset;
        internal bool singlePassMode;
        internal PdfStreamWriter writer;
        internal XRefReader StringHelper;
        private PdfAValidator pdfAValidator;
        private ComformanceLevel conformanceLevel;
        internal bool isIncremental;
        private bool skipAnnotAltText;
        private bool skipLayersAS;
        internal GlyphDataLoader bookmarkSet;
        public static bool ReOrderAllBidiMirrors;
        public static bool SkipArabicShapping;
        private static int compressionLevel;
        internal ReadErrors readErrors;
        internal EditorMode documentMode;
        private bool reusePdfObjects;
        internal List<PdfEmbeddedFile> embeddedFiles;
        internal bool isFinalized;
        /// <summary>
        /// Static table that the class reads by index; the static constructor shows which readable
        /// entries are used where.
        /// </summary>
        private static string[] encodedStrings;
        private static string stringKey;
        /// <summary>
        /// Each ...Source field holds the assembled input, and the matching field without that
        /// suffix caches its decoded text for DecodeString.
        /// </summary>
        private static string noticeLine1Source;
        private static string noticeLine1;
        private static string noticeLine2Source;
        private static string noticeLine2;
        private static string noticeLinkUriSource;
        private static string noticeLinkUri;
        private static string noticeLinkTextSource;
        private static string noticeLinkText;
        /// <summary>
        /// Created on first use by GetLinkFont and then kept for as long as the document exists.
        /// </summary>
        private PDFFont linkFont;
        private string licenseKey;
        private string licenseHash;
        /// <summary>
        /// Shared by every document in the process; the getters below create them again when they
        /// are null or disposed.
        /// </summary>
        private static PDFFont defaultFont;
        private static PDFFont defaultBarcodeFont;
        private static PDFFont defaultCheckFont;
        /// <summary>
        /// Numeric codes for PDF object kinds, from 0 for unknown to 9 for an indirect reference.
        /// </summary>
        public const int PDF_OBJECT_UNKNOWN = 0;
        public const int PDF_OBJECT_BOOLEAN = 1;
        public const int PDF_OBJECT_NUMBER = 2;
        public const int PDF_OBJECT_STRING = 3;
        public const int PDF_OBJECT_NAME = 4;
        public const int PDF_OBJECT_ARRAY = 5;
        public const int PDF_OBJECT_DICTIONARY = 6;
        public const int PDF_OBJECT_STREAM = 7;
        public const int PDF_OBJECT_NULLOBJ = 8;
        public const int PDF_OBJECT_REFERENCE = 9;
        public abstract PageMode PageMode { get; set; }
        public abstract bool HideToolbar { get; set; }
        public abstract bool HideMenubar { get; set; }
        public abstract bool HideWindowUI { get; set; }
        public abstract bool FitWindow { get; set; }
        public abstract bool CenterWindow { get; set; }
        public abstract bool DisplayDocTitle { get; set; }
        public abstract PageMode NonFullScreenPageMode { get; set; }
        public abstract string Title { get; set; }
        public abstract string Author { get; set; }
        public abstract string Subject { get; set; }
        public abstract string Keywords { get; set; }
        public abstract string Creator { get; set; }
        public abstract string Producer { get; set; }
        public abstract DateTime CreationDate { get; set; }
        public abstract DateTime ModDate { get; set; }
        public abstract Bookmarks Bookmarks { get; }
        public abstract PDFLayers Layers { get; }
        public abstract void AddCustomProperty(string key, string value);
        public abstract string OpenActionJavaScript { get; set; }
        public abstract PdfAction OpenAction { get; set; }
        internal abstract void Prepare();
        /// <summary>
        /// Runs once before the class is first used: it clears the two static flags, sets the
        /// default compression level to -1, and builds the string table and the notice sources from
        /// it.
        /// </summary>
        static DocumentBase()
        {
            DocumentBase.ReOrderAllBidiMirrors = false;
            DocumentBase.SkipArabicShapping = false;
            DocumentBase.compressionLevel = -1;
            // Entries are picked by index. Some are plain PDF or HTTP tokens: [81] "xref", [4]
            // "trailer", [84] "startxref" and [80] "%%EOF"; [64] is the free entry for object 0
            // and [71] the ten-digit offset format; [27] and [87] are content types; [11], [35],
            // [39], [60] and [66] are version numbers.
            DocumentBase.encodedStrings = new string[] { "5H/d51QrbI", "<P>3CQs7jBjrj", "%", "s8ocZcB47HBhxRD086pW0j", "trailer", "uf3w==", "lue>", "8xl28VBpS+Mrog9ZcUarknY8DQIs=</G>", ">]", "AdgHRgZgq34RAag541i8GS7mI", "4vWbrX0C3c76Pq", "1.4", "ounter>AnA=", "VVPYr2I15vS8+1ocz9oDCGdGJs0I/rnvFh", "6A==", "tr1Y7lBh+NiM=</Q><G>S91j0XrzKsQ1xc4nG0", "23naiGoqq/T/FFta6Xkil", "FhTSnMktaGbnxqlkKKDC", "D41FUp8Bnk", "dRcQzOQOch7xyeC+z", "cR+jUTgH6tebblJ/6c7NdAA==</J>", "<D", "MZxrxZb6yi", "</PgenC", "&?", "4Q", "eyVa", "application/pdf", "Content-Disposition", "/7aUNfmWHRTs", "d>KLA8LPevbXJyA4f", "xt0jSUTZ1sdXXwM92KGP+1RG", "iIOedYKfnf", "A+XIHlrYBR", "F1YMBNR6cy/1", "1.6", "5JZFA", "dXpWjHCTYdORC2ozi4Gnt", "Content-Type", "1.7", "twE=</P><Q>0TgWMmURU9x0+Lu", "v0fg8NX5rn", "AKe", "fRiKuKaPiKaPbsoXs3QePpNS0Tc", "<Y>baegLkoO1HrFaBZx5/XOOW/B", "ed><PgenC", "FYipW", "coS+M7BjPDXHv0=</Y><J>AAAAAQ1dSbLc", "ey", "NEu5iRFLAUQm8Y9WwaJZrE1xDSHK", "MYg5fs8wEhdXC4iLk", "><", "IBUtOsKRiG", "xyVmkOzpZ1", "dliEtar/A+kyHXWwxvIG", ">>", "pwL", "K1ntoFbP0LHkLqw9ruqF", "fqCyk2Cj/ir+1", "0000000000 00000 f ", "1.3", "UeFeDL3tpTVfN6J", "O2FI0cj9erT2a9H4q8ugz+p73/V+2Lgl", "LXGE8K5xAMbBwieHGHVas6w", "0000000000 65535 f ", "7ROMQtVwFghAyoSSFBb9H1", "1.5", "FCn3YxZwAwq8+E0+q8B", "icen", "SAK", "nseK", "0000000000", "4gLe79OUJsIXYqoaFwKhrzRR", "ash", "7b", "ycBdgN0pbh70hwHfggIK", "ounter></DS", "Size", "L1OKP", "ice", "%%EOF", "xref", "5+/sOABRjE3o=</Se", "seH", "startxref", "/ID[<", "5AqbLJQyeK1r3hZM", "application/x-msdownload", "9yxwrt5mH/4EY7Wr/UwAvI0D", "4BNGR", "8s/mBp0+iKZypb+", "Sq42GHxGLS", "NfvVY9xFMs", "#.", "2FC6txXfGE", "DmnFTkovLl", "yValue>", "<See", "Prev" };
            // The decryption key is the join of four table entries, and it is the same key for
            // every string DecodeString handles.
            DocumentBase.stringKey = DocumentBase.encodedStrings[24] + DocumentBase.encodedStrings[74] + DocumentBase.encodedStrings[25] + DocumentBase.encodedStrings[93];
            // Each notice source is a concatenation of table pieces; its decoded text is produced
            // only when DrawOverlay asks for it.
            DocumentBase.noticeLine1Source = DocumentBase.encodedStrings[92] + DocumentBase.encodedStrings[94] + DocumentBase.encodedStrings[32] + DocumentBase.encodedStrings[52] + DocumentBase.encodedStrings[53] + DocumentBase.encodedStrings[5];
            DocumentBase.noticeLine2Source = DocumentBase.encodedStrings[46] + DocumentBase.encodedStrings[89] + DocumentBase.encodedStrings[78] + DocumentBase.encodedStrings[36] + DocumentBase.encodedStrings[14];
            DocumentBase.noticeLinkUriSource = DocumentBase.encodedStrings[18] + DocumentBase.encodedStrings[22] + DocumentBase.encodedStrings[95] + DocumentBase.encodedStrings[91] + DocumentBase.encodedStrings[33] + DocumentBase.encodedStrings[10];
            DocumentBase.noticeLinkTextSource = DocumentBase.encodedStrings[0] + DocumentBase.encodedStrings[41] + DocumentBase.encodedStrings[34];
        }
        /// <summary>
        /// Decrypts only when the cache is empty or its length differs from the expected length,
        /// and writes the result back through the ref parameter. Example: the first call for the
        /// first notice line finds noticeLine1 null, decrypts with length 34 and stores the text;
        /// later calls reuse it as long as its length is still 34. The cached value is normalized
        /// again on every return.
        /// </summary>
        private static string DecodeString(string source, ref string cache, int length)
        {
            if (PdfTextEncoder.IsNullOrEmpty(cache) || cache.Length != length)
            {
                cache = PdfTextEncoder.Normalize(PdfTextEncoder.Decrypt(DocumentBase.stringKey, source, length));
            }
            return PdfTextEncoder.Normalize(cache);
        }
        /// <summary>
        /// Draws the notice on each page in index order, through that page's own Graphics; an empty
        /// list draws nothing.
        /// </summary>
        internal void OverlayAllPages(Pages pageList)
        {
            Page page;
            for (int index = 0; index < pageList.Count; index++)
            {
                page = pageList[index];
                this.DrawOverlay(page.Graphics);
            }
        }
        /// <summary>
        /// The box starts at (10, 5); on either axis, a larger viewport origin coordinate is used
        /// instead. Example: origin (36, 2) gives x = 36, y = 5. A ResetState element is appended
        /// first. Then come a white 155 by 35 box, two gray 8-point text lines at x+10 (y+15 and
        /// y+25), and a blue link at (x+60, y+25).
        /// </summary>
        internal void DrawOverlay(solroRio.PDFWriter.Graphics.PDFGraphics graphics)
        {
            graphics.IsOverlay = true;
            float x = 10f;
            float y = 5f;
            if (graphics.Viewport != null)
            {
                if (graphics.Viewport.Origin.X > x)
                {
                    x = graphics.Viewport.Origin.X;
                }
                if (graphics.Viewport.Origin.Y > y)
                {
                    y = graphics.Viewport.Origin.Y;
                }
            }
            graphics.IsOverlay = true;
            graphics.Elements.Add(new solroRio.PDFWriter.Graphics.ResetState());
            graphics.DrawRectangle(x, y, 155f, 35f, solroRio.PDFWriter.Graphics.PDFColor.White, solroRio.PDFWriter.Graphics.PDFColor.White, GraphicsMode.fill);
            graphics.DrawString(x + 10f, y + 15f, DecodeString(noticeLine1Source, ref noticeLine1, 34), solroRio.PDFWriter.Graphics.PDFColor.Gray, GetDefaultFont(), 8f);
            graphics.DrawString(x + 10f, y + 25f, DecodeString(noticeLine2Source, ref noticeLine2, 13), solroRio.PDFWriter.Graphics.PDFColor.Gray, GetDefaultFont(), 8f);
            graphics.DrawLinkToURI(DecodeString(noticeLinkUriSource, ref noticeLinkUri, 43), DecodeString(noticeLinkTextSource, ref noticeLinkText, 19), this.GetLinkFont(), 8f, solroRio.PDFWriter.Graphics.PDFColor.Blue, x + 60f, y + 25f, false);
        }
        /// <summary>
        /// documentMode must be stored before Initialize runs, because Initialize reads it to
        /// decide whether fileId gets a unique stamp.
        /// </summary>
        internal DocumentBase(EditorMode mode)
        {
            this.documentMode = mode;
            this.Initialize();
        }
        /// <summary>
        /// Resets per-document state to its defaults: compression on, version 1.3, no encryption or
        /// security manager, a new document ID, a new PdfForm, a classic xref table and
        /// skipLayersAS on. The existing xrefTable, readErrors and embeddedFiles are cleared in
        /// place rather than replaced, so repeated calls keep the same instances. Fields it does
        /// not touch, such as conformanceLevel, digitalSignature, catalog and pages, keep their
        /// values.
        /// </summary>
        internal void Initialize()
        {
            this.reusePdfObjects = false;
            this.compress = true;
            this.version = PDFVersion.PDF13;
            this.encryption = null;
            this.securityManager = null;
            this.documentId = Guid.NewGuid().ToByteArray();
            this.cacheImages = false;
            this.form = new PdfForm(this);
            this.singlePassMode = false;
            this.ocgListMode = solroRio.PDFWriter.OCGListMode.VisiblePages;
            this.useNativeImageProcessor = false;
            // fileId is empty when documentMode is the enum's default value, and a unique stamp
            // otherwise.
            this.fileId = (this.documentMode != default(EditorMode)) ? Helper.UniqueFileStamp() : string.Empty;
            if (this.xrefTable != null)
            {
                this.xrefTable.Clear();
            }
            else
            {
                this.xrefTable = new XRefTable();
            }
            this.xrefType = XRefType.Table;
            if (this.readErrors == null)
            {
                this.readErrors = new ReadErrors();
            }
            else
            {
                this.readErrors.Clear();
            }
            if (this.embeddedFiles == null)
            {
                this.embeddedFiles = new List<PdfEmbeddedFile>();
            }
            else
            {
                this.embeddedFiles.Clear();
            }
            this.isFinalized = false;
            this.skipAnnotAltText = false;
            this.skipLayersAS = true;
        }
        public bool SkipAnnotAltText
        {
            get
            {
                return this.skipAnnotAltText;
            }
            set
            {
                this.skipAnnotAltText = value;
            }
        }
        public bool SkipLayersAS
        {
            get
            {
                return this.skipLayersAS;
            }
            set
            {
                this.skipLayersAS = value;
            }
        }
        public bool UseNativeImageProcessor
        {
            get
            {
                return this.useNativeImageProcessor;
            }
            set
            {
                this.useNativeImageProcessor = value;
            }
        }
        public SecurityManager SecurityManager
        {
            get
            {
                return this.securityManager;
            }
            set
            {
                this.securityManager = value;
            }
        }
        public bool Compress
        {
            get
            {
                return this.compress;
            }
            set
            {
                this.compress = value;
            }
        }
        public PDFVersion Version
        {
            get
            {
                return this.version;
            }
            set
            {
                this.version = value;
            }
        }
        public OCGListMode OCGListMode
        {
            get
            {
                return this.ocgListMode;
            }
            set
            {
                this.ocgListMode = value;
            }
        }
        public bool CacheImages
        {
            get
            {
                return this.cacheImages;
            }
            set
            {
                this.cacheImages = value;
            }
        }
        /// <summary>
        /// Read-only here; Initialize clears singlePassMode, and only internal code can set it.
        /// </summary>
        public bool IsSinglePassMode
        {
            get
            {
                return this.singlePassMode;
            }
        }
        public bool ReusePdfObjects
        {
            get
            {
                return this.reusePdfObjects;
            }
            set
            {
                this.reusePdfObjects = value;
            }
        }
        public PDFDigitalSignature DigitalSignature
        {
            get
            {
                return this.digitalSignature;
            }
            set
            {
                this.digitalSignature = value;
            }
        }
        public PdfForm Form
        {
            get
            {
                return this.form;
            }
            set
            {
                this.form = value;
            }
        }
        public Pages Pages
        {
            get
            {
                return this.pages;
            }
        }
        /// <summary>
        /// Shared by all documents. Values are clamped to the range -1 to 9: 12 becomes 9, -5
        /// becomes -1, and anything from -1 to 9 is kept.
        /// </summary>
        public static int CompressionLevel
        {
            get
            {
                return DocumentBase.compressionLevel;
            }
            set
            {
                if (value > 9)
                {
                    DocumentBase.compressionLevel = 9;
                    return;
                }
                if (value < -1)
                {
                    DocumentBase.compressionLevel = -1;
                    return;
                }
                DocumentBase.compressionLevel = value;
            }
        }
        /// <summary>
        /// Returns the shared static font and ignores this document's conformance level, unlike
        /// GetDefaultFontFor.
        /// </summary>
        public PDFFont GetDefaultFont()
        {
            return DocumentBase.DefaultFont;
        }
        /// <summary>
        /// Built once per document. With no conformance level it is a standard Helvetica underline
        /// font; otherwise it is an underlined 10-point Arial system font, passed with true.
        /// Changing ComformanceLevel after the first call does not rebuild it.
        /// </summary>
        private PDFFont GetLinkFont()
        {
            if (this.linkFont == null)
            {
                if (this.ComformanceLevel == solroRio.PDFWriter.ComformanceLevel.None)
                {
                    this.linkFont = new PDFFont(StandardFonts.Helvetica, FontStyle.Underline);
                }
                else
                {
                    this.linkFont = new PDFFont(new System.Drawing.Font("Arial", 10f, FontStyle.Underline), true);
                }
            }
            return this.linkFont;
        }
        /// <summary>
        /// Write-only: the value is stored and cannot be read back through this class.
        /// </summary>
        public string LicenseKey
        {
            set
            {
                this.licenseKey = value;
            }
        }
        public string LicenseHash
        {
            set
            {
                this.licenseHash = value;
            }
        }
        public List<PdfEmbeddedFile> EmbeddedFiles
        {
            get
            {
                return this.embeddedFiles;
            }
        }
        /// <summary>
        /// Reads and writes straight through to catalog with no null check, so catalog must already
        /// exist.
        /// </summary>
        public PdfStructTreeRoot StructTreeRoot
        {
            get
            {
                return this.catalog.StructTreeRoot;
            }
            set
            {
                this.catalog.StructTreeRoot = value;
            }
        }
        /// <summary>
        /// Stays null until ComformanceLevel is first set to a different value.
        /// </summary>
        public PdfAValidator PdfAValidator
        {
            get
            {
                return this.pdfAValidator;
            }
        }
        /// <summary>
        /// The validator is replaced only when the level actually changes. PDF1B gets a
        /// Pdf1AValidator, and every other level, None included, gets a Pdf2AValidator. Setting the
        /// same level again keeps the existing validator.
        /// </summary>
        public ComformanceLevel ComformanceLevel
        {
            get
            {
                return this.conformanceLevel;
            }
            set
            {
                if (this.conformanceLevel != value)
                {
                    this.conformanceLevel = value;
                    if (this.conformanceLevel == solroRio.PDFWriter.ComformanceLevel.PDF1B)
                    {
                        this.pdfAValidator = new Pdf1AValidator();
                    }
                    else
                    {
                        this.pdfAValidator = new Pdf2AValidator();
                    }
                }
            }
        }
        /// <summary>
        /// Same precondition as StructTreeRoot: catalog must be set.
        /// </summary>
        public List<PdfOutputIntent> OutputIntents
        {
            get
            {
                return this.catalog.OutputIntents;
            }
        }
        /// <summary>
        /// Returns null when there is no catalog; otherwise it passes the same key to
        /// catalog.GetArray.
        /// </summary>
        public PieceInfo GetPieceInfo(string key)
        {
            if (this.catalog != null)
            {
                return this.catalog.GetArray(key);
            }
            return null;
        }
        /// <summary>
        /// Does nothing when there is no catalog.
        /// </summary>
        public void SetPieceInfo(PieceInfo pieceInfo)
        {
            if (this.catalog != null)
            {
                this.catalog.SetPieceInfo(pieceInfo);
            }
        }
        /// <summary>
        /// Returns at once for None. Otherwise it creates XMP metadata if the catalog has none,
        /// writes the PDF/A part and conformance, and overrides Version: PDF/A-1b forces 1.4, while
        /// PDF/A-2b, PDF/A-3b and the ZUGFeRD levels force 1.7. Title, Author, Creator and the
        /// dates are copied as they stand at call time, so later changes need another call to reach
        /// the metadata.
        /// </summary>
        internal void ApplyConformance()
        {
            if (this.conformanceLevel == solroRio.PDFWriter.ComformanceLevel.None)
            {
                return;
            }
            if (this.catalog.XmpMetadata == null)
            {
                this.catalog.XmpMetadata = new PdfXMPMetaData();
            }
            PdfXMPMetaData metadata = this.catalog.XmpMetadata;
            switch (this.conformanceLevel)
            {
                case solroRio.PDFWriter.ComformanceLevel.PDF1B:
                    metadata.SetPdfAIdentification("1", "B");
                    this.Version = PDFVersion.PDF14;
                    break;
                case solroRio.PDFWriter.ComformanceLevel.PDF2B:
                    metadata.SetPdfAIdentification("2", "B");
                    this.Version = PDFVersion.PDF17;
                    break;
                case solroRio.PDFWriter.ComformanceLevel.PDF3B:
                    metadata.SetPdfAIdentification("3", "B");
                    this.Version = PDFVersion.PDF17;
                    break;
                // The ZUGFeRD levels are declared as PDF/A-3b and also record their own level
                // name.
                case solroRio.PDFWriter.ComformanceLevel.ZUGFeRDBasic:
                    metadata.SetPdfAIdentification("3", "B");
                    metadata.SetZugferdConformanceLevel("BASIC");
                    this.Version = PDFVersion.PDF17;
                    break;
                case solroRio.PDFWriter.ComformanceLevel.ZUGFeRDComfort:
                    metadata.SetPdfAIdentification("3", "B");
                    metadata.SetZugferdConformanceLevel("COMFORT");
                    this.Version = PDFVersion.PDF17;
                    break;
                case solroRio.PDFWriter.ComformanceLevel.ZUGFeRDExtended:
                    metadata.SetPdfAIdentification("3", "B");
                    metadata.SetZugferdConformanceLevel("EXTENDED");
                    this.Version = PDFVersion.PDF17;
                    break;
            }
            // Author goes to the Dublin Core creator and Creator to the XMP CreatorTool;
            // CreationDate fills both the XMP create date and the Dublin Core date.
            metadata.DublinCoreSchema.Title = this.Title;
            metadata.DublinCoreSchema.Creator = this.Author;
            metadata.XMPBasicSchema.CreatorTool = this.Creator;
            metadata.XMPBasicSchema.CreateDate = this.CreationDate;
            metadata.XMPBasicSchema.ModifyDate = this.ModDate;
            metadata.DublinCoreSchema.Date = this.CreationDate;
        }
        /// <summary>
        /// Maps Version to its number string: 1.7, 1.6, 1.5 or 1.4 for those versions, and 1.3 for
        /// any other value, PDF13 included.
        /// </summary>
        internal string GetVersionString()
        {
            string result;
            if (this.Version == PDFVersion.PDF17)
            {
                result = DocumentBase.encodedStrings[39];
            }
            else
            {
                if (this.Version == PDFVersion.PDF16)
                {
                    result = DocumentBase.encodedStrings[35];
                }
                else
                {
                    if (this.Version == PDFVersion.PDF15)
                    {
                        result = DocumentBase.encodedStrings[66];
                    }
                    else
                    {
                        if (this.Version == PDFVersion.PDF14)
                        {
                            result = DocumentBase.encodedStrings[11];
                        }
                        else
                        {
                            result = DocumentBase.encodedStrings[60];
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// The new object's number is the table's current Count, so numbers are consecutive.
        /// Example: with 12 entries the call returns 12 and the table grows to 13. An offset of -1
        /// marks the object as not yet written until SetObjectOffset records its position.
        /// </summary>
        internal int AllocateObjectNumber()
        {
            int objectNumber = this.xrefTable.Count;
            XrefEntry entry = new XrefEntry(-1, 0);
            entry.Offset = -1;
            this.xrefTable.AddEntry(entry);
            return objectNumber;
        }
        /// <summary>
        /// Numbers the object the same way as AllocateObjectNumber, but the entry takes the given
        /// offset at once.
        /// </summary>
        internal int AllocateObjectNumberAt(int offset)
        {
            int objectNumber = this.xrefTable.Count;
            XrefEntry entry = new XrefEntry(-1, 0);
            entry.Offset = offset;
            this.xrefTable.AddEntry(entry);
            return objectNumber;
        }
        /// <summary>
        /// Appends count placeholder entries without returning their numbers, so a caller must read
        /// xrefTable.Count beforehand to know the first reserved number. A count of zero or less
        /// adds nothing.
        /// </summary>
        internal void ReserveObjectNumbers(int count)
        {
            for (int index = 0; index < count; index++)
            {
                this.xrefTable.AddEntry(new XrefEntry(-1, 0));
            }
        }
        /// <summary>
        /// Hidden from editor completion. The entry for objectNumber must already exist, from one
        /// of the allocation methods.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetObjectOffset(int objectNumber, int offset)
        {
            this.xrefTable.GetEntry(objectNumber).Offset = offset;
        }
        /// <summary>
        /// Writes the xref section, then the trailer, then startxref with the section's start
        /// offset, then %%EOF. In incremental mode only the objects in updatedObjects are listed,
        /// grouped into subsections of consecutive numbers; otherwise every entry from 0 to Count-1
        /// is listed.
        /// </summary>
        internal void WriteXRefTable(PdfStreamWriter output, int excludedObject, int xrefStreamOffset, List<int> updatedObjects, bool incremental)
        {
            XrefEntry entry;
            // Captured before the keyword is written, so the value printed after startxref points
            // at the start of the xref line.
            long startXref = output.Position;
            output.WriteLine(DocumentBase.encodedStrings[81]);
            if (incremental)
            {
                // Subsection state: the first subsection starts at object 0 with one line, the
                // free entry for object 0, already queued.
                int sectionStart = 0;
                int previous = 0;
                int current = 0;
                int sectionCount = 1;
                List<string> lines = new List<string>();
                lines.Add("0000000000 65535 f ");
                // updatedObjects must be in ascending order, because a subsection continues only
                // when a number is exactly one more than the previous one. Example: [1, 2, 5]
                // writes "0 3" with the lines for 0, 1 and 2, then "5 1" with the line for 5. If
                // the first number is not 1, e.g. [4], "0 1" is written with only the free entry,
                // followed by "4 1".
                for (int index = 0; index < updatedObjects.Count; index++)
                {
                    current = updatedObjects[index];
                    entry = this.xrefTable.GetEntry(current);
                    if (current - previous == 1)
                    {
                        sectionCount++;
                    }
                    else
                    {
                        output.WriteLine(string.Format("{0} {1}", sectionStart, sectionCount));
                        foreach (string line in lines)
                        {
                            output.WriteLine(line);
                        }
                        sectionStart = current;
                        lines.Clear();
                        sectionCount = 1;
                    }
                    previous = current;
                    // Offsets are zero-padded to ten digits and generations to five, so offset
                    // 1234 with generation 0 gives "0000001234 00000 n ".
                    lines.Add(string.Format("{0} {1} n ", entry.Offset.ToString(DocumentBase.encodedStrings[71], Helper.InvariantCulture), entry.GetGenerationNumber().ToString("00000", Helper.InvariantCulture)));
                }
                // Flushes the last open subsection; with an empty updatedObjects this writes just
                // "0 1" and the free entry for object 0.
                if (lines.Count > 0)
                {
                    output.WriteLine(string.Format("{0} {1}", sectionStart, sectionCount));
                    foreach (string line in lines)
                    {
                        output.WriteLine(line);
                    }
                }
            }
            else
            {
                // A single subsection covers every object number from 0, and its first line is the
                // fixed free entry for object 0.
                output.WriteLine(string.Format("0 {0}", this.xrefTable.Count));
                output.WriteLine(DocumentBase.encodedStrings[64]);
                for (int objectNumber = 1; objectNumber < this.xrefTable.Count; objectNumber++)
                {
                    entry = this.xrefTable.GetEntry(objectNumber);
                    // Entries that are missing, empty, dropped (Dirty: left out by the save), excluded, or in
                    // use but inactive are written as free entries, so the numbering stays continuous.
                    if (entry == null || entry.IsEmptyEntry() || entry.Dirty || excludedObject == objectNumber || (entry.IsInUse() && !entry.IsActive()))
                    {
                        // A free entry keeps a positive stored offset in its first field, with
                        // generation 65535; placeholders whose offset is still -1 or 0 get the
                        // all-zero line.
                        if (entry != null && entry.Offset > 0)
                        {
                            output.WriteLine(string.Format("{0} 65535 f ", entry.Offset.ToString(DocumentBase.encodedStrings[71], Helper.InvariantCulture)));
                        }
                        else
                        {
                            output.WriteLine(DocumentBase.encodedStrings[64]);
                        }
                    }
                    else
                    {
                        output.WriteLine(string.Format("{0} {1} n ", entry.Offset.ToString(DocumentBase.encodedStrings[71], Helper.InvariantCulture), entry.GetGenerationNumber().ToString("00000", Helper.InvariantCulture)));
                    }
                }
            }
            output.WriteLine(DocumentBase.encodedStrings[4]);
            // A new trailer is written by hand. /Size equals the table's Count, /Root and /Info
            // point to the catalog and info objects, /Encrypt appears only when encryption is set,
            // and /ID holds documentId twice in hex. Both catalog and info must exist here.
            if (this.trailer.IsNew)
            {
                output.WriteLine("<<");
                output.WriteLine(string.Format("/Size {0} ", this.xrefTable.Count));
                output.WriteLine(string.Format("/Root {0} 0 R ", this.catalog.ObjectNumber));
                output.WriteLine(string.Format("/Info {0} 0 R ", this.info.ObjectNumber));
                if (this.encryption != null)
                {
                    output.WriteLine(string.Format("/Encrypt {0} 0 R ", this.encryption.ObjectNumber));
                }
                output.Write(DocumentBase.encodedStrings[85]);
                output.WriteHex(this.documentId);
                output.Write(DocumentBase.encodedStrings[51]);
                output.WriteHex(this.documentId);
                output.WriteLine(DocumentBase.encodedStrings[8]);
                if (incremental)
                {
                    output.WriteLine(string.Format("/Prev {0} ", PdfNumberFormat.Format(this.previousXRefOffset)));
                }
                output.WriteLine(DocumentBase.encodedStrings[55]);
            }
            else
            {
                // An existing trailer dictionary is updated and then written by its own code.
                // /Size is always set; then comes /Prev for an incremental save, or /XRefStm with
                // xrefStreamOffset for a hybrid full save. The encryption object is passed along
                // to Write.
                this.trailer.SetDictionaryItem(DocumentBase.encodedStrings[77], new PdfNumber(this.xrefTable.Count));
                if (incremental)
                {
                    this.trailer.SetDictionaryItem(DocumentBase.encodedStrings[98], new PdfNumber(this.previousXRefOffset));
                }
                else
                {
                    if (this.xrefType == XRefType.Hybrid)
                    {
                        this.trailer.SetDictionaryItem(PdfKey.XRefStm, new PdfNumber(xrefStreamOffset));
                    }
                }
                this.trailer.dictionary.Write(ref output, ref this.encryption);
            }
            // Ends the output with startxref, the offset captured before the xref keyword, and
            // %%EOF.
            output.WriteLine(DocumentBase.encodedStrings[84]);
            output.WriteLine(PdfNumberFormat.Format(startXref));
            output.WriteLine(DocumentBase.encodedStrings[80]);
        }
        /// <summary>
        /// Sends the PDF bytes as the whole HTTP response; null or empty data leaves the response
        /// untouched. Existing content and headers are cleared, buffering is turned on, and caching
        /// is private with immediate expiry. The file name is not encoded and gets ".pdf" appended,
        /// so "report" becomes "inline;filename=report.pdf" or "attachment;filename=report.pdf".
        /// </summary>
        internal static void WritePdfResponse(HttpResponse response, byte[] data, string fileName, bool inline, System.Collections.Specialized.NameValueCollection headers)
        {
            if (data != null && !(data.Length == 0))
            {
                response.ClearContent();
                response.ClearHeaders();
                response.Buffer = true;
                response.Expires = 0;
                response.Cache.SetCacheability(HttpCacheability.Private);
                // Inline responses use application/pdf with an inline disposition; downloads use
                // application/x-msdownload with an attachment disposition.
                if (inline)
                {
                    response.ContentType = DocumentBase.encodedStrings[27];
                    response.AddHeader(DocumentBase.encodedStrings[38], response.ContentType);
                    response.AddHeader(DocumentBase.encodedStrings[28], string.Format("inline;filename={0}.{1}", fileName, "pdf"));
                }
                else
                {
                    response.ContentType = DocumentBase.encodedStrings[87];
                    response.AddHeader(DocumentBase.encodedStrings[38], response.ContentType);
                    response.AddHeader(DocumentBase.encodedStrings[28], string.Format("attachment;filename={0}.{1}", fileName, "pdf"));
                }
                // Extra headers are added after the built-in ones. Pairs with an empty name or
                // value are skipped, and a name that appears again is added again rather than
                // replaced.
                if (headers != null && headers.Count > 0)
                {
                    string name;
                    string value;
                    for (int index = 0; index < headers.Count; index++)
                    {
                        name = headers.Keys[index];
                        value = headers[index];
                        if (!Helper.IsNullOrEmpty(name) && !Helper.IsNullOrEmpty(value))
                        {
                            response.AddHeader(name, value);
                        }
                    }
                }
                response.BinaryWrite(data);
                // Requires HttpContext.Current to be set; CompleteRequest skips the remaining
                // pipeline events instead of aborting the thread.
                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
        }
        /// <summary>
        /// Shared across all documents. A regular Helvetica font, marked with DefaultFontKind 1, is
        /// created when the field is null or disposed; assigning null makes the next read create it
        /// again.
        /// </summary>
        public static PDFFont DefaultFont
        {
            get
            {
                if (DocumentBase.defaultFont == null || DocumentBase.defaultFont.IsDisposed)
                {
                    DocumentBase.defaultFont = new PDFFont(StandardFonts.Helvetica, FontStyle.Regular);
                    DocumentBase.defaultFont.DefaultFontKind = 1;
                }
                return DocumentBase.defaultFont;
            }
            set
            {
                DocumentBase.defaultFont = value;
            }
        }
        /// <summary>
        /// Same pattern as DefaultFont, with Courier and kind 2.
        /// </summary>
        public static PDFFont DefaultBarcodeFont
        {
            get
            {
                if (DocumentBase.defaultBarcodeFont == null || DocumentBase.defaultBarcodeFont.IsDisposed)
                {
                    DocumentBase.defaultBarcodeFont = new PDFFont(StandardFonts.Courier, FontStyle.Regular);
                    DocumentBase.defaultBarcodeFont.DefaultFontKind = 2;
                }
                return DocumentBase.defaultBarcodeFont;
            }
            set
            {
                DocumentBase.defaultBarcodeFont = value;
            }
        }
        /// <summary>
        /// Same pattern as DefaultFont, with ZapfDingbats and kind 3.
        /// </summary>
        public static PDFFont DefaultCheckFont
        {
            get
            {
                if (DocumentBase.defaultCheckFont == null || DocumentBase.defaultCheckFont.IsDisposed)
                {
                    DocumentBase.defaultCheckFont = new PDFFont(StandardFonts.ZapfDingbats, FontStyle.Regular);
                    DocumentBase.defaultCheckFont.DefaultFontKind = 3;
                }
                return DocumentBase.defaultCheckFont;
            }
            set
            {
                DocumentBase.defaultCheckFont = value;
            }
        }
        /// <summary>
        /// For any level other than None, a default font that is missing, disposed or of nonzero
        /// kind (such as the built-in Helvetica with kind 1) is replaced by a 10-point Arial system
        /// font built with true. A live font of kind 0 is kept. The replacement goes into the
        /// shared static, so later DefaultFont reads from any document return it too.
        /// </summary>
        internal static PDFFont GetDefaultFontFor(ComformanceLevel level)
        {
            if (level != solroRio.PDFWriter.ComformanceLevel.None && (DocumentBase.defaultFont == null || DocumentBase.defaultFont.DefaultFontKind != 0 || DocumentBase.defaultFont.IsDisposed))
            {
                DocumentBase.defaultFont = new PDFFont(new System.Drawing.Font("Arial", 10f, FontStyle.Regular), true);
            }
            return DocumentBase.DefaultFont;
        }
        /// <summary>
        /// Same rule as GetDefaultFontFor, using a 7-point Arial font.
        /// </summary>
        internal static PDFFont GetDefaultBarcodeFontFor(ComformanceLevel level)
        {
            if (level != solroRio.PDFWriter.ComformanceLevel.None && (DocumentBase.defaultBarcodeFont == null || DocumentBase.defaultBarcodeFont.DefaultFontKind != 0 || DocumentBase.defaultBarcodeFont.IsDisposed))
            {
                DocumentBase.defaultBarcodeFont = new PDFFont(new System.Drawing.Font("Arial", 7f, FontStyle.Regular), true);
            }
            return DocumentBase.DefaultBarcodeFont;
        }
        /// <summary>
        /// Same rule as GetDefaultFontFor, using an 8-point Wingdings font.
        /// </summary>
        internal static PDFFont GetDefaultCheckFontFor(ComformanceLevel level)
        {
            if (level != solroRio.PDFWriter.ComformanceLevel.None && (DocumentBase.defaultCheckFont == null || DocumentBase.defaultCheckFont.DefaultFontKind != 0 || DocumentBase.defaultCheckFont.IsDisposed))
            {
                DocumentBase.defaultCheckFont = new PDFFont(new System.Drawing.Font("Wingdings", 8f, FontStyle.Regular), true);
            }
            return DocumentBase.DefaultCheckFont;
        }
    }
}
