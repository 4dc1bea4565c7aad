/*
 * Holds one flattened figure from PolygonRecord.BuildPolygons: its points and whether a closing
 * shape ended it.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf {
    internal class PolygonPath {
        internal bool IsClosed;
        internal PointF[] Points;
        internal PolygonPath(PointF[] points, bool isClosed) {
            this.Points = points;
            this.IsClosed = isClosed;
        }
    }
}
