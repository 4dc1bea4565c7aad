/*
 * Helpers that turn drawing data read through EmfReader into PDF content-stream text and geometry.
 * Pen settings become dash, join and cap operator strings, and ReadPoint and ReadPoints decode
 * variable-length, delta-coded coordinates. Curves, GraphicsPaths and polygon sets go out point by
 * point through GraphicsElement.à17 and à18, with Y passed through the renderer, and finish with
 * one à393 call. Clipping scales polygons to IntPoints by Clipper.Scale, runs the ClipType chosen
 * from a clip mode, and scales the result back.
 */
namespace solroRio.PDFWriter.Emf
{
    using solroRio.PDFWriter.Graphics;
    using System;
    using System.Drawing;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Text;

    internal class PdfGraphicsHelper
    {
        /// <summary>
        /// Each pattern is a PDF dash operator: an on/off length array, then phase 0, then d. The
        /// empty array gives a solid line.
        /// </summary>
        private static string SolidPattern = "[ ] 0 d";
        /// <summary>
        /// Lengths alternate on and off in user units, so this is 18 on and 6 off; the longer
        /// arrays below repeat the same way.
        /// </summary>
        private static string DashPattern = "[18 6] 0 d";
        private static string DotPattern = "[3] 0 d";
        private static string DashDotPattern = "[9 6 3 6] 0 d";
        private static string DashDotDotPattern = "[16 4 4 4 4 4] 0 d";

        public PdfGraphicsHelper()
        {
        }

        /// <summary>
        /// Returns one of the fixed strings above for a GDI+ dash style, or builds one from
        /// dashValues for Custom. Custom without values, and any style not listed, fall to the
        /// solid default at the end.
        /// </summary>
        internal static string GetDashPattern(System.Drawing.Drawing2D.DashStyle dashStyle, float[] dashValues)
        {
            string defaultOut = SolidPattern;
            switch (dashStyle)
            {
                case System.Drawing.Drawing2D.DashStyle.Solid : return defaultOut;
                case System.Drawing.Drawing2D.DashStyle.Dash : return DashPattern;
                case System.Drawing.Drawing2D.DashStyle.Dot : return DotPattern;
                case System.Drawing.Drawing2D.DashStyle.DashDot : return DashDotPattern;
                case System.Drawing.Drawing2D.DashStyle.DashDotDot : return DashDotDotPattern;

                // Custom lengths are written exactly as given, with no scaling by pen width, so
                // {2, 1.5} gives "[2 1.5 ] 0 d" with a trailing space inside the brackets.
                case System.Drawing.Drawing2D.DashStyle.Custom :
                {
                    if ((dashValues == null) || (dashValues.Length == 0))
                    {
                        break;
                    }

                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < dashValues.Length; i++)
                    {
                        // The invariant culture keeps a period as the decimal separator whatever
                        // the thread culture is, which the PDF syntax needs.
                        sb.Append((dashValues[i]).ToString(CultureInfo.InvariantCulture) + " ");
                    }

                    return string.Format("[{0}] 0 d", sb.ToString());
                }
            }

            return defaultOut;
        }

        /// <summary>
        /// PDF line-join operator with a trailing space so results can be concatenated: 0 for
        /// miter, 1 for round, 2 for bevel. Any other value gets round.
        /// </summary>
        internal static string GetLineJoinOperator(LineJoin lineJoin)
        {
            switch (lineJoin)
            {
                case LineJoin.Miter :
                    return "0 j ";

                case LineJoin.Round :
                    return "1 j ";

                case LineJoin.Bevel :
                    return "2 j ";
            }
            return "1 j ";
        }

        /// <summary>
        /// PDF line-cap operator: 0 (butt) for Flat, 1 for round, 2 (projecting) for Square.
        /// Anything else gets round, the same default as the join.
        /// </summary>
        internal static string GetLineCapOperator(LineCap lineCap)
        {
            switch (lineCap)
            {
                case LineCap.Flat :
                    return "0 J ";

                case LineCap.Round :
                    return "1 J ";

                case LineCap.Square :
                    return "2 J ";
            }
            return "1 J ";
        }

        /// <summary>
        /// Maps CapStyle c, b and a to Right, Center and Left; any other value gives Left.
        /// </summary>
        internal static TextAlignment GetTextAlignment(CapStyle style)
        {
            switch (style)
            {
                case CapStyle.c :
                    return TextAlignment.Right;

                case CapStyle.b :
                    return TextAlignment.Center;

                case CapStyle.a :
                    return TextAlignment.Left;
            }
            return TextAlignment.Left;
        }

