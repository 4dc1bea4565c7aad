using System;

namespace solroRio.PDFWriter
{
    public class Action : Element.PdfObject
	{
		internal Action(DocumentBase Document)
		{
			this.doc = Document;
			this.IsAction = true;
		}

		public override void Write(ref PdfStreamWriter PDFStream)
		{
			// Record the offset before writing, so the cross-reference entry points at the
			// object's first byte.
			this.doc.SetObjectOffset(this.ObjectNumber, (int)PDFStream.Position);
			PDFStream.WriteLine(string.Format("{0} 0 obj", (object) this.ObjectNumber));
			PDFStream.WriteLine("<<");
			PDFStream.WriteLine("/Type /Action ");
		}

		public override void Close(ref PdfStreamWriter PDFStream)
		{
			// A closed object stays unchanged.
			if (this.IsClosed)
				return;
			this.onClosePending = true;
		}

		public override bool IsModified
		{
			get
			{
				return this.isModified;
			}
			set
			{
				this.isModified = value;
			}
		}
    }
}
