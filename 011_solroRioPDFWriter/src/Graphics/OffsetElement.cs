/*
 * Element that stores a mutable X/Y offset and, when rendered, passes it with the transform to
 * GraphicsElement.uh, leaving the draw context unused.
 */
namespace solroRio.PDFWriter.Graphics
{
	internal class OffsetElement :  GraphicsElement
	{
		float offsetX;
		float offsetY;
		internal OffsetElement(float x, float y) : base()
		{
			offsetX = x;
			offsetY = y;
		}

		internal float OffsetX
		{
			get
			{
				return(offsetX);
			}
			set
			{
				offsetX = value;
			}
		}

		internal float OffsetY
		{
			get
			{
				return(offsetY);
			}
			set
			{
				offsetY = value;
			}
		}

		internal override void Render(ref DrawContext context, ref Transform transform)
		{
            // Y is negated before the call, so an OffsetY of 5 is passed as -5.
            GraphicsElement.uh(offsetX, -offsetY, ref transform);
        }
	}
}
