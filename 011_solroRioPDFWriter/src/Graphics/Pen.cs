namespace solroRio.PDFWriter.Graphics {
    /// <summary>
    /// With the Pen class you define a graphics state that will propagate
    /// to subsequent graphical elements (this has the same effect as using
    /// setlinewidth or setlinecap in Ghostscript).
    /// </summary>
    public class Pen : GraphicsElement {
        private PDFColor lineColor;
        private LineStyle lineStyle;
        private float lineWidth;

        /// <summary>
        /// Creates and initializes this Pen with the specified line width, style and color.
        /// </summary>
        public Pen(float linewidth, LineStyle linestyle, PDFColor linecolor,string name) {
            lineWidth=linewidth;
            lineStyle=linestyle;
            lineColor=linecolor;
            Name=name;
        }

        /// <summary>
        /// PDFColor of the line.
        /// </summary>
        public PDFColor LineColor {
            get { return lineColor; }
            set { lineColor=value; }
        }

        /// <summary>
        /// Defines how stroked lines are presented.
        /// </summary>
        public LineStyle LineStyle {
            get { return lineStyle; }
            set { lineStyle=value; }
        }

        /// <summary>
        /// The width of stroked lines in points (1 point=1/72 inch).
        /// </summary>
        public float LineWidth {
            get { return lineWidth; }
            set { lineWidth=value; }
        }

        /// <summary>
        /// The width, colour and style are handed on together as the new graphics state, and later
        /// elements draw with them until a restore.
        /// </summary>
        internal override void à55(ref à88 moduleList,ref à14 writer) {
            // A pen writes no shape of its own. It only changes the state that later drawing
            // elements inherit.
            à93(lineWidth,lineColor,lineStyle,ref moduleList,ref writer);
        }
    }

}
