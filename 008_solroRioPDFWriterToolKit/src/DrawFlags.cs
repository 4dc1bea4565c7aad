/*
 * Single-bit values naming kinds of drawing operation, so several can be OR-combined into one
 * mask.
 */
namespace solroRio.PDFWriter.ToolKit
{
	internal enum DrawFlags
	{
		Clip = 2,
		Fill = 4,
		Stroke = 0x10,
		Transform = 0x80,
		Text = 0x100,
		Image = 0x200,
		Shading = 0x400,
		Pattern = 0x800,
		Annotation = 0x1000,
		Link = 0x2000,
		Group = 0x10000
	}
}
