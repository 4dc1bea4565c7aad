/*
 * Serves report images through application state: each image is saved to bytes, stored in
 * Page.Application under a key built from the image and its byte length, and referenced by a URL
 * back to the current page with a dr_img parameter.
 */
using solroRio.DataReports.HTMLExport;
using System.Drawing;
using System.Web.UI;
namespace solroRio.DataReports.Web
{
    internal sealed class PageImageSource : ImageSource
    {
        private Page _page;
        private string _pageName;
        internal PageImageSource(Page page)
        {
            this._page = page;
            this._pageName = PageNameHelper.GetPageName(this._page.Request);
        }
        public override string GetSource(Image image)
        {
            if (image == null)
            {
                return "";
            }
            byte[] data = ImageSource.SaveToArray(image);
            string imageKey = Helper.a190(image, data.Length);
            // The first bytes stored for a key are kept; later images with that key reuse them.
            if (this._page.Application[imageKey] == null)
            {
                this._page.Application[imageKey] = data;
            }
            return string.Format("{0}?dr_img={1}", this._pageName, imageKey);
        }
    }
}
