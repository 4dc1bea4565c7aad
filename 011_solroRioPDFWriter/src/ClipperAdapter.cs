using System.Collections.Generic;
using Clipper2Lib;

namespace solroRio.PDFWriter
{
    // Polygon clipping for the page comparer, over the NuGet package Clipper2. The callers
    // (ContentStreamProcessor.ApplyClipping, PdfComparer.arePointsInsideBox) are written against
    // the names of the older ClipperLib 6 API; this adapter keeps those names.

    /// <summary>
    /// A polygon vertex in whole page units.
    /// </summary>
    internal struct IntPoint
    {
        internal long X;
        internal long Y;

        internal IntPoint(long x, long y)
        {
            this.X = x;
            this.Y = y;
        }

        /// <summary>
        /// The fraction is dropped, as in ClipperLib.
        /// </summary>
        internal IntPoint(double x, double y)
        {
            this.X = (long)x;
            this.Y = (long)y;
        }
    }

    internal enum PolyType
    {
        ptSubject,
        ptClip
    }

    internal enum ClipType
    {
        ctIntersection,
        ctUnion,
        ctDifference,
        ctXor
    }

    internal enum PolyFillType
    {
        pftEvenOdd,
        pftNonZero,
        pftPositive,
        pftNegative
    }

    /// <summary>
    /// Collects subject and clip polygons and combines them. Input points are multiplied by
    /// <see cref="Scale"/> before clipping so that the vertices the clip creates keep their
    /// fraction; the solution is handed back in those scaled units, and the callers divide it by
    /// Scale.
    /// </summary>
    internal class Clipper
    {
        /// <summary>
        /// The factor between page units and the clipper's integer units.
        /// </summary>
        internal const long Scale = 1000;

        private readonly Paths64 subjects = new Paths64();
        private readonly Paths64 openSubjects = new Paths64();
        private readonly Paths64 clips = new Paths64();

        /// <summary>
        /// The options of ClipperLib (reverse solution, strictly simple) are not used by the callers,
        /// who pass 0.
        /// </summary>
        internal Clipper(int initOptions = 0)
        {
        }

        /// <summary>
        /// Adds the polygons as subject or clip. Open paths are accepted as subjects only; a path
        /// with fewer than two points (three when closed) is not added. Returns whether any path was
        /// added.
        /// </summary>
        internal bool AddPaths(List<List<IntPoint>> paths, PolyType polyType, bool closed)
        {
            if (paths == null)
            {
                return false;
            }
            if (!closed && polyType == PolyType.ptClip)
            {
                return false;
            }
            bool added = false;
            foreach (List<IntPoint> path in paths)
            {
                if (path == null || path.Count < (closed ? 3 : 2))
                {
                    continue;
                }
                Path64 scaled = new Path64(path.Count);
                foreach (IntPoint point in path)
                {
                    scaled.Add(new Point64(point.X * Scale, point.Y * Scale));
                }
                if (polyType == PolyType.ptClip)
                {
                    this.clips.Add(scaled);
                }
                else if (closed)
                {
                    this.subjects.Add(scaled);
                }
                else
                {
                    this.openSubjects.Add(scaled);
                }
                added = true;
            }
            return added;
        }

        /// <summary>
        /// Combines the subjects with the clips and fills solution with the closed result, in
        /// scaled units. Clipper2 applies one fill rule to both sets, so the subject's rule is
        /// used.
        /// </summary>
        internal bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType subjFillType, PolyFillType clipFillType)
        {
            if (solution == null)
            {
                return false;
            }
            solution.Clear();
            Clipper64 clipper = new Clipper64();
            clipper.AddSubject(this.subjects);
            clipper.AddOpenSubject(this.openSubjects);
            clipper.AddClip(this.clips);
            Paths64 closedResult = new Paths64();
            Paths64 openResult = new Paths64();
            if (!clipper.Execute(ToClipType(clipType), ToFillRule(subjFillType), closedResult, openResult))
            {
                return false;
            }
            foreach (Path64 path in closedResult)
            {
                List<IntPoint> points = new List<IntPoint>(path.Count);
                foreach (Point64 point in path)
                {
                    points.Add(new IntPoint(point.X, point.Y));
                }
                solution.Add(points);
            }
            return true;
        }

        private static Clipper2Lib.ClipType ToClipType(ClipType clipType)
        {
            switch (clipType)
            {
                case ClipType.ctUnion:
                    return Clipper2Lib.ClipType.Union;
                case ClipType.ctDifference:
                    return Clipper2Lib.ClipType.Difference;
                case ClipType.ctXor:
                    return Clipper2Lib.ClipType.Xor;
                default:
                    return Clipper2Lib.ClipType.Intersection;
            }
        }

        private static FillRule ToFillRule(PolyFillType fillType)
        {
            switch (fillType)
            {
                case PolyFillType.pftEvenOdd:
                    return FillRule.EvenOdd;
                case PolyFillType.pftPositive:
                    return FillRule.Positive;
                case PolyFillType.pftNegative:
                    return FillRule.Negative;
                default:
                    return FillRule.NonZero;
            }
        }
    }
}
