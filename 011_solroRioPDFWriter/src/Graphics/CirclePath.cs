namespace solroRio.PDFWriter.Graphics
{
    /// <summary>
    /// Represents a circle that uses a certain pen for drawing.
    /// </summary>
    public class CirclePath : GraphicsElement
    {
        private float m_x;
        private float m_y;
        private float m_radiusX;
        private float m_radiusY;

        /// <summary>
        /// Initializes a new instance of the <see cref="CirclePath"/> class.
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        /// <param name="radiusX">The radiusX of the circle.</param>
        /// <param name="radiusY">The radiusY of the circle.</param>
        /// <param name="name">Name of the element.</param>
        public CirclePath(float x, float y,
                         float radiusX, float radiusY, string name)
        {
            m_x = x;
            m_y = y;
            m_radiusX = radiusX;
            m_radiusY = radiusY;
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
        /// Gets or sets the X Radius.
        /// </summary>
        public float RadiusX
        {
            get
            {
                return m_radiusX;
            }

            set
            {
                m_radiusX = value;
            }
        }

        /// <summary>
        /// Gets or sets the Y Radius.
        /// </summary>
        public float RadiusY
        {
            get
            {
                return m_radiusY;
            }

            set
            {
                m_radiusY = value;
            }
        }

        internal override void à55(ref à88 builder, ref à14 content)
        {
            // With automatic tagging, the ellipse is marked as an artifact and kept out of the
            // structure tree.
            bool enableIncTagging = builder.à1216;

            if (enableIncTagging)
            {
                builder.structured = true;
                content.WriteLine("/Artifact BMC");
            }
            // (x, y) is the centre. Only y is flipped, and the radii are drawn as given.
            float y1 = builder.à489(m_y);
            Ellipse(ref content, m_x, y1, m_radiusX, m_radiusY, solroRio.PDFWriter.GraphicsMode.None);
            if (enableIncTagging)
            {
                content.WriteLine("EMC");
                builder.structured = false;
            }
        }
    }
}
