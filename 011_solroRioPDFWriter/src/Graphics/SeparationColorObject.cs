/*
 * Writes a PDF Separation colour space for a spot colour, followed by a Type 2 tint function that
 * maps a tint of 0 to 1 onto the alternate gray, CMYK or RGB value. Register takes two consecutive
 * object numbers, the second for the function. Close only marks the object closed without writing.
 */
namespace solroRio.PDFWriter.Graphics
{
	class SeparationColorObject: Element.PdfObject
	{
		SpotColor _spotColor;
		string _name;

		internal SeparationColorObject(SpotColor scheme, int index)
		{
			_spotColor = scheme;
			_name = string.Format("Sc{0}", index);
			IsNew = true;
		}

		internal SpotColor GetSpotColor()
		{
			return _spotColor;
		}

		public override string ObjectName
		{
			get { return _name; }
		}
		
		internal override void Register(DocumentBase doc)
		{
			SetDocument(doc);
			if (ObjectNumber > 0) 
				return;
			
			ObjectNumber = document.AllocateObjectNumber();
			// Reserves the number after this one for the tint function, which is given ObjectNumber + 1
			// below.
			document.ReserveObjectNumbers(1);
		}

		public override void Write(ref PdfStreamWriter sw)
		{
			PdfEncryption encryption = document.encryption;
			// Ties encryption to this object's number and generation 0.
			if (encryption != null) encryption.SetObjectIds(ObjectNumber, 0);
			string colorSpace;
			PDFFunction function;
			PDFColor altColor = _spotColor.AlternateColor;
			if (_spotColor.AlternateColor.Kind == ColorSpaceKind.Grayscale)
			{
				colorSpace = "DeviceGray";
				Grayscale gr = (Grayscale)altColor;
				// Tint 0 maps to no ink (gray level 1, white) and tint 1 to the full fallback colour.
				function = new PDFType2Function(new float[]{0.0f, 1.0f}, null,new float[1]{1.0f}, 
					new float[1]{gr.GrayLevel}, 1.0f);
			}
			else if (_spotColor.AlternateColor.Kind == ColorSpaceKind.CMYK)
			{
				colorSpace = "DeviceCMYK";
				CMYKColor cmyk = (CMYKColor)altColor;
				// Tint 0 is all components zero (no ink) and tint 1 is the full alternate colour;
				// with exponent 1, tint 0.5 and C=1 give C=0.5.
				function = new PDFType2Function(new float[]{0.0f, 1.0f}, null,new float[4]{0.0f, 0.0f, 0.0f, 0.0f}, 
					new float[]{cmyk.C, cmyk.M, cmyk.Y, cmyk.B}, 1.0f);
			}
			else
			{
				// Any alternate kind other than gray or CMYK is cast to RGBColor.
				colorSpace = "DeviceRGB";
				RGBColor rgb = (RGBColor)altColor;
				// RGB starts from white (1,1,1), so tint 0 shows no colour.
				function = new PDFType2Function(new float[]{0.0f, 1.0f}, null,new float[]{1.0f, 1.0f, 1.0f}, 
					new float[]{rgb.R, rgb.G, rgb.B}, 1.0f);
			}
			function.SetDocument(document);
			function.ObjectNumber = ObjectNumber + 1;

			document.SetObjectOffset(ObjectNumber, (int)sw.Position);
			sw.WriteLine(string.Format("{0} 0 obj", ObjectNumber));
			sw.WriteLine(string.Format("[ /Separation /{0} /{1} {2} 0 R ]", 
				PdfName.EscapeName(_spotColor.Name), colorSpace, function.ObjectNumber));
			sw.WriteLine("endobj");
			function.Write(ref sw);

			// Marks the object closed, so a later Close call does nothing more.
			closed = true;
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

			closed = true;
		}
	}
}
