/*
 * Element holding a width, a height and a line width, all fixed at construction and read-only
 * afterwards; Render passes them to GraphicsElement.ui.
 */
namespace solroRio.PDFWriter.Graphics
{
	internal class RectangleElement : GraphicsElement
	{
		private float width;
		private float height;
		private float lineWidth;

		internal RectangleElement(float width, float height, float lineWidth) : base()
		{
			this.width = width;
			this.height = height;
			this.lineWidth = lineWidth;
		}

		internal float Width
		{
			get
			{
				return(width);
			}
		}

		internal float Height
		{
			get
			{
				return(height);
			}
		}

		internal float LineWidth
		{
			get
			{
				return(lineWidth);
			}
		}

		internal override void Render(ref DrawContext context, ref Transform transform)
		{
            // The two zero arguments are the same on every call, so only the three stored values
            // differ between rectangles.
            GraphicsElement.ui(width, height, 0, 0, lineWidth, ref context, ref transform);
		}
	}
}
