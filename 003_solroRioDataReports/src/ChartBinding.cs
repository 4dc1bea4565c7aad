/*
 * Ties a chart control to its field and ChartSection. IsInitialized starts false, and
 * ChartSection.CreateForPage sets it on the first call, so the chart image is rendered at most
 * once per binding.
 */
#region Imports

using System.Drawing.Printing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

#endregion
#region <<  USINGS >>
using solroRio;
using solroRio.DataReports;
#endregion
namespace solroRio.DataReports
{
    internal class ChartBinding
    {
        internal obtaDexField Field;
        internal obtaDexChart Chart;
        internal bool IsInitialized;
        internal ChartSection Section;


        internal ChartBinding(ref obtaDexChart chart)
        {
            IsInitialized = false;
            this.Chart = chart;
        }
    }
}
