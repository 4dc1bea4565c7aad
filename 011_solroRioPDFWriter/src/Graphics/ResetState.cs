/*
 * Element whose à55 step only calls ResetGraphicsState on á0, writing nothing.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Graphics
{
	public class ResetState : GraphicsElement
	{
		public ResetState()
		{
		}

		internal override void à55(ref à88 á0, ref à14 á1)
		{
			á0.ResetGraphicsState();
		}
	}
}
