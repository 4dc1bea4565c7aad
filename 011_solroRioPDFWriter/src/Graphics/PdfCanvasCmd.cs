using System.Drawing;

namespace solroRio.PDFWriter.Graphics
{ 
	#region class PdfCanvasCmd

	/// <summary>
	/// Represents one PDF command. These objects are stored
	/// in PdfCanvas objects.
	/// </summary>
	internal class PdfCanvasCmd_gm : PdfCanvasCmdBase_gm 
	{		
		/// <summary>
		/// Command text as stored; Data_gm returns it unchanged, so it must already be valid PDF
		/// content.
		/// </summary>
		private string _data_pm;

		internal PdfCanvasCmd_gm(string data_pm) 
		{
			_data_pm = data_pm;
		}
		
		internal override string Data_gm 
		{
			get {return _data_pm;}
		}
	}	

	#endregion
}
