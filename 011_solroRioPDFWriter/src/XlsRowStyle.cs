using System.Drawing;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Row style for Excel Export
	/// </summary>
	public class XlsRowStyle
	{
		/// <summary>
		/// These are plain settings that the spreadsheet export reads for a row; the Font is stored
		/// as passed and is neither copied nor disposed here.
		/// </summary>
		internal Font font;
		internal Color foreColor;
		internal Color backColor;
		/// <summary>
		/// Returns cell font style
		/// </summary>
		public Font Font
		{
			get { return this.font;}
		}
		/// <summary>
		/// Returns cell fore color
		/// </summary>
		public Color ForeColor
		{
			get { return this.foreColor; }
		}
		/// <summary>
		/// Returns cell background color color
		/// </summary>
		public Color BackColor
		{
			get { return this.backColor; }
		}
		/// <summary>
		/// Defines excel cell font, fore color and back color used by data export to cells.
		/// </summary>		
		public XlsRowStyle(Font font, Color foreColor, Color backColor)
		{
		    this.font = font;
		    this.foreColor = foreColor;
		    this.backColor = backColor;
		}
	}
}
