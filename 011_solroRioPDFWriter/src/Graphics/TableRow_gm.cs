/*
 * Cell content for tables. The base records which kind of data a cell holds and returns null for
 * both value and text. The text subclass tags itself as text and returns its string for both.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Graphics
{
    class CellContent_gm
    {
        CellData_gm _celldata_pm;

        /// <summary>
        /// The kind is fixed at construction, with each subclass passing its own CellData_gm value
        /// to this constructor.
        /// </summary>
        internal CellContent_gm(CellData_gm celldata_pm)
        {
            _celldata_pm = celldata_pm;
        }

        internal CellData_gm CellData_gm
        {
            get
            {
                return _celldata_pm;
            }
        }

        internal virtual object Value_gm
        {
            get
            {
                return null;
            }
        }

        internal virtual string Text_gm
        {
            get
            {
                return null;
            }
        }
    }

    class CellText_gm : CellContent_gm
    {
        string _text_pm;

        internal CellText_gm(string text_pm) : base(CellData_gm.Text_gm)
        {
            _text_pm = text_pm;
        }

        internal override object Value_gm
        {
            get
            {
                return _text_pm;
            }
        }

        internal override string Text_gm
        {
            get
            {
                return _text_pm;
            }
        }
    }
}
