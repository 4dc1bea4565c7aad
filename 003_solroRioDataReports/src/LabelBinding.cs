/*
 * Holds a label control with its field and LabelSection; the constructor sets only the label.
 */
using System.Drawing.Printing;
using solroRio.DataReports;

namespace solroRio.DataReports
{
    internal class LabelBinding
    {
        internal obtaDexField Field;
        internal obtaDexLabel Label;
        internal LabelSection Item;

        internal LabelBinding(ref obtaDexLabel label)
        {
            this.Label = label;
        }
    }
}
