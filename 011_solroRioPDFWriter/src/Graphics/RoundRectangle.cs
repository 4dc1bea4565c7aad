namespace solroRio.PDFWriter.Graphics {
    /// <summary>
    /// The RoundRectangle is a path element with a single rounded rectangle without starting
    /// a new subpath and closed by default; with the current nonstroking color it is filled
    /// and stroked with the current stroking color.
    /// </summary>
    public class RoundRectangle : RoundRectanglePath {
        private PDFColor fillColor;
        private PDFColor lineColor;
        private LineStyle lineStyle;
        private float lineWidth;
        private GraphicsMode graphicsMode;

        /// <summary>
        /// Creates and initializes a rounded rectangle with the specified
        /// the width and height. The x-y coordinates specify the upper
        /// left corner of the rounded rectangle with the given radii.
        /// </summary>
        /// <param name="x">x-axis coordinate of start point of this rounded rectangle</param>
        /// <param name="y">y-axis coordinate of start point of this rounded rectangle</param>
        /// <param name="width">with of this rounded rectangle</param>
        /// <param name="height">height of this rounded rectangle</param>
        /// <param name="edgeRadius">radius of rounded corners</param>
        /// <param name="linewidth">width of line</param>
        /// <param name="linestyle">line style of line</param>
        /// <param name="linecolor">PDFColor of line</param>
        /// <param name="fillcolor">PDFColor to fill elipse</param>
        /// <param name="mode">fill/stroke</param>
        public RoundRectangle(float x,float y,float width,float height,
                              float edgeRadius,
                              float linewidth,LineStyle linestyle,
                              PDFColor linecolor,PDFColor fillcolor,
                              GraphicsMode mode,string name) :
                base(x,y,width,height,edgeRadius,edgeRadius,name) {

            lineWidth=linewidth;
            lineStyle=linestyle;
            fillColor=fillcolor;
            lineColor=linecolor;
            graphicsMode=mode;
        }

        /// <summary>
        /// Color to fill a rounded rectangle.
        /// </summary>
        public PDFColor FillColor {
            get { return fillColor; }
            set { fillColor=value; }
        }

        /// <summary>
        /// Line width for border of rounded rectangle.
        /// </summary>
        public float LineWidth {
            get { return lineWidth; }
            set { lineWidth=value; }
        }

        /// <summary>
        /// Color of line for border of rounded rectangle.
        /// </summary>
        public PDFColor LineColor {
            get { return lineColor; }
            set { lineColor=value; }
        }

        /// <summary>
        /// PDFLine style for border of rounded rectangle.
        /// </summary>
        public LineStyle LineStyle {
            get { return lineStyle; }
            set { lineStyle=value; }
        }

        internal override void à55(ref à88 moduleList,ref à14 writer) {
            // The flag is read once, so the closing EMC always matches the opening BMC even if the
            // module list changes while the path is written.
            bool tagArtifacts=moduleList.à1216;
            if(tagArtifacts) {
                // The structured flag stays set while the path is written, so that output is
                // treated as part of this artifact block.
                moduleList.structured=true;
                // In tagged documents the rectangle is marked as decoration, so assistive tools
                // skip it.
                writer.WriteLine("/Artifact BMC");
            }

            // The same radius is used on both axes, which gives circular corners. For example, an
            // edge radius of 5 gives a 5 by 5 corner.
            PathElement pathelement=CreateRoundRectangle( X,Y,Width,Height,EdgeRadiusX, EdgeRadiusY);

            pathelement.FillColor=fillColor;
            pathelement.LineColor=lineColor;
            pathelement.LineStyle=lineStyle;
            pathelement.LineWidth=lineWidth;
            // Closing the path makes the outline end where it began, so no corner is left open
            // when it is stroked.
            pathelement.ClosePath=true;
            pathelement.GraphicsMode=graphicsMode;
            // The fill and stroke settings are copied onto a fresh path each time it is written,
            // so changes to the properties between writes take effect.
            pathelement.à55(ref moduleList,ref writer);

            if(tagArtifacts) {
                // EMC closes only the BMC opened above, which keeps the marked-content operators
                // balanced.
                writer.WriteLine("EMC");
                moduleList.structured=false;
            }
        }
    }
}
