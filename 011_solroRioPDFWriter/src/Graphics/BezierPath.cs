namespace solroRio.PDFWriter.Graphics
{
    /// <summary>
    /// Represents a Bezier path that uses a certain pen for drawing.
    /// </summary>
    public class BezierPath : GraphicsElement
    {
        private float m_x1;
        private float m_y1;

        private float m_x2;
        private float m_y2;

        private float m_x3;
        private float m_y3;

        private float m_x4;
        private float m_y4;

        /// <summary>
        /// Initializes a new instance of the <see cref="BezierPath"/> class.
        /// </summary>
        /// <param name="x1">The first x coordinate.</param>
        /// <param name="y1">The first y coordinate.</param>
        /// <param name="x2">The second x coordinate.</param>
        /// <param name="y2">The second y coordinate.</param>
        /// <param name="x3">The third x coordinate.</param>
        /// <param name="y3">The third y coordinate.</param>
        /// <param name="x4">The fourth x coordinate.</param>
        /// <param name="y4">The fourth y coordinate.</param>
        public BezierPath(float x1, float y1,
                         float x2, float y2,
                         float x3, float y3,
                         float x4, float y4,
                         string name)
        {
            m_x1 = x1;
            m_y1 = y1;

            m_x2 = x2;
            m_y2 = y2;

            m_x3 = x3;
            m_y3 = y3;

            m_x4 = x4;
            m_y4 = y4;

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
        /// Gets or sets the third x coordinate.
        /// </summary>
        public float X3
        {
            get
            {
                return m_x3;
            }

            set
            {
                m_x3 = value;
            }
        }

        /// <summary>
        /// Gets or sets the fourth x coordinate.
        /// </summary>
        public float X4
        {
            get
            {
                return m_x4;
            }

            set
            {
                m_x4 = value;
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

        /// <summary>
        /// Gets or sets the third y coordinate.
        /// </summary>
        public float Y3
        {
            get
            {
                return m_y3;
            }

            set
            {
                m_y3 = value;
            }
        }

        /// <summary>
        /// Gets or sets the fourth y coordinate.
        /// </summary>
        public float Y4
        {
            get
            {
                return m_y4;
            }

            set
            {
                m_y4 = value;
            }
        }

        internal override void à55(ref à88 builder, ref à14 content)
        {
            // With automatic tagging, the curve is wrapped as an artifact so it stays out of the
            // structure tree. The structured flag is set only between BMC and EMC.
            bool enableIncTagging = builder.à1216;

            if (enableIncTagging)
            {
                builder.structured = true;
                content.WriteLine("/Artifact BMC");
            }
            // All y values are flipped into PDF's upward y axis.
            float y1 = builder.à489(m_y1);
            float y2 = builder.à489(m_y2);
            float y3 = builder.à489(m_y3);
            float y4 = builder.à489(m_y4);


            // NoMove continues the current subpath from the previous element's end point, so (x1,
            // y1) is skipped.
            if (!base.NoMove)
            {
                à17(content, m_x1, y1);
            }

            // Points 2 and 3 are the control points and point 4 is the end point of a cubic
            // Bézier.
            à19(content, m_x2, y2, m_x3, y3, m_x4, y4);

            if (enableIncTagging)
            {
                content.WriteLine("EMC");
                builder.structured = false;
            }
        }
    }
}
