/*
 * Reads a polygon path record and turns it into flattened point lists. Read takes the point count,
 * a flags byte, the points in one of three encodings and the point types, given either one per
 * point or in compressed runs. It can then skip to the end of a declared size. BuildPolygons
 * replays the types and points through a GraphicsPath, splitting it into PolygonPath figures, and
 * GetTypeCode hands those point arrays to callers such as PathRecord.ReadFigure.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace solroRio.PDFWriter.Emf {
    internal class PolygonRecord : BrushBase {
        internal PolygonPath[] Polygons;
        internal EmfPlusRecord Transform;
        internal PolygonRecord(byte id) : base(id) {
        }

        internal override EmfMapMode GetKind() {
            return EmfMapMode.d;
        }

        /// <summary>
        /// Returns the polygons' own point arrays, not copies, with one entry per figure in order;
        /// it returns null when no polygons were built.
        /// </summary>
        internal PointF[][] GetTypeCode() {
            if (Polygons == null) {
                return null;
            }
            PointF[][] result;
            result = new PointF[this.Polygons.Length][];
            {
                PolygonPath polygon;
                int index;
                index = 0;
                while (index < this.Polygons.Length) {
                    polygon = this.Polygons[index];
                    result[index] = polygon.Points;
                    index++;
                }
            }
            return result;
        }

        /// <summary>
        /// Rebuilds figures starting from points[0]. lastPoint is where the next line or curve
        /// starts, and current is the type that governs the point at index. With compressed types
        /// only the first entry of each run is filled, so remaining counts the points left in the
        /// current run, and the next entry is looked up when remaining reaches 0. Flatten turns any
        /// Bezier curves into line segments before a figure's points are copied out.
        /// </summary>
        private static PolygonPath[] BuildPolygons(uint count, PathPoint[] types, PointF[] points, bool compressed) {
            bool hasOpenFigure;
            hasOpenFigure = false;
            PathPoint current;
            current = types[0];
            PointF lastPoint;
            lastPoint = points[0];
            List<PolygonPath> result;
            result = new List<PolygonPath>();
            using (var path = new GraphicsPath()) {
                int remaining;
                remaining = current.Count - 1;
                int index;
                index = 1;
                while ((ulong) index < (ulong) count) {
                    hasOpenFigure = true;
                    if (compressed) {
                        if (remaining <= 0) {
                            current = types[index];
                            if (current != null) {
                                remaining = current.Count;
                                remaining--;
                            }
                        }
                        else {
                            remaining--;
                        }
                    }
                    else {
                        current = types[index];
                    }
                    // A segment whose value is 0, found after the first point, ends the figure so
                    // far as an open polygon and makes this point the new starting point.
                    if (current != null && (int) current.Segment == 0 && index > 1) {
                        path.Flatten();
                        result.Add(new PolygonPath(path.PathPoints, false));
                        path.Reset();
                        hasOpenFigure = false;
                        lastPoint = points[index];
                    }
                    else {
                        // A Bezier segment needs this point and the two after it, as two control
                        // points and an end point; a Bezier type with fewer points left is drawn
                        // as a line instead.
                        if (current != null && current.Segment == EmfBkMode.c && (ulong) (index + 2) < (ulong) count) {
                            PointF control1;
                            control1 = points[index];
                            PointF control2;
                            control2 = points[index + 1];
                            PointF end;
                            end = points[index + 2];
                            path.AddBezier(lastPoint, control1, control2, end);
                            // The two extra points used by the curve also advance the run counter,
                            // which keeps the run in step with the index.
                            if (compressed) {
                                int step;
                                step = 1;
                                while (step <= 2) {
                                    if (remaining <= 0) {
                                        current = types[index + step];
                                        if (current != null) {
                                            remaining = current.Count - 1;
                                        }
                                    }
                                    else {
                                        remaining--;
                                    }
                                    step++;
                                }
                            }
                            else {
                                current = types[index + 2];
                            }
                            lastPoint = end;
                            // Together with the loop's own increment, a curve at index 1 moves the
                            // index to 4, past its three points.
                            index = index + 2;
                        }
                        else {
                            PointF next;
                            next = points[index];
                            path.AddLine(lastPoint, next);
                            lastPoint = next;
                        }
                        if (current != null && current.Shape == di.c && index > 1) {
                            path.Flatten();
                            result.Add(new PolygonPath(path.PathPoints, true));
                            path.Reset();
                            hasOpenFigure = false;
                            if ((ulong) (index + 1) < (ulong) count) {
                                lastPoint = points[index = index + 1];
                                if (compressed) {
                                    if (remaining <= 0) {
                                        current = types[index];
                                        if (current != null) {
                                            remaining = current.Count - 1;
                                        }
                                    }
                                    else {
                                        remaining--;
                                    }
                                }
                            }
                        }
                    }
                    index++;
                }
                // A figure still open when the points run out is added as well; it is closed only
                // if the last type seen has the closing shape.
                if (hasOpenFigure) {
                    path.Flatten();
                    result.Add(new PolygonPath(path.PathPoints, current != null && current.Shape == di.c));
                    path.Reset();
                    hasOpenFigure = false;
                }
            }
            return result.ToArray();
        }

        internal override void Render(ref EmfRenderer renderer) {
        }

        private static bool HasRoomFor(EmfReader reader, long count, int elementSize) {
            long remaining;
            remaining = (long) reader.GetLength() - reader.GetPosition();
            return count >= 0 && count <= remaining / elementSize;
        }

        /// <summary>
        /// size is the byte length the caller gives for the record; with skipToEnd, if the record
        /// used fewer bytes, the reader ends exactly that many bytes after the position where this
        /// call started.
        /// </summary>
        internal static PolygonRecord Read(byte id, int size, ref EmfRenderer renderer, bool skipToEnd) {
            EmfReader reader;
            reader = renderer.emfReader;
            PolygonRecord record;
            record = new PolygonRecord(id);
            record.Transform = renderer.CaptureRecord();
            uint count;
            count = 0u;
            PathPoint[] types;
            types = null;
            PointF[] points;
            points = null;
            bool compressedTypes;
            compressedTypes = false;
            try {
                int start;
                start = reader.GetPosition();
                reader.ReadUInt32();
                count = reader.ReadUInt32();
                // An empty record gives null; PathGradientFill and PathRecord treat a null polygon
                // as no geometry.
                if (count == 0u) {
                    return null;
                }
                // Allows at most one point per two remaining bytes; a larger count returns null
                // before any array is allocated.
                if (!HasRoomFor(reader, count, 2)) {
                    return null;
                }
                points = new PointF[(int) count];
                types = new PathPoint[(int) count];
                ByteStream flagBytes;
                // The 16-bit value is widened to an int and split into bytes. The first byte is
                // dropped and the second becomes the flags; on a little-endian machine that is the
                // high byte of the 16-bit value.
                flagBytes = new ByteStream(reader.ReadUInt16());
                flagBytes.ReadByte();
                byte flags;
                flags = (byte) flagBytes.ReadByte();
                reader.Skip(2);
                // Bit 3 selects relative points read by ReadPoints. If that read fails, the record
                // becomes null, but parsing continues so the reader still advances.
                if (PdfGraphicsHelper.TestBit(flags, 3)) {
                    PointF[] relativePoints;
                    relativePoints = new PointF[(int) count];
                    if (PdfGraphicsHelper.ReadPoints(ref reader, (int) count, out relativePoints)) {
                        points = relativePoints;
                    }
                    else {
                        record = null;
                    }
                }
                else {
                    if (PdfGraphicsHelper.TestBit(flags, 6)) {
                        int shortIndex;
                        shortIndex = 0;
                        while ((ulong) shortIndex < (ulong) count) {
                            points[shortIndex] = new PointF(reader.ReadInt16(), reader.ReadInt16());
                            shortIndex++;
                        }
                    }
                    else {
                        int floatIndex;
                        floatIndex = 0;
                        while ((ulong) floatIndex < (ulong) count) {
                            points[floatIndex] = new PointF(reader.ReadSingle(), reader.ReadSingle());
                            floatIndex++;
                        }
                    }
                }
                compressedTypes = PdfGraphicsHelper.TestBit(flags, 4) ? true : false;
                // Each run is a header byte plus one type byte. The header holds the closed flag
                // in bit 7 and the run length in MaskLowBits(6, …), and the run is stored at its
                // first index. For example, runs of 1 and 4 over five points fill types[0] and
                // types[1] and leave types[2..4] null.
                if (compressedTypes) {
                    int runIndex;
                    runIndex = 0;
                    while ((ulong) runIndex < (ulong) count) {
                        byte runHeader;
                        runHeader = (byte) reader.ReadByte();
                        bool closed;
                        closed = PdfGraphicsHelper.TestBit(runHeader, 7) ? true : false;
                        int runLength;
                        runLength = PdfGraphicsHelper.MaskLowBits(6, runHeader);
                        types[runIndex] = new PathPoint(closed, runLength, (byte) reader.ReadByte(), true);
                        runIndex = runIndex + runLength - 1;
                        runIndex++;
                    }
                }
                else {
                    int typeIndex;
                    typeIndex = 0;
                    while ((ulong) typeIndex < (ulong) count) {
                        types[typeIndex] = new PathPoint((byte) reader.ReadByte());
                        typeIndex++;
                    }
                }
                // For example, a size of 40 with 34 bytes consumed skips the remaining 6; the
                // start position was taken before the first field was read.
                if (skipToEnd && size > 0) {
                    int consumed;
                    consumed = reader.GetPosition() - start;
                    if (size > consumed) {
                        reader.Skip(size - consumed);
                    }
                }
            }
            catch {
                record = null;
            }
            // BuildPolygons runs outside the try, so its exceptions reach the caller instead of
            // turning into null.
            if (record != null) {
                record.Polygons = BuildPolygons(count, types, points, compressedTypes);
            }
            return record;
        }
    }
}
