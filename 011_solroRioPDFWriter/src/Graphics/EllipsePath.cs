namespace solroRio.PDFWriter.Graphics
{
    /// <summary>
    /// Represents a Ellipse that uses a certain pen for drawing.
    /// </summary>
    public class EllipsePath : GraphicsElement
    {
        private float m_x;
        private float m_y;
        private float m_width;
        private float m_height;

        /// <summary>
        /// Initializes a new instance of the <see cref="EllipsePath"/> class.
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        /// <param name="width">The width of the ellipse.</param>
        /// <param name="height">The height of the ellipse.</param>
        public EllipsePath(float x, float y,
                         float width, float height, string name)
        {
            m_x = x;
            m_y = y;
            m_width = width;
            m_height = height;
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
            // The bounding box is turned into centre and radii. For example, x=10, y=20, width 40,
            // height 30 gives centre (30, 35) before flipping, with radii 20 and 15.
            var radiusX = m_width / 2;
            var radiusY = m_height / 2;
            var x = m_x + radiusX;
            // The centre is flipped, not the top edge, so the ellipse keeps its place inside the
            // box.
            var y = builder.à489(m_y + radiusY);

            Ellipse(ref content, x, y, radiusX, radiusY, solroRio.PDFWriter.GraphicsMode.None);
            if (enableIncTagging)
            {
                content.WriteLine("EMC");
                builder.structured = false;
            }

        }
    }
}
