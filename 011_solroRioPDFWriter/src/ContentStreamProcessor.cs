using System;
using System.Globalization;
using System.Threading;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;
using solroRio.PDFWriter;

namespace solroRio.PDFWriter
{

    /// <summary>
    /// Content Stream Parser
    /// </summary>
    internal class ContentStreamProcessor
    {

        #region Properties and Fields

        /// <summary>
        /// The document to process.
        /// </summary>
        DocumentBase document;

        /// <summary>
        /// The page to process.
        /// </summary>
        internal Page currentPage;

        /// <summary>
        /// Stop the parsing if true.
        /// </summary>
        bool stopped;

        /// <summary>
        /// The PDF parser.
        /// </summary>
        ObjectParser parser;

        /// <summary>
        /// The stream to process.
        /// </summary>
        ByteArrayReader stream;

        /// <summary>
        /// The graphics state stack.
        /// </summary>
        Stack<Graphics.GraphicsState> stateStack;
        /// <summary>
        /// Current graphics state that every handler reads and writes. The q operator pushes a
        /// clone of it onto stateStack, and Q replaces it with the popped copy, so changes made
        /// between q and Q are discarded. Reset replaces it with a new GraphicsState at the start
        /// of each page.
        /// </summary>
        Graphics.GraphicsState graphicsState;
        /// <summary>
        /// Matrix used to place the next text run. CreateTextInfo combines it with the state's z.
        /// ShowText and ShowTextArray advance it by the shown width after each run, through
        /// MoveTextPosition.
        /// </summary>
        Matrix2D textMatrix = new Matrix2D();
        /// <summary>
        /// Matrix at the start of the current text line. Td, TD, T*, ' and " derive a new
        /// textMatrix from it and then set both fields to that result. MoveTextPosition changes
        /// only textMatrix, so the next line move starts from the line origin rather than from the
        /// end of the shown text.
        /// </summary>
        Matrix2D textLineMatrix = new Matrix2D();

        /// <summary>
        /// The operand stack.
        /// </summary>
        private PdfDataList operands;

        /// <summary>
        /// The Font resource dictionary.
        /// </summary>
        PdfDictionary fontResources;

        /// <summary>
        /// The font cache.
        /// </summary>
        System.Collections.Generic.Dictionary<string, FontBase> fontCache;

        /// <summary>
        /// The ExtGState resource dictionary.
        /// </summary>
        PdfDictionary extGStateResources;

        /// <summary>
        /// The extended graphics state resource cache.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, ExtGState> extGStateCache;

        /// <summary>
        /// The XObject resource dictionary.
        /// </summary>
        private PdfDictionary xObjectResources;

        /// <summary>
        /// The external object resource cache.
        /// </summary>
        System.Collections.Generic.Dictionary<string, solroRio.PDFWriter.Element.PdfObject> xObjectCache;

        /// <summary>
        /// Flag for a Text Block BT...ET.
        /// </summary>
        bool inText;

        /// <summary>
        /// Flag for a Path Object.
        /// </summary>
        bool inPath;

        /// <summary>
        /// The locations of path graphics.
        /// </summary>
        System.Collections.Generic.List<PageGraphicsInfo> graphicsInfos;

        /// <summary>
        /// The flag of parsing all graphics.
        /// </summary>
        internal bool collectClipping;

        /// <summary>
        /// The lookup table of path objects of page.
        /// </summary>
        PageTable pageTable;

        /// <summary>
        /// The image resource occurrence of page.
        /// </summary>
        System.Collections.Generic.List<PageGraphicsInfo> specialInfos;

        /// <summary>
        /// The current path or text object.
        /// </summary>
        PageContentBuilder currentBuilder;

        /// <summary>
        /// Last start position of the PDF raw data.
        /// </summary>
        private short baseOffset;

        /// <summary>
        /// The accumulative offsets of operands and operator.
        /// </summary>
        protected List<int> operandOffsets;

        /// <summary>
        /// The offset of the operator.
        /// </summary>
        int operatorOffset = -1;

        /// <summary>
        /// The comparer that defines the comparison options.
        /// </summary>
        private PdfComparer comparer;

        /// <summary>
        /// Hint for how many graphics records a page will produce. Reset pre-sizes graphicsInfos
        /// from it only when it is above 1024.
        /// </summary>
        private int expectedCount;
        #endregion

        #region Methods
        /// <summary>
        /// Initializes a new instance of the ContentStreamProcessor class.
        /// </summary>
        internal ContentStreamProcessor(PdfComparer comparer, PDFEditor editor, int expectedCount)
        {
            // The font cache is the editor's own resourceCache dictionary, so fonts loaded here
            // are shared with the editor and survive Reset. The ExtGState and XObject caches
            // belong to this processor and are cleared for every page. The document field keeps
            // the editor, which GetPageAt casts back to PDFEditor.
            this.comparer = comparer;
            document = editor;
            this.fontCache = editor.resourceCache;
            this.extGStateCache = new Dictionary<string, ExtGState>();
            this.xObjectCache = new Dictionary<string, solroRio.PDFWriter.Element.PdfObject>();
            this.expectedCount = expectedCount;
        }
        #endregion

        /// <summary>
        /// Resets the stacks for the next page.
        /// </summary>
        private void Reset()
        {
            // Reset runs once per page from ProcessPage, after currentPage and collectClipping are
            // set, because both are read below. The stream reference is dropped until
            // ProcessContent supplies the merged content.
            this.stream = null;

            // Initialize the stacks.
            stateStack = new Stack<Graphics.GraphicsState>();
            // A new state object replaces the previous page's state and the new stack starts
            // empty, so no q without a matching Q can carry settings over from one page to the
            // next.
            graphicsState = new Graphics.GraphicsState();

            // Flatten the resources.
            PdfDictionary resources = ToDictionary(currentPage.GetDictionaryItem("Resources"));
            if (resources != null)
            {
                // Each sub-dictionary goes through ToDictionary as well, so an indirect reference
                // is resolved and a value of any other type becomes null.
                fontResources = ToDictionary(resources["Font"]);
                extGStateResources = ToDictionary(resources["ExtGState"]);
                xObjectResources = ToDictionary(resources["XObject"]);
            }
            else
            {
                fontResources = null;
                extGStateResources = null;
                xObjectResources = null;
            }

            // Resource names are local to a page, so cached resources of the previous page are dropped.
            this.extGStateCache.Clear();
            // Only the name-keyed caches are cleared. The fontCache is keyed by object number in
            // Tf and by BaseFontName in ApplyExtGState, and is kept across pages.
            this.xObjectCache.Clear();

            // Add page boundary box into a path.
            bool mediaBox = false;
            RectangleF pageBounds = RectangleF.Empty;
            // The page height, computed by FlipY(0f), is passed to TryGetRectangle as its base
            // value. When a MediaBox is found and a CropBox is found as well, the CropBox replaces
            // it, so the starting region is the crop box whenever there is one.
            if (currentPage.TryGetRectangle("MediaBox", FlipY(0f), out pageBounds))
            {
                mediaBox = true;

                RectangleF cropRect = RectangleF.Empty;
                if (currentPage.TryGetRectangle("CropBox", FlipY(0f), out cropRect))
                {
                    pageBounds = cropRect;
                }
            }

            if (!mediaBox)
            {
                // Without a MediaBox, the page Width and Height give a rectangle at the origin;
                // for a page 612 wide and 792 high that is (0, 0, 612, 792).
                pageBounds = new RectangleF(0f, 0f, currentPage.Width, currentPage.Height);
            }

            // The state's w starts as one closed four-point polygon around the page, with corners
            // in the order left-top, right-top, right-bottom, left-bottom. ApplyClipping later
            // intersects it with each path whose builder reports IsStateChanged and stores the
            // result back into w.
            graphicsState.w = new List<List<IntPoint>> {
                    new List<IntPoint> {
                   new IntPoint((double)pageBounds.Left, (double)pageBounds.Top)
                       , new IntPoint((double)pageBounds.Right, (double)pageBounds.Top)
                       , new IntPoint((double)pageBounds.Right, (double)pageBounds.Bottom)
                       , new IntPoint((double)pageBounds.Left, (double)pageBounds.Bottom)
                    }
               };

            // Make a collection of graphics infos.
            if (expectedCount > 1024)
            {
                // With expectedCount above 1024 the list is pre-sized. An expected count of 5000
                // gives capacity 5000 when collectClipping is false, but only 1024 when it is
                // true. Counts of 1024 or less use the default capacity.
                graphicsInfos = new System.Collections.Generic.List<PageGraphicsInfo>(!collectClipping ? expectedCount : 1024);
            }
            else
            {
                graphicsInfos = new System.Collections.Generic.List<PageGraphicsInfo>();
            }

            // Initialize the comparisons of infos.
            if (collectClipping)
            {
                // The lookup table and the list of image, form and text records exist only when
                // collectClipping is true. FlushBuilder and AddGraphicsInfo fill them under the
                // same flag, and otherwise both are passed to PageState as null.
                pageTable = new PageTable();
                specialInfos = new System.Collections.Generic.List<PageGraphicsInfo>(1024);
            }
            else
            {
                pageTable = null;
                specialInfos = null;
            }

            // Clearing the builder makes the first path operator of the page start a new
            // PageContentBuilder instead of appending to one left over from the previous page.
            this.currentBuilder = null;
        }

