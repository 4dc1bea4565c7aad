/*
 * Wraps one line object, stored by the constructor.
 */
using System.Windows.Forms;

namespace solroRio.DataReports
{
    internal class LineData
    {
        internal obtaDexLine Line;
        internal LineData(ref obtaDexLine ln)
        {
            Line = ln;
        }
    }
}
