using System.Drawing;

namespace solroRio.PDFWriter.Emf
{
	internal class TextRecord : ObjectElement
	{
		internal TextRun Text;
		internal TextRecord() : base(EmfRecordType.an)
		{
		}

		/// <summary>
		/// Reads a 16-bit byte length, that many bytes as 8-bit text, then one pad byte when the
		/// length is odd, then y before x.
		/// </summary>
		internal override bool TryRead(int recordType, int recordSize, ref EmfRenderContext context)
		{
			EmfReader reader = context.byteBuffer;
			bool success = false;
			try
			{
				this.Text = new TextRun();
				int length = reader.ReadInt16();
				byte[] bytes = reader.ReadBytes(length);
				// The characters are 8-bit, not UTF-16.
				this.Text.text = Helper.à134(bytes);
				// Example: a length of 5 leaves one pad byte, so the coordinates start on an even
				// offset.
				int padding = length % 2;
				if (padding > 0)
				{
					reader.Skip(padding);
				}
				int y = reader.ReadInt16();
				int x = reader.ReadInt16();
				this.Text.location = new Point(x, y);
				success = true;
			}
			catch
			{
				// A null Text makes Apply draw nothing for a record that failed to read.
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
