using System;
using System.Windows;
using solroRio.DataReports.XPSExport;
using solroRio.DataReports;

using System.Drawing;
using System.Drawing.Imaging;
using solroRio.DataReports.Export;

namespace solroRio.DataReports.WpfViewer
{
    public class ReportPageProvider : PageRendererBase
    {
        public ReportPageProvider() : base() { }

        public string GetImageBinding(System.Drawing.Image img)
        {
            if (img == null)
                return string.Empty;

            string key = img.GetHashCode().ToString();
            if (ImageSourceLoader.Dict[key] == null)
                ImageSourceLoader.Dict[key] = Helper.ImageToImageSource(img);

            return "{Binding Converter={StaticResource ImageSourceLoader}, ConverterParameter=" + key + "}";
        }

        internal string GetPage(Document doc, int docPageId, bool isPreview)
        {
            if (doc == null)
            {
                return PageRendererBase.pageErrorPre + "Report Not Specified.";
            }
            //clear images.
            ImageSourceLoader.Clear();

            return PageRendererBase.GetPage(doc, docPageId, new ImageBindingConverter(GetImageBinding), true, isPreview);
        }
    }
}
