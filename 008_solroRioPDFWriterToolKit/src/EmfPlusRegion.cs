/*
 * Reads an EMF+ region object as a tree of nodes and draws it into the parser's content stream.
 * ReadRegion reads a node count and then calls ReadRegionNode, which recurses through combine
 * nodes. Each node is reduced to polygons: a rectangle to its corner points, a path through
 * EmfPlusPathRecord.ReadPath, and a combine node by clipping its two children's polygons with
 * PdfHelpers.ClipNodes. Render walks the nodes and emits every polygon of two or more points with
 * y passed through the parser's InvertY. Infinite and empty nodes carry no polygons and draw
 * nothing.
 */
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using solroRio.PDFWriter;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.ToolKit
{
    internal class EmfPlusRegionRecord : EmfPlusRecord
    {
        internal uint NodeCount;

        internal RegionNode[] Nodes = null;

        internal EmfPlusRawData RawData;

        internal EmfPlusRegionRecord(byte objId):base(objId)
        {

        }

        internal override ElementKind Kind
        {
            get { return ElementKind.Region; }
        }

        /// <summary>
        /// For each polygon, the first point goes to à17 and the rest go to à18, and à393 then
        /// finishes it using the parser's CombineMode. Null nodes and polygons with fewer than two
        /// points are skipped.
        /// </summary>
        internal override void Render(ref EmfPlusParser b)
        {
            PointF[][] points;
            PointF[] p;

            int m;
            int n;

            PointF pf;

            foreach (RegionNode tmp in Nodes)
            {
                if (tmp == null)
                    continue;

                points = tmp.BoundPoints;

                if (points == null || points.Length == 0)
                    continue;

                for (n = 0, m = points.Length; n < m; n++)
                {
                    p = points[n];

                    if (p == null || p.Length < 2)
                        continue;

                    int count = p.Length;

                    pf = p[0];

                    GraphicsElement.à17((PdfStreamWriter)(b.cb), pf.X, b.InvertY(pf.Y));

                    for (int i = 1; i < count; i++)
                    {
                        pf = p[i];

                        GraphicsElement.à18((PdfStreamWriter)(b.cb), pf.X, b.InvertY(pf.Y));
                    }

                    GraphicsElement.à393((PdfStreamWriter)(b.cb), b.CombineMode, true);
                }
            }
        }

        /// <summary>
        /// Returns null when the count is out of range or a read throws. If the reader reaches its
        /// end early, the remaining entries stay null, and Render skips them.
        /// </summary>
        internal static EmfPlusRegionRecord ReadRegion(byte objID, ref EmfPlusParser b)
        {
            EmfReader bh = b.Reader;

            EmfPlusRegionRecord result = new EmfPlusRegionRecord(objID);

            result.RawData = b.ReadRawData();

            try
            {
                // Reads past the leading 32-bit field.
                bh.ReadUInt32();

                // The stored value is incremented before use, so a stored 2 leads to 3 node reads.
                result.NodeCount = bh.ReadUInt32() + 1;
                if (result.NodeCount <= 0 || result.NodeCount > (long)bh.Length - bh.Position)
                    return null;

                result.Nodes = new RegionNode[result.NodeCount];

                for (uint i = 0; i < result.NodeCount; i++)
                {
                    result.Nodes[i] = ReadRegionNode(ref b);

                    if (bh.Position >= bh.Length)
                        break;
                }
            }
            catch
            {
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Reads one node and any children it has, leaving the reader after them. An unrecognised
        /// type, a failed path read or a failed child gives null.
        /// </summary>
        internal static RegionNode ReadRegionNode(ref EmfPlusParser b)
        {
            RegionNode rNode = null;
            EmfReader bh = b.Reader;

            RegionNodeDataType nodeType = (RegionNodeDataType)(int)bh.ReadUInt32();

            switch (nodeType)
            {
                case RegionNodeDataType.Rect:

                    rNode = new RegionNode(bh.ReadRectangleF());

                    break;
                case RegionNodeDataType.Path:

                    int pathSize = bh.ReadInt32();

                    // Padding is read so that the reader ends exactly pathSize bytes after the
                    // path data began, ready for the next node.
                    EmfPlusPathRecord _path = EmfPlusPathRecord.ReadPath(128, pathSize,
                         ref b, true);

                    if (_path != null)
                        rNode = new RegionNode(_path.GetPointArrays());

                    break;
                case RegionNodeDataType.Infinite:

                    rNode = new RegionNode(RegionNodeDataType.Infinite);

                    break;
                case RegionNodeDataType.Empty:

                    rNode = new RegionNode(RegionNodeDataType.Empty);

                    break;
                case RegionNodeDataType.And:
                case RegionNodeDataType.Or:
                case RegionNodeDataType.Xor:
                case RegionNodeDataType.Exclude:
                case RegionNodeDataType.Complement:

                    // The left child is read before the right, matching their order in the data;
                    // both must succeed or the combined node is null.
                    RegionNode leftNode = ReadRegionNode(ref b);

                    RegionNode rightNode = ReadRegionNode(ref b);

                    if (leftNode != null && rightNode != null)
                        rNode = new RegionNode(leftNode.BoundPoints, rightNode.BoundPoints, nodeType);
                    else
                        rNode = null;
                    break;
            }

            return rNode;
        }
    }

    internal class RegionNode
    {
        internal RegionNodeDataType NodeType;

        internal PointF[][] BoundPoints;

        internal RegionNode(RectangleF rect)
        {
            // A rectangle becomes a single polygon made of its corner points.
            BoundPoints = new PointF[1][] { PdfHelpers.ToCornerPoints(rect) };

            NodeType = RegionNodeDataType.Rect;
        }

        internal RegionNode(PointF[][] boundPoints)
        {
            BoundPoints = boundPoints;

            NodeType = RegionNodeDataType.Path;
        }

        internal RegionNode(PointF[][] leftNodePoints, PointF[][] rightNodePoints,
            RegionNodeDataType nodeType)
        {
            NodeType = nodeType;

            bool needExchange = false;

            // ToClipType maps the node type to a clipper operation and reports whether the two
            // operands must be swapped, which ClipNodes then applies.
            ClipType clipType = PdfHelpers.ToClipType(nodeType, out needExchange);

            BoundPoints = PdfHelpers.ClipNodes(PdfHelpers.ToIntPolygons(leftNodePoints),
                PdfHelpers.ToIntPolygons(rightNodePoints), clipType, needExchange);

        }

        /// <summary>
        /// Used for Infinite and Empty, which keep BoundPoints null.
        /// </summary>
        internal RegionNode(RegionNodeDataType nodeType)
        {
            NodeType = nodeType;
        }
    }
}
