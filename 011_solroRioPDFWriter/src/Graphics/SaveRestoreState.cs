namespace solroRio.PDFWriter.Graphics {
    /// <summary>Saves the state of the graphics.</summary>
    /// <!--
    /// Saves the state of the graphics,late to restore it back (this should
    /// be used after/before any changes of the graphics state.
    /// -->
    public class SaveState : GraphicsElement {

        /// <summary>
        /// Creates a new SaveState mark.
        /// </summary>
        public SaveState() {}

        /// <summary>
        /// Every "q" must be matched by a later "Q" in the same content stream, or the saved state
        /// stack is left unbalanced.
        /// </summary>
        internal override void à55(ref à88 moduleList,ref à14 writer) {
            writer.WriteLine("q ");
            // Records the save in the module list so that a RestoreState can tell whether a
            // matching save exists.
            moduleList.à284();
        }
    }

    /// <summary>
    /// Restores back to the last save of the graphics' state.
    /// </summary>
    public class RestoreState : GraphicsElement {

        /// <summary>
        /// Creates a new RestoreState mark.
        /// </summary>
        public RestoreState() {}

        internal override void à55(ref à88 moduleList,ref à14 writer) {
            // With no recorded save, nothing is written, so an unmatched restore never emits a
            // stray "Q".
            if(moduleList.à1354.Count>0) {
                writer.WriteLine("Q ");
                // Pops the save record to keep the recorded depth equal to the number of open "q"
                // operators.
                moduleList.à278();
            }
        }
    }
}
