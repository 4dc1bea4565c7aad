/*
 * Draws a rectangle with rounded corners by building a closed path of four straight sides and four
 * corner curves, then writing that path through the builder. CreateRoundRectangle can also be
 * called on its own to get the path. à55 closes the path, sets GraphicsMode.None and writes it,
 * wrapped in a marked-content sequence when builder.à1216 is set.
 */
namespace solroRio.PDFWriter.Graphics
{
    /// <summary>
    /// Represents a rectangle that uses a certain pen for drawing.
    /// </summary>
    public class RoundRectanglePath : GraphicsElement
    {
        private float m_x;
        private float m_y;
        private float m_width;
        private float m_height;
        private float m_edgeRadiusX;
        private float m_edgeRadiusY;

        /// <summary>
        /// Initializes a new instance of the <see cref="RoundRectanglePath"/> class.
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="name">Name of the element.</param>
        public RoundRectanglePath(float x, float y,
                                 float width, float height,
                                 float edgeRadiusX, float edgeRadiusY,
                                 string name)
        {
            m_x = x;
            m_y = y;

            m_width = width;
            m_height = height;

            m_edgeRadiusX = edgeRadiusX;
            m_edgeRadiusY = edgeRadiusY;
            base.Name = name;

        }

        /// <summary>
        /// Gets or sets the X coordinate.
        /// </summary>
        public float X
        {
            get
            {
                return m_x;
            }

            set
            {
                m_x = value;
            }
        }

        /// <summary>
        /// Gets or sets the Y cooridinate.
        /// </summary>
        public float Y
        {
            get
            {
                return m_y;
            }

            set
            {
                m_y = value;
            }
        }

        /// <summary>
        /// Gets or sets the Width.
        /// </summary>
        public float Width
        {
            get
            {
                return m_width;
            }

            set
            {
                m_width = value;
            }
        }

        /// <summary>
        /// Gets or sets the Height.
        /// </summary>
        public float Height
        {
            get
            {
                return m_height;
            }

            set
            {
                m_height = value;
            }
        }

        /// <summary>
        /// Gets or sets the EdgeRadiusX.
        /// </summary>
        public float EdgeRadiusX
        {
            get
            {
                return m_edgeRadiusX;
            }

            set
            {
                m_edgeRadiusX = value;
            }
        }

        /// <summary>
        /// Gets or sets the EdgeRadiusY.
        /// </summary>
        public float EdgeRadiusY
        {
            get
            {
                return m_edgeRadiusY;
            }

            set
            {
                m_edgeRadiusY = value;
            }
        }

        internal override void à55(ref à88 builder, ref à14 content)
        {
            // When builder.à1216 is set, builder.structured stays true while the path is written
            // between /Artifact BMC and EMC, and is set back to false afterward.
            bool enableIncTagging = builder.à1216;
            if (enableIncTagging)
            {
                builder.structured = true;
                content.WriteLine("/Artifact BMC");
            }
            // The path is built from the raw m_x and m_y rather than from builder.à489 values, and
            // is written through the same builder and content.
            PathElement path = CreateRoundRectangle(m_x, m_y, m_width, m_height, m_edgeRadiusX, m_edgeRadiusY);
            path.ClosePath = true;
            path.GraphicsMode = solroRio.PDFWriter.GraphicsMode.None;
            path.à55(ref builder, ref content);
            if (enableIncTagging)
            {
                content.WriteLine("EMC");
                builder.structured = false;
            }
        }

        /// <summary>
        /// 创建RoundRectange
        /// </summary>
        public static PathElement CreateRoundRectangle(float left, float top, float width,
            float height, float edgeRadiusX, float edgeRadiusY)
        {
            float pointX = left;
            float pointY = top;

            // These are the lengths of the straight sides once both corners are removed. For
            // example, width 100, height 60 and radii 10 give 80 and 40, and a radius equal to
            // half a side gives a side of zero length.
            float tempX = width - 2 * edgeRadiusX;
            float tempY = height - 2 * edgeRadiusY;

            pointY += edgeRadiusY;

            // Tracing that example from left 0, top 0: the path starts at (0,10), runs to (0,50),
            // curves to (10,60), lines to (90,60), curves to (100,50), lines to (100,10), curves
            // to (90,0), lines to (10,0) and curves back to (0,10).
            PathElement path_element = new PathElement(pointX, pointY);

            pointY += tempY;
            path_element.SubPaths.Add(new LineSubPath(pointX, pointY));

            pointY += edgeRadiusY;

            // Each CurveToSubPath gets the curve's end point and, through old_x and old_y, the
            // corner point it rounds; here that corner is (left, top + height).
            float old_x = pointX;
            float old_y = pointY;
            pointX += edgeRadiusX;

            path_element.SubPaths.Add(new CurveToSubPath(pointX, pointY, old_x, old_y));
            pointX += tempX;
            path_element.SubPaths.Add(new LineSubPath(pointX, pointY));

            pointX += edgeRadiusX;
            old_x = pointX;
            old_y = pointY;

            // From here y decreases, so the right side is traced back toward top. The last curve
            // ends at the start point (left, top + edgeRadiusY), which closes the outline.
            pointY -= edgeRadiusY;
            path_element.SubPaths.Add(new CurveToSubPath(pointX, pointY, old_x, old_y));
            pointY -= tempY;
            path_element.SubPaths.Add(new LineSubPath(pointX, pointY));
            pointY -= edgeRadiusY;
            old_x = pointX;
            old_y = pointY;
            pointX -= edgeRadiusX;
            path_element.SubPaths.Add(new CurveToSubPath(pointX, pointY, old_x, old_y));
            pointX -= tempX;
            path_element.SubPaths.Add(new LineSubPath(pointX, pointY));
            pointX -= edgeRadiusX;
            old_x = pointX;
            old_y = pointY;
            pointY += edgeRadiusY;
            path_element.SubPaths.Add(new CurveToSubPath(pointX, pointY, old_x, old_y));
            return path_element;
        }
    }
}
