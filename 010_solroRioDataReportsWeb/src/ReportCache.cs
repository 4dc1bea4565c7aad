using System.Collections;
using System.Drawing;

namespace solroRio.DataReports.Web
{

    /// <summary>
    /// Summary description for ReportCache.
    /// </summary>
    public class ReportCache {
        /// <summary>
        /// A generated report stored in the cache under its token, together with the images
        /// rendered for it.
        /// </summary>
        private jaldeRel report;
        private string token;
        private Hashtable images;
        private string iExportSystem;

        internal IExportSystem exportHandler;

        internal ReportCache(jaldeRel report, string token, string iExportSystem) {
            this.report = report;
            this.token = token;
            this.images = new Hashtable();
            this.iExportSystem = iExportSystem;
        }

        internal jaldeRel Report {
            get { return report; }
        }

        internal string Token {
            get { return token; }
        }

        internal Hashtable Images {
            get { return images; }
        }

        internal string ExportSystem {
            get { return this.iExportSystem; }
        }

        internal string BuildImageUrl(Image image, string baseURL) {
            if (image == null)
                return "";

            // Images are keyed by their hash code, so the same Image object is encoded only once
            // per render. The key is only as unique as GetHashCode.
            string imageID = image.GetHashCode().ToString();
            if (images[imageID] == null)
                images.Add(imageID, Helper.ToPngBytes(image));
            // The separator is written as "&amp;" because the URL is placed into HTML. The
            // dr_Image value carries the report token and the image key, separated by "|".
            return baseURL + "&amp;dr_Image=" + token + "|" + imageID;

        }

        internal void ClearImages() {
            this.images.Clear();
        }
    }


}