        /// <summary>
        /// Converts the specific PDF data into a dictionary.
        /// </summary>
        private PdfDictionary ToDictionary(PdfData data)
        {
            // A direct dictionary is returned as it is. An indirect reference is resolved through
            // XRefReader and the loaded object's dictionary is returned. Null data, any other data
            // type, or a reference that cannot be loaded gives null.
            if (data != null)
            {
                if (data.DataType == PdfDataType.Dictionary)
                {
                    return (PdfDictionary)data;
                }
                else if (data.DataType == PdfDataType.ObjRef)
                {
                    solroRio.PDFWriter.Element.PdfObject indirectObject = XRefReader.LoadObject(((PdfObjectReference)data).ObjectNumber(), document);
                    if (indirectObject != null)
                    {
                        return indirectObject.dictionary;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Converts vertical position from top-based to bottom-based.
        /// </summary>
        /// <param name="yPos">The vertical position to convert.</param>
        /// <returns>The result of conversion.</returns>
        internal float FlipY(float yPos)
        {
            // Subtracts the value from the page height, so on a page 792 high a y of 100 becomes
            // 692, and applying it twice gives back the original value. Every vertex recorded by
            // this class goes through it once.
            return this.currentPage.Height - yPos;
        }

        /// <summary>
        /// Maps a single point through the state's z values with System.Drawing's TransformPoints,
        /// which includes the translation part. If the state or z is null, the point is returned
        /// unchanged and no flip is applied either.
        /// </summary>
        private void TransformPoint(ref float x, ref float y, bool flip)
        {
            if (graphicsState == null || graphicsState.z == null)
            {
                return;
            }
            var CTM = graphicsState.z;
            var matrix = new System.Drawing.Drawing2D.Matrix(CTM.aaq, CTM.aar, CTM.d, CTM.e, CTM.g, CTM.h);
            var vertexes = new PointF[] { new PointF(x, y) };
            matrix.TransformPoints(vertexes);
            x = vertexes[0].X;
            y = vertexes[0].Y;

            if (flip)
            {
                y = FlipY(y);
            }
        }

        /// <summary>
        /// Uses TransformVectors, which applies the matrix without its translation, so a width and
        /// height are scaled, rotated or skewed but not moved. No flip is applied; this is how re
        /// passes its size on to RectangleOperation.
        /// </summary>
        private void TransformSize(ref float width, ref float height)
        {
            if (graphicsState == null || graphicsState.z == null)
            {
                return;
            }
            var CTM = graphicsState.z;
            var matrix = new System.Drawing.Drawing2D.Matrix(CTM.aaq, CTM.aar, CTM.d, CTM.e, CTM.g, CTM.h);
            var sizes = new PointF[] { new PointF(width, height) };
            matrix.TransformVectors(sizes);
            width = sizes[0].X;
            height = sizes[0].Y;
        }

        /// <summary>
        /// Used for images and forms, whose corners are given in pixel or box units. Arrays of
        /// fewer than two points, or a null state or z, are left untouched.
        /// </summary>
        private void TransformVertexes(ref PointF[] vertexes, float width, float height, Matrix2D transform, bool flip)
        {
            if (graphicsState == null || graphicsState.z == null || vertexes == null || vertexes.Length < 2)
            {
                return;
            }

            // When an extra transform is given, it and z are passed to Matrix2D.b. Every caller in
            // this class passes null, so only z is used.
            var CTM = transform != null ? Matrix2D.b(transform, graphicsState.z) : graphicsState.z;
            var matrix = new System.Drawing.Drawing2D.Matrix(CTM.aaq, CTM.aar, CTM.d, CTM.e, CTM.g, CTM.h);
            // Scale and Translate default to prepend order, so each point is first moved by (0,
            // -height) and then divided by (width, -height). For a 200 by 100 image, (0,0) becomes
            // (0,1), (200,0) becomes (1,1) and (200,100) becomes (1,0). The box becomes the unit
            // square with y reversed before the z values are applied.
            matrix.Scale(1.0f / width, -1.0f / height);
            matrix.Translate(0f, -height);
            var Count = vertexes.Length;
            matrix.TransformPoints(vertexes);
            // With flip set, each transformed vertex is converted with FlipY afterwards; every
            // caller here passes true.
            if (flip)
            {
                for (int i = 0, length = Count; i < length; i++)
                {
                    vertexes[i].Y = FlipY(vertexes[i].Y);
                }
            }
        }

        /// <summary>
        /// Gets the PDF page by the specific number.
        /// </summary>
        internal Page GetPageAt(int pageNumber)
        {
            // The constructor stores a PDFEditor in document, so the cast holds for instances
            // built here. Null is returned only when no document is set.
            if (document == null)
            {
                return null;
            }

            return ((PDFEditor)document).GetPage(pageNumber);
        }

        /// <summary>
        /// Analyzes the content of the specified page and returns the PDF graphics information.
        /// </summary>
        /// <param name="page">The page to be parsed.</param>
        /// <param name="all">Value denoting whether all graphics are parsed.</param>
        /// <returns>PDF graphics information.</returns>
        internal PageState ProcessPage(ref Page page, bool all)
        {
            // Returns null when the document or page is missing, or when the page has no Contents
            // entries. In every other case a PageState is built, even when parsing inside the try
            // block throws.
            if (document == null || page == null)
            {
                return null;
            }

            // Target page is specified.
            this.currentPage = page;
            // Get this flag first.
            this.collectClipping = all;

            // currentPage and collectClipping are assigned before this point because Reset reads
            // both. Entries of the Contents array are processed below only when they are indirect
            // references that load as PdfResource objects; other entries are skipped.
            PdfArray contentArray = ((PdfObject)this.currentPage).GetArray("Contents");
            if (contentArray == null || contentArray.Items.Count == 0)
            {
                return null;
            }

            // Reset the resource dictionaries and stacks.
            Reset();

            PdfData data;
            ushort contentCount = (ushort)contentArray.Items.Count;
            // Streams are rewritten when colour codes are compared or when the page has more than
            // one content stream. In that case the bytes from ReadStreamData are parsed directly,
            // and the dictionaries lose their Filter and DecodeParms. A single stream with
            // CompareColorCode.None is left encoded and goes through ApplyFilters later.
            bool fixContentLength = comparer.CompareColorCode != CompareColorCode.None || contentCount > 1;
            byte[] contentBuffer = null;
            PdfObject contentObject = null;
            for (short i = 0; i < contentCount; i++)
            {
                data = contentArray.Items[i];
                if (data != null && data.DataType == PdfDataType.ObjRef)
                {
                    // Each referenced stream is loaded by object number. A reference that fails to
                    // load, or loads as something other than a PdfResource, is skipped without
                    // stopping the loop.
                    PdfObject streamObject = XRefReader.LoadObject(((PdfObjectReference)data).ObjectNumber(), document);
                    if (streamObject == null || !(streamObject is PdfResource))
                    {
                        continue;
                    }

                    // Skip the empty stream.
                    int streamLength = 0;
                    // Only streams whose StreamBytes is still null and whose Length is a positive
                    // integer are read. A stream that already holds bytes, or has no usable
                    // Length, adds nothing to the buffer.
                    if (streamObject.StreamBytes == null && streamObject.TryGetInt("Length", out streamLength) &&
                    streamLength > 0)
                    {
                        // Decoding the stream into raw bytes. 
                        byte[] rawBytes = PDFEditor.ReadStreamData(streamObject.ObjectNumber, streamObject, document,
                                     true, fixContentLength);

                        // Concats the each content byte array..
                        if (contentBuffer == null)
                        {
                            // The first read result becomes the buffer as it is. If that result is
                            // null, the next stream's bytes take its place.
                            contentBuffer = rawBytes;
                        }
                        else if (rawBytes != null && rawBytes.Length > 0)
                        {
                            // Each further stream is appended by copying both arrays into a new
                            // one. A 100-byte buffer followed by a 50-byte stream gives a 150-byte
                            // buffer, with the new bytes starting at index 100. No separator byte
                            // is inserted between streams.
                            byte[] concatBuffer = new byte[contentBuffer.Length + rawBytes.Length];
                            Buffer.BlockCopy(contentBuffer, 0, concatBuffer, 0, contentBuffer.Length);
                            Buffer.BlockCopy(rawBytes, 0, concatBuffer, contentBuffer.Length, rawBytes.Length);
                            contentBuffer = concatBuffer;
                        }

                        if (contentObject == null)
                        {
                            // The first stream that was read later receives the merged bytes. When
                            // fixContentLength is set, the other streams end up with a Length of
                            // 0.
                            contentObject = streamObject;
                        }

                        // Fix the length key in dictionary.
                        if (fixContentLength)
                        {
                            // Every stream that was read is marked empty and unfiltered here,
                            // including the first one, whose Length is set to the merged size
                            // after the loop.
                            streamObject.dictionary.AddOrUpdate("Length", new PdfNumber(0));
                            streamObject.dictionary.Remove("Filter");
                            streamObject.dictionary.Remove("DecodeParms");
                        }
                    }
                }

                // The stopped flag is checked after each stream, so a stop ends the merging before
                // the next stream is loaded.
                if (stopped)
                {
                    break;
                }
            }

            // Nothing is parsed when no stream produced bytes. FlushBuilder and the PageState
            // below still run, giving an empty result.
            if (contentObject != null && contentBuffer != null)
            {
                contentObject.StreamBytes = contentBuffer;
                if (fixContentLength)
                {
                    // The merged buffer now belongs to the first stream, so its Length gives the
                    // combined size and its filter keys are removed to match the plain bytes.
                    contentObject.dictionary.AddOrUpdate("Length", new PdfNumber(contentBuffer.Length));
                    contentObject.dictionary.Remove("Filter");
                    contentObject.dictionary.Remove("DecodeParms");
                }

                // Sets the culture invariant for conversion.
                CultureInfo previousCulture = Thread.CurrentThread.CurrentCulture;
                try
                {
                    // Numbers in content streams use a period as the decimal separator, so the
                    // thread culture is switched to invariant for the parsing and restored in
                    // finally. Any exception during parsing is swallowed, and the records gathered
                    // up to that point are kept.
                    Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

                    // A single stream left as stored (no colour codes to insert) is still encoded,
                    // so it is parsed through its own filters.
                    ByteArrayReader parserStack = new ByteArrayReader(fixContentLength ? contentBuffer
                        : Helper.ApplyFilters(contentBuffer, contentObject.dictionary, document));
                    // Base offset 0 is stored as StreamIndex on every record made from this
                    // buffer.
                    ProcessContent(ref parserStack, 0);
                }
                catch
                {
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = previousCulture;
                }
            }

            // Add the last graphics into the collection.
            FlushBuilder(null);

            // Create the PDF graphics information.
            return new PageState(ref currentPage, ref graphicsInfos, collectClipping, ref pageTable, ref specialInfos);
        }

        /// <summary>
        /// Parses the specific PDF content stream contents, and makes the comparisons for next page.
        /// </summary>
        /// <param name="stack">The content stream to be parsed.</param>
        /// <param name="baseOffset">The base offset of the PDF raw data.</param>
        internal void ProcessContent(ref ByteArrayReader stack, short baseOffset)
        {
            // Sets up a fresh parser and operand lists over the given stream, and resets the text
            // and path flags and the operator offset. The graphics state, the state stack and the
            // current builder carry over from whatever ran before; when called from ProcessPage,
            // that is Reset.
            this.stream = stack;
            this.parser = new ObjectParser(this.stream, document, true);
            this.operands = new PdfDataList();
            this.operandOffsets = new List<int>();

            PdfData data = null;
            this.inText = false;
            this.inPath = false;
            this.baseOffset = baseOffset;
            operatorOffset = -1;
            while (!stopped)
            {
                // RecordOffset is set before each parse so that ObjectOffset afterwards gives the
                // position where the token just parsed started. That value is saved for operands
                // and operators alike.
                parser.RecordOffset = true;
                data = this.parser.ParseValue();
                operatorOffset = parser.ObjectOffset;
                // A null result with more than one byte left is treated as an unreadable token,
                // and parsing resumes from the current position. At the end of the stream the loop
                // ends.
                if (data == null)
                {
                    if (stream.Position + 1 < this.stream.GetLength())
                    {
                        continue;
                    }

                    break;
                }
                else if (data.DataType == PdfDataType.None)
                {
                    // Tokens of type None are dispatched as operators. An empty operator is
                    // ignored and leaves the queued operands in place for the next one.
                    if (!Helper.IsNullOrEmpty(data.RawData))
                    {
                        // Each branch tries the handlers in its own order and stops at the first
                        // that returns true. The handlers match disjoint sets of operator names,
                        // so the order only decides how many checks run. Inside a text object the
                        // text handler is tried first; outside text and path objects the XObject
                        // and inline image handlers come first. An operator that no handler knows
                        // is dropped along with its operands.
                        if (this.inText)
                        {
                            // in the text process

                            if (ProcessText(data))
                            {
                                // text object
                            }
                            else if (this.ProcessGraphicsState(data))
                            {
                                // in GraphicsState opertions
                            }
                            else if (this.ProcessColor(data))
                            {
                                // color operation  
                            }
                            else if (this.ProcessPathConstruction(data))
                            {
                                // path construction   
                            }
                            else if (this.ProcessPathPainting(data))
                            {
                                // path closing and filling and stroking
                            }
                            else if (this.ProcessClipping(data))
                            {
                                // set the clipping path operations
                            }
                            else if (this.ProcessXObject(data))
                            {
                                // XObject occur..
                            }
                            else if (ProcessInlineImage(data))
                            {
                                // inline image object detection start
                            }
                        }
                        else if (this.inPath)
                        {
                            // in the path process

                            if (this.ProcessPathConstruction(data))
                            {
                                // path construction     
                            }
                            else if (ProcessPathPainting(data))
                            {
                                // path closing and filling and stroking
                            }
                            else if (ProcessClipping(data))
                            {
                                // set the clipping path operations
                            }
                            else if (this.ProcessGraphicsState(data))
                            {
                                // in GraphicsState opertions
                            }
                            else if (this.ProcessColor(data))
                            {
                                // color operation  
                            }
                            else if (ProcessText(data))
                            {
                                // text object
                            }
                            else if (ProcessXObject(data))
                            {
                                // XObject occur..
                            }
                            else if (ProcessInlineImage(data))
                            {
                                // inline image object detection start
                            }
                        }
                        else
                        {
                            // not in the path and text process

                            if (ProcessXObject(data))
                            {
                                // XObject occur..
                            }
                            else if (ProcessInlineImage(data))
                            {
                                // inline image object detection start
                            }
                            else if (this.ProcessPathConstruction(data))
                            {
                                // path construction 
                            }
                            else if (this.ProcessPathPainting(data))
                            {
                                // path closing and filling and stroking
                            }
                            else if (this.ProcessClipping(data))
                            {
                                // set the clipping path operations
                            }
                            else if (this.ProcessGraphicsState(data))
                            {
                                // in GraphicsState opertions
                            }
                            else if (this.ProcessColor(data))
                            {
                                // color operation  
                            }
                            else if (this.ProcessText(data))
                            {
                                // text object occus
                            }
                        }

                        // clear operand stack
                        operands.Clear();
                        // The offsets are cleared together with the operands so that
                        // operandOffsets[0] always belongs to the first operand of the next
                        // operator.
                        operandOffsets.Clear();
                    }
                }
                else
                {
                    // Every value that is not an operator is queued with the offset where it
                    // started. Handlers read operands from the end of the list, so extra leading
                    // values are ignored. For "10 20 m" the list holds 10 and 20, and
                    // operandOffsets[0] is where 10 begins.
                    operandOffsets.Add(operatorOffset);
                    operands.Add(data);
                }
            }
        }

        /// <summary>
        /// Analyzes the Do operator painting image and form XObjects.
        /// </summary>
        private bool ProcessXObject(PdfData op)
        {
            // Once Do has an operand, it is reported as handled even when the name cannot be
            // resolved, so no other handler sees it. With no operands it returns false and the
            // remaining handlers are tried.
            if (op.RawData != "Do" || this.operands.Count == 0)
            {
                return false;
            }

            PdfData subType = null;
            solroRio.PDFWriter.Element.PdfObject objDic = null;
            // The name is the last operand. When the page has no XObject resource dictionary,
            // nothing is looked up.
            PdfData first = (this.xObjectResources != null) ? this.operands[this.operands.Count - 1] : null;
            if (first == null || first.DataType != PdfDataType.Name)
            {
                return true;
            }

            // search cache.
            if (xObjectCache.ContainsKey(first.RawData))
            {
                // Cached entries are keyed by resource name and were already checked for Type and
                // Subtype when stored; Subtype is read again here for the branch below.
                objDic = xObjectCache[first.RawData];
                subType = objDic.GetDictionaryItem("Subtype");
                if (subType == null || subType.DataType != PdfDataType.Name)
                {
                    return true;
                }
            }
            else
            {
                // retrieve from Resources
                PdfData obj = this.xObjectResources[first.RawData];
                if (obj != null && obj.DataType == PdfDataType.ObjRef)
                {
                    objDic = XRefReader.LoadObject(((PdfObjectReference)obj).ObjectNumber(), document);
                    if (objDic == null)
                    {
                        return true;
                    }
                }

                if (objDic == null)
                {
                    return true;
                }

                PdfData typeData = objDic.GetDictionaryItem("Type");
                // A Type entry is optional: the object is rejected only when Type is a name other
                // than XObject.
                if (typeData != null && typeData.DataType == PdfDataType.Name && typeData.RawData != "XObject")
                {
                    return true;
                }

                subType = objDic.GetDictionaryItem("Subtype");
                if (subType == null || subType.DataType != PdfDataType.Name)
                {
                    return true;
                }

                // Objects are cached only after passing both checks, so a rejected name is looked
                // up again at its next Do.
                this.xObjectCache.Add(first.RawData, objDic);
            }

            // calc vertexes.
            var vertexes = new PointF[4];
            // Images are drawn into the unit square, which TransformVertexes maps from the pixel
            // size. Width and Height must both be integers, or nothing is recorded.
            if (subType.RawData == "Image")
            {
                int width = 0;
                if (objDic.TryGetInt("Width", out width))
                {
                    int height = 0;
                    if (objDic.TryGetInt("Height", out height))
                    {
                        // The corners follow the pixel grid in the order (0,0), (w,0), (w,h),
                        // (0,h), which TransformVertexes turns into page coordinates with
                        // top-based y.
                        vertexes = new PointF[] { new PointF(0f, 0f)
                            , new PointF((float)width, 0f)
                            , new PointF((float)width, (float)height)
                            , new PointF(0f, (float)height) };
                        TransformVertexes(ref vertexes, width, height, null, true);

                        // add the PageImageInfo into collection.
                        var imageInfo = new PageImageInfo(objDic, this.graphicsState, vertexes);
                        // The record keeps the current graphics state and the four transformed
                        // corners. ComputeHash is called on it before the MatchKey test below.
                        PageImageInfo.ComputeHash(imageInfo);
                        // Images whose MatchKey is zero are left out of the results.
                        if (imageInfo.MatchKey != 0)
                        {
                            AddGraphicsInfo(imageInfo);
                        }
                    }
                }
            }
            else if (subType.RawData == "Form")
            {
                // Get Form XObject (probabbly).
                // Calculate Form bounding box.
                RectangleF FormBBox = RectangleF.Empty;
                // Only the width and height of the BBox are used, with the box placed at the
                // origin, so the x and y of the BBox do not shift the recorded corners. The
                // corners go through TransformVertexes and its unit-square step, as for images. A
                // form without a BBox adds nothing.
                if (objDic.TryGetRectangle("BBox", 0f, out FormBBox))
                {
                    // Transform the bounding box by Matrix.
                    vertexes = new PointF[] { new PointF(0f, 0f)
                            , new PointF(FormBBox.Width, 0f)
                            , new PointF(FormBBox.Width, FormBBox.Height)
                            , new PointF(0f, FormBBox.Height) };
                    TransformVertexes(ref vertexes, FormBBox.Width, FormBBox.Height, null, true);

                    // add the PageXObjectInfo into collection.
                    var formInfo = new PageXObjectInfo(objDic, this.graphicsState, vertexes);
                    PageXObjectInfo.ComputeHash(formInfo);
                    // Forms follow the same rule as images: a zero MatchKey keeps the form out of
                    // the results.
                    if (formInfo.MatchKey != 0)
                    {
                        AddGraphicsInfo(formInfo);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Analyzes the inline images (BI...ID...EI).
        /// </summary>
        private bool ProcessInlineImage(PdfData op)
        {
            // Consumes the whole BI ... ID ... EI sequence directly from the parser, so the
            // image's dictionary and data never reach the operand list or the main loop. BI is
            // reported as handled in every case, even when the image is incomplete.
            if (op.RawData != "BI")
            {
                return false;
            }

            // step 1.
            // first parse image block
            // BI /key value ... ID [data] EI
            PdfData data, valued;
            PdfInlineImage inlineImage = new PdfInlineImage();
            PdfDictionary dic = inlineImage.dictionary;
            MemoryStreamWriter eiValue = inlineImage.ImageData;
            bool hasID = false;
            // Reads key and value pairs until a null token, a None-typed token, or the ID token.
            // Each key is added with the value parsed right after it, so a repeated key keeps its
            // last value.
            while (!stopped && stream.Position + 1 <= this.stream.GetLength())
            {
                data = this.parser.ParseValue();
                if (data == null || data.DataType == PdfDataType.None)
                {
                    break;
                }

                if (data.RawData == "ID")
                {
                    hasID = true;
                    break;
                }

                // A single value is read for each key.
                if (!stopped && stream.Position + 1 <= this.stream.GetLength())
                {
                    // retrieve a valued to a key.
                    valued = parser.ParseValue();
                    if (valued == null || valued.DataType == PdfDataType.None)
                    {
                        break;
                    }

                    dic.AddOrUpdate(data.RawData, valued);
                }
            }

            // step 1a.
            // W, H
            float pixelWidth = 0f;
            float pixelHeight = 0f;

            // Only the abbreviated W and H keys are read. If either is missing or not numeric, the
            // method returns before any image data is read, leaving the parser just after the
            // dictionary.
            if (!Helper.TryGetFloat(dic["W"], out pixelWidth)
                || !Helper.TryGetFloat(dic["H"], out pixelHeight))
            {
                return true;
            }

            // step 1b.
            // eat the blank.
            if (hasID)
            {
                // The whitespace after ID is skipped so that it does not become the first data
                // byte.
                this.parser.SkipWhitespaceNoComments();

                // step 1c
                // Goto the end of image looking for an 'EI' on the left margin.
                byte c1 = this.stream.ReadByteValue();
                byte c2 = this.stream.ReadByteValue();

                for (; !(c1 == 0x45 && c2 == 0x49 && this.parser.PeekIsEndOfLine())
                    && stream.Position + 1 <= this.stream.GetLength(); c1 = c2, c2 = this.stream.ReadByteValue())
                {
                    eiValue.WriteRawByte(c1);
                }

                // Only non-empty data creates a record. The corners come from W and H through the
                // same unit-square mapping that image XObjects use.
                if (eiValue.Length > 0)
                {
                    // Register this image at the given position.
                    var vertexes = new PointF[] { new PointF(0f, 0f)
                                , new PointF(pixelWidth, 0f)
                                , new PointF(pixelWidth, pixelHeight)
                                , new PointF(0f, pixelHeight) };
                    TransformVertexes(ref vertexes, pixelWidth, pixelHeight, null, true);

                    // add the PageInlineImageInfo into collection.
                    var imageInfo = new PageInlineImageInfo(inlineImage, graphicsState, vertexes);
                    // As with XObjects, a zero MatchKey keeps the inline image out of the results.
                    if (imageInfo.MatchKey != 0)
                    {
                        AddGraphicsInfo(imageInfo);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Analyzes the specified PDF operator in color.
        /// </summary>
        /// <param name="op">The operator to analyze.</param>
        /// <returns>The analysis result.</returns>
        private bool ProcessColor(PdfData op)
        {
            // CS and cs store a colour-space name in x and y. G, RG and K store their colour in h,
            // while g, rg and k store theirs in j. Each of these six also stores the matching
            // device colour-space name, in x for all of them except k, which uses y. SC, sc, SCN
            // and scn are consumed without changing the state.
            PdfData data;
            bool reset = false;
            switch (op.RawData)
            {
                case "CS":
                    if (this.operands.Count > 0)
                    {
                        data = this.operands[this.operands.Count - 1];
                        if (data != null && data.DataType == PdfDataType.Name)
                        {
                            this.graphicsState.x = (PdfName)data;
                        }
                    }

                    reset = true;
                    break;

                case "cs":
                    if (this.operands.Count > 0)
                    {
                        data = this.operands[this.operands.Count - 1];
                        if (data != null && data.DataType == PdfDataType.Name)
                        {
                            this.graphicsState.y = (PdfName)data;
                        }
                    }

                    reset = true;
                    break;

                case "SC":
                case "sc":
                case "SCN":
                case "scn":
                    reset = true;
                    break;

                case "G":
                    if (this.operands.Count > 0)
                    {
                        float value = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out value))
                        {
                            this.graphicsState.x = new PdfName(PdfKey.DeviceGray);
                            this.graphicsState.h = new Grayscale(value);
                        }
                    }
                    reset = true;
                    break;

                case "g":
                    if (this.operands.Count > 0)
                    {
                        float value = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out value))
                        {
                            this.graphicsState.x = new PdfName(PdfKey.DeviceGray);
                            this.graphicsState.j = new Grayscale(value);
                        }
                    }
                    reset = true;
                    break;

                case "RG":
                    // Components are read from the last three operands, so "0.2 0.4 0.6 RG" gives
                    // RGBColor(0.2, 0.4, 0.6). If any of them is not a number, neither the colour
                    // nor the colour space changes, but RG still counts as handled.
                    if (this.operands.Count > 2)
                    {
                        float value = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 3], out value))
                        {
                            float value2 = 0f;
                            if (Helper.TryGetFloat(this.operands[this.operands.Count - 2], out value2))
                            {
                                float value3 = 0f;
                                if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out value3))
                                {
                                    this.graphicsState.x = new PdfName(PdfKey.DeviceRGB);
                                    this.graphicsState.h = new RGBColor(value, value2, value3);
                                }
                            }
                        }
                    }
                    reset = true;
                    break;
                case "rg":
                    if (this.operands.Count > 2)
                    {
                        float value = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 3], out value))
                        {
                            float value2 = 0f;
                            if (Helper.TryGetFloat(this.operands[this.operands.Count - 2], out value2))
                            {
                                float value3 = 0f;
                                if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out value3))
                                {
                                    this.graphicsState.x = new PdfName(PdfKey.DeviceRGB);
                                    this.graphicsState.j = new RGBColor(value, value2, value3);
                                }
                            }
                        }
                    }
                    reset = true;
                    break;

