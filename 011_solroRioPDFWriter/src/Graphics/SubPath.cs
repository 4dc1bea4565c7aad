namespace solroRio.PDFWriter.Graphics {
    /// <summary>
    /// The SubPath classes are used to build complex PathElements
    /// with moves to different coordinates and Arcs and Beziers.
    /// </summary>
    public abstract class SubPath {

        /// <summary>
        /// Creates a new SubPath (this should only be invoked
        /// before PathElement creation).
        /// </summary>
        public SubPath() {}

        /// <summary>
        /// Does nothing by default, so a segment that doesn't override this writes no output into
        /// the content stream.
        /// </summary>
        internal virtual void à55(ref à88 moduleList,ref à14 writer) {}
    }
}
