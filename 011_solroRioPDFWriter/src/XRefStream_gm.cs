/*
 * Cross-reference entry flagged as a cross-reference stream entry, carrying a parent index and a
 * flag for whether it is written to the cross-reference table.
 */
namespace solroRio.PDFWriter
{
    internal class XRefStream_gm : XRef_gm
    {
        private int _parentIdx_pm;
        private bool _isWriteToXRefTable_pm = false;

        /// <summary>
        /// The default entry has offset, generation, parent index and newByteOffset_gm all set to
        /// -1.
        /// </summary>
        internal XRefStream_gm() : this(-1, -1)
        {
            newByteOffset_gm = -1;
            _isWriteToXRefTable_pm = false;
        }

        internal XRefStream_gm(int offset_pm, int genNum_pm)
            : base(offset_pm, genNum_pm)
        {
            parentIdx_gm = -1;
            isXRefStream_gm = true;
            _isWriteToXRefTable_pm = false;
        }

        /// <summary>
        /// The generation is always 0 here and the table-write flag keeps its field default of
        /// false.
        /// </summary>
        internal XRefStream_gm(int parentIdx_pm, int offset_pm, int genNum_pm)
            : base(offset_pm, 0)
        {
            parentIdx_gm = parentIdx_pm;
            isXRefStream_gm = true;
        }

        internal override bool IsWriteToXRefTable
        {
            get
            {
                return _isWriteToXRefTable_pm;
            }
            set
            {
                _isWriteToXRefTable_pm = value;
            }
        }
    }
}
