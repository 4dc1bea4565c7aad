using System.Drawing;
using System.IO;
using System.Text;
using solroRio.DataReports.HTMLExport;

namespace solroRio.DataReports.Web
{
    /// <summary>
    /// Gives the URL under which a picture of a rendered page is served.
    /// </summary>
    public delegate string ImageUrlCallback(Image image);

    /// <summary>
    /// Renders one page of a generated report as HTML for pages that show reports themselves (ReportService, the
    /// client-cache mode of drCacheData.axd). A text that starts with etText is an error message, not a page.
    /// </summary>
    public abstract class ReportViewerBase
    {
        public static readonly string etText = "Error: ";

        /// <summary>
        /// The page as HTML (UTF-8 text), its pictures linked through the callback; an htmlFragment is the body's
        /// content only. A page outside the document gives an error text.
        /// </summary>
        protected string GenerateReport(Document document, int page, ImageUrlCallback imageUrl, bool multiPage, bool htmlFragment)
        {
            if (document == null || page < 1 || page > document.Pages.Count)
                return etText + "Page " + page + " Not Found.";
            HTMLDocument html = new HTMLDocument();
            html.CharSet = HtmlCharacterSet.Unicode;
            html.HtmlFragment = htmlFragment;
            MemoryStream content = new MemoryStream();
            html.Export(content, document, new CallbackImageSource(imageUrl), page, page, multiPage);
            return Encoding.UTF8.GetString(content.ToArray());
        }

        private class CallbackImageSource : ImageSource
        {
            private ImageUrlCallback imageUrl;

            internal CallbackImageSource(ImageUrlCallback imageUrl)
            {
                this.imageUrl = imageUrl;
            }

            public override string GetSource(Image image)
            {
                return imageUrl(image);
            }
        }
    }
}
