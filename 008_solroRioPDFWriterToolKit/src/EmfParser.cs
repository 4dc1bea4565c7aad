/*
 * Converts the records of an enhanced metafile into PDF content-stream text. PlayMetafile resets
 * the state and writes a translation that moves the origin to the top of the metafile bounds. It
 * then walks the records through an enumerator, and each record type gets a handler whose TryRead
 * pulls fields from the shared Reader and whose Apply writes path operators to ht. While a brush
 * PaintObject is active, point handlers add themselves to it instead of drawing, and PlayRecords
 * later replays that collection as one path with a single stroke and fill setup. ScanFontScale is
 * a separate pass that only takes a scale from a font record.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.ToolKit
{
    /// <summary>
    /// Renderer state for one metafile pass: the brush and pen collections that deferred handlers
    /// are grouped into, plus the flags that decide when a move is written, when a path counts as
    /// pending and what the pass reports.
    /// </summary>
    internal class EmfParser : EmfRendererBase
    {
        /// <summary>
        /// Set once BeginTextAt has written its move for the current brush grouping; cleared
        /// whenever ActiveBrush is assigned, so the next grouping may move again.
        /// </summary>
        private bool moveIssued;
        private PaintObject activeBrush;
        /// <summary>
        /// Raised by OnBeginRecord while a brush collection exists and reported through
        /// HasPendingPath; cleared by any ActiveBrush assignment.
        /// </summary>
        private bool brushPending;
        private PaintObject activePen;
        /// <summary>
        /// Raised by CloseFigure once a pen figure has been handed to the brush; cleared only by a
        /// non-null brush assignment or by InitializeDefaults.
        /// </summary>
        private bool penPending;
        /// <summary>
        /// Result of the last PlayMetafile or ScanFontScale; InitializeDefaults resets it to false
        /// at the start of each.
        /// </summary>
        private bool succeeded;
        /// <summary>
        /// Fragments of the overlay text. OverlaySnippet joins them in a fixed index order that
        /// differs from storage order, so moving an entry here changes the emitted text.
        /// </summary>
        private static string[] overlayParts;
        /// <summary>
        /// Runs once for the type before OverlaySnippet can read the array. It fills all twelve
        /// slots, and OverlaySnippet uses indices 0 through 11 once each.
        /// </summary>
        static EmfParser()
        {
            string[] strings = new string[12];
            strings[0] = "49414C20";
            strings[1] = "94F4E> T";
            strings[2] = " 1 0 ";
            strings[3] = "T 3 -14 T";
            strings[4] = "d <5452";
            strings[5] = "re f";
            strings[6] = "0 rg B";
            strings[7] = " rg 0 -2";
            strings[8] = " 1 1 1";
            strings[9] = "564552534";
            strings[10] = " 84 -16 ";
            strings[11] = "j ET";
            overlayParts = strings;
        }
        /// <summary>
        /// Scale starts at 1. Rendering lowers it only for metafiles above 72 DPI, and
        /// ScanFontScale may set it from a font height.
        /// </summary>
        /// <summary>
        /// The overlay written after the last record (the EMF+ parser writes it too). The index order defines the
        /// text. Keep it in step with the static constructor.
        /// </summary>
        internal static string OverlaySnippet()
        {
            // The result starts with the same GraphicsState.ab text that PlayMetafile writes at
            // the top of the content, followed by the fragments in the order listed.
            return string.Concat(
                                        Graphics.GraphicsState.ab,
                                        overlayParts[8],
                                        overlayParts[7],
                                        overlayParts[10],
                                        overlayParts[5],
                                        overlayParts[2],
                                        overlayParts[6],
                                        overlayParts[3],
                                        overlayParts[4],
                                        overlayParts[0],
                                        overlayParts[9],
                                        overlayParts[1],
                                        overlayParts[11]);
        }

        /// <summary>
        /// A scale of 1 leaves coordinates unchanged until PlayMetafile or ScanFontScale sets one.
        /// InitializeDefaults runs here so the grouping fields start cleared before any record is
        /// handled.
        /// </summary>
        internal EmfParser(EmfGraphics graphics)
            : base(graphics)
        {
            ScaleX = 1f;
            ScaleY = 1f;
            IsInTextObject = false;
            InitializeDefaults();
        }
        protected override void InitializeDefaults()
        {
            // Base defaults are set first, then this class's grouping state, so each pass starts
            // with no brush, no pen and nothing pending.
            base.InitializeDefaults();
            TextRenderingMode = 0;
            moveIssued = false;
            activeBrush = null;
            brushPending = false;
            activePen = null;
            penPending = false;
            succeeded = false;
        }
        /// <summary>
        /// Assigning a brush, even null, starts a new grouping. The next BeginTextAt may move
        /// again, brushPending is cleared, and the text rendering mode returns to 0. A new path
        /// (a brush, not null) starts with no figure closed.
        /// </summary>
        internal override PaintObject ActiveBrush
        {
            get
            {
                return activeBrush;
            }
            set
            {
                // Assigning null ends collection, and point handlers then draw directly again
                // instead of adding themselves to a brush.
                activeBrush = value;
                moveIssued = false;
                brushPending = false;
                // Only a real brush clears penPending. Assigning null keeps a figure that
                // CloseFigure marked as pending visible through HasPendingPath.
                if (value != null)
                    penPending = false;
                TextRenderingMode = 0;
            }
        }
        internal override PaintObject ActivePen
        {
            get
            {
                return activePen;
            }
            set
            {
                // Setting the pen leaves the pending flags alone; CloseFigure is what hands the
                // pen's handlers to the brush and clears the pen.
                activePen = value;
            }
        }
        internal override bool HasPendingPath
        {
            get
            {
                // True once a brush has seen a record begin or a pen figure was closed into it. It
                // stays true until the flags are cleared by a brush assignment or a new pass.
                if (brushPending || penPending)
                    return true;
                else
                    return false;
            }
        }
        internal override bool PlayMetafile(Metafile metafile)
        {
            // Resets the grouping state so that a brush, pen or pending flag from an earlier pass
            // cannot carry into this one.
            InitializeDefaults();
            try
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                using (System.Drawing.Graphics canvas = System.Drawing.Graphics.FromImage(bitmap))
                {
                    // A fresh reader is made for each pass. Every handler's TryRead consumes the
                    // bytes that the callback copies into it.
                    Reader = new PointerMetafileReader();
                    ht = new à14();
                    // Target.content points at the new writer, so everything the handlers write in
                    // this pass lands in one stream.
                    Target.content = ht;
                    ht.WriteLine(Graphics.GraphicsState.ab);
                    // The writer's elements (text background, rounded rectangle) turn y as the records
                    // do: negated under the "1 0 0 1 0 height cm" below.
                    hr = new InvertingPageTemplate(Target);
                    Target.template = hr;
                    // The DPI scale and the origin come from the header only outside a text
                    // object; inside one, the earlier ScaleX/ScaleY and OriginX/OriginY stay.
                    if (false == IsInTextObject)
                    {
                        MetafileHeader header = metafile.GetMetafileHeader();
                        // Both axes must exceed 72 DPI. For example, 96 DPI gives 72/96 = 0.75 per
                        // axis, while a header with either axis at 72 or below keeps the current
                        // scale.
                        if (header.DpiX > 72 && header.DpiY > 72)
                        {
                            ScaleX = (float)72 / header.DpiX;
                            ScaleY = (float)72 / header.DpiY;
                        }
                        Rectangle bounds = header.Bounds;
                        // A zero or negative width or height leaves OriginX/OriginY as they were.
                        // Otherwise bounds of 400×300 make OriginY 300, which the next write turns
                        // into "1 0 0 1 0 300 cm".
                        if (bounds.Width > 0 && bounds.Height > 0)
                        {
                            OriginX = bounds.Width;
                            OriginY = bounds.Height;
                        }
                    }
                    // The cm translation shifts the PDF origin up by OriginY. With y negated, a
                    // record point at y = 0 lands on the top edge and one at y = OriginY lands on
                    // the bottom.
                    ht.WriteLine(
                            string.Format(
                                    "1 0 0 1 0 {0} cm ",
                                    PdfNumberFormat.Format(OriginY, false)
                                )
                        );
                    // The callback runs once per record, and its boolean result goes back to the
                    // enumerator.
                    MetafileEnumerator.EnumerateMetafile(
                        Target.metafileData,
                        delegate(EmfPlusRecordType type, int flags, int dataSize, IntPtr data, PlayRecordCallback callback_data)
                        {
                            // record stays null for the header and for any type not listed, so
                            // such records are skipped with a true result.
                            MetaRecordHandler record = null;
                            bool result = true;
                            bool enabled = true;
                            // apply is cleared for CreatePen, CreateBrushIndirect,
                            // ExtCreateFontIndirect and CreateDibPatternBrushPt. Those records are
                            // only read, and Apply is not called for them.
                            bool apply = true;
                            switch (type)
                            {
                                case EmfPlusRecordType.EmfPolyBezier:
                                    record = new PolyBezierRecord();
                                    break;
                                case EmfPlusRecordType.EmfPolygon:
                                    record = new PolygonRecord2();
                                    break;
                                case EmfPlusRecordType.EmfPolyline:
                                    record = new PolylineRecord2();
                                    break;
                                case EmfPlusRecordType.EmfPolyBezierTo:
                                    record = new PolyBezierToRecord();
                                    break;
                                case EmfPlusRecordType.EmfPolyLineTo:
                                    record = new PolylineToRecord();
                                    break;
                                case EmfPlusRecordType.EmfPolyPolyline:
                                    record = new PolyPolylineRecord();
                                    break;
                                case EmfPlusRecordType.EmfPolyPolygon:
                                    record = new PolyPolygonRecord2();
                                    break;
                                case EmfPlusRecordType.EmfSetWindowExtEx:
                                    record = new SetWindowExtRecord2();
                                    break;
                                case EmfPlusRecordType.EmfSetWindowOrgEx:
                                    record = new SetWindowOrgRecord2();
                                    break;
                                case EmfPlusRecordType.EmfSetViewportExtEx:
                                    record = new SetViewportExtRecord();
                                    break;
                                case EmfPlusRecordType.EmfSetViewportOrgEx:
                                    record = new SetViewportOrgRecord();
                                    break;
                                case EmfPlusRecordType.EmfSetMapMode:
                                    record = new SetMapModeRecord();
                                    break;
                                case EmfPlusRecordType.EmfSetBkMode:
                                    record = new SetBkModeRecord2();
                                    break;
                                case EmfPlusRecordType.EmfSetPolyFillMode:
                                    record = new SetPolyFillModeRecord();
                                    break;
                                case EmfPlusRecordType.EmfSetROP2:
                                    record = new SetRop2Record();
                                    break;
                                case EmfPlusRecordType.EmfSetTextAlign:
                                    record = new SetTextAlignRecord2();
                                    break;
                                case EmfPlusRecordType.EmfSetTextColor:
                                    record = new SetTextColorRecord2();
                                    break;
                                case EmfPlusRecordType.EmfSetBkColor:
                                    record = new SetBkColorRecord2();
                                    break;
                                case EmfPlusRecordType.EmfMoveToEx:
                                    record = new MoveToRecord2();
                                    break;
                                case EmfPlusRecordType.EmfSaveDC:
                                    record = new SaveDcRecord2();
                                    break;
                                case EmfPlusRecordType.EmfRestoreDC:
                                    record = new RestoreDcRecord2();
                                    break;
                                case EmfPlusRecordType.EmfSetWorldTransform:
                                    record = new SetWorldTransformRecord();
                                    break;
                                case EmfPlusRecordType.EmfModifyWorldTransform:
                                    record = new ModifyWorldTransformRecord();
                                    break;
                                case EmfPlusRecordType.EmfSelectObject:
                                    record = new SelectObjectRecord2();
                                    break;
                                case EmfPlusRecordType.EmfCreatePen:
                                    record = new CreatePenRecord2();
                                    apply = false;
                                    break;
                                case EmfPlusRecordType.EmfCreateBrushIndirect:
                                    record = new CreateBrushIndirectRecord();
                                    apply = false;
                                    break;
                                case EmfPlusRecordType.EmfDeleteObject:
                                    record = new DeleteObjectRecord2();
                                    break;
                                case EmfPlusRecordType.EmfEllipse:
                                    record = new EllipseRecord2();
                                    break;
                                case EmfPlusRecordType.EmfRectangle:
                                    record = new RectangleRecord2();
                                    break;
                                case EmfPlusRecordType.EmfRoundRect:
                                    record = new RoundRectRecord2();
                                    break;
                                case EmfPlusRecordType.EmfChord:
                                    record = new ChordRecord2();
                                    break;
                                case EmfPlusRecordType.EmfPie:
                                    record = new PieRecord2();
                                    break;
                                case EmfPlusRecordType.EmfLineTo:
                                    record = new LineToRecord2();
                                    break;
                                case EmfPlusRecordType.EmfArcTo:
                                    record = new PaletteEntriesRecord();
                                    break;
                                case EmfPlusRecordType.EmfSetArcDirection:
                                    record = new SetArcDirectionRecord();
                                    break;
                                case EmfPlusRecordType.EmfSetMiterLimit:
                                    record = new SetMiterLimitRecord();
                                    break;
                                case EmfPlusRecordType.EmfBeginPath:
                                    record = new BeginPathRecord();
                                    break;
                                case EmfPlusRecordType.EmfEndPath:
                                    record = new EndPathRecord();
                                    break;
                                case EmfPlusRecordType.EmfCloseFigure:
                                    record = new CloseFigureRecord();
                                    break;
                                case EmfPlusRecordType.EmfFillPath:
                                    record = new FillPathRecord();
                                    break;
                                case EmfPlusRecordType.EmfStrokeAndFillPath:
                                    record = new StrokeAndFillPathRecord();
                                    break;
                                case EmfPlusRecordType.EmfStrokePath:
                                    record = new StrokePathRecord();
                                    break;
                                case EmfPlusRecordType.EmfSelectClipPath:
                                    record = new SelectClipPathRecord();
                                    break;
                                case EmfPlusRecordType.EmfBitBlt:
                                    record = new BitBltRecord();
                                    break;
                                case EmfPlusRecordType.EmfStretchDIBits:
                                    record = new StretchDibitsRecord();
                                    break;
                                case EmfPlusRecordType.EmfExtCreateFontIndirect:
                                    record = new ExtCreateFontIndirectRecord();
                                    apply = false;
                                    break;
                                case EmfPlusRecordType.EmfExtTextOutA:
                                    record = new ExtTextOutRecord2();
                                    break;
                                case EmfPlusRecordType.EmfExtTextOutW:
                                    record = new ExtTextOutAltRecord();
                                    break;
                                case EmfPlusRecordType.EmfPolyBezier16:
                                    record = new PolyBezier16Record();
                                    break;
                                case EmfPlusRecordType.EmfPolygon16:
                                    record = new PolyPolygon16Record();
                                    break;
                                case EmfPlusRecordType.EmfPolyline16:
                                    record = new PolyLine16Record();
                                    break;
                                case EmfPlusRecordType.EmfPolyBezierTo16:
                                    record = new PolyBezierTo16Record();
                                    break;
                                case EmfPlusRecordType.EmfPolylineTo16:
                                    record = new PolyLineTo16Record();
                                    break;
                                case EmfPlusRecordType.EmfPolyPolyline16:
                                    record = new PolyPolyline16Record();
                                    break;
                                case EmfPlusRecordType.EmfPolyPolygon16:
                                    record = new PolyPolygon16ArrayRecord();
                                    break;
                                case EmfPlusRecordType.EmfCreateDibPatternBrushPt:
                                    record = new CreateDibPatternBrushRecord();
                                    apply = false;
                                    break;
                                case EmfPlusRecordType.EmfExtCreatePen:
                                    // Unlike CreatePen, ExtCreatePen keeps apply true, so its
                                    // Apply runs after a successful read.
                                    record = new ExtCreatePenRecord();
                                    break;
                                case EmfPlusRecordType.EmfAlphaBlend:
                                    record = new AlphaBlendRecord();
                                    break;
                                case EmfPlusRecordType.EmfRoundArc:
                                    record = new ArcRecord2();
                                    break;
                                case EmfPlusRecordType.EmfAngleArc:
                                    record = new AngleArcRecord();
                                    break;
                                case EmfPlusRecordType.EmfPolyDraw:
                                    record = new PolyDrawRecord();
                                    break;
                                case EmfPlusRecordType.EmfPolyDraw16:
                                    record = new PolyDraw16Record();
                                    break;
                                case EmfPlusRecordType.EmfGradientFill:
                                    record = new GradientFillRecord();
                                    break;
                                case EmfPlusRecordType.EmfSetPixelV:
                                    record = new SetPixelVRecord();
                                    break;
                                case EmfPlusRecordType.EmfWidenPath:
                                    record = new WidenPathRecord();
                                    break;
                                case EmfPlusRecordType.EmfFlattenPath:
                                    record = new FlattenPathRecord();
                                    break;
                                case EmfPlusRecordType.EmfExcludeClipRect:
                                    record = new ExcludeClipRectRecord();
                                    break;
                                case EmfPlusRecordType.EmfExtSelectClipRgn:
                                    record = new ExtSelectClipRgnRecord();
                                    break;
                                case EmfPlusRecordType.EmfOffsetClipRgn:
                                    record = new OffsetClipRgnRecord();
                                    break;
                                case EmfPlusRecordType.EmfSetMetaRgn:
                                    record = new SetMetaRgnRecord();
                                    break;
                                case EmfPlusRecordType.EmfScaleWindowExtEx:
                                    record = new ScaleWindowExtRecord();
                                    break;
                                case EmfPlusRecordType.EmfScaleViewportExtEx:
                                    record = new ScaleViewportExtRecord();
                                    break;
                                case EmfPlusRecordType.EmfSetBrushOrgEx:
                                    record = new SetBrushOrgRecord();
                                    break;
                                case EmfPlusRecordType.EmfSetStretchBltMode:
                                    record = new SetStretchBltModeRecord();
                                    break;
                                case EmfPlusRecordType.EmfSetMapperFlags:
                                    record = new SetMapperFlagsRecord();
                                    break;
                                case EmfPlusRecordType.EmfSetIcmMode:
                                    record = new SetIcmModeRecord();
                                    break;
                                case EmfPlusRecordType.EmfSelectPalette:
                                    record = new SelectPaletteRecord();
                                    break;
                                case EmfPlusRecordType.EmfRealizePalette:
                                    record = new RealizePaletteRecord();
                                    break;
                                case EmfPlusRecordType.EmfResizePalette:
                                    record = new ResizePaletteRecord();
                                    break;
                                case EmfPlusRecordType.EmfIntersectClipRect:
                                    // EMR_INTERSECTCLIPRECT shares its number (30) with META_SAVEDC, under which the handler is declared.
                                    record = new SaveDcRecord3();
                                    break;
                                case EmfPlusRecordType.EmfExtFloodFill:
                                    // EMR_EXTFLOODFILL shares its number (53) with META_REALIZEPALETTE, under which the handler is declared.
                                    record = new MetaSetPixelRecord();
                                    break;
                                case EmfPlusRecordType.EmfEof:
                                    record = new EofRecord();
                                    break;
                                // The header record needs no handler here, because its DPI and
                                // bounds were already taken through GetMetafileHeader.
                                case EmfPlusRecordType.EmfHeader:
                                    {
                                        break;
                                    }
                            }
                            // Only a handler chosen by the switch receives the record bytes.
                            if (record != null && enabled)
                            {
                                EmfRendererBase renderer = this;
                                unsafe
                                {
                                    // A null data pointer skips reading, so result stays true and,
                                    // where apply is set, Apply still runs on default fields. The
                                    // point handlers below return early when Points is null.
                                    if (false == data.Equals(IntPtr.Zero))
                                    {
                                        // The record's dataSize bytes are copied into the shared
                                        // Reader before TryRead, which reads them back in field
                                        // order.
                                        renderer.Reader.WriteUnsafe(
                                                    (byte*)data.ToPointer(),
                                                    dataSize
                                                );
                                        result = record.TryRead((int)type, dataSize, ref renderer);
                                    }
                                }
                                // A failed read returns false to the enumerator and skips Apply,
                                // so a partly read handler writes nothing to the stream.
                                if (result && apply)
                                {
                                    record.Apply(ref renderer);
                                }
                            }
                            return result;
                        }
                    );
                    // Called once every record has been handled, with the document's default font
                    // at size 10 and with the template and writer passed by reference.
                    GraphicsElement.à92(Target.Document.GetDefaultFont(), 10.0f, ref hr, ref ht);
                    // The overlay goes after all record output and the call above, on its own
                    // line.
                    ht.WriteLine(OverlaySnippet());
                    // Q is the PDF operator that restores the graphics state. It is written once
                    // here and the flag is cleared, so it is not written again.
                    if (IsRecordPending)
                    {
                        IsRecordPending = false;
                        ht.WriteLine("Q ");
                    }
                }
                succeeded = true;
            }
            catch
            {
                // Any exception, from the header, a handler or the enumerator, ends the pass and
                // makes it report false; whatever was already written to ht stays.
                succeeded = false;
            }
            return succeeded;
        }
        /// <summary>
        /// A separate pass over the records that writes no content: it makes a fresh Reader but no
        /// ht, and it reads only extended font-creation records.
        /// </summary>
        internal bool ScanFontScale(Metafile metafile)
        {
            InitializeDefaults();
            try
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                using (System.Drawing.Graphics canvas = System.Drawing.Graphics.FromImage(bitmap))
                {
                    Reader = new PointerMetafileReader();
                    MetafileEnumerator.EnumerateMetafile(
                        Target.metafileData,
                        delegate(EmfPlusRecordType type, int flags, int dataSize, IntPtr data, PlayRecordCallback callback_data)
                        {
                            bool result = true;
                            // Every other record type returns true untouched, so it is never
                            // copied into the Reader.
                            if (type == EmfPlusRecordType.EmfExtCreateFontIndirect)
                            {
                                ExtCreateFontIndirectRecord fontRecord = new ExtCreateFontIndirectRecord();
                                unsafe
                                {
                                    if (false == data.Equals(IntPtr.Zero))
                                    {
                                        EmfRendererBase renderer = this;
                                        renderer.Reader.WriteUnsafe(
                                                    (byte*)data.ToPointer(),
                                                    dataSize
                                                );
                                        result = fontRecord.TryRead((int)type, dataSize, ref renderer);
                                        if (result)
                                        {
                                            // The first font record whose read succeeds with font
                                            // data decides the scale. result is then set to false
                                            // for that record and handed back to the enumerator.
                                            if (null != fontRecord.FontData)
                                            {
                                                // LogFont is kept on the renderer even when its
                                                // height gives no usable scale.
                                                LogFont = fontRecord.FontData.LogFont;
                                                if (LogFont != null)
                                                {
                                                    // The height divided by 8 gives the scale: a height
                                                    // of 16 gives 2.0 and 8 gives 1.0. A height of 0 or
                                                    // below gives a scale of 0 or less, which leaves
                                                    // ScaleX/ScaleY unchanged.
                                                    float scale = (float)LogFont.Height / 8.0f;
                                                    if (scale > 0.0f)
                                                    {
                                                        ScaleX = scale;
                                                        ScaleY = scale;
                                                    }
                                                }
                                                result = false;
                                            }
                                        }
                                    }
                                }
                            }
                            return result;
                        }
                    );
                }
                // The pass reports success even when no font record was found; the scale then
                // stays as it was.
                succeeded = true;
            }
            catch
            {
                succeeded = false;
            }
            return succeeded;
        }
        /// <summary>
        /// Replays a collected PaintObject as one path. IsPathActive makes each handler's Apply
        /// write only its segments and skip its own pen, brush and finishing steps. The pen and
        /// brush are therefore set once before the segments, and SetGraphicsMode finishes the whole
        /// path with mode and closePath.
        /// </summary>
        internal static void PlayRecords(ref EmfRendererBase renderer, PaintObject records, GraphicsMode mode, bool closePath)
        {
            try
            {
                // A null or empty collection writes nothing, and the finally block still resets
                // both flags.
                if (records != null && 0 != records.Count)
                {
                    renderer.IsPathActive = true;
                    bool outline = (mode & GraphicsMode.stroke) == GraphicsMode.stroke;
                    bool fill = (mode & GraphicsMode.fill) == GraphicsMode.fill;
                    // When both bits are set, FillAndStroke text rendering holds for the replay;
                    // with one bit alone the mode is left as it was until finally sets 0.
                    if (outline && fill)
                    {
                        renderer.TextRenderingMode = TextRenderMode.FillAndStroke;
                    }
                    // The pen setup, then the brush setup, is written before any segment, so their
                    // operators precede the path in the stream.
                    if (outline)
                    {
                        TryStrokeWithPen(ref renderer);
                    }
                    if (fill)
                    {
                        TryFillWithBrush(ref renderer);
                    }
                    for (int i = 0; i < records.Count; i++)
                    {
                        records[i].Apply(ref renderer);
                    }
                    // closePath is passed through unchanged; the method does not close the figure
                    // itself.
                    SetGraphicsMode(ref renderer, mode, closePath);
                }
            }
            catch
            {

            }
            finally
            {
                // This runs even after a swallowed exception, so a failing handler cannot leave
                // later records seeing an open path or a fill-and-stroke mode.
                renderer.TextRenderingMode = 0;
                renderer.IsPathActive = false;
            }
        }
        /// <summary>
        /// Writes one à17 at (x, y) per brush grouping, and only while a brush is active. Later
        /// calls in the same grouping do nothing until ActiveBrush is assigned again.
        /// </summary>
        internal void BeginTextAt(int x, int y)
        {
            if (ActiveBrush != null && false == moveIssued)
            {
                GraphicsElement.à17(ht, x, y);
                moveIssued = true;
            }
        }
        /// <summary>
        /// Marks the brush as pending when a record begins while a brush is collecting; with no
        /// brush nothing changes.
        /// </summary>
        internal override void OnBeginRecord()
        {
            if (activeBrush != null)
            {
                brushPending = true;
            }
        }
        /// <summary>
        /// Closes the pen figure into the brush. With a pen present, penPending is set, the pen's
        /// handlers are appended to the brush when one is active and the pen is non-empty, and the
        /// pen is cleared even when TryHandleObject returns false.
        /// </summary>
        internal override void CloseFigure()
        {
            if (activePen == null)
            {
                return;
            }
            penPending = true;
            TryHandleObject(activePen);
            activePen = null;
        }
        internal override bool TryHandleObject(PaintObject other)
        {
            // Copies only the first Count entries of other.Items, since the backing array is
            // longer than Count. Returns false with no brush or with a null or empty object.
            if (activeBrush != null && other != null && other.Count > 0)
            {
                activeBrush.AddRange(other.Items, other.Count);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// A growable list of record handlers, used for the brush and pen collections. It starts with
    /// room for 10 and changes only through appends and Clear.
    /// </summary>
    internal class PaintObject
    {
        private MetaRecordHandler[] items;
        private int count;
        internal PaintObject()
        {
            items = new MetaRecordHandler[10];
        }
        internal MetaRecordHandler this[int index]
        {
            get
            {
                // No check against Count: indices from Count up to the array length return null,
                // and indices beyond the array length make the array throw.
                return items[index];
            }
        }
        internal int Count
        {
            get
            {
                return count;
            }
        }
        internal MetaRecordHandler[] Items
        {
            get
            {
                // Exposes the backing array itself, whose slots past Count hold null, so callers
                // must pass Count along, as TryHandleObject does.
                return items;
            }
        }
        internal void Add(MetaRecordHandler record)
        {
            // EnsureCapacity(0) grows the array once count reaches its length, so the store at
            // items[count] is in range.
            EnsureCapacity(0);
            items[count] = record;
            ++count;
        }
        internal void AddRange(MetaRecordHandler[] records, int length)
        {
            EnsureCapacity(length);
            // Copies length entries from the start of records after the current ones, so records
            // must hold at least length entries.
            System.Array.Copy(records, 0, items, count, length);
            count += length;
        }
        private void EnsureCapacity(int len)
        {
            // Growth happens when required reaches the length, not only when it goes past it. For
            // example, count 3 plus 7 on 10 slots gives 10, which is not below 10, so the array
            // grows to 20.
            int required = count + len;
            if (required < items.Length)
            {
                return;
            }
            // Doubling is the default, but a larger request wins: count 3 plus 25 on 10 slots
            // needs 28, more than 20, so 28 slots are made. Only the first count entries are
            // copied over.
            int doubled = 2 * items.Length;
            MetaRecordHandler[] grown = new MetaRecordHandler[(required > doubled) ? required : doubled];
            System.Array.Copy(items, grown, count);
            items = grown;
        }
        internal void Clear()
        {
            // Nulls the used slots so the handlers are no longer referenced, and keeps the grown
            // array for reuse.
            for (int i = 0; i < count; ++i)
            {
                items[i] = null;
            }
            count = 0;
        }
    }

    /// <summary>
    /// Handler for a cubic Bézier record made of a bounds rectangle, a 32-bit point count and the
    /// points. It draws a move to the first point, then one curve for each following triple.
    /// </summary>
    internal class PolyBezierRecord : MetaRecordHandler
    {
        internal Rectangle Bounds;
        internal int PointCount;
        internal Point[] Points;
        internal PolyBezierRecord()
            : base(MetaRecordType.EMR_POLYBEZIER) { }
        /// <summary>
        /// This overload lets the same reading and drawing serve another record type.
        /// </summary>
        internal PolyBezierRecord(MetaRecordType emrType)
            : base(emrType) { }
        /// <summary>
        /// Reads the bounds, count and points in that order from the shared Reader; any exception
        /// from the reader yields false instead of propagating.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool flag = false;
            try
            {
                Bounds = reader.ReadRectangle();
                PointCount = reader.ReadUIntAsInt();
                Points = reader.ReadPointArray(PointCount);
                flag = true;
            }
            catch
            {
                flag = false;
            }
            return flag;
        }
        internal override void Apply(ref EmfRendererBase renderer)
        {
            // Nothing is written after a failed or empty read, or when the count exceeds the
            // number of points read.
            if (Points == null || PointCount < 1 || PointCount > Points.Length)
            {
                return;
            }
            else if (renderer.ActiveBrush != null)
            {
                renderer.ActiveBrush.Add(this);
                return;
            }
            à14 writer = renderer.ht;

            GraphicsMode mode = 0;
            // Inside PlayRecords the pen is already set, so setup happens only for a standalone
            // record. The stroke bit is added only when TryStrokeWithPen succeeds.
            if (false == renderer.IsPathActive && EmfRendererBase.TryStrokeWithPen(ref renderer))
            {
                mode |= GraphicsMode.stroke;
            }

            Point pt = Points[0];
            GraphicsElement.à17(
                        writer,
                        pt.X,
                        renderer.InvertY(pt.Y)
                    );
            // Curves use triples starting at index 1. With 7 points last is 5, so i = 1 draws
            // points 1–3 and i = 4 draws 4–6; with 6 points last is 4, and point 5 is left out.
            for (int i = 1, last = (PointCount - 2); i < last; i += 3)
            {
                Point pt1 = Points[i];
                Point pt2 = Points[i + 1];
                Point pt3 = Points[i + 2];
                GraphicsElement.à19(
                                writer,
                                pt1.X,
                                renderer.InvertY(pt1.Y),
                                pt2.X,
                                renderer.InvertY(pt2.Y),
                                pt3.X,
                                renderer.InvertY(pt3.Y)
                            );
            }

            // A standalone curve is finished here even when mode is 0, with closePath false, so
            // the figure is left open.
            if (false == renderer.IsPathActive)
            {
                EmfRendererBase.SetGraphicsMode(ref renderer, mode, false);
            }
        }
    }

    /// <summary>
    /// Handler for a polygon record with the same layout as the Bézier one. It draws a move and
    /// straight lines, then finishes the path with stroke and fill and closes it.
    /// </summary>
    internal class PolygonRecord2 : MetaRecordHandler
    {
        internal Rectangle Bounds;
        internal int PointCount;
        internal Point[] Points;
        internal PolygonRecord2()
            : base(MetaRecordType.EMR_POLYGON) { }
        internal PolygonRecord2(MetaRecordType emrType)
            : base(emrType) { }
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool flag = false;
            try
            {
                Bounds = reader.ReadRectangle();
                PointCount = reader.ReadUIntAsInt();
                Points = reader.ReadPointArray(PointCount);
                flag = true;
            }
            catch
            {
                flag = false;
            }
            return flag;
        }
        internal override void Apply(ref EmfRendererBase renderer)
        {
            if (Points == null || PointCount < 1 || PointCount > Points.Length)
            {
                return;
            }
            else if (renderer.ActiveBrush != null)
            {
                renderer.ActiveBrush.Add(this);
                return;
            }
            à14 writer = renderer.ht;

            GraphicsMode mode = 0;
            // A standalone polygon may be both stroked and filled, and each bit is set only when
            // its setup call succeeds.
            if (false == renderer.IsPathActive)
            {
                if (EmfRendererBase.TryStrokeWithPen(ref renderer))
                {
                    mode |= GraphicsMode.stroke;
                }
                if (EmfRendererBase.TryFillWithBrush(ref renderer))
                {
                    mode |= GraphicsMode.fill;
                }
            }

            Point pt = Points[0];
            GraphicsElement.à17(
                        writer,
                        pt.X,
                        renderer.InvertY(pt.Y)
                    );
            // Each further point adds a line from the previous one, so a single-point polygon
            // writes only the move.
            for (int i = 1; i < PointCount; i++)
            {
                pt = Points[i];
                GraphicsElement.à18(
                                writer,
                                pt.X,
                                renderer.InvertY(pt.Y)
                            );
            }

            // Finishing is skipped when neither the pen nor the brush applied; the segments are
            // then written with no painting step after them.
            if (false == renderer.IsPathActive && 0 != mode)
            {
                EmfRendererBase.SetGraphicsMode(ref renderer, mode, true);
            }
        }
    }

    /// <summary>
    /// Handler for a polyline, an open figure that is only ever stroked, never filled or closed.
    /// </summary>
    internal class PolylineRecord2 : MetaRecordHandler
    {
        internal Rectangle Bounds;
        internal int PointCount;
        internal Point[] Points;
        internal PolylineRecord2()
            : base(MetaRecordType.EMR_POLYLINE) { }
        internal PolylineRecord2(MetaRecordType emrType)
            : base(emrType) { }
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool flag = false;
            try
            {
                Bounds = reader.ReadRectangle();
                PointCount = reader.ReadUIntAsInt();
                Points = reader.ReadPointArray(PointCount);
                flag = true;
            }
            catch
            {
                flag = false;
            }
            return flag;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            if (Points == null || PointCount < 1 || PointCount > Points.Length)
            {
                return;
            }
            else if (renderer.ActiveBrush != null)
            {
                renderer.ActiveBrush.Add(this);
                return;
            }
            à14 writer = renderer.ht;
            bool outline = false;
            // Pen setup happens only for a standalone record, because inside PlayRecords the pen
            // is already set.
            if (false == renderer.IsPathActive && EmfRendererBase.TryStrokeWithPen(ref renderer))
            {
                outline = true;
            }

            Point pt = Points[0];
            GraphicsElement.à17(
                        writer,
                        pt.X,
                        renderer.InvertY(pt.Y)
                    );
            // Each point after the first adds a straight line from the one before it.
            for (int i = 1; i < PointCount; i++)
            {
                pt = Points[i];
                GraphicsElement.à18(
                                writer,
                                pt.X,
                                renderer.InvertY(pt.Y)
                            );
            }

            // With no usable pen, the segments are written but no stroke follows them.
            if (false == renderer.IsPathActive && outline)
            {
                EmfRendererBase.SetGraphicsMode(ref renderer, GraphicsMode.stroke, false);
            }
        }
    }

    /// <summary>
    /// Handler for a Bézier that continues from the current point. It has the same layout as
    /// PolyBezierRecord but writes no move, so every triple from index 0 is a curve.
    /// </summary>
    internal class PolyBezierToRecord : MetaRecordHandler
    {
        internal Rectangle Bounds;
        internal int PointCount;
        internal Point[] Points;
        internal PolyBezierToRecord()
            : base(MetaRecordType.EMR_POLYBEZIERTO) { }


        internal PolyBezierToRecord(MetaRecordType emrType)
            : base(emrType) { }
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool flag = false;
            try
            {
                // Fields are read in the same order as the other point records, and an exception
                // yields false.
                Bounds = reader.ReadRectangle();
                PointCount = reader.ReadUIntAsInt();
                Points = reader.ReadPointArray(PointCount);
                flag = true;
            }
            catch
            {
                flag = false;
            }
            return flag;
        }
        /// <summary>
        /// Unlike the other handlers, this record groups into the active pen (the figure a move
        /// started); with no figure open it groups into the brush (the path being collected).
        /// </summary>
        internal override void Apply(ref EmfRendererBase renderer)
        {
            // Nothing is written after a failed or empty read, or when the count exceeds the
            // number of points read.
            if (Points == null || PointCount < 1 || PointCount > Points.Length)
            {
                return;
            }
            else if (renderer.ActivePen != null)
            {
                renderer.ActivePen.Add(this);
                return;
            }
            else if (renderer.ActiveBrush != null)
            {
                renderer.ActiveBrush.Add(this);
                return;
            }
            à14 writer = renderer.ht;

            GraphicsMode mode = 0;
            // Pen setup happens only for a standalone record; within a replay the pen has already
            // been written.
            if (false == renderer.IsPathActive && EmfRendererBase.TryStrokeWithPen(ref renderer))
            {
                mode |= GraphicsMode.stroke;
            }

            // Triples start at index 0: with 3 points last is 1, giving one curve from points 0–2;
            // with 5 points last is 3, giving one curve while points 3–4 are left out.
            for (int i = 0, last = (PointCount - 2); i < last; i += 3)
            {
                Point pt1 = Points[i];
                Point pt2 = Points[i + 1];
                Point pt3 = Points[i + 2];
                GraphicsElement.à19(
                                writer,
                                pt1.X,
                                renderer.InvertY(pt1.Y),
                                pt2.X,
                                renderer.InvertY(pt2.Y),
                                pt3.X,
                                renderer.InvertY(pt3.Y)
                            );
            }

            // A standalone record is finished with closePath false even when mode is 0.
            if (false == renderer.IsPathActive)
            {
                EmfRendererBase.SetGraphicsMode(ref renderer, mode, false);
            }
        }
    }
}
