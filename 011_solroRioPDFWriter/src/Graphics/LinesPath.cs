using System.Drawing;

namespace solroRio.PDFWriter.Graphics
{
    /// <summary>
    /// Represents lines that use a certain pen for drawing.
    /// </summary>
    public class LinesPath : GraphicsElement
    {
        private PointF[] m_points;

        /// <summary>
        /// Initializes a new instance of the <see cref="LinesPath"/> class.
        /// </summary>
        /// <param name="points">The points.</param>
        public LinesPath(PointF[] points, string name)
        {
            m_points = points;
            base.Name = name;
        }

        /// <summary>
        /// Gets or sets the points.
        /// </summary>
        public PointF[] Points
        {
            get
            {
                return m_points;
            }

            set
            {
                m_points = value;
            }
        }

        internal override void à55(ref à88 builder, ref à14 content)
        {
            bool enableIncTagging = builder.à1216;
            // With automatic tagging, the lines are marked as an artifact and kept out of the
            // structure tree.
            if (enableIncTagging)
            {
                builder.structured = true;
                content.WriteLine("/Artifact BMC");
            }

            // Needs at least one point; an empty array throws here. A single point produces only a
            // move.
            PointF p = m_points[0];
            float y = builder.à489(p.Y);

            if (!base.NoMove)
            {
                à17(content, p.X, y);
            }

            // Each following point adds a connected segment, making one open polyline.
            for (int i = 1; i < m_points.Length; i++)
            {
                p = m_points[i];
                y = builder.à489(p.Y);

                à18(content, p.X, y);
            }
            if (enableIncTagging)
            {
                content.WriteLine("EMC");
                builder.structured = false;
            }
        }
    }
}
