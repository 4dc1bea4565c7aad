/*
 * Turns a report document into XAML text through TextExport.Export, supplying GetImage as the
 * image callback. Each image is stored in the shared ImageSourceLoader.images under its hash-code
 * key, and its XAML is a binding that passes that key as the converter parameter. Export clears
 * that store before each run.
 */
namespace solroRio.DataReports.WpfViewer
{
    #region Namespaces.

    using System;
    using System.Drawing;
    using System.Windows;

    using solroRio.DataReports;
    using solroRio.DataReports.XPSExport;
    using solroRio.DataReports.ExportHelpers;

    #endregion

    /// <summary>
    /// Provides XAML output of the report layout
    /// </summary>
    public class XAMLExport : TextExport
    {
        #region Image Handling.

        public XAMLExport()
        {
        }

        /// <summary>
        /// Gets the output for an image
        /// </summary>
        public string GetImage(Image img)
        {
            if (img == null) return "";

            string key = img.GetHashCode().ToString();
            // Only the first time a key is seen is the image converted; repeats reuse the stored
            // bitmap.
            if (ImageSourceLoader.images[key] == null) { ImageSourceLoader.images[key] = Helper.BitmapFromImage(img); }

            return "{Binding Converter={StaticResource ImageSourceLoader}, ConverterParameter=" + key + "}";
        }

        #endregion

        #region Output.

        internal string Export(Document doc, int height, bool pp)
        {
            // A missing document yields error text rather than an exception.
            if (doc == null) return TextExport.error + "Report Not Specified.";

            ImageSourceLoader.Clear();

            return TextExport.Export(doc, height, new GetImageString(GetImage), true, pp);
        }

        #endregion
    }
}
