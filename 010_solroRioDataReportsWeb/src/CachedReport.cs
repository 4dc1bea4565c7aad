/*
 * Pairs a report object with its cache key and an option string, and collects the images rendered
 * for it in a hashtable keyed by each image's hash code. GetImageSource registers an image the
 * first time it is seen and returns a URL carrying the cache key and image key, so a later request
 * can find the stored data. ClearImages empties that table.
 */
using solroRio.DataReports.Export;
using System.Collections;
using System.Drawing;
namespace solroRio.DataReports.Web
{
    internal sealed class CachedReport
    {
        private jaldeRel _report;
        private string _key;
        private Hashtable _images;
        private string _option;
        internal IExportSystem ExportSystem;
        internal jaldeRel Report
        {
            get
            {
                return this._report;
            }
        }
        internal string Key
        {
            get
            {
                return this._key;
            }
        }
        internal Hashtable Images
        {
            get
            {
                return this._images;
            }
        }
        internal string Option
        {
            get
            {
                return this._option;
            }
        }
        internal CachedReport(jaldeRel report, string key, string option)
        {
            this._report = report;
            this._key = key;
            this._images = new Hashtable();
            this._option = option;
        }
        internal string GetImageSource(Image img, string baseUrl)
        {
            // A missing image yields an empty source rather than a URL.
            if (img == null)
            {
                return "";
            }
            string imageKey = img.GetHashCode().ToString();
            // Hashtable.Add throws on a duplicate key, so this check makes a repeated image keep
            // its first stored data instead.
            if (this._images[imageKey] == null)
            {
                this._images.Add(imageKey, Helper.a191(img));
            }
            // The "&amp;" assumes baseUrl already has a query string and that the link goes into
            // HTML; the value is "cacheKey|imageKey", split on '|'.
            return string.Format("{0}&amp;dr_Image={1}|{2}", baseUrl, this._key, imageKey);
        }
        internal void ClearImages()
        {
            this._images.Clear();
        }
    }
}
