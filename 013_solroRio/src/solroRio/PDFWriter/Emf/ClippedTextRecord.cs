/*
 * Reads a positioned text run with an optional rectangle and draws it through TextRun.Draw; Apply
 * skips a record whose read failed, because the catch block sets Text to null.
 */
using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	internal class ClippedTextRecord : ObjectElement
	{
		internal TextRun Text;
		internal ClippedTextRecord() : base(EmfRecordType.a6)
		{
		}

		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				this.Text = new TextRun();
				int y = reader.ReadInt16();
				int x = reader.ReadInt16();
				this.Text.location = new Point(x, y);
				int length = reader.ReadInt16();
				this.Text.options = reader.ReadInt16();
				// The rectangle is present only when flag value 2 or 4 is set; example: options 6
				// reads it, options 1 does not, and bounds keeps its default.
				if ((this.Text.options & 4) == 4 || (this.Text.options & 2) == 2)
				{
					// Unlike the other shape records, this rectangle is stored left and top first.
					int left = reader.ReadInt16();
					int top = reader.ReadInt16();
					// Width and height come from the far edges minus left and top;
					// example: right 120 with left 20 gives width 100.
					int width = reader.ReadInt16() - left;
					int height = reader.ReadInt16() - top;
					this.Text.bounds = new Rectangle(left, top, width, height);
				}
				byte[] bytes = reader.ReadBytes(length);
				// The characters are 8-bit, not UTF-16.
				this.Text.text = Helper.à134(bytes);
				success = true;
			}
			catch
			{
				this.Text = null;
				success = false;
			}
			return success;
		}

		internal override void Apply(ref EmfRenderContext context)
		{
			if (this.Text == null)
			{
				return;
			}
			this.Text.Draw(ref context);
		}
	}
}
