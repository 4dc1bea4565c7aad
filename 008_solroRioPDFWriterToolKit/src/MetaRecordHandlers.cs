/*
 * Handlers for enhanced-metafile records that turn path, shape, transform, mode and object records
 * into renderer state changes or writes to the renderer's PDF stream. Each class reads its own
 * record body from renderer.Reader in TryRead and keeps the values in fields, and Apply later acts
 * on them, so TryRead must run before Apply. Drawing handlers first check whether BeginPathRecord
 * has opened a path in ActiveBrush, or MoveToRecord2 has opened a figure in ActivePen; if so, the
 * handler adds itself to that PaintObject instead of drawing, and FillPathRecord later replays the
 * collected records. Outside a path, a handler sets up stroking and filling through
 * TryStrokeWithPen and TryFillWithBrush, writes its geometry with y flipped by InvertY, and paints
 * with SetGraphicsMode. Create records register themselves by handle while being read, and
 * SelectObjectRecord2 later looks them up and calls Prepare to make them current.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
#pragma warning disable 1591

namespace solroRio.PDFWriter.ToolKit
{
    /**
     * This record defines a polyline as a series of line segments. The starting point is the current position and is not included in the apt array. 
     * After the polyline is rendered, the current position is set to the ending point of the polyline.
     */
    internal class PolylineToRecord : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// The record's bounding rectangle; it is read first because the point count and points
        /// follow it in the record body.
        /// </summary>
        internal Rectangle
            Bounds;
        /// <summary>
        /// Point count as read; TryRead rejects it above len / 8, and Apply draws nothing unless it
        /// lies between 1 and Points.Length.
        /// </summary>
        internal int
            PointCount;
        /// <summary>
        /// Points that follow the current position, in logical units; their y values are flipped
        /// through InvertY only when written, never stored flipped.
        /// </summary>
        internal Point[]
            Points;
        #endregion

        #region constructors

        /// <summary>
        /// Default handler bound to EMR_POLYLINETO.
        /// </summary>
        internal PolylineToRecord() :
            base(MetaRecordType.EMR_POLYLINETO)
        {
        }

        /// <summary>
        /// Binds the same body layout and drawing to another record type given by the caller.
        /// </summary>
        internal PolylineToRecord(MetaRecordType emrType) :
            base(emrType)
        {
        }

        #endregion

        /// <summary>
        /// Reads bounds, count and points in record order and returns true only when all three were
        /// read. len / 8 is the most points the record could hold at eight bytes each, so a corrupt
        /// count is refused before ReadPointArray allocates anything: with len 100 the limit is 12,
        /// and a count of 13 returns false with Points left as it was.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                Bounds = reader.ReadRectangle();
                PointCount = reader.ReadUIntAsInt();
                if (PointCount < 0 || PointCount > len / 8)
                {
                    return false;
                }
                // Apply checks PointCount against Points.Length again rather than relying on this
                // read having finished.
                Points = reader.ReadPointArray(PointCount);
                result = true;
            }
            catch
            {
                // Any exception from the reader, such as reading past the data, becomes a false
                // return instead of propagating to the caller.
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Writes the points as a continuation of the current position: inside an open figure the
        /// record is queued, otherwise each point is passed to GraphicsElement.à18 with y flipped
        /// and, when a pen was set up for this record, the result is stroked at the end.
        /// </summary>
        internal override void Apply(ref EmfRendererBase renderer)
        {
            // Nothing is drawn for a missing array, zero points, or a count claiming more points
            // than the array holds; the last check keeps the loop from indexing past Points.
            if (Points == null ||
                PointCount < 1 ||
                PointCount > Points.Length)
            {
                return;
            }
            // ActivePen is the PaintObject that MoveToRecord2 opens inside a path bracket; while
            // it exists the record is added to it and drawn only when that figure is handed over,
            // which keeps the figure's segments in record order.
            if (renderer.ActivePen != null)
            {
                renderer.ActivePen.Add(this);
                return;
            }

            solroRio.PDFWriter.Graphics.à14 pdfWriter = renderer.ht;

            // isPath stays false inside an active path, where no paint call is made here, and when
            // TryStrokeWithPen reports that there is nothing to stroke with.
            bool isPath = false;
            if (!renderer.IsPathActive && 
                EmfRendererBase.TryStrokeWithPen(ref renderer))
            {
                isPath = true;
            }

            // No à17 call comes before this loop, unlike PolyPolylineRecord, so the first point is
            // not a start point of its own; the run begins at the stream's current point, which is
            // the record's starting position.
            for (int i1 = 0; i1 < PointCount; i1++)
            {
                Point pt = Points[i1];
                solroRio.PDFWriter.Graphics.GraphicsElement.à18((solroRio.PDFWriter.PdfStreamWriter)pdfWriter,
                    pt.X, renderer.InvertY(pt.Y)
                );
            }

            // & evaluates both bool operands but gives the same result as && here. Closing is
            // false because a polyline stays open.
            if (!renderer.IsPathActive & isPath)
            {
                EmfRendererBase.SetGraphicsMode(ref renderer, GraphicsMode.stroke, false);
            }
        }
    }

    /**
     * This record defines a set of polylines. Each polyline consists of two or more points. 
     */
    internal class PolyPolylineRecord : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Range of polylines read: 0 and polygons - 1 after a successful read, so LastIndex is -1
        /// for a record with no polylines.
        /// </summary>
        internal int
            FirstIndex,
            LastIndex;
        internal Rectangle
            Bounds;
        /// <summary>
        /// Points per polyline in record order; entry i must equal PolyPoints[i].Length or Apply
        /// skips that polyline.
        /// </summary>
        internal int[]
            PolyCounts;
        /// <summary>
        /// One point array per polyline, filled from the points that follow all of the counts.
        /// </summary>
        internal Point[][]
            PolyPoints;
        #endregion

        #region constructors

        internal PolyPolylineRecord() :
            base(MetaRecordType.EMR_POLYPOLYLINE)
        {
        }

        internal PolyPolylineRecord(MetaRecordType emrType) :
            base(emrType)
        {
        }

        #endregion

        /// <summary>
        /// Reads bounds, the polyline count, a total point count that is discarded, one count per
        /// polyline and then every point. Two limits guard allocation: the number of counts may not
        /// exceed len / 4, since each count takes four bytes, and the running total of points may
        /// not exceed len / 8.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                Bounds = reader.ReadRectangle();
                int polygons = reader.ReadUIntAsInt();
                // The record's own total is read past; the total is rebuilt from the per-polyline
                // counts below and checked against len instead.
                reader.ReadUIntAsInt();
                if (polygons < 0 || polygons > len / 4)
                {
                    return false;
                }
                this.PolyCounts = new int[polygons];
                PolyPoints = new Point[polygons][];
                // Summed in a long so that many large counts cannot wrap around int and slip under
                // the limit.
                long totalPoints = 0;
                for (int i = 0; i < polygons; i++)
                {
                    this.PolyCounts[i] = reader.ReadUIntAsInt();
                    totalPoints += this.PolyCounts[i];
                    // Checked after each count and before its array is made, so allocation stops
                    // at the first count that overruns. Example: len 80 allows 10 points; counts 6
                    // then 5 give totals 6 and 11, and the second count returns false.
                    if (this.PolyCounts[i] < 0 || totalPoints > len / 8)
                    {
                        return false;
                    }
                    PolyPoints[i] = new Point[this.PolyCounts[i]];
                }
                // A second pass is needed because the record stores all counts before any point;
                // these results replace the arrays allocated above.
                for (int i = 0; i < polygons; i++)
                {
                    PolyPoints[i] = reader.ReadPointArray(this.PolyCounts[i]);
                }
                FirstIndex = 0;
                this.LastIndex = polygons - 1;
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Writes each polyline as a start point through à17 and the rest through à18, painting
        /// after each one; inside a path bracket the whole record is queued on ActiveBrush instead.
        /// </summary>
        internal override void Apply(ref EmfRendererBase renderer)
        {
            // An empty count list draws nothing, and more counts than point arrays would index
            // past PolyPoints in the loop.
            if (PolyPoints == null ||
                PolyCounts == null ||
                PolyCounts.Length < 1 ||
                PolyCounts.Length > PolyPoints.Length)
            {
                return;
            }
            // This record checks ActiveBrush, which BeginPathRecord sets for the whole bracket,
            // whereas PolylineToRecord checks the per-figure ActivePen.
            if (renderer.ActiveBrush != null)
            {
                renderer.ActiveBrush.Add(this);
                return;
            }

            solroRio.PDFWriter.Graphics.à14 pdfWriter = renderer.ht;

            // Stroking is set up only outside a path and only once for the record, before any
            // point is written.
            bool isPath = false;
            if (!renderer.IsPathActive && 
                EmfRendererBase.TryStrokeWithPen(ref renderer))
            {
                isPath = true;
            }

            int pc = PolyCounts.Length;
            for (int i = 0; i < pc; i++)
            {
                int pi = this.PolyCounts[i];
                // A polyline whose count is zero or disagrees with its array is skipped whole; the
                // remaining polylines are still drawn.
                if (pi < 1 || pi != PolyPoints[i].Length)
                {
                    continue;
                }
                // The first point goes through à17, so each polyline starts at its own point
                // instead of continuing from the previous one.
                Point pt = PolyPoints[i][0];
                solroRio.PDFWriter.Graphics.GraphicsElement.à17((solroRio.PDFWriter.PdfStreamWriter)pdfWriter,
                    pt.X, renderer.InvertY(pt.Y)
                );

                for (int i1 = 1; i1 < pi; i1++)
                {
                    pt = PolyPoints[i][i1];
                    solroRio.PDFWriter.Graphics.GraphicsElement.à18((solroRio.PDFWriter.PdfStreamWriter)pdfWriter,
                        pt.X, renderer.InvertY(pt.Y)
                    );
                }

                // Inside the loop, so each polyline is painted with its own call right after its
                // points; closing false leaves it open.
                if (!renderer.IsPathActive & isPath)
                {
                    EmfRendererBase.SetGraphicsMode(ref renderer, GraphicsMode.stroke, false);
                }
            }
        }
    }

    /**
     * This record specifies a series of shapes. Each shape MUST be a polygon.
     */
    internal class PolyPolygonRecord2 : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// 0 and polygons - 1 after a successful read; LastIndex is -1 when the record holds no
        /// polygons.
        /// </summary>
        internal int
            FirstIndex,
            LastIndex;
        internal Rectangle
            Bounds;
        /// <summary>
        /// Points per polygon in record order; Apply skips a polygon whose entry disagrees with its
        /// array length.
        /// </summary>
        internal int[]
            PolyCounts;
        /// <summary>
        /// One point array per polygon, read after all counts.
        /// </summary>
        internal Point[][]
            PolyPoints;
        #endregion

        #region constructors

        internal PolyPolygonRecord2() :
            base(MetaRecordType.EMR_POLYPOLYGON)
        {
        }

        internal PolyPolygonRecord2(MetaRecordType emrType) :
            base(emrType)
        {
        }

        #endregion

        /// <summary>
        /// Same body layout and limits as PolyPolylineRecord.TryRead: at most len / 4 counts and at
        /// most len / 8 points in total, summed in a long, with every count read before any point.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                Bounds = reader.ReadRectangle();
                int polygons = reader.ReadUIntAsInt();
                // The record's total point count is read past and not checked; the sum of the
                // per-polygon counts is checked instead.
                reader.ReadUIntAsInt();
                if (polygons < 0 || polygons > len / 4)
                {
                    return false;
                }
                PolyCounts = new int[polygons];
                PolyPoints = new Point[polygons][];
                long totalPoints = 0;
                for (int i = 0; i < polygons; i++)
                {
                    PolyCounts[i] = reader.ReadUIntAsInt();
                    totalPoints += PolyCounts[i];
                    if (PolyCounts[i] < 0 || totalPoints > len / 8)
                    {
                        return false;
                    }
                    PolyPoints[i] = new Point[PolyCounts[i]];
                }
                for (int i = 0; i < polygons; i++)
                {
                    PolyPoints[i] = reader.ReadPointArray(PolyCounts[i]);
                }
                FirstIndex = 0;
                LastIndex = polygons - 1;
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Outlines every polygon, closing each, and paints them all in one call at the end; inside
        /// a path bracket the record is queued on ActiveBrush instead of drawing.
        /// </summary>
        internal override void Apply(ref EmfRendererBase renderer)
        {
            if (PolyPoints == null ||
                PolyCounts == null ||
                PolyCounts.Length < 1 ||
                PolyCounts.Length > PolyPoints.Length)
            {
                return;
            }
            if (renderer.ActiveBrush != null)
            {
                renderer.ActiveBrush.Add(this);
                return;
            }

            solroRio.PDFWriter.Graphics.à14 pdfWriter = renderer.ht;

            // Collects which paint operations apply to this record: a usable pen and brush give
            // stroke | fill, only a pen gives stroke, neither leaves None. Inside a path both
            // checks are skipped and the value stays None.
            GraphicsMode eActivePath = GraphicsMode.None;
            if (!renderer.IsPathActive)
            {
                if (EmfRendererBase.TryStrokeWithPen(ref renderer))
                {
                    eActivePath |= GraphicsMode.stroke;
                }
                if (EmfRendererBase.TryFillWithBrush(ref renderer))
                {
                    eActivePath |= GraphicsMode.fill;
                }
            }

            int pc = PolyCounts.Length;
            for (int i = 0; i < pc; i++)
            {
                int pi = PolyCounts[i];
                // A polygon with no points or a count that disagrees with its array is skipped;
                // the others still go into the shared outline.
                if (pi < 1 || pi != PolyPoints[i].Length)
                {
                    continue;
                }
                Point pt = PolyPoints[i][0];
                // Each polygon starts at its own first point through à17, so polygons are not
                // joined to one another.
                solroRio.PDFWriter.Graphics.GraphicsElement.à17((solroRio.PDFWriter.PdfStreamWriter)pdfWriter,
                    pt.X, renderer.InvertY(pt.Y)
                );

                for (int i1 = 1; i1 < pi; i1++)
                {
                    pt = PolyPoints[i][i1];
                    solroRio.PDFWriter.Graphics.GraphicsElement.à18((solroRio.PDFWriter.PdfStreamWriter)pdfWriter,
                        pt.X, renderer.InvertY(pt.Y)
                    );
                }

                if (!renderer.IsPathActive)
                {
                    // Each sub-polygon is closed, and all are painted together after the last one, so
                    // that inner polygons cut holes into outer ones. Polylines stay open.
                    EmfRendererBase.SetGraphicsMode(ref renderer, GraphicsMode.None, true);
                }
            }
            // One paint call for all polygons, with the collected mode and closing false, since
            // every sub-polygon was already closed in the loop.
            if (!renderer.IsPathActive)
            {
                EmfRendererBase.SetGraphicsMode(ref renderer, eActivePath, false);
            }
        }
    }

    /**
     * This record defines the horizontal and vertical extents in logical units of the window. 
     * A window is a subset of the entire drawing.
     */
    internal class SetWindowExtRecord2 : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Window extent in logical units as read from the record.
        /// </summary>
        internal Size
            WindowExtent;
        #endregion

        #region constructors

        internal SetWindowExtRecord2() :
            base(MetaRecordType.EMR_SETWINDOWEXTEX)
        {
        }

        #endregion

        /// <summary>
        /// Reads a single size; a record too short for it makes the reader throw, which yields
        /// false.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                WindowExtent = reader.ReadSize();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            renderer.SetWindowExtent(this.WindowExtent);
        }
    }

    /**
     * This record specifies the window origin in logical units.
     */
    internal class SetWindowOrgRecord2 : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Origin point as read from the record body.
        /// </summary>
        internal Point
            WindowOrigin;
        #endregion

        #region constructors

        internal SetWindowOrgRecord2() :
            base(MetaRecordType.EMR_SETWINDOWORGEX)
        {
        }

        #endregion

        /// <summary>
        /// Reads one point; any reader exception yields false and leaves WindowOrigin as it was.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                WindowOrigin = reader.ReadPoint();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            renderer.ViewportOriginPoint = this.WindowOrigin;
        }
    }

    /**
* This record defines the horizontal and vertical extents of the viewport. 
     * The viewport is a subset of the entire display surface.
     */
    internal class SetViewportExtRecord : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Viewport extent as read from the record.
        /// </summary>
        internal Size
            ViewportExtent;
        #endregion

        #region constructors

        internal SetViewportExtRecord() :
            base(MetaRecordType.EMR_SETVIEWPORTEXTEX)
        {
        }

        #endregion

        /// <summary>
        /// Reads one size; failure leaves ViewportExtent unchanged and returns false.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                ViewportExtent = reader.ReadSize();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            renderer.SetViewportExtent(this.ViewportExtent);
        }
    }

    /**
     * This record specifies the viewport origin in device units.
     */
    internal class SetViewportOrgRecord : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Origin point as read from the record body.
        /// </summary>
        internal Point
            ViewportOrigin;
        #endregion

        #region constructors

        internal SetViewportOrgRecord() :
            base(MetaRecordType.EMR_SETVIEWPORTORGEX)
        {
        }

        #endregion

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                ViewportOrigin = reader.ReadPoint();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            renderer.WindowOriginPoint = this.ViewportOrigin;
        }
    }

    /**
     * This record defines the mapping mode in the playback device context. The mapping mode defines the unit of measure used to transform
     * page space units into device space units, and also defines the orientation of the device’s x and y axes.
     */
    internal class SetMapModeRecord : MetaRecordHandler
    {

        #region constants
        /// <summary>
        /// Mapping-mode values compared in Apply; any value not listed here passes through Apply
        /// without effect.
        /// </summary>
        private const int
            MM_HIMETRIC = 3,
            MM_HIENGLISH = 5,
            MM_ISOTROPIC = 7,
            MM_ANISOTROPIC = 8;
        #endregion

        #region private variables
        /// <summary>
        /// Raw mode value, not range-checked when read, since Apply acts only on the values it
        /// names.
        /// </summary>
        internal int
            MapMode;
        #endregion

        #region constructors

        internal SetMapModeRecord() :
            base(MetaRecordType.EMR_SETMAPMODE)
        {
        }

        #endregion

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                MapMode = reader.ReadUIntAsInt();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Only the two scaled modes touch renderer state: anisotropic clears SizeFitted, isotropic
        /// sets it and calls ApplySizeFit. HIENGLISH and HIMETRIC return early, and any other
        /// value, such as 1, reaches the end; both paths leave the renderer as it was.
        /// </summary>
        internal override void Apply(ref EmfRendererBase renderer)
        {
            if (MapMode == MM_ANISOTROPIC)
            {
                renderer.SizeFitted = false;
                return;
            }
            if (MapMode == MM_HIENGLISH)
            {
                return;
            }
            if (MapMode == MM_HIMETRIC)
            {
                return;
            }
            if (MapMode == MM_ISOTROPIC)
            {
                renderer.SizeFitted = true;
                renderer.ApplySizeFit();
                return;
            }
        }
    }

    /**
     * This record defines the background mix mode of a device context.
     */
    internal class SetBkModeRecord2 : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Background mode value as read, stored unvalidated.
        /// </summary>
        internal int
            BkMode;
        #endregion

        #region constructors

        internal SetBkModeRecord2() :
            base(MetaRecordType.EMR_SETBKMODE)
        {
        }

        #endregion

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                BkMode = reader.ReadUIntAsInt();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            renderer.TextAlign = this.BkMode;
        }
    }

    /**
     * This record defines the polygon filling mode for GDI paths. The polygon filling mode defines what relationship must exist between the
     * points in the GDI path and GDI polygon fill brushes.
     */
    internal class SetPolyFillModeRecord : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Fill mode value as read, stored unvalidated.
        /// </summary>
        internal int
            PolyFillMode;
        #endregion

        #region constructors

        internal SetPolyFillModeRecord() :
            base(MetaRecordType.EMR_SETPOLYFILLMODE)
        {
        }

        #endregion

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                PolyFillMode = reader.ReadUIntAsInt();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            renderer.BkMode = this.PolyFillMode;
        }
    }

    /**
     * This record defines a raster-operation mode for GDI drawing operations. Raster operations specify the handling and use of the foreground,
     * background, and destination colors in a device context.
     */
    internal class SetRop2Record : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Raster-operation value as read from the record.
        /// </summary>
        internal int
            Rop2Mode;
        #endregion

        #region constructors

        internal SetRop2Record() :
            base(MetaRecordType.EMR_SETROP2)
        {
        }

        #endregion

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                Rop2Mode = reader.ReadUIntAsInt();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            // Stored unchanged; no raster operation is carried out here.
            renderer.Rop2Mode = this.Rop2Mode;
        }
    }

    /**
     * This record specifies text alignment for graphical objects.
     */
    internal class SetTextAlignRecord2 : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Alignment flags as read, stored as a plain integer.
        /// </summary>
        internal int
            TextAlignment;
        #endregion

        #region constructors

        internal SetTextAlignRecord2() :
            base(MetaRecordType.EMR_SETTEXTALIGN)
        {
        }

        #endregion

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                TextAlignment = reader.ReadUIntAsInt();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            renderer.PendingCount = this.TextAlignment;
        }
    }

    /**
     * This record specifies the text color for the device context.
     */
    internal class SetTextColorRecord2 : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Text color read as a COLORREF by ReadColorRef.
        /// </summary>
        internal Color
            TextColor;
        #endregion

        #region constructors

        internal SetTextColorRecord2() :
            base(MetaRecordType.EMR_SETTEXTCOLOR)
        {
        }

        #endregion

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                TextColor = reader.ReadColorRef();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            // Wrapped in an RGBColor for the PDF side, unlike SetBkColorRecord2, which stores its
            // Color as it is.
            renderer.FillColor = new solroRio.PDFWriter.Graphics.RGBColor(this.TextColor);
        }
    }

    /**
     * This record defines the background color used for text when opaque is the background mix mode. It does not affect the background color
     * used when stretching a bitmap.
     */
    internal class SetBkColorRecord2 : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Background color read as a COLORREF by ReadColorRef.
        /// </summary>
        internal Color
            BkColor;
        #endregion

        #region constructors

        internal SetBkColorRecord2() :
            base(MetaRecordType.EMR_SETBKCOLOR)
        {
        }

        #endregion

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                BkColor = reader.ReadColorRef();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            renderer.BackColor = this.BkColor;
        }
    }

    /**
     * This record defines a new current position in logical units. It is used to move the pen position without drawing a line.
     */
    internal class MoveToRecord2 : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Target of the move in logical units; y is flipped through InvertY only when written.
        /// </summary>
        internal Point
            Position;
        #endregion

        #region constructors

        internal MoveToRecord2() :
            base(MetaRecordType.EMR_MOVETOEX)
        {
        }

        #endregion

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                Position = reader.ReadPoint();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Inside a path bracket a move starts a new figure: the previous figure in ActivePen, if
        /// any, goes to TryHandleObject, then a fresh PaintObject holding this move becomes
        /// ActivePen, so the LineTo and PolylineTo records that follow queue behind it. Outside a
        /// path the position is written at once through à17.
        /// </summary>
        internal override void Apply(ref EmfRendererBase renderer)
        {
            if (renderer.ActiveBrush != null)
            {
                if (renderer.ActivePen != null)
                {
                    // Handing the old figure over before replacing ActivePen keeps its records
                    // from being dropped and keeps figures in record order.
                    renderer.TryHandleObject(renderer.ActivePen);
                }
                renderer.ActivePen = new PaintObject();
                renderer.ActivePen.Add(this);
                return;
            }
            solroRio.PDFWriter.Graphics.GraphicsElement.à17((solroRio.PDFWriter.PdfStreamWriter)renderer.ht,
                this.Position.X, renderer.InvertY(this.Position.Y)
            );
        }
    }

    /**
     * This record saves the current state of the playback device context in the EMF to a stack that can subsequently be restored
     */
    internal class SaveDcRecord2 : MetaRecordHandler
    {

        #region constructors

        internal SaveDcRecord2() :
            base(MetaRecordType.EMR_SAVEDC)
        {
        }

        #endregion

        /// <summary>
        /// The record has no parameters, so nothing is read and the read cannot fail.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            return true;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            renderer.Save();
        }
    }

    /**
     * This record restores the playback device context from the stack of device context states.
     */
    internal class RestoreDcRecord2 : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Index read from the record; -1 until TryRead succeeds.
        /// </summary>
        internal int
            SavedDcId = -1;
        #endregion

        #region constructors

        internal RestoreDcRecord2() :
            base(MetaRecordType.EMR_RESTOREDC)
        {
        }

        #endregion

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                SavedDcId = reader.ReadUIntAsInt();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            renderer.Restore();
        }
    }

    /**
     * This record sets the coordinate transformation for the playback device context.
     */
    internal class SetWorldTransformRecord : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// World transform as read, in the record's own orientation; Apply flips it before writing
        /// it.
        /// </summary>
        internal Matrix
            Transform;
        #endregion

        #region constructors

        internal SetWorldTransformRecord() :
            base(MetaRecordType.EMR_SETWORLDTRANSFORM)
        {
        }

        #endregion

        /// <summary>
        /// On a reader exception the assignment does not happen, so Transform keeps its earlier
        /// value and false is returned.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                Transform = reader.ReadTransform();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Replaces the world transform: after queuing checks it writes the inverse of the stored
        /// matrix, then the new matrix flipped for the y-inverted page, and stores the flipped one
        /// in CurrentState.
        /// </summary>
        internal override void Apply(ref EmfRendererBase renderer)
        {
            // Runs first, so it happens even when Transform is null or the record is queued on a
            // path.
            renderer.ApplyViewportTransform();
            if (Transform == null)
            {
                return;
            }
            // Inside a path bracket the transform is queued in order with the shapes around it
            // instead of being written now.
            if (renderer.ActiveBrush != null)
            {
                renderer.ActiveBrush.Add(this);
                return;
            }
            // A clone, so inverting it below does not change CurrentState.Transform.
            Matrix inverse = renderer.CurrentState.Transform.Clone();
            // The inverse of the stored matrix is written first; concatenated with the matrix
            // written last time it gives identity, so the new matrix below becomes the whole
            // transform instead of compounding. Identity needs no undoing and a singular matrix
            // has no inverse, so both skip this write.
            if (!inverse.IsIdentity &&
                inverse.IsInvertible)
            {
                inverse.Invert();
                ((solroRio.PDFWriter.PdfStreamWriter)renderer.ht).WriteLine(GraphicsHelper.FormatMatrix(inverse.Elements));
            }

            // Conjugates the matrix with a y flip to match InvertY: m12, m21 and dy change sign.
            // Example: the translation (1, 0, 0, 1, 10, 20) becomes (1, 0, 0, 1, 10, -20), and the
            // 90-degree rotation (0, 1, -1, 0, 0, 0) becomes (0, -1, 1, 0, 0, 0), turning the
            // other way on the flipped axis.
            Matrix transform = new Matrix(
                Transform.Elements[0],
                -1 * Transform.Elements[1],
                -1 * Transform.Elements[2],
                Transform.Elements[3],
                Transform.Elements[4],
                -1 * Transform.Elements[5]
            );

            // Stored flipped, because that is the form written to the stream and the form the next
            // transform record must invert.
            renderer.CurrentState.Transform = transform;

            ((solroRio.PDFWriter.PdfStreamWriter)renderer.ht).WriteLine(GraphicsHelper.FormatMatrix(transform.Elements));
        }
    }

    /**
     * This record modifies the current world-space to page-space transform.
     */
    internal class ModifyWorldTransformRecord : MetaRecordHandler
    {
        #region constants
        /// <summary>
        /// Modes handled in Apply; any other mode value leaves the flipped record matrix as the
        /// result, so it replaces the current transform outright.
        /// </summary>
        private const int
            MWT_IDENTITY = 1,
            MWT_LEFTMULTIPLY = 2,
            MWT_RIGHTMULTIPLY = 3;
        #endregion

        #region private variables
        /// <summary>
        /// Matrix read from the record, combined with the current transform according to Mode.
        /// </summary>
        internal Matrix
            Transform;
        /// <summary>
        /// How Transform combines with the current transform; read after the matrix.
        /// </summary>
        internal int
            Mode;
        #endregion

        #region constructors

        internal ModifyWorldTransformRecord() :
            base(MetaRecordType.EMR_MODIFYWORLDTRANSFORM)
        {
        }

        #endregion

        /// <summary>
        /// The matrix comes before the mode in the record body, so the two reads must stay in this
        /// order.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                Transform = reader.ReadTransform();
                Mode = reader.ReadUIntAsInt();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Builds the new world transform from the flipped record matrix and the current transform,
        /// writes the inverse of the current one, then writes and stores the result; inside a path
        /// bracket the record is queued instead.
        /// </summary>
        internal override void Apply(ref EmfRendererBase renderer)
        {
            renderer.ApplyViewportTransform();

            if (Transform == null)
            {
                return;
            }
            if (renderer.ActiveBrush != null)
            {
                renderer.ActiveBrush.Add(this);
                return;
            }

            // Flipped as in SetWorldTransformRecord. Flipping a product gives the product of the
            // flipped factors, so the products below can be formed on flipped matrices and still
            // match the record's meaning.
            Matrix transform = new Matrix(
                Transform.Elements[0],
                -1 * Transform.Elements[1],
                -1 * Transform.Elements[2],
                Transform.Elements[3],
                Transform.Elements[4],
                -1 * Transform.Elements[5]
            );
            // Clone of the stored transform: a factor for the products below and later inverted in
            // place, leaving CurrentState untouched until the new value is assigned.
            Matrix current = renderer.CurrentState.Transform.Clone();
            if (Mode == MWT_IDENTITY)
            {
                // Identity mode ignores the record's matrix and resets to identity.
                transform = new Matrix();
            }
            else if (Mode == MWT_LEFTMULTIPLY)
            {
                // Matrix.Multiply defaults to MatrixOrder.Prepend, so product becomes transform ×
                // current: the record matrix acts on points first, then the current transform.
                Matrix product = current.Clone();
                product.Multiply(transform);
                transform = product;
            }
            else if (Mode == MWT_RIGHTMULTIPLY)
            {
                Matrix product = current.Clone();
                // Prepend order again, so transform becomes current × transform: the current
                // matrix acts on points first. Example: current a translation by (5, 0), record a
                // scale by 2; the point (1, 0) maps to (12, 0) here but to (7, 0) with left
                // multiplication.
                transform.Multiply(product);
            }

            if (current != null &&
                transform != null)
            {
                // Both products were formed above, before this in-place Invert changes the clone;
                // inverting earlier would corrupt them. The written inverse cancels the matrix
                // written last time, as in SetWorldTransformRecord.
                if (!current.IsIdentity &&
                    current.IsInvertible)
                {
                    current.Invert();
                    ((solroRio.PDFWriter.PdfStreamWriter)renderer.ht).WriteLine(GraphicsHelper.FormatMatrix(current.Elements));
                }
                // The new transform is stored flipped, ready to be inverted by the next transform
                // record.
                renderer.CurrentState.Transform = transform;

                ((solroRio.PDFWriter.PdfStreamWriter)renderer.ht).WriteLine(GraphicsHelper.FormatMatrix(transform.Elements));
            }
        }
    }

    /**
     * This record specifies a graphics object for the playback device context
     */
    internal class SelectObjectRecord2 : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Raw handle; a set top bit marks a stock object, any other value is looked up among the
        /// objects registered by create records.
        /// </summary>
        internal uint
            ObjectHandle;
        #endregion

        #region constructors

        internal SelectObjectRecord2() :
            base(MetaRecordType.EMR_SELECTOBJECT)
        {
        }

        #endregion

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                this.ObjectHandle = reader.ReadUInt32();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Stock handles select a predefined brush, pen or font directly; every other handle
        /// selects the handler registered under it by calling its Prepare.
        /// </summary>
        internal override void Apply(ref EmfRendererBase renderer)
        {
            // Stock brushes and pens come from StockObjects, stock fonts from
            // renderer.StockObjectTable; no lookup by handle is made for the values listed.
            if ((0x80000000 & ObjectHandle) == 0x80000000)
            {
                switch (ObjectHandle)
                {
                    case 0x80000000:
                        {
                            renderer.Brush = StockObjects.WHITE_BRUSH;
                            return;
                        }

                    case 0x80000001:
                        {
                            renderer.Brush = StockObjects.LTGRAY_BRUSH;
                            return;
                        }

                    case 0x80000002:
                        {
                            renderer.Brush = StockObjects.GRAY_BRUSH;
                            return;
                        }

                    case 0x80000003:
                        {
                            renderer.Brush = StockObjects.DKGRAY_BRUSH;
                            return;
                        }

                    case 0x80000004:
                        {
                            renderer.Brush = StockObjects.BLACK_BRUSH;
                            return;
                        }

                    case 0x80000005:
                        {
                            renderer.Brush = StockObjects.NULL_BRUSH;
                            return;
                        }

                    case 0x80000006:
                        {
                            renderer.Pen = StockObjects.WHITE_PEN;
                            return;
                        }

                    case 0x80000007:
                        {
                            renderer.Pen = StockObjects.BLACK_PEN;
                            return;
                        }

                    case 0x80000008:
                        {
                            renderer.Pen = StockObjects.NULL_PEN;
                            return;
                        }

                    case 0x8000000A:
                        {
                            renderer.LogFont = renderer.StockObjectTable.OEM_FIXED_FONT;
                            return;
                        }

                    case 0x8000000B:
                        {
                            renderer.LogFont = renderer.StockObjectTable.ANSI_FIXED_FONT;
                            return;
                        }

                    case 0x8000000C:
                        {
                            renderer.LogFont = renderer.StockObjectTable.ANSI_VAR_FONT;
                            return;
                        }

                    case 0x8000000D:
                        {
                            renderer.LogFont = renderer.StockObjectTable.SYSTEM_FONT;
                            return;
                        }

                    case 0x8000000E:
                        {
                            renderer.LogFont = renderer.StockObjectTable.DEVICE_DEFAULT_FONT;
                            return;
                        }

                    case 0x80000010:
                        {
                            renderer.LogFont = renderer.StockObjectTable.SYSTEM_FIXED_FONT;
                            return;
                        }

                    case 0x80000011:
                        {
                            renderer.LogFont = renderer.StockObjectTable.DEFAULT_GUI_FONT;
                            return;
                        }

                    // These two values are accepted and change nothing.
                    case 0x80000012:
                    case 0x80000013:
                        {
                            return;
                        }
                }
            }

            // Reached for ordinary handles and for stock values the switch does not list, such as
            // 0x80000009, which the cast to int turns into -2147483639. GetObject returns the
            // handler a create record registered under the handle; nothing happens when none is
            // found.
            MetaRecordHandler handler = renderer.GetObject((int)this.ObjectHandle);
            if (handler != null)
            {
                handler.Prepare(ref renderer);
            }
        }
    }

    /**
     * This record defines a logical cosmetic or geometric pen for drawing lines.
     */
    internal class CreatePenRecord2 : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Handle the pen is registered under through SetObject.
        /// </summary>
        internal int
            PenHandle;
        /// <summary>
        /// Pen description read from the record; Prepare makes it renderer.Pen.
        /// </summary>
        internal PositionedRecordBase Pen;
        #endregion

        #region constructors

        internal CreatePenRecord2() :
            base(MetaRecordType.EMR_CREATEPEN)
        {
        }

        #endregion

        /// <summary>
        /// Registers itself with SetObject during the read, not in Apply, so a later SelectObject
        /// record finds it by handle; registration happens only when the pen body was read without
        /// an exception.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                this.PenHandle = reader.ReadUIntAsInt();
                this.Pen = new PositionedRecordBase(reader);
                renderer.SetObject(this.PenHandle, this);
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Reached through SelectObjectRecord2 when this handle is selected; a null Pen leaves the
        /// current pen unchanged.
        /// </summary>
        internal override void Prepare(ref EmfRendererBase renderer)
        {
            if (this.Pen != null)
            {
                renderer.Pen = this.Pen;
            }
        }

        /// <summary>
        /// Creating a pen draws nothing and changes no state at play time; its work was done in
        /// TryRead and Prepare.
        /// </summary>
        internal override void Apply(ref EmfRendererBase renderer)
        {
        }
    }

    /**
     * This record defines a logical brush.
     */
    internal class CreateBrushIndirectRecord : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Handle the brush is registered under through SetObject.
        /// </summary>
        internal int
            BrushHandle;
        /// <summary>
        /// Brush data, held in a LogPen read from the record; Prepare makes it renderer.Brush.
        /// </summary>
        internal LogPen
            Brush;
        #endregion

        #region constructors

        internal CreateBrushIndirectRecord() :
            base(MetaRecordType.EMR_CREATEBRUSHINDIRECT)
        {
        }

        #endregion

        /// <summary>
        /// As with CreatePenRecord2, the handler registers itself by handle while reading, once the
        /// brush body has been read without an exception.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                this.BrushHandle = reader.ReadUIntAsInt();
                this.Brush = new LogPen(reader);
                renderer.SetObject(this.BrushHandle, this);
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        internal override void Prepare(ref EmfRendererBase renderer)
        {
            // Region is cleared on every selection of this brush, even when Brush is null and the
            // current brush stays as it was.
            renderer.Region = null;
            if (this.Brush != null)
            {
                renderer.Brush = this.Brush;
            }
        }

        /// <summary>
        /// Creating a brush draws nothing; selection happens later through Prepare.
        /// </summary>
        internal override void Apply(ref EmfRendererBase renderer)
        {
        }
    }

    /**
     * This record deletes a graphics object from the metafile.
     */
    internal class DeleteObjectRecord2 : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Handle passed to RemoveObject when the record is applied.
        /// </summary>
        internal int
            ObjectHandle;
        #endregion

        #region constructors

        internal DeleteObjectRecord2() :
            base(MetaRecordType.EMR_DELETEOBJECT)
        {
        }

        #endregion

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                this.ObjectHandle = reader.ReadUIntAsInt();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            renderer.RemoveObject(this.ObjectHandle);
        }
    }

    /**
     * This record draws an ellipse using the current pen and interior using the current brush.
     */
    internal class EllipseRecord2 : MetaRecordHandler
    {
        #region private variables
        /// <summary>
        /// Bounding box of the ellipse in logical units.
        /// </summary>
        internal Rectangle
            Bounds;
        #endregion

        #region constructors

        internal EllipseRecord2() :
            base(MetaRecordType.EMR_ELLIPSE)
        {
        }

        #endregion

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                Bounds = reader.ReadRectangle();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Queued when a path is open; otherwise pen and brush are set up, the ellipse is drawn
        /// from Bounds alone, with both arc points empty, by DrawArcByPoints into renderer.Target,
        /// and painted with closing false.
        /// </summary>
        internal override void Apply(ref EmfRendererBase renderer)
        {
            if (renderer.ActiveBrush != null)
            {
                renderer.ActiveBrush.Add(this);
                return;
            }

            // Stays None inside a path, where no paint call is made by this record.
            GraphicsMode eActivePath = GraphicsMode.None;
            if (!renderer.IsPathActive)
            {
                if (EmfRendererBase.TryStrokeWithPen(ref renderer))
                {
                    eActivePath |= GraphicsMode.stroke;
                }
                if (EmfRendererBase.TryFillWithBrush(ref renderer))
                {
                    eActivePath |= GraphicsMode.fill;
                }
            }
            GraphicsHelper.DrawArcByPoints(ref renderer.Target, this.Bounds, Point.Empty, Point.Empty, AnchorPosition.Ellipse);
            if (!renderer.IsPathActive)
            {
                EmfRendererBase.SetGraphicsMode(ref renderer, eActivePath, false);
            }
        }
    }

    /**
     * This record draws a rectangle.
     */
    internal class RectangleRecord2 : MetaRecordHandler
    {

        #region private variables
        internal Rectangle
            Bounds;
        #endregion

        #region constructors

        internal RectangleRecord2() :
            base(MetaRecordType.EMR_RECTANGLE)
        {
        }

        #endregion
        /// <summary>
        /// Reads the bounding rectangle only; a record cut short returns false.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                this.Bounds = reader.ReadRectangle();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            if (renderer.ActiveBrush != null)
            {
                renderer.ActiveBrush.Add(this);
                return;
            }

            GraphicsMode eActivePath = GraphicsMode.None;
            if (!renderer.IsPathActive)
            {
                if (EmfRendererBase.TryStrokeWithPen(ref renderer))
                {
                    eActivePath |= GraphicsMode.stroke;
                }
                if (EmfRendererBase.TryFillWithBrush(ref renderer))
                {
                    eActivePath |= GraphicsMode.fill;
                }
            }
            // Passes the bounds' x, the flipped top y, the width and the height to à273.
            solroRio.PDFWriter.Graphics.GraphicsElement.à273((solroRio.PDFWriter.PdfStreamWriter)renderer.ht,
                this.Bounds.X,
                renderer.InvertY(this.Bounds.Y),
                this.Bounds.Width,
                this.Bounds.Height);
            if (!renderer.IsPathActive)
            {
                // Closing true, unlike the ellipse, closes the rectangle's outline before it is
                // painted.
                EmfRendererBase.SetGraphicsMode(ref renderer, eActivePath, true);
            }
        }
    }

    /**
     * This record draws a rounded rectangle.
     */
    internal class RoundRectRecord2 : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Bounding box of the rounded rectangle in logical units.
        /// </summary>
        internal Rectangle
            Bounds;
        /// <summary>
        /// Width and height of the corner ellipse, halved into radii when drawn.
        /// </summary>
        internal Size
            CornerSize;
        #endregion

        #region constructors

        internal RoundRectRecord2() :
            base(MetaRecordType.EMR_ROUNDRECT)
        {
        }

        #endregion

        /// <summary>
        /// Reads the bounds and then the corner size, in record order; failure of either returns
        /// false.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                this.Bounds = reader.ReadRectangle();
                this.CornerSize = reader.ReadSize();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Queued when a path is open; otherwise the rounded rectangle is built as a
        /// RoundRectanglePath, written through à55, and painted with the collected mode and closing
        /// true.
        /// </summary>
        internal override void Apply(ref EmfRendererBase renderer)
        {
            if (renderer.ActiveBrush != null)
            {
                renderer.ActiveBrush.Add(this);
                return;
            }

            GraphicsMode eActivePath = GraphicsMode.None;
            if (!renderer.IsPathActive)
            {
                if (EmfRendererBase.TryStrokeWithPen(ref renderer))
                {
                    eActivePath |= GraphicsMode.stroke;
                }
                if (EmfRendererBase.TryFillWithBrush(ref renderer))
                {
                    eActivePath |= GraphicsMode.fill;
                }
            }

            // Unlike the rectangle record, the coordinates are passed here without the y flip.
            // The record gives the size of the corner ellipse; the path takes its radii.
            new solroRio.PDFWriter.Graphics.RoundRectanglePath(
                this.Bounds.X,
                this.Bounds.Y,
                this.Bounds.Width,
                this.Bounds.Height,
                this.CornerSize.Width / 2f,
                this.CornerSize.Height / 2f,
                null
            ).à55(ref renderer.hr, ref renderer.ht);

            if (!renderer.IsPathActive)
            {
                EmfRendererBase.SetGraphicsMode(ref renderer, eActivePath, true);
            }
        }
    }

    /**
     * This record draws a chord (a region bounded by the intersection of an ellipse and a line segment) using the current pen and brush.
     */
    internal class ChordRecord2 : MetaRecordHandler
    {
        #region private variables
        /// <summary>
        /// Bounding box of the ellipse the chord is cut from.
        /// </summary>
        internal Rectangle
            Bounds;
        /// <summary>
        /// Ends of the radials that cut the ellipse; a point equal to (0, 0) counts as empty.
        /// </summary>
        internal Point
            StartPoint,
            EndPoint;
        #endregion

        #region constructors

        internal ChordRecord2() :
            base(MetaRecordType.EMR_CHORD)
        {
        }

        #endregion

        /// <summary>
        /// Reads bounds, then start and end points, in record order.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                Bounds = reader.ReadRectangle();
                StartPoint = reader.ReadPoint();
                EndPoint = reader.ReadPoint();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            // When both points are (0, 0), Point.IsEmpty holds for each and the record draws
            // nothing; one empty point alone does not stop it.
            if (this.StartPoint.IsEmpty && 
                this.EndPoint.IsEmpty)
            {
                return;
            }
            if (renderer.ActiveBrush != null)
            {
                renderer.ActiveBrush.Add(this);
                return;
            }

            GraphicsMode eActivePath = GraphicsMode.None;
            if (!renderer.IsPathActive)
            {
                if (EmfRendererBase.TryStrokeWithPen(ref renderer))
                {
                    eActivePath |= GraphicsMode.stroke;
                }
                if (EmfRendererBase.TryFillWithBrush(ref renderer))
                {
                    eActivePath |= GraphicsMode.fill;
                }
            }

            // Chord anchor for DrawArcByPoints; closing true then closes the shape from the arc's
            // end back to its start.
            GraphicsHelper.DrawArcByPoints(ref renderer.Target, this.Bounds, this.StartPoint, this.EndPoint, AnchorPosition.Chord);
            if (!renderer.IsPathActive)
            {
                EmfRendererBase.SetGraphicsMode(ref renderer, eActivePath, true);
            }
        }
    }

    /**
     * This record draws a pie-shaped region bounded by the intersection of an ellipse and two radials.
     */
    internal class PieRecord2 : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Bounding box of the ellipse the pie is cut from.
        /// </summary>
        internal Rectangle
            Bounds;
        /// <summary>
        /// Ends of the two radials; as in ChordRecord2, both at (0, 0) means nothing is drawn.
        /// </summary>
        internal Point
            StartPoint,
            EndPoint;
        #endregion

        #region constructors

        internal PieRecord2() :
            base(MetaRecordType.EMR_PIE)
        {
        }

        #endregion

        /// <summary>
        /// Reads bounds, then start and end points, in record order.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                Bounds = reader.ReadRectangle();
                StartPoint = reader.ReadPoint();
                EndPoint = reader.ReadPoint();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            // Both points empty makes the record a no-op, before any queuing or pen set-up.
            if (this.StartPoint.IsEmpty && 
                this.EndPoint.IsEmpty)
            {
                return;
            }
            if (renderer.ActiveBrush != null)
            {
                renderer.ActiveBrush.Add(this);
                return;
            }

            GraphicsMode eActivePath = GraphicsMode.None;
            if (!renderer.IsPathActive)
            {
                if (EmfRendererBase.TryStrokeWithPen(ref renderer))
                {
                    eActivePath |= GraphicsMode.stroke;
                }
                if (EmfRendererBase.TryFillWithBrush(ref renderer))
                {
                    eActivePath |= GraphicsMode.fill;
                }
            }

            // Pie anchor for DrawArcByPoints, painted with closing false, unlike the chord.
            GraphicsHelper.DrawArcByPoints(ref renderer.Target, this.Bounds, this.StartPoint, this.EndPoint, AnchorPosition.Pie);
            if (!renderer.IsPathActive)
            {
                EmfRendererBase.SetGraphicsMode(ref renderer, eActivePath, false);
            }
        }
    }

    /**
     * This record draws a line from the current position up to, but not including, the specified point.
     */
    internal class LineToRecord2 : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// End point of the line in logical units.
        /// </summary>
        internal Point
            Position;
        #endregion

        #region constructors

        internal LineToRecord2() :
            base(MetaRecordType.EMR_LINETO)
        {
        }

        #endregion

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                Position = reader.ReadPoint();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Queued on the current figure when ActivePen exists; otherwise the end point is written
        /// directly.
        /// </summary>
        internal override void Apply(ref EmfRendererBase renderer)
        {
            if (renderer.ActivePen != null)
            {
                renderer.ActivePen.Add(this);
                return;
            }
            // Writes the end point through à18 with y flipped; no pen set-up or SetGraphicsMode
            // call follows here, unlike PolylineToRecord.
            solroRio.PDFWriter.Graphics.GraphicsElement.à18((solroRio.PDFWriter.PdfStreamWriter)renderer.ht,
                    this.Position.X, renderer.InvertY(this.Position.Y)
                );
        }
    }

    /**
     * This record defines a device-independent color for a range of entries in a logical palette.
     */
    internal class PaletteEntriesRecord : ArcRecord2
    {

        #region constructors

        /// <summary>
        /// Everything beyond the record type, reading and applying, is inherited from ArcRecord2.
        /// </summary>
        internal PaletteEntriesRecord() :
            base(MetaRecordType.META_SETPALENTRIES)
        {
        }

        #endregion
    }

    /**
     * This record specifies the direction in which arcs and rectangle edges are drawn for the playback device context.
	 * MUST be an SetArcDirectionMode enumeration
     */
    internal class SetArcDirectionRecord : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Direction value as read; not checked against the enumeration.
        /// </summary>
        internal int
            ArcDirection;
        #endregion

        #region constructors

        internal SetArcDirectionRecord() :
            base(MetaRecordType.EMR_SETARCDIRECTION)
        {
        }

        #endregion

        /// <summary>
        /// Reads one integer; a reader exception yields false.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                ArcDirection = reader.ReadUIntAsInt();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            renderer.PolyFillMode = this.ArcDirection;
        }
    }

    /**
     * This record defines the miter length limit for a playback device context.
     */
    internal class SetMiterLimitRecord : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Miter limit as read from the record.
        /// </summary>
        internal int
            MiterLimit;
        #endregion

        #region constructors

        internal SetMiterLimitRecord() :
            base(MetaRecordType.EMR_SETMITERLIMIT)
        {
        }

        #endregion

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                // The limit is read as an integer from the record body.
                MiterLimit = reader.ReadUIntAsInt();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            renderer.MiterLimit = this.MiterLimit;
        }
    }

    /**
     * This record opens a path bracket in the playback device context.
     */
    internal class BeginPathRecord : MetaRecordHandler
    {

        #region constructors

        internal BeginPathRecord() :
            base(MetaRecordType.EMR_BEGINPATH)
        {
        }

        #endregion

        /// <summary>
        /// The record has no parameters, so the read always succeeds.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            return true;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            // From here until FillPathRecord takes it, each shape and transform handler here that
            // checks ActiveBrush queues itself on this PaintObject instead of drawing, and
            // MoveToRecord2 opens figures in ActivePen.
            renderer.ActiveBrush = new PaintObject();
        }
    }

    /**
     * This record closes a path bracket and selects the path defined by the bracket into the playback device context.
     */
    internal class EndPathRecord : MetaRecordHandler
    {

        #region constructors

        internal EndPathRecord() :
            base(MetaRecordType.EMR_ENDPATH)
        {
        }

        #endregion

        /// <summary>
        /// No parameters to read.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            return true;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            // The last figure goes to the path as it is: only EMR_CLOSEFIGURE closes a figure.
            renderer.TryHandleObject(renderer.ActivePen);
            // Cleared so that later LineTo and PolylineTo records draw directly again; ActiveBrush
            // stays set for FillPathRecord.
            renderer.ActivePen = null;
            renderer.OnBeginRecord();
        }
    }

    /**
     * This record closes an open figure in a path.
     */
    internal class CloseFigureRecord : MetaRecordHandler
    {

        #region constructors

        internal CloseFigureRecord() :
            base(MetaRecordType.EMR_CLOSEFIGURE)
        {
        }

        #endregion

        /// <summary>
        /// No parameters to read.
        /// </summary>
        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            return true;
        }

        internal override void Apply(ref EmfRendererBase renderer)
        {
            renderer.CloseFigure();
        }
    }

    /**
     * This record fills the current path by using the current brush and polygon-filling mode.
     */
    internal class FillPathRecord : MetaRecordHandler
    {

        #region private variables
        /// <summary>
        /// Bounds read from the record body.
        /// </summary>
        internal Rectangle
            Bounds;
        #endregion

        #region constructors

        internal FillPathRecord() :
            base(MetaRecordType.EMR_FILLPATH)
        {
        }

        #endregion

        internal override bool TryRead(int tagID, int len, ref EmfRendererBase renderer)
        {
            EmfReader reader = renderer.Reader;
            bool result = false;
            try
            {
                Bounds = reader.ReadRectangle();
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Takes the path collected since BeginPathRecord and replays it once, filling it; without
        /// an open path it does nothing.
        /// </summary>
        internal override void Apply(ref EmfRendererBase renderer)
        {
            PaintObject path = renderer.ActiveBrush;
            if (path == null)
            {
                return;
            }
            // Cleared before the replay: each replayed record checks ActiveBrush, and if it were
            // still set the records would queue themselves onto the path again instead of drawing.
            renderer.ActiveBrush = null;
            GraphicsMode eActivePath = GraphicsHelper.EnsureAdvancedMode(renderer.BkMode, GraphicsMode.fill);
            EmfParser.PlayRecords(ref renderer, path, eActivePath, renderer.HasPendingPath);
        }
    }
}
