namespace solroRio.PDFWriter.Graphics
{
	/// <summary>
	/// Writes a named separation colour space and, in the object right after it, the tint function
	/// mapping to the fallback colour.
	/// </summary>
	class SeparationColorObject: Element.PdfObject
	{
		SpotColor _spotColor;
		string _name;

		internal SeparationColorObject(SpotColor scheme, int index)
		{
			_spotColor = scheme;
			_name = string.Format("Sc{0}", index);
			_fromDocument = true;
		}

		internal SpotColor GetSpotColor()
		{
			return _spotColor;
		}

		public override string PdfName
		{
			get { return _name; }
		}
		
		internal override void Register(DocumentBase doc)
		{
			SetDocument(doc);
			if (_num > 0) 
				return;
			
			_num = document.AllocateObjectNumber();
			// Reserves the number after this one for the tint function, which is given _num + 1
			// below.
			document.ReserveObjectNumbers(1);
		}

		public override void PdfPrepare(ref PdfStreamWriter sw)
		{
			PdfEncryption encryption = document.encryption;
			// Encryption keys depend on the object number, so they are set before anything is
			// written.
			if (encryption != null) encryption.SetObjectIds(_num, 0);
			string colorSpace;
			PDFFunction function;
			PDFColor altColor = _spotColor.AlternateColor;
			if (_spotColor.ColorspaceId == ColorSpaceKind.Grayscale)
			{
				colorSpace = "DeviceGray";
				Grayscale gr = (Grayscale)altColor;
				// Tint 0 maps to no ink and tint 1 to the full fallback colour.
				function = new PDFType2Function(new float[]{0.0f, 1.0f}, null,new float[1]{0.0f}, 
					new float[1]{gr.GrayLevel}, 1.0f);
			}
			else if (_spotColor.ColorspaceId == ColorSpaceKind.CMYK)
			{
				colorSpace = "DeviceCMYK";
				CMYKColor cmyk = (CMYKColor)altColor;
				function = new PDFType2Function(new float[]{0.0f, 1.0f}, null,new float[4]{0.0f, 0.0f, 0.0f, 0.0f}, 
					new float[]{cmyk.C, cmyk.M, cmyk.Y, cmyk.B}, 1.0f);
			}
			else
			{
				colorSpace = "DeviceRGB";
				RGBColor rgb = (RGBColor)altColor;
				// In RGB no ink is white, so tint 0 starts from 1,1,1 rather than 0.
				function = new PDFType2Function(new float[]{0.0f, 1.0f}, null,new float[]{1.0f, 1.0f, 1.0f}, 
					new float[]{rgb.R, rgb.G, rgb.B}, 1.0f);
			}
			function._num = _num + 1;

			document.SaveObjectOffset(_num, (int)sw.Position);
			sw.Write(string.Format("{0} 0 obj", _num));
			sw.Write(string.Format("[ /Separation /{0} /{1} {2} 0 R ]", 
				PdfName, colorSpace, function._num));
			sw.Write("endobj");
			function.PdfPrepare(ref sw);

			_isRegistered = true;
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

			// The object is written by PdfPrepare, not here.
			_isRegistered = true;
		}
	}
}
