using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using solroRio.PDFWriter.Graphics;
using solroRio.PDFWriter;

namespace solroRio.PDFWriter.Form
{
	/// <summary>
	/// A <b>RadioButton</b> is part of a group of form fields with identical names or the same
	/// name but different values that represent a single choice from a collection of possibilities.
	/// Changes made to them will automatically update the other fields belonging to the same group,
	/// i.e. members of a radio button group.
	/// </summary>
	public class PdfRadioButton : PdfField
	{     
		internal bool isOn = false;
		private PdfRadioGroup _group;

		#region Constructor...
		internal PdfRadioButton(Page page, DocumentBase doc, Element.PdfObject obj) :
			base(page, doc, obj)
		{}

		internal PdfRadioButton(PdfRadioGroup grp, string name, RectangleF bounds) :
			base(grp.Page, grp.Page.document, null)
		{
			// Required Fields...
			Name = name;
			Bounds = bounds;

			// Special...
			_group = grp;

			// Apperance camouflage...
			BorderColor = PDFColor.DarkGray;

			Flag |= PdfAnnotBase.c;
		}
		#endregion

		#region Properties...
		internal override string FieldType
		{
			get { return PdfKey.Btn; }
		}

		public override PDFFont Font
		{
			get { return null; }
			set { }
		}

		public override float FontSize
		{
			get { return 0.0f; }
			set { }
		}

		public override TextAlignment TextAlign
		{
			get { return this.alignment; }
			set { }
		}

