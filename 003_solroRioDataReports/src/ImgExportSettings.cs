/*
 * Holds the output image type for image export and maps it to a System.Drawing ImageFormat through
 * the static GetImageFormat. The constructor calls Reset, so a new instance starts at Png.
 */
using System;
using System.Drawing.Imaging;

namespace solroRio.DataReports {
    /// <summary>
    /// Defines the methods and properties for image export settings.
    /// </summary>
    public class ImgExportSettings {
        private ImageType _Format;

        public ImgExportSettings() {
            this.Reset ();
        }
        public void Reset() {
            this._Format = ImageType.Png;
        }
		[
		LocalizedDescription("h1", "Determines Image Type for output."),
		System.ComponentModel.Category("General Settings"),
		]
		public ImageType Format {
            get {
                return _Format;
            }
            set {
                _Format = value;
            }
        }
        /// <summary>
        /// Designer serialization hook found by naming convention: Format is written only when it
        /// differs from the Png that Reset assigns, so the two must change together.
        /// </summary>
        public bool ShouldSerializeFormat() {
            return _Format != ImageType.Png;
        }

        public static ImageFormat GetImageFormat(ImageType format) {
            switch (format) {
                case ImageType.Bmp:
                    return ImageFormat.Bmp;
                case ImageType.Gif:
                    return ImageFormat.Gif;
                case ImageType.Jpeg:
                    return ImageFormat.Jpeg;
                case ImageType.Emf:
                    return ImageFormat.Emf;
                case ImageType.Wmf:
                    return ImageFormat.Png;
                case ImageType.Tiff:
                    return ImageFormat.Tiff;
                // Any ImageType value not listed above falls back to Png rather than throwing.
                default:
                    return ImageFormat.Png;
            }
        }
    }
}
