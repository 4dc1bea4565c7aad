namespace solroRio.PDFWriter.Graphics
{
    /// <summary>
    /// Represents a rectangle that uses a certain pen for drawing.
    /// </summary>
    public class RectanglePath : GraphicsElement
    {
        private float m_x;
        private float m_y;
        private float m_width;
        private float m_height;

        /// <summary>
        /// Initializes a new instance of the <see cref="RectanglePath"/> class.
        /// </summary>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="name">Name of the element.</param>
        public RectanglePath(float x, float y,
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

        /// <summary>
        /// No artifact tagging happens here, unlike the other shapes.
        /// </summary>
        internal override void à55(ref à88 builder, ref à14 content)
        {
            // Only the top y is flipped. How height is applied after flipping depends on Rect.
            float invert_y = builder.à489(m_y);

            à273(content, m_x, invert_y, m_width, m_height);
        }
    }
}
