/*
 * Pairs a label with a field slot; the constructor sets only the label.
 */
using System.Windows.Forms;

namespace solroRio.DataReports
{
    internal class LabelData
    {
        internal obtaDexField Field;
        internal obtaDexLabel Label;
        internal LabelData(ref obtaDexLabel lb)
        {
            Label = lb;
        }
    }
}
