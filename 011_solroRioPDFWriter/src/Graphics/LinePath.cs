namespace solroRio.PDFWriter.Graphics
{
    /// <summary>
    /// Represents a line that uses a certain pen for drawing.
    /// </summary>
    public class LinePath : GraphicsElement
    {
        private float m_x1;
        private float m_y1;



        private float m_x2;
        private float m_y2;

        /// <summary>
        /// Initializes a new instance of the <see cref="LinePath"/> class.
        /// </summary>
        /// <param name="x1">The first x coordinate.</param>
        /// <param name="y1">The first y coordinate.</param>
        /// <param name="x2">The second x coordinate.</param>
        /// <param name="y2">The second y coordinate.</param>
        /// <param name="name">Name of the element.</param>
        public LinePath(float x1, float y1,
                       float x2, float y2, string name)
        {
            m_x1 = x1;
            m_y1 = y1;

            m_x2 = x2;
            m_y2 = y2;
            base.Name = name;

        }

        /// <summary>
        /// Gets or sets the first x coordinate.
        /// </summary>
        public float X1
        {
            get
            {
                return m_x1;
            }

            set
            {
                m_x1 = value;
            }
        }

        /// <summary>
        /// Gets or sets the second x coordinate.
        /// </summary>
        public float X2
        {
            get
            {
                return m_x2;
            }

            set
            {
                m_x2 = value;
            }
        }

        /// <summary>
        /// Gets or sets the first y coordinate.
        /// </summary>
        public float Y1
        {
            get
            {
                return m_y1;
            }

            set
            {
                m_y1 = value;
            }
        }

        /// <summary>
        /// Gets or sets the second y coordinate.
        /// </summary>
        public float Y2
        {
            get
            {
                return m_y2;
            }

            set
            {
                m_y2 = value;
            }
        }

        internal override void à55(ref à88 builder, ref à14 content)
        {
            // With automatic tagging, the line is marked as an artifact and kept out of the
            // structure tree.
            bool enableIncTagging = builder.à1216;
            if (enableIncTagging)
            {
                builder.structured = true;
                content.WriteLine("/Artifact BMC");
            }

            float y1 = builder.à489(m_y1);
            float y2 = builder.à489(m_y2);


            // With NoMove, the line continues from the current point instead of starting at (x1,
            // y1).
            if (!base.NoMove)
            {
                à17(content, m_x1, y1);
            }

            // Only the path is built here; stroking depends on the pen set elsewhere.
            à18(content, m_x2, y2);
            if (enableIncTagging)
            {
                content.WriteLine("EMC");
                builder.structured = false;
            }

        }
    }
}
