/*
 * Read-only value type holding four numbers set once in the constructor and exposed through
 * getters. The struct's default value has all four at zero. GlyphOffset_gm is stored as a 32-bit
 * int, while the other three are 16-bit.
 */
namespace solroRio.PDFWriter
{
	internal struct SubHeader_gm
    {
        #region Constructors and Finalizers
        /// <summary>
        /// Stores the arguments unchanged; no range or consistency check is made between them.
        /// </summary>
        internal SubHeader_gm(ushort firstCode_pm, ushort entryCount_pm, short idDelta_pm, int glyphOffset_pm)
        {
            _firstCode_pm = firstCode_pm;
            _entryCount_pm = entryCount_pm;
            _idDelta_pm = idDelta_pm;
            _glyphOffset_pm = glyphOffset_pm;

        } 
        #endregion

        #region Properties
        internal ushort FirstCode_gm
        {
            get { return _firstCode_pm; }
        }

        internal ushort EntryCount_gm
        {
            get { return _entryCount_pm; }
        }

        internal short IdDelta_gm
        {
            get { return _idDelta_pm; }
        }
        
        internal int GlyphOffset_gm
        {
            get { return _glyphOffset_pm; }
        } 
        #endregion

        #region Vars
        private int _glyphOffset_pm;
        private ushort _firstCode_pm;
        private ushort _entryCount_pm;
        private short _idDelta_pm; 
        #endregion
    }
}
