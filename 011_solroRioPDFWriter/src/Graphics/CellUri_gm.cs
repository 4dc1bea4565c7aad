/*
 * Table-cell content that holds display text together with a link target. Value_gm and Text_gm
 * both return the text, and the target is read separately through Uri_gm.
 */
namespace solroRio.PDFWriter.Graphics
{
    class CellUri_gm : CellContent_gm
    {
        string _text_pm;

        string _uri_pm;

        internal CellUri_gm(string text_pm, string uri_pm) : base(CellData_gm.Uri_gm)
        {
            _text_pm = text_pm;
            _uri_pm = uri_pm;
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

        internal string Uri_gm
        {
            get
            {
                return _uri_pm;
            }
        }
    }
}
