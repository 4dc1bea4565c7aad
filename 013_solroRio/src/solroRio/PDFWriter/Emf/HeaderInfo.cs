/*
 * Fills the inherited LogBrush fields from a reader, taking style, color and hatch in stream
 * order.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	internal class HeaderInfo : LogBrush
	{

		internal HeaderInfo()
		{
		}
		
		internal HeaderInfo(EmfReader reader)
		{
			Style = reader.ReadUInt32Value();
			Color = reader.ReadRgbColor();
			Hatch = reader.ReadUInt32Index();
		}
	}
}
