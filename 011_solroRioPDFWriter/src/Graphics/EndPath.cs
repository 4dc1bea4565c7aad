namespace solroRio.PDFWriter.Graphics
{
    /// <summary>
    /// Ends drawing operation.
    /// </summary>
    public class EndPath : GraphicsElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EndPath"/> class.
        /// </summary>
        public EndPath()
        {

        }

        internal override void à55(ref à88 builder, ref à14 content)
        {
            // Restores the graphics state and saves it again, which resets pen and fill settings
            // for the elements that follow.
            content.WriteLine(" Q q ");
        }
    }
}
