/*
 * Holds GDI stock objects. Brushes and pens are built once in the static constructor and shared by
 * every user. Fonts are built for each instance. The null brush and the null pen use a transparent
 * color with a Null style. Several font fields point to the same LogFont instance rather than to
 * separate copies.
 */
using System.Drawing;

namespace solroRio.PDFWriter.ToolKit {
	/// <summary>
	/// An abstraction of Windows GDI Stock Objects.
	/// </summary>
	internal class StockObjects {
		/// <summary>
		/// Sets only the high bit, 0x80000000; an object index carrying this bit names a stock
		/// object rather than one created by the metafile.
		/// </summary>
		internal const uint ENHMETA_STOCK_OBJECT = 1u << 31;

		internal static BrushObject WHITE_BRUSH;
		internal static BrushObject LTGRAY_BRUSH;
		internal static BrushObject GRAY_BRUSH;
		internal static BrushObject DKGRAY_BRUSH;
		internal static BrushObject BLACK_BRUSH;
		internal static BrushObject NULL_BRUSH;

		internal static PenObject WHITE_PEN;
		internal static PenObject BLACK_PEN;
		internal static PenObject NULL_PEN;

		internal LogFont OEM_FIXED_FONT;
		internal LogFont ANSI_FIXED_FONT;
		internal LogFont ANSI_VAR_FONT;
		internal LogFont SYSTEM_FONT;
		internal LogFont DEVICE_DEFAULT_FONT;
		internal LogFont SYSTEM_FIXED_FONT;
		internal LogFont DEFAULT_GUI_FONT;

		/// <summary>
		/// The static constructor runs once before first use, so every instance and caller sees the
		/// same brush and pen objects.
		/// </summary>
		static StockObjects() {
			WHITE_BRUSH = new BrushObject();
			WHITE_BRUSH.BrushColor = System.Drawing.ColorTranslator.FromHtml("#FFFFFF");
			WHITE_BRUSH.BrushStyle = BrushStyle.Solid;

			LTGRAY_BRUSH = new BrushObject();
			LTGRAY_BRUSH.BrushColor = System.Drawing.ColorTranslator.FromHtml("#C0C0C0");
			LTGRAY_BRUSH.BrushStyle = BrushStyle.Solid;

			GRAY_BRUSH = new BrushObject();
			GRAY_BRUSH.BrushColor = System.Drawing.ColorTranslator.FromHtml("#808080");
			GRAY_BRUSH.BrushStyle = BrushStyle.Solid;

			DKGRAY_BRUSH = new BrushObject();
			DKGRAY_BRUSH.BrushColor = System.Drawing.ColorTranslator.FromHtml("#404040");
			DKGRAY_BRUSH.BrushStyle = BrushStyle.Solid;

			BLACK_BRUSH = new BrushObject();
			BLACK_BRUSH.BrushColor = System.Drawing.ColorTranslator.FromHtml("#000000");
			BLACK_BRUSH.BrushStyle = BrushStyle.Solid;

			NULL_BRUSH = new BrushObject();
			NULL_BRUSH.BrushColor = Color.Transparent;
			NULL_BRUSH.BrushStyle = BrushStyle.Null;

			WHITE_PEN = new PenObject();
			WHITE_PEN.PenColor = System.Drawing.ColorTranslator.FromHtml("#FFFFFF");
			WHITE_PEN.PenStyle = PenStyle.Solid;
			WHITE_PEN.PenWidth = 1;

			BLACK_PEN = new PenObject();
			BLACK_PEN.PenColor = System.Drawing.ColorTranslator.FromHtml("#000000");
			BLACK_PEN.PenStyle = PenStyle.Solid;
			BLACK_PEN.PenWidth = 1;

			// The null pen still carries width 1; its Null style and transparent color are what
			// mark it as drawing nothing.
			NULL_PEN = new PenObject();
			NULL_PEN.PenColor = Color.Transparent;
			NULL_PEN.PenStyle = PenStyle.Null;
			NULL_PEN.PenWidth = 1;
		}

		/// <summary>
		/// Each instance creates new Font objects, so building StockObjects repeatedly allocates
		/// fresh LogFonts every time.
		/// </summary>
		internal StockObjects() {
			OEM_FIXED_FONT = new LogFont(new Font("Monospaced", 12.0f, FontStyle.Regular));
			// ANSI_FIXED_FONT and SYSTEM_FIXED_FONT share the OEM_FIXED_FONT instance,
			// DEVICE_DEFAULT_FONT shares ANSI_VAR_FONT, and DEFAULT_GUI_FONT shares SYSTEM_FONT,
			// so a change to one shows in its aliases.
			ANSI_FIXED_FONT = this.OEM_FIXED_FONT;
			ANSI_VAR_FONT = new LogFont(new Font("SansSerif", 12.0f, FontStyle.Regular));
			SYSTEM_FONT = new LogFont(SystemFonts.DialogFont);
			DEVICE_DEFAULT_FONT = this.ANSI_VAR_FONT;
			SYSTEM_FIXED_FONT = this.OEM_FIXED_FONT;
			DEFAULT_GUI_FONT = this.SYSTEM_FONT;
		}

	}
	// EOC
}