		public override string Value
		{
			get { return base.Value; }
			set
			{
				if (IsNew == false)
				{
					// /RadioButton
					var val = new PdfName(value);
					this.SetDictionaryItem(PdfKey.V, val);
					this.SetDictionaryItem(PdfKey.AS, val);

					PdfField.SetAppearanceState(this, value);
					this.isDirty = true;
				}
				else
					base.Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the flag indicating if the radio button is selected or not.
		/// </summary>
		/// <remarks></remarks>
		public bool Checked
		{
			get
			{
				if (IsNew == false)
				{
					var n = this.GetString(PdfKey.AS, false);
					if (string.IsNullOrEmpty(n) == false)
					{
						return ((string.Compare(n, PdfKey.Off, false) == 0) == false);
					}
					else
					{
						n = this.GetString(PdfKey.V, false);
						if (string.IsNullOrEmpty(n) == false && !(string.Compare(n, PdfKey.Off, false) == 0))
							return true;
						else
							return false;
					}
				}
				else
					return isOn;
			}
		}

		/// <summary>
		/// Gets appearance state of this radio button.
		/// </summary>
		/// <remarks></remarks>
		public string AppearanceState
		{
			get
			{
				if (IsNew == false)
					return this.GetString(PdfKey.AS, false);

				return string.Empty;
			}
		}

		/// <summary>
		/// Gets Key used to retrieve the 'checked' value other than 'Off'.
		/// This value is getting from /AP/N of this widget's appearance.  For 
		/// widget annotation, return empty string
		/// </summary>
		/// <remarks></remarks>
		public string GetOnStateKey
		{
			get
			{
				if (IsNew == false)
				{
					var ap = GetDictionaryItem(PdfKey.AP);
					if (ap != null && ap.DataType == PdfDataType.Dictionary)
					{
						var n = ((PdfDictionary)ap)[PdfKey.N];
						if (n != null && n.DataType == PdfDataType.Dictionary)
						{
							Dictionary<string, PdfData>.KeyCollection keys = ((PdfDictionary)n).Items.Keys;
							foreach (string k in keys)
							{
								if (!string.IsNullOrEmpty(k) && k != "Off")
									return k;
							}
						}
					}
				}

				return string.Empty;
			}
		}
		#endregion

		#region Methods...
		// This is the first method to get called after the Field obj is constructed
		internal override void Register(DocumentBase doc)
		{
			this.InitFormXObject(doc);

			if (ObjectNumber > 0)
				return;					// Only called once

			base.Register(doc);
			document.ReserveObjectNumbers(2);
		}

		internal override void _generateContent()
		{ }

		internal override void à55(ref à88 gs, ref à14 buffer)
		{
			if (gs.à596.isIncremental)
				this.SetStructureElement(ref gs, "RadioButton");

			gs.AddFormField(this, false, true);
			// The group is the field of the buttons; the form lists it once.
			if (_group != null)
				gs.AddFormField(_group, true, false);
		}

		public override void Write(ref PdfStreamWriter f)
		{
			int apRef = ObjectNumber + 1;
			// This is the start of the object.  We are also creating object contents
			PdfEncryption encryption = document.encryption;

			if (encryption != null)
				encryption.SetObjectIds(ObjectNumber, 0);

			document.SetObjectOffset(ObjectNumber, (int)f.Position);
			f.WriteLine(string.Format("{0} 0 obj", ObjectNumber));
			f.WriteLine("<<");
			f.WriteLine("/Type /Annot");
			f.WriteLine("/Subtype /Widget");
			this.WriteAppearanceCharacteristics(ref f, encryption);

			if (isOn == true)
				f.WriteLine(string.Format("/AS /{0} ", Name));
			else
				f.WriteLine("/AS /Off");

			// The first 3 items in border array represents...
			//hcr // The Horizontal corner raidus, vcr - Vertical corner raidus
			f.WriteLine("/Border [0 0 0]");

			var ypos = Page.InvertY(Bounds.Y);
			f.WriteLine(string.Format("/Rect {0}",
				PdfNumberFormat.FormatRect(Bounds.X, ypos - Bounds.Height, Bounds.Right, ypos)));

			f.WriteLine(string.Format("/AP << /N << /{0} {1} 0 R /Off {2} 0 R>> >>", Name, apRef, apRef + 1));

			this.WriteBorderStyle(ref f, encryption);

			f.WriteLine(string.Format("/Parent {0} 0 R", _group.ObjectNumber));
			f.WriteLine(string.Format("/P {0} 0 R", Page.ObjectNumber));
			f.WriteLine(string.Format("/F {0} ", PdfNumberFormat.Format(Flag)));

			// A structure element to which the annotation belongs
			// as a new entry
			if (document.isIncremental)
				f.WriteLine(string.Format("/StructParent {0} ", this.cacheIndex));

			f.WriteLine(">>");
			f.WriteLine("endobj");

			this._writeAppearance(apRef, encryption, ref f);
			WriteAdditionalActions(ref f);
		}

		private à14 createRadioButtonElement(bool isChecked)
		{

			à14 ge = new à14();
			float borderWidth = (BorderWidth > 0 ? BorderWidth : 1) * 0.75f;

			float x = 0.0f;
			float y = 0.0f;
			float min = this.Bounds.Width / 2 - borderWidth;

			ge.WriteLine("q ");

			// Clipping path...
			ge.WriteLine(
				string.Format("0 0 {0} {1} re W n ",
					PdfNumberFormat.Format(Bounds.Width, false),
					PdfNumberFormat.Format(Bounds.Height, false)));

			// The X and Y of the center of the appearance...
			x = Bounds.Width / 2;
			y = Bounds.Height / 2;

			// Add the radio glyph...
			ge.WriteLine(this.BorderColor.GetColorOperator(true));
			ge.WriteLine("0.50 w");

			// Border...
			GraphicsElement.Ellipse(ref ge, x, y, min, min, GraphicsMode.stroke);

			// Ellipse...
			// radio on is true...
			if (isChecked == true)
			{
				x = Bounds.Width / 2;
				y = Bounds.Height / 2;
				min = min - 2;

				ge.WriteLine("");
				ge.WriteLine("");

				ge.WriteLine("0.50 w");
				GraphicsElement.Ellipse(ref ge, x, y, min, min, GraphicsMode.fill);
			}

			ge.WriteLine("Q");
			ge.Compress();

			return ge;

		}
		internal override void _writeAppearance(int apRef, PdfEncryption encryption, ref PdfStreamWriter f)
		{
			à14 ge = createRadioButtonElement(true);

			WriteXObject(apRef, encryption, ref ge, ref f);

			ge = createRadioButtonElement(false);

			WriteXObject(apRef + 1, encryption, ref ge, ref f);
		}

		internal override PdfField _asTreeChildNode()
		{
			var clone = new PdfRadioButton(null, null, null);
			base.CopyTo(clone);
			return clone;
		}

		internal override void _InternalWriteObject(ref PdfStreamWriter frm)
		{
			_generateField();
		}
		#endregion
	}
}
