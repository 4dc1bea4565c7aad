/*
 * Represents a PDF Pattern colour space whose base space follows the colour's kind: device gray,
 * RGB or CMYK, or an indirect reference to a separation object for spot colours. Register
 * allocates an object number once, and Close writes the array object only while IsNew is set.
 */
namespace solroRio.PDFWriter.Graphics
{
	class PatternColorObject: Element.PdfObject
	{
		PDFColor _scheme;
		string _name;
		internal SeparationColorObject separation;

		internal PatternColorObject(PDFColor scheme, int index)
		{
			_scheme = scheme;
			_name = string.Format("Pc{0}", index);
			IsNew = true;
		}


		internal PDFColor GetColor()
		{
			return _scheme;
		}

		public override string ObjectName
		{
			get { return _name; }
		}

		internal override void Register(DocumentBase doc)
		{
			SetDocument(doc);
			// Objects that already have a number keep it, so registering again allocates nothing.
			if (ObjectNumber > 0) return;
			ObjectNumber = document.AllocateObjectNumber();
		}


		public override void Write(ref PdfStreamWriter sw)
		{
			string colorSpace = "/DeviceRGB";
			if (_scheme.Kind == ColorSpaceKind.Grayscale)
				colorSpace = "/DeviceGray";
			else if (_scheme.Kind == ColorSpaceKind.CMYK)
				colorSpace = "/DeviceCMYK";
			else if (_scheme.Kind == ColorSpaceKind.Spot)
				colorSpace = string.Format("{0} 0 R", separation.ObjectNumber);

			// Records the byte offset for the cross-reference table before the object header is
			// written.
			document.SetObjectOffset(ObjectNumber, (int)sw.Position);
			sw.WriteLine(string.Format("{0} 0 obj", ObjectNumber));
			sw.WriteLine(string.Format("[ /Pattern {0} ]", colorSpace));
			sw.WriteLine("endobj");
		}

		public override bool IsModified
		{
			get
			{
				return base.IsModified;
			}
			set
			{
				base.IsModified = value;
			}
		}
		
		public override void Close(ref PdfStreamWriter sw)
		{
			if (IsClosed) 
				return;

			if (IsNew) 
				Write(ref sw);

			closed = true;
		}
	}
}