        /// <summary>
        /// Moves the top bitCount bits down to the bottom: with bitCount 3, 224 (0xE0) shifted
        /// right by 5 gives 7. bitCount 0 gives 0, and 8 returns value unchanged.
        /// </summary>
        internal static byte ShiftRightByBits(int bitCount, byte value)
        {
            return (byte) (value >> (8 - bitCount));
        }

        /// <summary>
        /// Keeps the low bitCount bits: bitCount 3 builds mask 7, so 173 (binary 10101101) becomes
        /// 5.
        /// </summary>
        internal static byte MaskLowBits(int bitCount, byte value)
        {
            byte mask = (byte) ((1 << bitCount) - 1);
            return (byte) (value & mask);
        }

        /// <summary>
        /// Bits are counted from 0 at the least significant end; ReadPoint tests bit 7 as its
        /// two-byte marker.
        /// </summary>
        internal static bool TestBit(byte value, int bit)
        {
            return (0 != (value & (1 << bit)));
        }

        /// <summary>
        /// A raw code that matches no FontKind member falls through the switch below and comes back
        /// unchanged.
        /// </summary>
        internal static float ConvertUnitToPoints(uint unit, float value, float pixelFactor)
        {
            return ConvertUnitToPoints((FontKind) unit, value, pixelFactor);
        }

        /// <summary>
        /// Multiplies by a fixed factor chosen by unit, or by pixelFactor for c; a, b and unknown
        /// kinds pass through. For example, 2 with kind e gives 144, and 10 with kind f gives 2.4.
        /// </summary>
        internal static float ConvertUnitToPoints(FontKind unit, float value, float pixelFactor)
        {
            switch (unit)
            {
                case FontKind.f :
                    value *= 0.24f;
                    break;

                case FontKind.e :
                    value *= 72f;
                    break;

                case FontKind.g :
                    value *= 2.8346f;
                    break;

                case FontKind.c :
                    value *= pixelFactor;
                    break;

                case FontKind.a :
                case FontKind.b :
                    break;
            }
            return value;
        }

        /// <summary>
        /// Each decoded point is an offset added to a running total that starts at (0,0), so
        /// offsets (5,5) then (3,-2) yield (5,5) and (8,3). A failed read sets points to null and
        /// returns false, while count 0 gives an empty array and true.
        /// </summary>
        internal static bool ReadPoints(ref EmfReader reader, int count, out PointF[] points)
        {
            points = new PointF[count];
            PointF current = new PointF(0, 0);
            for (int i = 0; i < count; i++)
            {
                PointF offset = PointF.Empty;
                if (!ReadPoint(ref reader, out offset))
                {
                    points = null;
                    return false;
                }

                current.X += offset.X;
                current.Y += offset.Y;
                points[i] = current;
            }
            return true;
        }

