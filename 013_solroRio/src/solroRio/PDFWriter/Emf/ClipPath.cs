/*
 * Holds a clip region as point lists tagged with a ClipKind. The region is one of four forms: a
 * rectangle, given polygons, the result of combining two sets of polygons, or a kind with no
 * geometry.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf {
    internal class ClipPath {
        internal ClipKind Kind;
        internal PointF[][] Paths;
        internal ClipPath(RectangleF rectangle) {
            this.Paths = new PointF[][] {
                PdfGraphicsHelper.RectangleToPoints(rectangle)
            };
            this.Kind = ClipKind.f;
        }
        internal ClipPath(PointF[][] paths) {
            this.Paths = paths;
            this.Kind = ClipKind.g;
        }
        internal ClipPath(PointF[][] subject, PointF[][] clip, ClipKind kind) {
            this.Kind = kind;
            bool reverse;
            reverse = false;
            ClipType clipType;
            // GetClipType maps the kind to the ClipType and the reverse flag that ClipPolygons
            // takes; only the combined result is kept in Paths.
            clipType = PdfGraphicsHelper.GetClipType(kind, out reverse);
            this.Paths = PdfGraphicsHelper.ClipPolygons(PdfGraphicsHelper.ToClipperPaths(subject), PdfGraphicsHelper.ToClipperPaths(clip), clipType, reverse);
        }
        /// <summary>
        /// Leaves Paths null; PathRecord.Render passes over such figures.
        /// </summary>
        internal ClipPath(ClipKind kind) {
            this.Kind = kind;
        }
    }
}
