/*
 * Reads a path record as a list of figures and writes each figure's point lists to the content
 * stream. Read takes a figure count and then calls ReadFigure for each figure. ReadFigure recurses
 * for combining kinds, building both sub-figures first and then merging them through ClipPath.
 * Render walks the figures in order and emits every point list of two or more points, passing each
 * Y through the renderer's NegateCoordinate.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf {
    internal class PathRecord : BrushBase {
        internal uint FigureCount;
        internal ClipPath[] Figures;
        internal EmfPlusRecord Transform;
        internal PathRecord(byte id) : base(id) {
        }

        internal override EmfMapMode GetKind() {
            return EmfMapMode.e;
        }

        /// <summary>
        /// Render passes over null figures and figures without paths, such as the kind-only ones,
        /// and also skips point lists with fewer than two points.
        /// </summary>
        internal override void Render(ref EmfRenderer renderer) {
            foreach (var figure in this.Figures) {
                if (figure != null) {
                    PointF[][] paths;
                    paths = figure.Paths;
                    if (paths != null && paths.Length != 0) {
                        {
                            foreach (var points in paths) {
                                if (points != null && points.Length >= 2) {
                                    int count;
                                    count = points.Length;
                                    PointF point;
                                    point = points[0];
                                    // The first point goes through à17 and each later point
                                    // through à18; à393 is called once per point list, after its
                                    // last point.
                                    GraphicsElement.à17(renderer.contentStream, point.X, renderer.NegateCoordinate(point.Y));
                                    int index;
                                    index = 1;
                                    while (index < count) {
                                        point = points[index];
                                        GraphicsElement.à18(renderer.contentStream, point.X, renderer.NegateCoordinate(point.Y));
                                        index++;
                                    }
                                    GraphicsElement.à393(renderer.contentStream, renderer.graphicsMode, true);
                                }
                            }
                        }
                    }
                }
            }
        }

        internal static PathRecord Read(byte id, ref EmfRenderer renderer) {
            EmfReader reader;
            reader = renderer.emfReader;
            PathRecord record;
            record = new PathRecord(id);
            record.Transform = renderer.CaptureRecord();
            try {
                reader.ReadUInt32();
                // The stored value is one less than the figure count. A stored 0xFFFFFFFF wraps to
                // 0 in the addition, and the next check rejects it.
                record.FigureCount = reader.ReadUInt32() + 1u;
                if (record.FigureCount <= 0u) {
                    return null;
                }
                // Each figure starts with at least a 4-byte kind, so the stored count must fit in
                // the remaining bytes at 4 bytes apiece.
                if (!HasRoomFor(reader, record.FigureCount - 1u, 4)) {
                    return null;
                }
                record.Figures = new ClipPath[(int) record.FigureCount];
                int index;
                index = 0;
                while ((ulong) index < (ulong) record.FigureCount) {
                    record.Figures[index] = ReadFigure(ref renderer);
                    // Reading stops as soon as the data is used up; figures not yet read stay
                    // null, and Render passes over them.
                    if (reader.GetPosition() >= reader.GetLength()) {
                        break;
                    }
                    index++;
                }
            }
            catch {
                // An exception from any figure, nested ones included, turns the whole record into
                // null.
                record = null;
            }
            return record;
        }

        private static bool HasRoomFor(EmfReader reader, long count, int elementSize) {
            long remaining;
            remaining = (long) reader.GetLength() - reader.GetPosition();
            return count >= 0 && count <= remaining / elementSize;
        }

        internal static ClipPath ReadFigure(ref EmfRenderer renderer) {
            ClipPath figure;
            figure = null;
            EmfReader reader;
            reader = renderer.emfReader;
            ClipKind kind;
            kind = (ClipKind) reader.ReadUInt32();
            int size;
            PolygonRecord polygon;
            // Kinds 1 to 5 combine two figures that are read right after the kind; if either comes
            // back null, the combined figure is null too.
            if ((int) kind >= 1 && (int) kind <= 5) {
                ClipPath first;
                first = ReadFigure(ref renderer);
                ClipPath second;
                second = ReadFigure(ref renderer);
                if (first != null && second != null) {
                    figure = new ClipPath(first.Paths, second.Paths, kind);
                }
                else {
                    figure = null;
                }
            }
            else {
                switch (kind) {
                case ClipKind.f:
                    figure = new ClipPath(reader.ReadRectangleF());
                    break;
                case ClipKind.g:
                    // A polygon figure gives its byte size first, and skipToEnd moves the reader
                    // past all of those bytes.
                    size = reader.ReadInt32();
                    polygon = PolygonRecord.Read(128, size, ref renderer, true);
                    if (polygon == null) {
                        break;
                    }
                    figure = new ClipPath(polygon.GetTypeCode());
                    break;
                case ClipKind.i:
                    figure = new ClipPath(ClipKind.i);
                    break;
                case ClipKind.h:
                    figure = new ClipPath(ClipKind.h);
                    break;
                default:
                    figure = null;
                    break;
                }
            }
            return figure;
        }
    }
}