        /// <summary>
        /// Reads X then Y, each in one or two bytes. A first byte below 128 is the value itself, 0
        /// to 127. If bit 7 is set, that bit is cleared, the remaining bits become the low byte,
        /// the next byte becomes the high byte, and the 16 bits are read as a signed short: 0x85
        /// 0x01 gives 261, and 0x81 0xFF gives -255. Any exception yields false, and X may already
        /// be filled.
        /// </summary>
        internal static bool ReadPoint(ref EmfReader reader, out PointF point)
        {
            bool flag = false;
            point = PointF.Empty;
            try
            {
                byte value = (byte) reader.ReadByte();
                if (TestBit(value, 7))
                {
                    value = (byte) (value ^ 128);
                    point.X = (float) ((short) (value | (reader.ReadByte() << 8)));
                }
                else
                {
                    point.X = value;
                }

                value = (byte) reader.ReadByte();
                if (TestBit(value, 7))
                {
                    value = (byte) (value ^ 128);
                    point.Y = (float) ((short) (value | (reader.ReadByte() << 8)));
                }
                else
                {
                    point.Y = value;
                }

                flag = true;
            }
            catch
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Issues the same GraphicsElement.à393 call that the Write methods here end with, using
        /// the context's content stream and the given mode.
        /// </summary>
        internal static void EmitPaintOperator(ref EmfRenderContext context, GraphicsMode mode, bool close)
        {
            GraphicsElement.à393(context.contentStream, mode, close);
        }

        /// <summary>
        /// Flatten replaces the caller's curves with straight segments in place. The first point
        /// then goes through à17 and each later point through à18, and à393 uses the renderer's
        /// current mode. A path with no points writes nothing, not even à393.
        /// </summary>
        internal static void WriteGraphicsPath(ref EmfRenderer renderer, ref System.Drawing.Drawing2D.GraphicsPath path, bool close)
        {
            path.Flatten();
            if (path.PointCount >= 1)
            {
                PointF[] pathPoints = path.PathPoints;
                PointF point = pathPoints[0];
                GraphicsElement.à17(renderer.contentStream, point.X, renderer.NegateCoordinate(point.Y));
                for (int i = 1; i < pathPoints.Length; i++)
                {
                    point = pathPoints[i];
                    GraphicsElement.à18(renderer.contentStream, point.X, renderer.NegateCoordinate(point.Y));
                }
                GraphicsElement.à393(renderer.contentStream, renderer.graphicsMode, close);
            }
        }

        /// <summary>
        /// Samples a cardinal spline and writes the samples, ending with the mode passed here
        /// rather than the renderer's. InterpolateCardinalSpline pads the caller's list in place,
        /// by 2 entries when open and 3 when closed. Fewer than two points yield no samples, so
        /// list[0] throws ArgumentOutOfRangeException.
        /// </summary>
        internal static void WriteCurve(List<PointF> points, float tension, int segments, bool closed, GraphicsMode mode, ref EmfRenderer renderer)
        {
            List<PointF> list;
            InterpolateCardinalSpline(points, tension, segments, closed, out list);
            PointF point = list[0];
            GraphicsElement.à17(renderer.contentStream, point.X, renderer.NegateCoordinate(point.Y));
            for (int i = 1; i < list.Count; i++)
            {
                point = list[i];
                GraphicsElement.à18(renderer.contentStream, point.X, renderer.emfGraphics.InvertY(point.Y));
            }
            GraphicsElement.à393(renderer.contentStream, mode, closed);
        }

        /// <summary>
        /// Clamps segments to at least 16 and tension to 0..1 and pads the list with neighbour
        /// points. For each consecutive pair it then samples a cubic Hermite curve with tangents
        /// (next - previous) * tension.
        /// </summary>
        internal static void InterpolateCardinalSpline(List<PointF> points, float tension, int segments, bool closed, out List<PointF> result)
        {
            segments = Math.Max(segments, 16);
            if (tension < 0f)
            {
                tension = 0f;
            }
            else if (tension > 1f)
            {
                tension = 1f;
            }

            result = new List<PointF>();
            if (closed)
            {
                // Closed: A,B,C becomes C,A,B,C,A,B, so the loop draws A-B, B-C and C-A; after the
                // Insert, points[2] is the original second point.
                PointF item = points[0];
                points.Insert(0, points[points.Count - 1]);
                points.Add(item);
                points.Add(points[2]);
            }
            else
            {
                // Open: A,B,C becomes A,A,B,C,C, so only A-B and B-C are drawn, and each end
                // tangent comes from its single neighbour.
                points.Insert(0, points[0]);
                points.Add(points[points.Count - 1]);
            }
            // Each pair emits segments+1 samples, with t running from 0 to 1, so every joint
            // appears twice: three open points at 16 segments give 34 samples.
            for (int i = 1; i < (points.Count - 2); i++)
            {
                PointF previous = points[i - 1];
                PointF start = points[i];
                PointF end = points[i + 1];
                PointF next = points[i + 2];
                for (int j = 0; j <= segments; j++)
                {
                    float startTangentX = (end.X - previous.X) * tension;
                    float endTangentX = (next.X - start.X) * tension;
                    float startTangentY = (end.Y - previous.Y) * tension;
                    float endTangentY = (next.Y - start.Y) * tension;
                    float t = ((float) j) / ((float) segments);
                    // At t = 0, h1 is 1 and the others 0, giving start; at t = 1, h2 is 1 and the
                    // others 0, giving end. With tension 0 the tangents vanish and every sample
                    // lies on the straight line between the two points.
                    float h1 = (((float) ((2.0 * Math.Pow((double) t, 3.0)) - (3.0 * Math.Pow((double) t, 2.0)))) + 1f);
                    float h2 = (float) (-(2.0 * Math.Pow((double) t, 3.0)) + (3.0 * Math.Pow((double) t, 2.0)));
                    float h3 = ((float) (Math.Pow((double) t, 3.0) - (2.0 * Math.Pow((double) t, 2.0)))) + t;
                    float h4 = (float) (Math.Pow((double) t, 3.0) - Math.Pow((double) t, 2.0));
                    float x = (((h1 * start.X) + (h2 * end.X)) + (h3 * startTangentX)) + (h4 * endTangentX);
                    float y = (((h1 * start.Y) + (h2 * end.Y)) + (h3 * startTangentY)) + (h4 * endTangentY);
                    result.Add(new PointF(x, y));
                }
            }
        }

        /// <summary>
        /// Reverses the scaling in ToClipperPaths by dividing by scale, so detail finer than
        /// 1/scale does not survive the round trip.
        /// </summary>
        private static PointF[] ToPoints(List<IntPoint> path, float scale)
        {
            PointF[] pointArray = new PointF[path.Count];
            for (int i = 0; i < path.Count; i++)
            {
                pointArray[i].X = ((float) path[i].X) / scale;
                pointArray[i].Y = ((float) path[i].Y) / scale;
            }
            return pointArray;
        }

        /// <summary>
        /// a gives intersection, b union, c xor and d difference. e gives difference with swap set,
        /// which makes ClipPolygons subtract the subject from the clip. Anything else gives None,
        /// and ClipPolygons returns null for None.
        /// </summary>
        internal static ClipType GetClipType(ClipKind kind, out bool swap)
        {
            ClipType none = ClipType.None;
            swap = false;
            switch (kind)
            {
                case ClipKind.a :
                    none = ClipType.Intersection;
                    break;

                case ClipKind.d :
                    none = ClipType.Difference;
                    break;

                case ClipKind.e :
                    none = ClipType.Difference;
                    swap = true;
                    break;

                case ClipKind.b :
                    none = ClipType.Union;
                    break;

                case ClipKind.c :
                    none = ClipType.Xor;
                    break;

                default :
                    none = ClipType.None;
                    break;
            }
            return none;
        }

        /// <summary>
        /// The same table for dr, one letter later: b intersection, c union, d xor, e difference, f
        /// difference with swap; other values give None.
        /// </summary>
        internal static ClipType GetClipType(dr mode, out bool swap)
        {
            ClipType none = ClipType.None;
            swap = false;
            switch (mode)
            {
                case dr.b :
                    none = ClipType.Intersection;
                    break;

                case dr.e :
                    none = ClipType.Difference;
                    break;

                case dr.f :
                    none = ClipType.Difference;
                    swap = true;
                    break;

                case dr.c :
                    none = ClipType.Union;
                    break;

                case dr.d :
                    none = ClipType.Xor;
                    break;

                default :
                    none = ClipType.None;
                    break;
            }
            return none;
        }

        /// <summary>
        /// Adds every figure polygon to a temporary GraphicsPath, takes its bounds, and shifts them
        /// by the world transform's OffsetX and OffsetY, the only parts of it read here. Null
        /// entries are skipped, and a record without figures returns RectangleF.Empty unshifted.
        /// Bounds (10,20,30,40) with offset (5,-5) become (15,15,30,40).
        /// </summary>
        internal static RectangleF GetPathBounds(ref PathRecord record, RenderState state)
        {
            float offsetX = 0f;
            float offsetY = 0f;
            if ((state != null) && (state.WorldTransform != null))
            {
                offsetX = state.WorldTransform.OffsetX;
                offsetY = state.WorldTransform.OffsetY;
            }
            RectangleF empty = RectangleF.Empty;
            ClipPath[] figures = record.Figures;
            if (figures == null)
            {
                return empty;
            }

            using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
            {
                foreach (ClipPath figure in figures)
                {
                    if ((figure != null) && (figure.Paths != null))
                    {
                        foreach (PointF[] pointArray in figure.Paths)
                        {
                            if (pointArray != null)
                            {
                                path.AddPolygon(pointArray);
                            }
                        }
                    }
                }
                empty = path.GetBounds();
            }
            empty.X += offsetX;
            empty.Y += offsetY;
            return empty;
        }

        /// <summary>
        /// Same as the PathRecord overload, but over the record's polygons, skipping null polygons
        /// and null point arrays.
        /// </summary>
        internal static RectangleF GetPathBounds(ref PolygonRecord record, RenderState state)
        {
            float offsetX = 0f;
            float offsetY = 0f;
            if ((state != null) && (state.WorldTransform != null))
            {
                offsetX = state.WorldTransform.OffsetX;
                offsetY = state.WorldTransform.OffsetY;
            }
            RectangleF empty = RectangleF.Empty;
            if (record.Polygons == null)
            {
                return empty;
            }

            using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
            {
                foreach (PolygonPath polygon in record.Polygons)
                {
                    if ((polygon != null) && (polygon.Points != null))
                    {
                        path.AddPolygon(polygon.Points);
                    }
                }
                empty = path.GetBounds();
            }
            empty.X += offsetX;
            empty.Y += offsetY;
            return empty;
        }

        /// <summary>
        /// (x,y), (x+w,y), (x+w,y+h), (x,y+h): the rectangle (1,2,3,4) gives (1,2), (4,2), (4,6),
        /// (1,6).
        /// </summary>
        internal static PointF[] RectangleToPoints(RectangleF rect)
        {
            return new PointF[] { new PointF(rect.X, rect.Y), new PointF(rect.X + rect.Width, rect.Y), new PointF(rect.X + rect.Width, rect.Y + rect.Height), new PointF(rect.X, rect.Y + rect.Height) };
        }

        /// <summary>
        /// Concatenates the point arrays of all figures in order and skips null figures. Null
        /// arrays inside a figure are kept, and a record without figures gives null rather than an
        /// empty array.
        /// </summary>
        internal static PointF[][] GetPolygons(ref PathRecord record)
        {
            ClipPath[] figures = record.Figures;
            if (figures == null)
            {
                return null;
            }

            List<PointF[]> list = new List<PointF[]>();
            foreach (ClipPath figure in figures)
            {
                if ((figure != null) && (figure.Paths != null))
                {
                    foreach (PointF[] pointArray in figure.Paths)
                    {
                        list.Add(pointArray);
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Returns null when clipType is None or Execute fails. Otherwise it returns one array per
        /// output path, which is an empty array when nothing remains. The swap exchanges only local
        /// references, leaving the caller's lists as they were. Both inputs are closed paths filled
        /// by the nonzero rule.
        /// </summary>
        internal static PointF[][] ClipPolygons(List<List<IntPoint>> subject, List<List<IntPoint>> clip, ClipType clipType, bool swap)
        {
            PointF[][] result = null;
            if (clipType != ClipType.None)
            {
                List<List<IntPoint>> list = new List<List<IntPoint>>();
                float scale = Clipper.Scale;
                if (swap)
                {
                    List<List<IntPoint>> temp = subject;
                    subject = clip;
                    clip = temp;
                }
                Clipper clipper = new Clipper(0);
                clipper.AddPaths(subject, PolyType.Subject, true);
                clipper.AddPaths(clip, PolyType.Clip, true);
                list.Clear();
                if (clipper.Execute(clipType, list, PolyFillType.NonZero, PolyFillType.NonZero))
                {
                    int count = list.Count;
                    result = new PointF[count][];
                    for (int i = 0; i < count; i++)
                    {
                        result[i] = ToPoints(list[i], scale);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Scales by Clipper.Scale and truncates toward zero through the int cast. If the scale
        /// were 100, 1.239 and -1.239 would become 123 and -123, and ToPoints would return 1.23 and
        /// -1.23. Arrays with fewer than two points are dropped, and a null argument throws
        /// NullReferenceException at the foreach.
        /// </summary>
        internal static List<List<IntPoint>> ToClipperPaths(PointF[][] polygons)
        {
            float scale = Clipper.Scale;
            List<List<IntPoint>> list = new List<List<IntPoint>>();
            foreach (PointF[] pointArray in polygons)
            {
                if ((pointArray != null) && (2 <= pointArray.Length))
                {
                    List<IntPoint> path = new List<IntPoint>(pointArray.Length);
                    foreach (PointF point in pointArray)
                    {
                        path.Add(new IntPoint((long) ((int) (point.X * scale)), (long) ((int) (point.Y * scale))));
                    }
                    list.Add(path);
                }
            }
            return list;
        }

        /// <summary>
        /// Same conversion over each ClipPath's Paths, skipping null ClipPaths, null or empty
        /// Paths, and arrays with fewer than two points.
        /// </summary>
        internal static List<List<IntPoint>> ToClipperPaths(ClipPath[] clipPaths)
        {
            float scale = Clipper.Scale;
            List<List<IntPoint>> list = new List<List<IntPoint>>();
            foreach (ClipPath clipPath in clipPaths)
            {
                if (clipPath != null)
                {
                    PointF[][] paths = clipPath.Paths;
                    if ((paths != null) && (paths.Length != 0))
                    {
                        foreach (PointF[] pointArray in paths)
                        {
                            if ((pointArray != null) && (2 <= pointArray.Length))
                            {
                                List<IntPoint> path = new List<IntPoint>(pointArray.Length);
                                foreach (PointF point in pointArray)
                                {
                                    path.Add(new IntPoint((long) ((int) (point.X * scale)), (long) ((int) (point.Y * scale))));
                                }
                                list.Add(path);
                            }
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Each polygon with two or more points becomes its own sequence, starting with à17. All of
        /// them then share one à393 with the renderer's mode. Null or empty input writes nothing.
        /// </summary>
        internal static void WritePolygons(ref EmfRenderer renderer, PointF[][] polygons, bool close)
        {
            if ((polygons != null) && (polygons.Length != 0))
            {
                foreach (PointF[] pointArray in polygons)
                {
                    if ((pointArray != null) && (2 <= pointArray.Length))
                    {
                        int length = pointArray.Length;
                        PointF point = pointArray[0];
                        GraphicsElement.à17(renderer.contentStream, point.X, renderer.NegateCoordinate(point.Y));
                        for (int i = 1; i < length; i++)
                        {
                            point = pointArray[i];
                            GraphicsElement.à18(renderer.contentStream, point.X, renderer.NegateCoordinate(point.Y));
                        }
                    }
                }
                GraphicsElement.à393(renderer.contentStream, renderer.graphicsMode, close);
            }
        }

        /// <summary>
        /// Like WritePolygons over PolygonPath entries. A polygon whose IsClosed is true gets its
        /// first point repeated through à18, so its outline explicitly returns to the start.
        /// </summary>
        internal static void WritePolygonsWithClose(ref EmfRenderer renderer, PolygonPath[] polygons, bool close)
        {
            if ((polygons != null) && (polygons.Length != 0))
            {
                foreach (PolygonPath polygon in polygons)
                {
                    if (((polygon != null) && (polygon.Points != null)) && (2 <= polygon.Points.Length))
                    {
                        PointF[] pointArray = polygon.Points;
                        int length = pointArray.Length;
                        PointF first = pointArray[0];
                        PointF empty = PointF.Empty;
                        GraphicsElement.à17(renderer.contentStream, first.X, renderer.NegateCoordinate(first.Y));
                        for (int i = 1; i < length; i++)
                        {
                            empty = pointArray[i];
                            GraphicsElement.à18(renderer.contentStream, empty.X, renderer.NegateCoordinate(empty.Y));
                        }
                        if (polygon.IsClosed)
                        {
                            GraphicsElement.à18(renderer.contentStream, first.X, renderer.NegateCoordinate(first.Y));
                        }
                    }
                }
                GraphicsElement.à393(renderer.contentStream, renderer.graphicsMode, close);
            }
        }

        /// <summary>
        /// Composites foreground over background. An opaque foreground comes back as is, and a
        /// fully transparent one returns the background. Otherwise, with a and b the two alphas
        /// divided by 255, each channel is a·F + b·(1−a)·B, the alpha is a + b·(1−a), and the byte
        /// casts truncate. Red at alpha 51 over opaque blue gives roughly red 51, blue 204 and
        /// alpha 255.
        /// </summary>
        internal static System.Drawing.Color BlendColors(System.Drawing.Color foreground, System.Drawing.Color background)
        {
            if (foreground.A == 0xff)
            {
                return foreground;
            }
            if (foreground.A == 0)
            {
                return background;
            }
            double alpha = ((double) foreground.A) / 255.0;
            double backAlpha = ((double) background.A) / 255.0;
            byte red = (byte) ((alpha * foreground.R) + ((backAlpha * (1.0 - alpha)) * background.R));
            byte g = (byte) ((alpha * foreground.G) + ((backAlpha * (1.0 - alpha)) * background.G));
            byte b = (byte) ((alpha * foreground.B) + ((backAlpha * (1.0 - alpha)) * background.B));
            return System.Drawing.Color.FromArgb((byte) (255.0 * (alpha + (backAlpha * (1.0 - alpha)))), red, g, b);
        }
    }
}
