/*
 * Adapts a CachedReport to the HTML export's ImageSource: each image is delegated to the report's
 * GetImageSource with the stored base URL, and an empty string comes back when the report or base
 * URL is missing.
 */
using solroRio.DataReports.HTMLExport;
using System.Drawing;
namespace solroRio.DataReports.Web
{
    internal sealed class CachedReportImageSource : ImageSource
    {
        private CachedReport _report;
        private string _baseUrl;
        internal CachedReportImageSource(CachedReport report, string baseUrl)
        {
            this._report = report;
            this._baseUrl = baseUrl;
        }
        public override string GetSource(Image image)
        {
            if (this._report != null && !WebHelper.IsNullOrEmpty(this._baseUrl))
            {
                return this._report.GetImageSource(image, this._baseUrl);
            }
            return string.Empty;
        }
    }
}
