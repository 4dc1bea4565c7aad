/*
 * Supplies image URLs for HTML export inside an ASP.NET page. Each image's saved bytes go into
 * Application state under a key from Helper.GetHandlerId, stored only when that key is still
 * empty. The returned URL is the page's own file name plus "?dr_img=" and the key. A null image
 * yields an empty string.
 */
using System.Drawing;
 
using System.Web;
using System.Web.UI;
 
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Security.Permissions;
 
using solroRio.DataReports.HTMLExport; 

namespace solroRio.DataReports.Web
{
    #region Web Component

    #region PageImageSource class
    internal class PageImageSource : ImageSource
    {
        private System.Web.UI.Page page;
        private string clientUri;

        internal PageImageSource(System.Web.UI.Page page)
        {
            this.page = page;
            this.clientUri = ViewerUtilities.GetPageName(page.Request);
        }

        public override string GetSource(System.Drawing.Image image)
        {
            if (image == null)
                return "";

            byte[] buffer = ImageSource.SaveToArray(image);

            string cacheId = Helper.GetHandlerId(image, buffer.Length);
            if (page.Application[cacheId] == null)
            {
                page.Application[cacheId] = buffer;
            }

            return string.Format("{0}?dr_img={1}", clientUri, cacheId);
        }
    }
    #endregion

    #endregion

}
