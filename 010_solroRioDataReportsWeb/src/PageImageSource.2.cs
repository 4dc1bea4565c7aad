/*
 * Turns a report image into a URL on the current page. The array from SaveToArray is stored in
 * application state under a key from Helper.a193 only when that key is still empty. The URL passes
 * the key as the dr_img query parameter, and a null image gives an empty string.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Permissions;
using System.CodeDom;
using System.Web.UI;
using System.Web;

namespace solroRio.DataReports.Web
{
	/// <summary>
	///	image provider for Web.
	/// </summary>
	internal class PageImageSource:solroRio.DataReports.HTMLExport.ImageSource {
		private System.Web.UI.Page _page;
		private string _pageName;

		internal PageImageSource(System.Web.UI.Page page) {
			this._page = page;
			this._pageName = HttpHelper.GetPageName(this._page.Request);
		}

		public override string GetSource(Image image) {
			if (image == null)
				return "";

			byte[] bytes = SaveToArray(image);

			string key = Helper.a193(image,bytes.Length);

			if(this._page.Application[key] == null) {
				this._page.Application[key] = bytes;
			}

			return string.Format("{0}?dr_img={1}",this._pageName,key);
		}

	}
}
