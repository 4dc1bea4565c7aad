/*
 * Renders the cached report whose token is ReportID, sending images through GetImageUrl so they
 * are stored in that report's image table and linked from baseURL.
 */
using System.Web;
using System.Web.Caching;
using System.Drawing;

namespace solroRio.DataReports.Web
{
    public class ReportPageRenderer : ReportViewerBase
    {
        private ReportCache dataReport;
        private string baseURL;

        public string GetImageUrl(Image img)
        {
            return this.dataReport.BuildImageUrl(img, this.baseURL);
        }

        internal string RenderReport(string ReportID, int GenerateType, string baseURL)
        {
            if (ViewerUtilities.IsEmptyString(ReportID))
                return ReportViewerBase.etText + "ReportID Not Specified.";

            // Null for unknown or already swept tokens; a successful read also refreshes the
            // entry's sliding expiry.
            this.dataReport = (ReportCache)CacheStore.Instance[ReportID];
            this.baseURL = baseURL;
            if (this.dataReport == null)
            {
                return ReportViewerBase.etText + "No Report Specified.";
            }

            // Drops images kept from earlier renders.
            this.dataReport.ClearImages();
            return GenerateReport(dataReport.Report.Document, GenerateType, new ImageUrlCallback(GetImageUrl), false, true);
        }
    }
}
