/*
 * Decodes one point-type byte into a Shape, through ShiftRightByBits, and a Segment, through
 * MaskLowBits. It also carries the closed flag and run length of a compressed type run.
 * PolygonRecord.BuildPolygons reads Segment to choose between lines, Bezier curves and figure
 * breaks, and reads Shape to close a figure.
 */
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf {
    internal class PathPoint {
        internal di Shape;
        internal EmfBkMode Segment;
        internal bool IsClosed;
        internal int Count;
        private bool compressed;
        internal PathPoint(bool closed, int count, byte type, bool compressed) {
            IsClosed = closed;
            this.Count = count;
            this.compressed = compressed;
            this.SetType(type);
        }
        /// <summary>
        /// Used for uncompressed types: Count stays 0 and IsClosed stays false.
        /// </summary>
        internal PathPoint(byte type) {
            this.compressed = false;
            this.SetType(type);
        }

        private void SetType(byte type) {
            Shape = GetShape(type);
            Segment = GetSegment(type);
        }

        internal bool IsFlagged() {
            return this.compressed;
        }

        /// <summary>
        /// Only the values 1 and 8 from ShiftRightByBits(4, …) map to di.a and di.c; every other
        /// value gives di.b.
        /// </summary>
        private static di GetShape(byte type) {
            type = PdfGraphicsHelper.ShiftRightByBits(4, type);
            di shape;
            shape = di.b;
            switch (type) {
            case 1:
                shape = di.a;
                break;
            case 8:
                shape = di.c;
                break;
            default:
                shape = di.b;
                break;
            }
            return shape;
        }

        /// <summary>
        /// After MaskLowBits(4, …), 0 gives EmfBkMode.a, 3 gives EmfBkMode.c and anything else
        /// gives EmfBkMode.b.
        /// </summary>
        private static EmfBkMode GetSegment(byte type) {
            type = PdfGraphicsHelper.MaskLowBits(4, type);
            EmfBkMode segment;
            segment = EmfBkMode.b;
            switch (type) {
            case 0:
                segment = EmfBkMode.a;
                break;
            case 3:
                segment = EmfBkMode.c;
                break;
            default:
                segment = EmfBkMode.b;
                break;
            }
            return segment;
        }
    }
}
