using System.Collections.Generic;
using solroRio.PDFWriter;
using Xunit;

namespace solroRio.PDFWriter.Tests
{
    /// <summary>
    /// The clip step of the page comparer (ContentStreamProcessor.ApplyClipping): the clip region is
    /// intersected with each clipping path, and the result, in Clipper.Scale units, is divided back
    /// into page units; an empty intersection leaves the region as it was.
    /// </summary>
    public class ClipperAdapterTests
    {
        private static List<IntPoint> Square(double left, double top, double size)
        {
            return new List<IntPoint> {
                new IntPoint(left, top), new IntPoint(left + size, top),
                new IntPoint(left + size, top + size), new IntPoint(left, top + size) };
        }

        private static List<List<IntPoint>> Intersect(List<IntPoint> subject, List<IntPoint> clip)
        {
            var solution = new List<List<IntPoint>>();
            Clipper clipper = new Clipper(0);
            clipper.AddPaths(new List<List<IntPoint>> { subject }, PolyType.ptSubject, true);
            clipper.AddPaths(new List<List<IntPoint>> { clip }, PolyType.ptClip, true);
            Assert.True(clipper.Execute(ClipType.ctIntersection, solution, PolyFillType.pftNonZero, PolyFillType.pftNonZero));
            return solution;
        }

        [Fact]
        public void IntersectionOfOverlappingSquaresIsTheirCommonSquare()
        {
            List<List<IntPoint>> solution = Intersect(Square(0, 0, 10), Square(5, 5, 10));

            Assert.Single(solution);
            var corners = new HashSet<(long, long)>();
            foreach (IntPoint point in solution[0])
            {
                corners.Add((point.X / Clipper.Scale, point.Y / Clipper.Scale));
            }
            Assert.Equal(new HashSet<(long, long)> { (5, 5), (10, 5), (10, 10), (5, 10) }, corners);

            Assert.Empty(Intersect(Square(0, 0, 10), Square(20, 20, 5)));
        }
    }
}
