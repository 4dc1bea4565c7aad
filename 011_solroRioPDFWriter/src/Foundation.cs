/*
 * Defines four fixed error correction levels that map between an ordinal, a bits value and a
 * one-letter name. Also defines a PDF action pair in which PdfAction writes the object header and
 * opens the action dictionary, and PdfHideAction adds the hide entries and closes it. Registering
 * a hide action also registers its target, so the target's object number exists when the reference
 * is written.
 */
using System;
using solroRio.PDFWriter.Element;
namespace solroRio.PDFWriter
{
	public sealed class ErrorCorrectionLevel
	{
		private ErrorCorrectionLevel(int ordinal, int bits, string name)
		{
            this.ordinal = ordinal;
            this.bits = bits;
            this.name = name;
		}

		internal int Bits
		{
			get { return bits; }
		}

		internal string Name
		{
			get { return this.name; }
		}

		internal int Ordinal()
		{
			return ordinal;
		}

		public override string ToString()
		{
			return this.name;
		}

		internal static ErrorCorrectionLevel FromIndex(int index)
		{
			// The index is the bits value, not the ordinal: byBits holds each level at the
			// position of its bits. So FromIndex(0) returns Medium, 1 returns Low, 2 returns High
			// and 3 returns Quartile; any index outside 0 to 3 throws.
			if (index < 0 || index >= byBits.Length)
			{
				throw new System.ArgumentException();
			}
			return byBits[index];
		}

		public static readonly ErrorCorrectionLevel Low = new ErrorCorrectionLevel(0x0, 0x1, "L");
		public static readonly ErrorCorrectionLevel Medium = new ErrorCorrectionLevel(0x1, 0x0, "M");
		public static readonly ErrorCorrectionLevel Quartile = new ErrorCorrectionLevel(0x2, 0x3, "Q");
		public static readonly ErrorCorrectionLevel High = new ErrorCorrectionLevel(0x3, 0x2, "H");
		private readonly int bits;
		private readonly int ordinal;
		private readonly string name;
		/// <summary>
		/// This must be declared after the four levels, because static fields initialise in text
		/// order and an earlier declaration would fill the array with nulls.
		/// </summary>
		private static readonly ErrorCorrectionLevel[] byBits = new ErrorCorrectionLevel[] { Medium, Low, High, Quartile };
	}

	public class PdfHideAction:PdfAction
	{
		public PdfHideAction(solroRio.PDFWriter.Element.PdfObject target, bool visible)
		{
			this.target = target;
			this.visible = visible;


		}

		public bool Visible
		{
			get {return this.visible;}
			set {this.visible=value;}
		}

		internal override void Register(DocumentBase doc)
		{
			base.Register (doc);
			this.target.Register(doc);
		}


		public override void Write(ref PdfStreamWriter writer)
		{
			base.Write (ref writer);
			// A hidden target writes only /T, while a visible one adds /H false. Both branches
			// then close the dictionary and object that base.Write left open.
			if (!this.visible)
			{
				writer.WriteLine(string.Format("/S/Hide/T {0} 0 R", this.target.ObjectNumber));
			}
			else
			{
				writer.WriteLine(string.Format("/S/Hide/H false/T {0} 0 R", this.target.ObjectNumber));
			}
			writer.WriteLine(">>");
			writer.WriteLine("endobj");
		}
        
		private solroRio.PDFWriter.Element.PdfObject target;
		private bool visible;
	}

	public class PdfAction: solroRio.PDFWriter.Element.PdfObject
	{
		internal PdfAction(DocumentBase document):this()
		{
			this.document = document;
            this.isNew = true;
		}

		internal PdfAction():base()
		{
            this.isNew = true;
		}

		internal override void Register(DocumentBase doc)
		{
			this.SetDocument(doc);
            // After SetDocument, a number above zero means the action is already registered in
            // this document, so the base call is skipped.
            if (ObjectNumber > 0)
			{
				return;
			}
			base.Register (doc);
		}

		public override void Write(ref PdfStreamWriter writer)
		{
			// Records where the object starts in the output under its number, then leaves the
			// dictionary open for subclasses to finish.
			this.document.SetObjectOffset(ObjectNumber, (int) writer.Position);
			writer.WriteLine(string.Format("{0} 0 obj", ObjectNumber));
			writer.WriteLine("<<");
			writer.WriteLine("/Type /Action ");
		}

		public override void Close(ref PdfStreamWriter writer)
		{
			// Closing only sets the flag; nothing is written here.
			if (IsClosed)
			{
				return;
			}
			closed = true;
		}

		public override bool IsModified
		{
			// Actions track edits in changed rather than modified, so SetDictionaryItem on an
			// action sets changed.
			get{ return changed;}
			set { changed = value;}
		}
	}
}
