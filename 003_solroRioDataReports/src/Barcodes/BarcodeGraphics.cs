/*
 * Abstract base for barcode renderers that holds the shared code text, colours, quality,
 * orientation, bar sizes, margins and unit; subclasses draw a value into a bitmap of the requested
 * size.
 */
using System.ComponentModel;
using System.Drawing;

namespace solroRio.DataReports.Barcodes
{
	public abstract class BarcodeGraphics
	{
		internal string Code;

		internal Color BackColor;

		internal Color ForeColor;

		internal ImageQuality Quality;

		internal Orientation Orientation;

		internal float BarWidth;

		internal float BarHeight;

		internal float LeftMargin;

		internal float TopMargin;

		internal float RightMargin;

		internal float BottomMargin;

		internal GraphicsUnit Unit;

		internal abstract Bitmap SaveAsBitmap(string value, float width, float height);

		[Category("General")]
		internal virtual BarCodeType BarcodeType
		{
			get
			{
				// Subclasses that do not override this report Codabar.
				return BarCodeType.Codabar;
			}
		}

		/// <summary>
		/// Bar sizes and margins stay zero, and Code stays null, until set.
		/// </summary>
		public BarcodeGraphics()
		{
			this.BackColor = Color.White;
			this.ForeColor = Color.Black;
			this.Orientation = Orientation.Angle0;
			this.Quality = ImageQuality.Default;
		}
	}
}
