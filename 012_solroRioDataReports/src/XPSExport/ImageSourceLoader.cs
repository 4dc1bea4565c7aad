/*
 * A WPF value converter that turns an image path, passed as the binding parameter, into a
 * BitmapImage. The image bytes come from a static cache shared by all instances; that cache is
 * filled elsewhere and emptied with ClearCache. Conversion works one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Collections;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;

namespace solroRio.DataReports.XPSExport
{
    public class ImageSourceLoader : IValueConverter
    {
        /// <summary>
        /// Maps image path strings to encoded image bytes. The table is static, so every converter
        /// instance and every GetImageSource call share it.
        /// </summary>
        public static Hashtable htImages;

        static ImageSourceLoader()
        {
            htImages = new Hashtable();
        }
        public static void ClearCache()
        {
            htImages.Clear();
        }

        /// <summary>
        /// Returns the installed encoder whose format ID equals the format's GUID, or null when
        /// there is none.
        /// </summary>
        private static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(System.Drawing.Imaging.ImageFormat format)
        {
            // Get image codecs for all image formats.
            ImageCodecInfo[] codecs = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();

            // Find the correct image codec.
            for (int i = 0; i < codecs.Length; i++)
                if (codecs[i].FormatID.Equals(format.Guid))
                    return codecs[i];

            // Default.
            return null;
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value is ignored; the parameter is cast to string, so a parameter of any
            // other type throws.
            return GetImageSource(parameter != null ? (string)parameter : null);
        }

        internal static BitmapImage GetImageSource(string imagepath)
        {
            if (imagepath == null || Helper.IsNullString(imagepath))
                return null;
            // A path missing from the cache yields null rather than an exception.
            object result = htImages[imagepath];
            byte[] obj = result != null ? (byte[])result : null;

            if (obj == null) return null; 
            BitmapImage inImage = new BitmapImage();
            try
            {
                System.IO.MemoryStream inStream = new System.IO.MemoryStream(obj);
                inImage.BeginInit();
                // With OnLoad, the whole stream is decoded during EndInit, so the image no longer
                // depends on the MemoryStream afterwards.
                inImage.CacheOption = BitmapCacheOption.OnLoad;
                inImage.StreamSource = inStream;
                inImage.EndInit();
            }
            catch(Exception error)
            {
                string bug = error.Message;  
            }
            return inImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Images can't be turned back into paths, so the converter supports one-way bindings
            // only.
            throw new NotImplementedException("The method or operation is not implemented.");
        }

        #endregion
    }
}
