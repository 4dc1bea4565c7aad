/*
 * Supplies image URLs for HTML export by passing each image to the cached report's GetImageUrl,
 * which stores it in that report's table and links it by handle and key. When there is no cache
 * entry or no path, it returns an empty string instead.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Permissions;
using System.CodeDom;
using System.Web.UI;
using System.Web;
using System.Web.SessionState;

namespace solroRio.DataReports.Web
{
	/// <summary>
	///	imagesource to handle different requests
	/// </summary>
	internal class ReportImageSource:solroRio.DataReports.HTMLExport.ImageSource {
        private ReportCacheInfo _info;
		private string _path;

		internal ReportImageSource(ReportCacheInfo info, string path) {
            _info = info;
            _path = path;
		}

        public override string GetSource(System.Drawing.Image image) {
            if (this._info != null && !WebHelper.IsNullOrEmpty(this._path))
                return _info.GetImageUrl(image, this._path);
            else
                return string.Empty;
        }

	}
}
