using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.ToolKit
{
	/// <summary>
	/// The rest of EmfRendererBase (ToolKit.cs): the resources and the content stream the records draw into. Each run of a
	/// renderer creates both and hands them to its EmfGraphics (template, content), which writes them as the form XObject.
	/// </summary>
	internal abstract partial class EmfRendererBase {
		/// <summary>Resources of the form: fonts, images, colour spaces and patterns the records use.</summary>
		internal à88 hr;
		/// <summary>The form's content stream.</summary>
		internal à14 ht;
		/// <summary>
		/// Called when a figure ends: a renderer that groups path records (EmfParser) hands the pen's records to the brush.
		/// Renderers without grouping have nothing to hand on.
		/// </summary>
		internal virtual void CloseFigure()
		{
		}
	}
}
