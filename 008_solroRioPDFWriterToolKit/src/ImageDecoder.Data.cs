using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.ToolKit
{
	internal partial class ImageDecoder
	{
		/// <summary>The decoded samples (RGB, 8 bits a component) as the image stream's bytes, compressed before use.</summary>
		internal à14 ImageData;
	}
}
