namespace solroRio.PDFWriter.Graphics
{
	/// <summary>
	/// Writes a pattern colour space whose underlying space follows the scheme's colour kind; Spot
	/// needs its separation object set first.
	/// </summary>
	class PatternColorObject: Element.PdfObject
	{
		PDFColor _scheme;
		string _name;
		internal SeparationColorObject separation;

		internal PatternColorObject(PDFColor scheme, int index)
		{
			_scheme = scheme;
			_name = string.Format("Pc{0}", index);
			_fromDocument = true;
		}


		internal PDFColor GetColor()
		{
			return _scheme;
		}

		public override string PdfName
		{
			get { return _name; }
		}

		internal override void Register(DocumentBase doc)
		{
			SetDocument(doc);
			// A nonzero number means the object is already registered, so calling again keeps the
			// first number.
			if (_num > 0) return;
			_num = document.AllocateObjectNumber();
		}


		public override void PdfPrepare(ref PdfStreamWriter sw)
		{
			string colorSpace = "/DeviceRGB";
			if (_scheme.ColorspaceId == ColorSpaceKind.Grayscale)
				colorSpace = "/DeviceGray";
			else if (_scheme.ColorspaceId == ColorSpaceKind.CMYK)
				colorSpace = "/DeviceCMYK";
			else if (_scheme.ColorspaceId == ColorSpaceKind.Spot)
				colorSpace = string.Format("{0} 0 R", separation._num);

			document.SaveObjectOffset(_num, (int)sw.Position);
			sw.Write(string.Format("{0} 0 obj", _num));
			sw.Write(string.Format("[ /Pattern {0} ]", colorSpace));
			sw.Write("endobj");
		}

		public override bool IsModified
		{
			get
			{
				return _isModified;
			}
			set
			{
				_isModified = value;
			}
		}
		
		public override void PdfWrite(ref PdfStreamWriter sw)
		{
			if (IsClosed) 
				return;

			// Only objects created for the document are written out here.
			if (_fromDocument) 
				PdfPrepare(ref sw);

			_isRegistered = true;
		}
	}
}
