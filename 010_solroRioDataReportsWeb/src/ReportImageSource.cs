/*
 * Supplies image URLs for HTML rendered from a cached report by passing each image and the base
 * URL to the report's BuildImageUrl. With no report or an empty base it returns an empty string
 * instead.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using System.Drawing;
using System.Drawing.Imaging;


using solroRio.DataReports.HTMLExport;

namespace solroRio.DataReports.Web
{
    #region Web Component

    #region ReportImageSource class
    internal class ReportImageSource : ImageSource
    {
        private ReportCache document;
        private string imgUri;

        internal ReportImageSource(ReportCache document, string imgUri)
        {
            this.document = document;
            this.imgUri = imgUri;
        }

        public override string GetSource(Image image)
        {
            if (document != null && !ViewerUtilities.IsEmptyString(imgUri))
            {
                return document.BuildImageUrl(image, imgUri);
            }
            return "";
        }
    }
    #endregion

    #endregion

}
