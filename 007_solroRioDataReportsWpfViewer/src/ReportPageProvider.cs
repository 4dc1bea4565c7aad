/*
 * Renders one page of a report Document to XAML text for the WPF viewer. Each image on the page is
 * stored as PNG bytes in the ImageSourceLoader cache, under a key taken from the image's hash
 * code. In the XAML, the image is replaced by a binding whose converter parameter is that key, so
 * the viewer can load it back. The cache is cleared before every page, so a page only holds its
 * own images.
 */
using System;
using System.Windows;
using solroRio.DataReports.XPSExport;
using solroRio.DataReports;

using System.Drawing;
using System.Drawing.Imaging;
using solroRio.DataReports.Export;

namespace solroRio.DataReports.WpfViewer
{
    public class ReportPageProvider : XamlPageExporter
    {
        public ReportPageProvider() : base() { }

        /// <summary>
        /// Returns an empty string for a null image. Otherwise it stores the image's PNG bytes once
        /// per key and returns a binding string that names the key.
        /// </summary>
        public string GetImageBinding(System.Drawing.Image img)
        {
            if (img == null)
                return string.Empty;

            string key = img.GetHashCode().ToString();
            if (ImageSourceLoader.htImages[key] == null)
                ImageSourceLoader.htImages[key] = Helper.ToPngBytes(img);

            return "{Binding Converter={StaticResource ImageSourceLoader}, ConverterParameter=" + key + "}";
        }

        internal string GetPage(Document doc, int docPageId, bool isPreview)
        {
            if (doc == null)
            {
                return XamlPageExporter.ErrorMarker + "Report Not Specified.";
            }
            //clear images.
            ImageSourceLoader.ClearCache();

            // Passes GetImageBinding as the converter, so every image met while rendering goes
            // through the cache filled above.
            return XamlPageExporter.RenderPage(doc, docPageId, new ImageStringConverter(GetImageBinding), true, isPreview);
        }
    }
}