                case "K":
                    // CMYK values come from the last four operands in order. With fewer than four
                    // operands, the state is left unchanged, but K is still reported as handled.
                    if (this.operands.Count > 3)
                    {
                        float value = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 4], out value))
                        {
                            float value2 = 0f;
                            if (Helper.TryGetFloat(this.operands[this.operands.Count - 3], out value2))
                            {
                                float value3 = 0f;
                                if (Helper.TryGetFloat(this.operands[this.operands.Count - 2], out value3))
                                {
                                    float value4 = 0f;
                                    if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out value4))
                                    {
                                        this.graphicsState.x = new PdfName(PdfKey.DeviceCMYK);
                                        this.graphicsState.h = new CMYKColor(value, value2, value3, value4);
                                    }
                                }
                            }
                        }
                    }
                    reset = true;
                    break;
                case "k":
                    if (this.operands.Count > 3)
                    {
                        float value = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 4], out value))
                        {
                            float value2 = 0f;
                            if (Helper.TryGetFloat(this.operands[this.operands.Count - 3], out value2))
                            {
                                float value3 = 0f;
                                if (Helper.TryGetFloat(this.operands[this.operands.Count - 2], out value3))
                                {
                                    float value4 = 0f;
                                    if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out value4))
                                    {
                                        this.graphicsState.y = new PdfName(PdfKey.DeviceCMYK);
                                        this.graphicsState.j = new CMYKColor(value, value2, value3, value4);
                                    }
                                }
                            }
                        }
                    }
                    reset = true;
                    break;
            }

            return reset;
        }

        /// <summary>
        /// Analyzes the specified PDF operator in graphics state.
        /// </summary>
        /// <param name="op">The operator to analyze.</param>
        /// <returns>The analysis result.</returns>
        private bool ProcessGraphicsState(PdfData op)
        {
            // Every operator in this switch is reported as handled even when its operands are
            // missing or invalid; in that case the state is left as it was.
            bool reset = false;
            string key = op.RawData;
            switch (key)
            {
                case "q":
                    // A clone is pushed so that changes made after q cannot reach the saved copy.
                    // Q restores it by replacing the whole state, clip region w included.
                    this.stateStack.Push(this.graphicsState.Clone());
                    reset = true;
                    break;

                case "Q":
                    // A Q with an empty stack is ignored, and the current state stays in effect.
                    if (this.stateStack.Count > 0)
                    {
                        this.graphicsState = this.stateStack.Pop();
                    }
                    reset = true;
                    break;

                case "cm":
                    Matrix2D tmatrix = null;
                    // TryGetMatrix takes the matrix from the operand list. The new matrix and the
                    // current z are passed to Matrix2D.b, and the result becomes z. Invalid
                    // operands leave z unchanged.
                    if (PdfData.TryGetMatrix(this.operands, out tmatrix))
                    {
                        this.graphicsState.z = Matrix2D.b(tmatrix, graphicsState.z);
                    }
                    reset = true;
                    break;

                case "w":
                    if (this.operands.Count > 0)
                    {
                        float line = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out line))
                        {
                            this.graphicsState.a = line;
                        }
                    }
                    reset = true;
                    break;

                case "J":
                    if (this.operands.Count > 0)
                    {
                        int cap = 0;
                        if (Helper.TryGetInt(this.operands[this.operands.Count - 1], out cap))
                        {
                            // Cap and join styles are read as integers and converted with
                            // Helper.ToLineCap and Helper.ToLineJoin.
                            this.graphicsState.b = Helper.ToLineCap(cap);
                        }
                    }
                    reset = true;
                    break;

                case "j":
                    if (this.operands.Count > 0)
                    {
                        int the = 0;
                        if (Helper.TryGetInt(this.operands[this.operands.Count - 1], out the))
                        {
                            this.graphicsState.c = Helper.ToLineJoin(the);
                        }
                    }
                    reset = true;
                    break;

                case "M":
                    if (this.operands.Count > 0)
                    {
                        float ML = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out ML))
                        {
                            this.graphicsState.d = ML;
                        }
                    }
                    reset = true;
                    break;

                case "d":
                    // The dash operator needs the array and the phase; the phase is taken from the
                    // last operand, the dash values from the array before it, as an ExtGState's /D.
                    if (this.operands.Count > 1)
                    {
                        float phase = 0f;
                        // The array must be the second-to-last operand. Each dash length is
                        // truncated to an int, and an item that is not a number stays 0, so "[3.5
                        // 2] 1.8 d" stores lengths 3 and 2 with phase 1.
                        PdfArray lengths = this.operands[this.operands.Count - 2] as PdfArray;
                        if (lengths != null && Helper.TryGetFloat(this.operands[this.operands.Count - 1], out phase))
                        {
                            int[] dashArray = new int[lengths.Items.Count];
                            for (int i = 0; i < dashArray.Length; i++)
                            {
                                float value;
                                if (Helper.TryGetFloat(lengths.Items[i], out value))
                                    dashArray[i] = (int)value;
                            }
                            this.graphicsState.e = new LineDashStyle(dashArray, (int)phase);
                        }
                    }
                    reset = true;
                    break;

                case "ri":
                    if (this.operands.Count > 0)
                    {
                        var name = this.operands[this.operands.Count - 1];
                        if (name != null && name.DataType == PdfDataType.Name)
                        {
                            // Only a name operand is accepted; Helper.ParseRenderingIntent
                            // converts its text for the state's f.
                            this.graphicsState.f = Helper.ParseRenderingIntent(name.RawData);
                        }
                    }
                    reset = true;
                    break;

                case "i":
                    if (this.operands.Count > 1 && this.operands.Count > 0)
                    {
                        int flatness = 0;
                        if (Helper.TryGetInt(this.operands[this.operands.Count - 1], out flatness))
                        {
                            this.graphicsState.g = flatness;
                        }
                    }
                    reset = true;
                    break;

                case "gs":
                    if (this.operands.Count > 0)
                    {
                        // ApplyExtGState reads the resource name from the last operand itself.
                        this.ApplyExtGState();
                    }
                    reset = true;
                    break;
            }
            return reset;
        }

        /// <summary>
        /// Gets a particular graphics state parameter dictionary. 
        /// </summary>
        private void ApplyExtGState()
        {
            // Copies the entries of a named ExtGState resource into the current state. Each
            // parameter is copied only when its key is present, so absent entries keep the values
            // set by earlier operators.
            if (this.operands.Count == 0)
            {
                return;
            }

            ExtGState gs = null;
            PdfData first = (this.extGStateResources != null) ? this.operands[this.operands.Count - 1] : null;
            if (first == null || first.DataType != PdfDataType.Name)
            {
                return;
            }

            // search cache.
            if (this.extGStateCache.ContainsKey(first.RawData))
            {
                gs = this.extGStateCache[first.RawData];
            }
            else
            {
                // retrieve from ExtGState
                PdfData obj = this.extGStateResources[first.RawData];
                if (obj != null && obj.DataType == PdfDataType.ObjRef)
                {
                    solroRio.PDFWriter.Element.PdfObject objDic = XRefReader.LoadObject(((PdfObjectReference)obj).ObjectNumber(), document);
                    if (objDic == null)
                    {
                        return;
                    }

                    gs = new ExtGState(objDic);
                    this.extGStateCache.Add(first.RawData, gs);
                }
            }

            if (gs == null)
            {
                return;
            }

            // parameters
            if (gs.GetDictionaryItem("LW") != null)
            {
                // Each value is read through the ExtGState property, but only after a non-null
                // dictionary lookup of its key confirms that the entry is there.
                this.graphicsState.a = gs.LineWidth;
            }

            if (gs.GetDictionaryItem("LC") != null)
            {
                this.graphicsState.b = gs.LineCap;
            }

            if (gs.GetDictionaryItem("LJ") != null)
            {
                this.graphicsState.c = gs.LineJoin;
            }

            if (gs.GetDictionaryItem("ML") != null)
            {
                this.graphicsState.d = gs.MiterLimit;
            }

            if (gs.GetDictionaryItem("D") != null)
            {
                this.graphicsState.e = gs.DashPattern;
            }

            if (gs.GetDictionaryItem("RI") != null)
            {
                this.graphicsState.f = gs.RenderingIntent;
            }

            if (gs.GetDictionaryItem("CA") != null)
            {
                // CA and ca are separate keys that differ only in case, so the stroking and
                // non-stroking opacities go to m and n respectively.
                this.graphicsState.m = gs.StrokeOpacity;
            }

            if (gs.GetDictionaryItem("ca") != null)
            {
                this.graphicsState.n = gs.NoneStrokeOpacity;
            }

            // The Font entry is used only when it is an array of exactly two items. The first item
            // must be an indirect reference for the font to change, and the second a number for
            // the size to change.
            var fontData = gs.GetDictionaryItem("Font");
            if (fontData != null && fontData.DataType == PdfDataType.Array)
            {
                PdfArray fontArray = (PdfArray)fontData;
                if (fontArray.Items.Count == 2)
                {
                    PdfData data = fontArray.Items[0];
                    if (data != null && data.DataType == PdfDataType.ObjRef)
                    {
                        PdfObjectReference objRef = (PdfObjectReference)data;
                        // A font is loaded first and then replaced by any cached font with the
                        // same object number. Only when the result is still null is the font
                        // loaded again and cached under its BaseFontName, unless that name is
                        // already a key.
                        FontBase newFt = FontBase.LoadFont(objRef, ref document);

                        foreach (FontBase info in fontCache.Values)
                        {
                            if (info.ObjectNumber == objRef.ObjectNumber())
                            {
                                newFt = info;
                                break;
                            }
                        }

                        if (newFt == null)
                        {
                            newFt = FontBase.LoadFont(objRef, ref document);
                            if (newFt != null && !this.fontCache.ContainsKey(newFt.BaseFontName))
                            {
                                this.fontCache.Add(newFt.BaseFontName, newFt);
                            }
                        }

                        // The font is stored in aa even when it is null, replacing the font set
                        // before.
                        this.graphicsState.aa = newFt;
                    }

                    data = fontArray.Items[1];
                    // The size item is taken only when it is typed as a number, and it replaces k
                    // just as a Tf size would.
                    if (data != null && data.DataType == PdfDataType.Number)
                    {
                        float fontSize = 0f;
                        if (Helper.TryGetFloat(data, out fontSize))
                        {
                            this.graphicsState.k = fontSize;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps the painting operators to a PaintOperator and adds a PaintOperation to the current
        /// builder. Every operator in the switch is reported as handled.
        /// </summary>
        private bool ProcessPathPainting(PdfData op)
        {
            bool reset = false;
            PaintOperator closeType = PaintOperator.None2;
            string name = op.RawData;
            switch (name)
            {
                case "S":
                    // For S, a closepath (ContextOperation) just before it is removed and the
                    // paint is recorded as CloseStroke, so "h S" and "s" give the same operation
                    // list and hash. Any other last operation, or no builder at all, gives
                    // Stroke2.
                    PageContentBuilder lastGraphInfo = this.GetCurrentBuilder();
                    if (lastGraphInfo != null && lastGraphInfo.Operations.Count > 0)
                    {
                        GraphicsOperation obj = lastGraphInfo.Operations[lastGraphInfo.Operations.Count - 1];
                        if (obj != null && obj is ContextOperation)
                        {
                            lastGraphInfo.Operations.RemoveAt(lastGraphInfo.Operations.Count - 1);
                            closeType = PaintOperator.CloseStroke;
                        }
                        else
                        {
                            closeType = PaintOperator.Stroke2;
                        }
                    }
                    else
                    {
                        closeType = PaintOperator.Stroke2;
                    }
                    reset = true;
                    break;

                case "s":
                    closeType = PaintOperator.CloseStroke;
                    reset = true;
                    break;

                case "F":
                case "f":
                    // F and f both map to Fill2, so the two spellings cannot be told apart in the
                    // results.
                    closeType = PaintOperator.Fill2;
                    reset = true;
                    break;

                case "f*":
                    closeType = PaintOperator.EvenOddFill;
                    reset = true;
                    break;

                case "B":
                    closeType = PaintOperator.FillStroke;
                    reset = true;
                    break;

                case "B*":
                    closeType = PaintOperator.EvenOddFillStroke;
                    reset = true;
                    break;

                case "b":
                    closeType = PaintOperator.CloseFillStroke;
                    reset = true;
                    break;

                case "b*":
                    closeType = PaintOperator.CloseEvenOddFillStroke;
                    reset = true;
                    break;

                case "n":
                    closeType = PaintOperator.EndPath;
                    reset = true;
                    break;
            }

            // closeType stays None2 only for operators outside the switch, where reset is false as
            // well.
            if (reset && closeType != PaintOperator.None2)
            {
                this.AddOperation(new PaintOperation(closeType));
            }

            return reset;
        }

        /// <summary>
        /// Analyzes the specified PDF operator in path object of graphics.
        /// </summary>
        /// <param name="op">The operator to analyze.</param>
        /// <returns>The analysis result.</returns>
        private bool ProcessClipping(PdfData op)
        {
            // W is recorded as a ColorOperation with ClipRule.b, and W* as one with ClipRule.c.
            // They go into the current builder like any other path operation.
            bool reset = false;
            switch (op.RawData)
            {
                case "W":
                    this.AddOperation(new ColorOperation(ClipRule.b));
                    reset = true;
                    break;

                case "W*":
                    this.AddOperation(new ColorOperation(ClipRule.c));
                    reset = true;
                    break;
            }
            return reset;
        }

        /// <summary>
        /// Gets the current path or text object.
        /// </summary>
        private PageContentBuilder GetCurrentBuilder()
        {
            return this.currentBuilder;
        }

        /// <summary>
        /// Adds an operation to the current path object, and starts a new one when the last one was painted.
        /// </summary>
        /// <param name="operation">The operation to add.</param>
        private void AddOperation(GraphicsOperation operation)
        {
            // A new builder is started when there is none, or when the last operation of the
            // current builder is an end marker and the new one is not. An end marker that follows
            // another end marker is still appended to the same builder.
            PageContentBuilder builder = null;
            if (this.currentBuilder != null)
            {
                builder = this.currentBuilder;
                if (!operation.IsEndMarker())
                {
                    GraphicsOperation lastOperation = builder.Operations.Count > 0 ? builder.Operations[builder.Operations.Count - 1] : null;
                    if (lastOperation != null && lastOperation.IsEndMarker())
                    {
                        builder = null;
                    }
                }
            }

            if (builder == null)
            {
                // The new builder is created from the current graphics state and made current
                // through FlushBuilder, which first files the previous builder.
                builder = new PageContentBuilder(this.graphicsState);
                this.FlushBuilder(builder);
            }

            // Operations for which IsOperator returns true set the builder's stream range and
            // format hash. The range runs from the first operand of this operator, or from the
            // operator itself when it has no operands, to the parser position after the operator.
            if (operation.IsOperator())
            {
                if (this.operandOffsets.Count > 0)
                {
                    ((PageGraphicsInfo)builder).StreamIndex = this.baseOffset;
                    ((PageGraphicsInfo)builder).StartOffset = this.operandOffsets[0];
                    ((PageGraphicsInfo)builder).EndOffset = this.stream.Position;
                }
                else
                {
                    ((PageGraphicsInfo)builder).StreamIndex = this.baseOffset;
                    ((PageGraphicsInfo)builder).StartOffset = this.operatorOffset;
                    ((PageGraphicsInfo)builder).EndOffset = this.stream.Position;
                }

                // The style hash starts at 27 and multiplies by 13 before adding each part.
                // Stroking paints add a, b, c and d, the dash values and phase, and h; filling
                // paints add j; paints that do both add all of these. Other paints get 0, and so
                // does every path when CheckPathStyle is off.
                if (this.graphicsState != null && this.comparer.CheckPathStyle)
                {
                    bool stroke = false;
                    bool fill = false;
                    PaintOperator paint = operation.Operator();
                    if (paint == PaintOperator.Stroke2 || paint == PaintOperator.CloseStroke)
                    {
                        stroke = true;
                    }
                    else if (paint == PaintOperator.Fill2 || paint == PaintOperator.FillLegacy || paint == PaintOperator.EvenOddFill)
                    {
                        fill = true;
                    }
                    else if (paint == PaintOperator.FillStroke || paint == PaintOperator.EvenOddFillStroke
                        || paint == PaintOperator.CloseFillStroke || paint == PaintOperator.CloseEvenOddFillStroke)
                    {
                        stroke = true;
                        fill = true;
                    }

                    if (stroke || fill)
                    {
                        int hashCode = 27;
                        if (stroke)
                        {
                            hashCode = 13 * hashCode + this.graphicsState.a.GetHashCode();
                            hashCode = 13 * hashCode + this.graphicsState.b.GetHashCode();
                            hashCode = 13 * hashCode + this.graphicsState.c.GetHashCode();
                            hashCode = 13 * hashCode + this.graphicsState.d.GetHashCode();
                            if (this.graphicsState.e != null)
                            {
                                // string.Join turns the dash values into one string with spaces,
                                // so two patterns with equal values hash the same even when they
                                // are held in separate arrays.
                                hashCode = 13 * hashCode + string.Join(" ", this.graphicsState.e.DashArray).GetHashCode();
                                hashCode = 13 * hashCode + this.graphicsState.e.Phase.GetHashCode();
                            }
                            if (this.graphicsState.h != null)
                            {
                                hashCode = 13 * hashCode + this.graphicsState.h.GetHashCode();
                            }
                        }

                        if (fill && this.graphicsState.j != null)
                        {
                            hashCode = 13 * hashCode + this.graphicsState.j.GetHashCode();
                        }

                        builder.FormatHash = hashCode;
                    }
                    else
                    {
                        builder.FormatHash = 0;
                    }
                }
                else
                {
                    builder.FormatHash = 0;
                }
            }

            builder.AppendOperation(operation);
        }

        /// <summary>
        /// Intersects the clipping region of the graphics state with the specified path.
        /// </summary>
        /// <param name="builder">The path object that defines the clipping path.</param>
        private void ApplyClipping(ref PageContentBuilder builder)
        {
            // GetPoints gives the path as a flat array of x and y values. Pairs are read up to the
            // last full pair, so [1, 2, 3, 4, 5] gives the vertices (1, 2) and (3, 4). Fewer than
            // two values leave the clip region unchanged.
            float[] points = PageContentBuilder.GetPoints(ref builder);
            if (points == null || points.Length < 2)
            {
                return;
            }

            var subject = new List<List<IntPoint>>();
            var solution = new List<List<IntPoint>>();
            var polygon = new List<IntPoint>();
            for (int i = 0, last = points.Length - 1; i < last; i += 2)
            {
                polygon.Add(new IntPoint((double)points[i], (double)points[i + 1]));
            }
            subject.Add(polygon);

            // The path is intersected with the current region in w, using the non-zero fill rule
            // for both. Only a successful, non-empty result replaces w; otherwise the old region
            // stays.
            Clipper clipper = new Clipper(0);
            long scale = Clipper.Scale;
            clipper.AddPaths(subject, PolyType.ptSubject, true);
            clipper.AddPaths(graphicsState.w, PolyType.ptClip, true);
            if (clipper.Execute(ClipType.ctIntersection, solution, PolyFillType.pftNonZero, PolyFillType.pftNonZero)
                && solution != null && solution.Count > 0)
            {
                // Scale the result back into the page coordinates.
                for (int i = 0; i < solution.Count; i++)
                {
                    List<IntPoint> path = solution[i];
                    for (int k = 0; k < path.Count; k++)
                    {
                        IntPoint point = path[k];
                        // Each coordinate of the result is divided by Clipper.Scale before it is
                        // stored; for example, with a scale of 100, (61200, 79200) becomes (612,
                        // 792).
                        point.X = point.X / scale;
                        point.Y = point.Y / scale;
                        path[k] = point;
                    }
                }

                // The new region replaces w in the current state only, so a Q after this point
                // brings back the region saved by the matching q.
                graphicsState.w = solution;
            }
        }

        /// <summary>
        /// Analyzes the specified PDF operator in path construction of graphics.
        /// </summary>
        /// <param name="op">The operator to analyze.</param>
        /// <returns>The analysis result.</returns>
        private bool ProcessPathConstruction(PdfData op)
        {
            // parameter blank.
            bool reset = false;
            // Each construction operator reads its coordinates from the end of the operand list,
            // maps every point with TransformPoint and flips it to top-based y, then adds the
            // matching operation. With too few operands, or operands that are not numbers, nothing
            // is added, but the operator still counts as handled.
            switch (op.RawData)
            {
                case "m":       //  moveto grammer
                    if (this.operands.Count > 1)
                    {
                        float param1 = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 2], out param1))
                        {
                            float param2 = 0f;
                            if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out param2))
                            {
                                // On a page 792 high, with z's six values forming the identity
                                // matrix, "100 50 m" adds MoveToOperation(100, 742).
                                TransformPoint(ref param1, ref param2, true);

                                this.AddOperation(new MoveToOperation(param1, param2));
                            }
                        }
                    }
                    reset = true;
                    break;

                case "l":       //  lineto
                    if (this.operands.Count > 1)
                    {
                        float param1 = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 2], out param1))
                        {
                            float param2 = 0f;
                            if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out param2))
                            {
                                TransformPoint(ref param1, ref param2, true);
                                this.AddOperation(new LineToOperation(param1, param2));
                            }
                        }
                    }
                    reset = true;
                    break;

                case "c":       //  curveto (1)
                    // curveto needs six operands: three points, each transformed and flipped on
                    // its own before the CurveToOperation is built.
                    if (this.operands.Count > 5)
                    {
                        float param1 = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 6], out param1))
                        {
                            float param2 = 0f;
                            if (Helper.TryGetFloat(this.operands[this.operands.Count - 5], out param2))
                            {
                                float param3 = 0f;
                                if (Helper.TryGetFloat(this.operands[this.operands.Count - 4], out param3))
                                {
                                    float param4 = 0f;
                                    if (Helper.TryGetFloat(this.operands[this.operands.Count - 3], out param4))
                                    {
                                        float param5 = 0f;
                                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 2], out param5))
                                        {
                                            float param6 = 0f;
                                            if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out param6))
                                            {
                                                TransformPoint(ref param1, ref param2, true);
                                                TransformPoint(ref param3, ref param4, true);
                                                TransformPoint(ref param5, ref param6, true);

                                                this.AddOperation(new CurveToOperation(param1, param2, param3, param4, param5, param6));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    reset = true;
                    break;


                case "v":       //  curveto (2)
                    // v and y each take two points from four operands and are stored as
                    // CurveVOperation and CurveYOperation, keeping the short form rather than
                    // expanding it to a full curve.
                    if (this.operands.Count > 3)
                    {
                        float param1 = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 4], out param1))
                        {
                            float param2 = 0f;
                            if (Helper.TryGetFloat(this.operands[this.operands.Count - 3], out param2))
                            {
                                float param3 = 0f;
                                if (Helper.TryGetFloat(this.operands[this.operands.Count - 2], out param3))
                                {
                                    float param4 = 0f;
                                    if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out param4))
                                    {
                                        TransformPoint(ref param1, ref param2, true);
                                        TransformPoint(ref param3, ref param4, true);
                                        this.AddOperation(new CurveVOperation(param1, param2, param3, param4));
                                    }
                                }
                            }
                        }
                    }
                    reset = true;
                    break;

                case "y":       //  curveto (3)
                    if (this.operands.Count > 3)
                    {
                        float param1 = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 4], out param1))
                        {
                            float param2 = 0f;
                            if (Helper.TryGetFloat(this.operands[this.operands.Count - 3], out param2))
                            {
                                float param3 = 0f;
                                if (Helper.TryGetFloat(this.operands[this.operands.Count - 2], out param3))
                                {
                                    float param4 = 0f;
                                    if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out param4))
                                    {
                                        TransformPoint(ref param1, ref param2, true);
                                        TransformPoint(ref param3, ref param4, true);
                                        this.AddOperation(new CurveYOperation(param1, param2, param3, param4));
                                    }
                                }
                            }
                        }
                    }
                    reset = true;
                    break;

                case "h":       //  closepath
                    // closepath takes no operands. ProcessPathPainting looks for this
                    // ContextOperation so that it can fold "h S" into CloseStroke.
                    this.AddOperation(new ContextOperation());
                    reset = true;
                    break;

                case "re":      //  rectangle
                    if (this.operands.Count > 3)
                    {
                        float param1 = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 4], out param1))
                        {
                            float param2 = 0f;
                            if (Helper.TryGetFloat(this.operands[this.operands.Count - 3], out param2))
                            {
                                float param3 = 0f;
                                if (Helper.TryGetFloat(this.operands[this.operands.Count - 2], out param3))
                                {
                                    float param4 = 0f;
                                    if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out param4))
                                    {
                                        // For re, the corner (x, y) is transformed and flipped,
                                        // but the width and height only go through TransformSize,
                                        // without a flip, so the flip does not negate the size.
                                        TransformPoint(ref param1, ref param2, true);
                                        TransformSize(ref param3, ref param4);
                                        this.AddOperation(new RectangleOperation(param1, param2, param3, param4));
                                    }
                                }
                            }
                        }
                    }
                    reset = true;
                    break;
            }
            return reset;
        }

        /// <summary>
        /// Analyzes the specified PDF operator in text object of graphics.
        /// </summary>
        /// <param name="op">The operator to analyze.</param>
        /// <returns>The analysis result.</returns>
        private bool ProcessText(PdfData op)
        {
            // Text operators update the text fields of the state or the two text matrices, and the
            // showing operators create PageTextInfo records. As with the other handlers, each
            // listed operator is reported as handled whatever its operands are.
            bool reset = false;
            string name = op.RawData;
            switch (name)
            {
                #region Text State
                case "BT":
                    this.inText = true;
                    // BT sets inText, which makes ProcessContent try this handler first, and calls
                    // b() on both text matrices. ET calls b() on both matrices in the same way and
                    // clears the flag.
                    textMatrix.b();
                    textLineMatrix.b();
                    reset = true;
                    break;

                case "ET":
                    this.inText = false;
                    textMatrix.b();
                    textLineMatrix.b();
                    reset = true;
                    break;
                #endregion

                #region Text State
                case "Tc":
                    // SetCharacterSpacing and SetWordSpacing check that the list is not empty
                    // before reading, so an index of -1 from an empty list is never used.
                    this.SetCharacterSpacing(this.operands.Count - 1);
                    reset = true;
                    break;

                case "Tw":
                    this.SetWordSpacing(this.operands.Count - 1);
                    reset = true;
                    break;

                case "Tz":
                    if (this.operands.Count > 0)
                    {
                        float Th = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out Th))
                        {
                            // Tz is stored in v. DecodeString and ShowTextArray divide it by 100,
                            // so 50 gives a factor of 0.5, while 0 is treated as a factor of 1.
                            this.graphicsState.v = Th;
                        }
                    }
                    reset = true;
                    break;

                case "TL":
                    if (this.operands.Count > 0)
                    {
                        float TL = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out TL))
                        {
                            this.graphicsState.u = TL;
                        }
                    }
                    reset = true;
                    break;

                case "Tf":
                    // The size comes from the last operand and the font name from the one before
                    // it, so at least two operands are needed. The size is stored even if the name
                    // cannot be resolved.
                    if (this.operands.Count > 1)
                    {
                        float newTf = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out newTf))
                        {
                            this.graphicsState.k = newTf;
                        }

                        var data = (this.fontResources != null) ? this.operands[this.operands.Count - 2] : null;
                        if (data != null && data.DataType == PdfDataType.Name)
                        {
                            var dicItem = this.fontResources[data.RawData];
                            // Fonts set by Tf are cached under the object number of their
                            // reference, as text, so one font object used under different resource
                            // names or on different pages is loaded once. A name that is not an
                            // indirect reference, or a page without font resources, leaves aa
                            // null.
                            string fontKey = (dicItem != null && dicItem.DataType == PdfDataType.ObjRef) ? ((PdfObjectReference)dicItem).ObjectNumber().ToString() : null;
                            if (fontKey != null && this.fontCache.ContainsKey(fontKey))
                            {
                                this.graphicsState.aa = this.fontCache[fontKey];
                            }
                            else
                            {
                                if (fontKey != null)
                                {
                                    FontBase ft = FontBase.LoadFont((PdfObjectReference)dicItem, ref this.document);
                                    this.graphicsState.aa = ft;
                                    // Loaded fonts are cached by object number, even when loading
                                    // returns null.
                                    this.fontCache.Add(fontKey, ft);
                                }
                                else
                                {
                                    this.graphicsState.aa = null;
                                }
                            }
                        }
                        else
                        {
                            this.graphicsState.aa = null;
                        }
                    }

                    reset = true;
                    break;

                case "Tr":
                    if (this.operands.Count > 0)
                    {
                        float Tmod = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out Tmod))
                        {
                            // The mode is truncated to an int, so 2.9 is treated as 2. Values
                            // outside 0 to 7 leave q unchanged.
                            switch ((int)Tmod)
                            {
                                case 0:
                                    this.graphicsState.q = TextRenderMode.Fill;
                                    break;

                                case 1:
                                    this.graphicsState.q = TextRenderMode.Stroke;
                                    break;

                                case 2:
                                    this.graphicsState.q = TextRenderMode.FillAndStroke;
                                    break;

                                case 3:
                                    this.graphicsState.q = TextRenderMode.NoFillAndStroke;
                                    break;

                                case 4:
                                    this.graphicsState.q = TextRenderMode.FillAndClip;
                                    break;

                                case 5:
                                    this.graphicsState.q = TextRenderMode.StrokeAndClip;
                                    break;

                                case 6:
                                    this.graphicsState.q = TextRenderMode.FillStrokeAndClip;
                                    break;

                                case 7:
                                    this.graphicsState.q = TextRenderMode.Clip;
                                    break;
                            }
                        }
                    }
                    reset = true;
                    break;

                case "Ts":
                    if (this.operands.Count > 0)
                    {
                        float rise = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out rise))
                        {
                            this.graphicsState.p = rise;
                        }
                    }
                    reset = true;
                    break;
                #endregion

                #region Positioning
                case "Tm":
                    Matrix2D transform = null;
                    // After Tm, both fields refer to the same Matrix2D object. MoveTextPosition
                    // replaces textMatrix with a new object rather than changing it, so later text
                    // advances do not alter textLineMatrix.
                    if (PdfData.TryGetMatrix(this.operands, out transform))
                    {
                        this.textLineMatrix = transform;
                        this.textMatrix = this.textLineMatrix;
                    }
                    reset = true;
                    break;

                case "Td":
                    if (this.operands.Count > 1)
                    {
                        float Tx = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 2], out Tx))
                        {
                            float Ty = 0f;
                            if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out Ty))
                            {
                                // Td builds a Matrix2D from the two offsets, passes it with
                                // textLineMatrix to Matrix2D.b, and makes the result both the text
                                // matrix and the new line matrix.
                                Matrix2D move1 = new Matrix2D(Tx, Ty);
                                this.textMatrix = Matrix2D.b(move1, this.textLineMatrix);
                                this.textLineMatrix = this.textMatrix;
                            }
                        }
                    }
                    reset = true;
                    break;

                case "TD":
                    if (this.operands.Count > 1)
                    {
                        float Ty = 0f;
                        if (Helper.TryGetFloat(this.operands[this.operands.Count - 2], out Ty))
                        {
                            float Tx = 0f;
                            if (Helper.TryGetFloat(this.operands[this.operands.Count - 1], out Tx))
                            {
                                // TD reads its second-to-last operand into Ty and its last into
                                // Tx, stores the negated last operand in u, and passes both to
                                // Matrix2D in the same order Td does. For "5 -12 TD", u becomes 12
                                // and Matrix2D(5, -12) is used; a later T* then uses the offset
                                // (0, -12).
                                this.graphicsState.u = -Tx;
                                Matrix2D move2 = new Matrix2D(Ty, Tx);
                                this.textMatrix = Matrix2D.b(move2, this.textLineMatrix);
                                this.textLineMatrix = this.textMatrix;
                            }
                        }
                    }
                    reset = true;
                    break;

                case "T*":
                    // T* has no operands; MoveToNextLine uses the leading stored in u by TL or TD.
                    this.MoveToNextLine();
                    reset = true;
                    break;
                #endregion

                #region Text Showing
                case @"Tj":
                    this.ShowText();
                    reset = true;
                    break;

                case "'":
                    // The ' operator moves to the next line and then shows its single string
                    // operand, which is still the last item in the operand list.
                    this.MoveToNextLine();
                    this.ShowText();
                    reset = true;
                    break;

                case "\"":
                    if (this.operands.Count > 2)
                    {
                        // The " operator needs three operands, in the order word spacing,
                        // character spacing, string. With fewer than three, nothing happens at
                        // all.
                        this.SetWordSpacing(this.operands.Count - 3);
                        this.SetCharacterSpacing(this.operands.Count - 2);
                        this.MoveToNextLine();
                        this.ShowText();
                    }
                    reset = true;
                    break;

                case "TJ":
                    this.ShowTextArray();
                    reset = true;
                    break;
                #endregion
            }
            return reset;
        }

        /// <summary>
        /// Moves a text block.
        /// </summary>
        /// <remarks>Operand list is empty.</remarks>
        private void MoveToNextLine()
        {
            float Tx = 0f;
            // The vertical offset is the negated u and there is no horizontal move, so u = 14
            // gives (0, -14). That offset is combined with textLineMatrix by Matrix2D.b and stored
            // in both matrices.
            float Ty = -this.graphicsState.u;
            Matrix2D move = new Matrix2D(Tx, Ty);
            this.textMatrix = Matrix2D.b(move, this.textLineMatrix);
            this.textLineMatrix = this.textMatrix;
        }

        /// <summary>
        /// Draws a text.
        /// </summary>
        private void ShowText()
        {
            // Shows the last operand when it is a string; an operand of any other type is ignored.
            // The decoded text and width produce one PageTextInfo, which is kept only when its
            // MatchKey is non-zero.
            if (this.operands.Count > 0)
            {
                PdfData data = this.operands[this.operands.Count - 1];
                if (data.DataType == PdfDataType.String)
                {
                    // Gets a text string and width from a PDF string.
                    string text = string.Empty;
                    float width = 0f;
                    this.DecodeString((PdfString)data, out text, out width);

                    if (!Helper.IsNullOrEmpty(text))
                    {
                        // Draw the text.
                        PageTextInfo textInfo = this.CreateTextInfo(ref text, width);

                        if (textInfo.MatchKey != 0)
                        {
                            // The record covers the stream bytes from the first operand, or from
                            // the operator when there is none, up to the parser position after the
                            // operator.
                            if (this.operandOffsets.Count > 0)
                            {
                                textInfo.StreamIndex = this.baseOffset;
                                textInfo.StartOffset = this.operandOffsets[0];
                                textInfo.EndOffset = this.stream.Position;
                            }
                            else
                            {
                                textInfo.StreamIndex = this.baseOffset;
                                textInfo.StartOffset = this.operatorOffset;
                                textInfo.EndOffset = this.stream.Position;
                            }

                            // The text matrix is advanced by the width whether or not the record
                            // is kept. It is not advanced when decoding gives no text.
                            AddGraphicsInfo(textInfo);
                        }

                        // Add width to Tx.
                        this.MoveTextPosition(width, 0f);
                    }
                }
            }
        }

        /// <summary>
        /// Draws texts.
        /// </summary>
        private void ShowTextArray()
        {
            // TJ gathers all the strings in its array into one text and one total width. A number
            // n in the array moves the position by -n/1000 times the font size k and the
            // horizontal factor: with k = 12 and no Tz, -250 adds 3 and 250 subtracts 3.
            float zoomX = (this.graphicsState.v != 0f) ? this.graphicsState.v / 100f : 1f;

            if (this.operands.Count > 0)
            {
                PdfData data = this.operands[this.operands.Count - 1];
                if (data == null || data.DataType != PdfDataType.Array)
                {
                    return;
                }

                var itemDatas = ((PdfArray)data).Items;

                float num = 0f;
                float width = 0f;
                float total = 0f;
                StringBuilder textBuilder = new StringBuilder();
                // Array items other than strings and numbers are skipped. Strings that decode to
                // nothing add neither text nor width.
                for (int i = 0; i < itemDatas.Count; i++)
                {
                    data = itemDatas[i];
                    if (data.DataType == PdfDataType.String)
                    {
                        string text = string.Empty;
                        float textWidth = 0f;
                        this.DecodeString((PdfString)data, out text, out textWidth);
                        if (!Helper.IsNullOrEmpty(text))
                        {
                            textBuilder.Append(text);
                            total += textWidth;
                        }
                    }
                    else if (data.DataType == PdfDataType.Number)
                    {
                        num = 0f;
                        if (Helper.TryGetFloat(data, out num))
                        {
                            // Each number is added to the total as soon as it is met, so
                            // adjustments before the first string and after the last one still
                            // change the recorded width.
                            width = -num / 1000f * this.graphicsState.k * zoomX;
                            total += width;
                        }
                    }
                }

                var textString = textBuilder.ToString();
                // An array with only numbers produces no record and no text move, even though its
                // adjustments were summed.
                if (!Helper.IsNullOrEmpty(textString))
                {
                    // Draw the text.
                    PageTextInfo textInfo = this.CreateTextInfo(ref textString, total);

                    if (textInfo.MatchKey != 0)
                    {
                        if (this.operandOffsets.Count > 0)
                        {
                            textInfo.StreamIndex = this.baseOffset;
                            textInfo.StartOffset = this.operandOffsets[0];
                            textInfo.EndOffset = this.stream.Position;
                        }
                        else
                        {
                            textInfo.StreamIndex = this.baseOffset;
                            textInfo.StartOffset = this.operatorOffset;
                            textInfo.EndOffset = this.stream.Position;
                        }

                        AddGraphicsInfo(textInfo);
                    }
                    // Add width to Tx.
                    this.MoveTextPosition(total, 0f);
                }
            }
        }

        /// <summary>
        /// Converts a PDF data at a specific index as the character spacing.
        /// </summary>
        /// <param name="index">The index in the operator list at which a data to be converted.</param>
        private void SetCharacterSpacing(int index)
        {
            // The index comes from the caller: the last operand for Tc, the second-to-last for ".
            // DecodeString adds the stored value o for every character.
            if (this.operands.Count > 0)
            {
                float spacing = 0f;
                if (Helper.TryGetFloat(this.operands[index], out spacing))
                {
                    this.graphicsState.o = spacing;
                }
            }
        }

        /// <summary>
        /// Converts a PDF data at a specific index as the word spacing.
        /// </summary>
        /// <param name="index">The index in the operator list at which a data to be converted.</param>
        private void SetWordSpacing(int index)
        {
            // DecodeString adds the stored value t only for decoded space characters.
            if (this.operands.Count > 0)
            {
                float sapcing = 0f;
                if (Helper.TryGetFloat(this.operands[index], out sapcing))
                {
                    this.graphicsState.t = sapcing;
                }
            }
        }

        /// <summary>
        /// Gets text and width of the specified PDF string.
        /// </summary>
        /// <param name="pdfString">The PDF string to extract.</param>
        /// <param name="text">The decoded text.</param>
        /// <param name="width">The text width.</param>
        private void DecodeString(PdfString pdfString, out string text, out float width)
        {
            // The width is summed per character as (glyph width / 1000 × k + o, plus t for a
            // space) × horizontal factor. With a glyph width of 500, k = 10, o = 0.5, no Tz and no
            // space, each character adds 5.5.
            text = string.Empty;
            width = 0f;

            if (pdfString == null || Helper.IsNullOrEmpty(pdfString.RawData))
            {
                return;
            }

            float zoomX = (this.graphicsState.v != 0f) ? this.graphicsState.v / 100f : 1f;

            // Get the Font Program.
            var pdfFont = this.graphicsState.aa;
            // Without a font, the text is the raw or hex-decoded string and the width stays 0, so
            // text shown this way does not move the text position.
            if (pdfFont != null)
            {
                if (pdfFont.ToUnicodeMap != null)
                {
                    byte[] bytes = PdfString.GetBytes(pdfString);
                    StringBuilder textBuilder = new StringBuilder();

                    int currentIndex = 1;
                    int currentCode = -1;
                    // With a ToUnicode map, each code is tried as one byte, then as two bytes if
                    // that fails and another byte exists. The loop advances by the bytes used. A
                    // code that fails both ways is dropped, and the loop moves on by two bytes, or
                    // by one at the last byte.
                    for (int i = 0; i < bytes.Length; i += currentIndex)
                    {
                        // init.
                        currentIndex = 1;
                        currentCode = -1;

                        string currentChar = pdfFont.DecodeCode(bytes, i, currentIndex, out currentCode);
                        if (currentChar == null
                            && i + 1 < bytes.Length)
                        {
                            currentIndex++;
                            currentCode = -1;
                            currentChar = pdfFont.DecodeCode(bytes, i, currentIndex, out currentCode);
                        }

                        if (currentChar != null)
                        {
                            if (currentChar.Length > 0)
                            {
                                // Only the first character of a decoded string is used for the
                                // width and the space test, while the whole string is appended. An
                                // empty decoded string adds no width.
                                char currentLetter = currentChar[0];
                                // Gets width of the character from table.
                                float AWD = pdfFont.GetGlyphWidth(currentLetter, currentCode) / 1000f;

                                // width of a ' ' character should be kept when drawing it.
                                float ASWD = (currentLetter == 0x20) ? this.graphicsState.t : 0f;

                                // Calc the total width.
                                width += (AWD * this.graphicsState.k + this.graphicsState.o + ASWD) * zoomX;
                            }

                            textBuilder.Append(currentChar);
                        }
                    }

                    // If nothing was decoded, the text stays empty and the width stays 0; the
                    // string is not decoded a second way.
                    if (textBuilder.Length > 0)
                    {
                        text = textBuilder.ToString();
                        return;
                    }
                }
                else
                {
                    // Without a ToUnicode map, each character of the raw or hex-decoded string is
                    // used both as the character and as the code passed to GetGlyphWidth.
                    text = (pdfString.IsHex) ? PdfString.HexDecode(pdfString.RawData) : pdfString.RawData;
                    foreach (var currentChar in text.ToCharArray())
                    {
                        // Get width of the character from table.
                        float AWD = pdfFont.GetGlyphWidth(currentChar, currentChar) / 1000f;

                        // Gets a character spacing for computing text width.
                        float ASWD = (currentChar == 0x20) ? this.graphicsState.t : 0f;

                        // Calc the total width.
                        width += (AWD * this.graphicsState.k + this.graphicsState.o + ASWD) * zoomX;
                    }
                    return;
                }
            }
            else
            {
                text = (pdfString.IsHex) ? PdfString.HexDecode(pdfString.RawData) : pdfString.RawData;
            }
        }

        /// <summary>
        /// Gets rectangle of text block in the current coordinates.
        /// </summary>
        /// <param name="textString">Text string of the text block.</param>
        /// <param name="width">Text width of the text block.</param>
        /// <returns>The rectangle of text block.</returns>
        private PageTextInfo CreateTextInfo(ref string textString, float width)
        {
            // Builds a box at the current text position: the width comes from the caller, and the
            // height from the font's ScaleByFontHeight for k, or k itself when there is no font.
            // The four corners go through the result of Matrix2D.b on textMatrix and z, and then
            // each y is flipped.
            var pdfFont = this.graphicsState.aa;
            var left = 0f;
            var height = (pdfFont != null) ? pdfFont.ScaleByFontHeight(this.graphicsState.k) : this.graphicsState.k;
            var top = 0f;
            var vertexes = new PointF[] {
                    new PointF(left, top), 
                    new PointF(left + width, top), 
                    new PointF(left + width, top + height), 
                    new PointF(left, top + height) };

            // Text corners go straight through the combined matrix, with no unit-square step as in
            // TransformVertexes.
            var ctm = Matrix2D.b(this.textMatrix, this.graphicsState.z);
            var matrix = new System.Drawing.Drawing2D.Matrix(ctm.aaq, ctm.aar, ctm.d, ctm.e, ctm.g, ctm.h);
            matrix.TransformPoints(vertexes);
            for (int i = 0, c = vertexes.Length; i < c; i++)
            {
                vertexes[i].Y = FlipY(vertexes[i].Y);
            }

            var txtInfo = new PageTextInfo(textString, vertexes, width, this.graphicsState);

            // With CheckTextFormat set, the format hash uses the same seed and multiplier as path
            // styles. It covers j and k, the font's type and metrics, and o, p, q, t, u and v;
            // neither the text itself nor its position is part of it.
            if (this.comparer.CheckTextFormat)
            {
                var hashCode = 27;
                if (this.graphicsState.j != null)
                {
                    hashCode = 13 * hashCode + this.graphicsState.j.GetHashCode();
                }
                hashCode = 13 * hashCode + this.graphicsState.k.GetHashCode();
                if (pdfFont != null)
                {
                    hashCode = 13 * hashCode + pdfFont.FontType.GetHashCode();
                    hashCode = 13 * hashCode + pdfFont.ItalicAngle.GetHashCode();
                    hashCode = 13 * hashCode + pdfFont.Ascent.GetHashCode();
                    hashCode = 13 * hashCode + pdfFont.Descent.GetHashCode();
                    hashCode = 13 * hashCode + pdfFont.Leading.GetHashCode();
                    hashCode = 13 * hashCode + pdfFont.CapHeight.GetHashCode();
                    hashCode = 13 * hashCode + pdfFont.AvgWidth.GetHashCode();
                    hashCode = 13 * hashCode + pdfFont.MaxWidth.GetHashCode();
                }
                hashCode = 13 * hashCode + this.graphicsState.o.GetHashCode();
                hashCode = 13 * hashCode + this.graphicsState.p.GetHashCode();
                hashCode = 13 * hashCode + this.graphicsState.q.GetHashCode();
                hashCode = 13 * hashCode + this.graphicsState.t.GetHashCode();
                hashCode = 13 * hashCode + this.graphicsState.u.GetHashCode();
                hashCode = 13 * hashCode + this.graphicsState.v.GetHashCode();

                txtInfo.FormatHash = hashCode;
            }
            return txtInfo;
        }

        /// <summary>
        /// Moves text position.
        /// </summary>
        /// <param name="tx">Spacing in the horizontal direction.</param>
        /// <param name="ty">Spacing in the vertical direction.</param>
        private void MoveTextPosition(float tx, float ty)
        {
            // Translate prepends by default, so the offset is applied in text space before the
            // matrix. With a textMatrix that scales x by 2, a width of 5 moves the origin 10
            // units. Only textMatrix changes, rebuilt as a new Matrix2D from the six elements.
            var matrix = new System.Drawing.Drawing2D.Matrix(this.textMatrix.aaq, this.textMatrix.aar, this.textMatrix.d, this.textMatrix.e, this.textMatrix.g, this.textMatrix.h);
            matrix.Translate(tx, ty);
            var param = matrix.Elements;
            this.textMatrix = new Matrix2D(param[0], param[1], param[2], param[3], param[4], param[5]);
        }

        /// <summary>
        /// Adds the current graphics info to the list, and create new one.
        /// </summary>
        private void FlushBuilder(PageContentBuilder next)
        {
            // Files the current builder and makes next the current one. It runs when a new path
            // starts, before any other record is added, and once more at the end of the page,
            // which keeps graphicsInfos in stream order.
            if (this.currentBuilder != null)
            {
                // A builder whose IsStateChanged is true is used only to narrow the clip region
                // and never appears in the results.
                if (this.currentBuilder.IsStateChanged)
                {
                    this.ApplyClipping(ref this.currentBuilder);
                }
                else
                {
                    if (this.collectClipping)
                    {
                        // Generate keys.
                        SectionTable indicatorL1 = null;
                        // With collectClipping, the builder is indexed three levels deep: by
                        // OperatorHash, then StartX, then StartY. Each level is created when
                        // missing, and builders with equal keys share one ItemList in the order
                        // they were flushed.
                        if (!this.pageTable.Sections.TryGetValue(this.currentBuilder.OperatorHash, out indicatorL1))
                        {
                            indicatorL1 = new SectionTable();
                            LayerTable indicatorL2 = new LayerTable();
                            ItemList indicatorL3 = new ItemList();

                            indicatorL3.Entries.Add(this.currentBuilder);
                            indicatorL2.Rows.Add(this.currentBuilder.StartY, indicatorL3);
                            indicatorL1.Layers.Add(this.currentBuilder.StartX, indicatorL2);
                            this.pageTable.Sections.Add(this.currentBuilder.OperatorHash, indicatorL1);
                        }
                        else
                        {
                            LayerTable indicatorL2 = null;
                            if (!indicatorL1.Layers.TryGetValue(this.currentBuilder.StartX, out indicatorL2))
                            {
                                indicatorL2 = new LayerTable();
                                ItemList indicatorL3 = new ItemList();

                                indicatorL3.Entries.Add(this.currentBuilder);
                                indicatorL2.Rows.Add(this.currentBuilder.StartY, indicatorL3);
                                indicatorL1.Layers.Add(this.currentBuilder.StartX, indicatorL2);
                            }
                            else
                            {
                                ItemList indicatorL3 = null;
                                if (!indicatorL2.Rows.TryGetValue(this.currentBuilder.StartY, out indicatorL3))
                                {
                                    indicatorL3 = new ItemList();
                                    indicatorL3.Entries.Add(this.currentBuilder);
                                    indicatorL2.Rows.Add(this.currentBuilder.StartY, indicatorL3);
                                }
                                else
                                {
                                    indicatorL3.Entries.Add(this.currentBuilder);
                                }
                            }
                        }
                    }

                    // Add object to the collection.
                    this.graphicsInfos.Add(this.currentBuilder);
                }
            }

            // Save the object for processing next time.
            this.currentBuilder = next;
        }

        /// <summary>
        /// Adds the graphics info to the list.
        /// </summary>
        /// <param name="info">Instance of graphics information to add.</param>
        private void AddGraphicsInfo(PageGraphicsInfo info)
        {
            // Flush the pending path object first.
            this.FlushBuilder(null);

            // The pending path is flushed first, so a path drawn before this image, form or text
            // stays ahead of it in graphicsInfos. With collectClipping, these records are also
            // collected in specialInfos, apart from the paths indexed in pageTable.
            this.graphicsInfos.Add(info);

            if (this.collectClipping)
            {
                this.specialInfos.Add(info);
            }
        }
    }
}
