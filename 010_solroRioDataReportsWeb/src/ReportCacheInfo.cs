/*
 * Holds one cached report together with its handle, the class name it was cached under and a table
 * of image data for that report. GetImageUrl stores each image once under a key and builds a URL
 * whose single dr_Image parameter carries both the handle and the key, so a later request can find
 * the report entry and then the image.
 */
using System.Collections;
using System.Security.Permissions;
using System.Web;
using solroRio.DataReports;

namespace solroRio.DataReports.Web
{
	/// <summary>报表的缓存信息</summary>
    internal class ReportCacheInfo
    {
		private jaldeRel _report;
		private string _handle;
		private Hashtable _images;
        private string _className;
        internal IExportSystem ExportSystem;

		/// <summary>构造方法</summary>
        	/// <param name="report">报表实例</param>
        	internal ReportCacheInfo(jaldeRel report, string handle, string className) {
			this._report = report;
			this._handle = handle;
			this._images = new Hashtable();
            this._className = className;
        }

		/// <summary>报表实例</summary>
        internal jaldeRel Report {
			get {
				return this._report;
			}
		}

		/// <summary>报表实例在缓存的索引</summary>
        internal string Handle {
			get {
				return this._handle;
			}
		}

		/// <summary>返回内部的哈希表信息，包含导航图片</summary>
        internal Hashtable Images {
			get {
				return this._images;
			}
		}

        /// <summary>缓存时真实的类名 </summary>
        internal string ClassName
        {
            get
            {
                return _className;
            }
        }

		/// <summary>将 Image 转成 base64 字符串，并缓存，同时返回图片的查询路径</summary>
        /// <param name="img">图像对象</param>
        /// <param name="path">查询路径</param>
        internal string GetImageUrl(System.Drawing.Image img, string path) {
			if(img == null) {
				return "";
			}
			// The key comes from the image object's hash code, so another call with the same
			// object finds the stored entry and skips Helper.a194.
			string key = img.GetHashCode().ToString();
			if(this._images[key] == null) {
				this._images.Add(key,Helper.a194(img));
			}
            // Query separator is written as "&amp;" for HTML output; handle and key are joined by
            // '|'.
            return string.Format("{0}&amp;dr_Image={1}|{2}", path, this._handle, key);
		}

		/// <summary>清除图片资源</summary>
        internal void ClearImages() {
			// After clearing, image keys handed out in earlier URLs no longer find their data.
			this._images.Clear();
		}
	}
}
