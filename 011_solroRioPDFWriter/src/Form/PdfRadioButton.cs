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

			IsPrint = true;
		}
		#endregion

		#region Properties...
		internal override string DefaultAppearance
		{
			get { return string.Empty; }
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
			get { return this.m_talign; }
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

					PdfField.setVAP(this, value);
					this.m_acroFormModified = true;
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
					if (Helper.IsEmpty(n) == false)
					{
						return (Helper.IsEqual(n, PdfKey.Off, false) == false);
					}
					else
					{
						n = this.GetString(PdfKey.V, false);
						if (Helper.IsEmpty(n) == false && !Helper.IsEqual(n, PdfKey.Off, false))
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
								if (!Helper.IsEmpty(k) && k != "Off")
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
		internal override void initFromDoc(DocumentBase doc)
		{
			this.initFrmDoc(doc);

			if (ObjectNumber > 0)
				return;					// Only called once

			base.initFromDoc(doc);
			document.ReserveObjectNumbers(2);
		}

		internal override void refreshDictionary()
		{ }

		internal override void onBeforeSave(ref GraphicsState gs, ref GraphicsBuffer buffer)
		{
			if (gs.Doc.isIncremental)
				this.generateFormFldApProps(ref gs, "RadioButton");

			gs.renderFormFld(this, false, true);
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
			string rotn = this.annotRotationString();
			if (rotn != null && rotn.Length > 0) f.WriteLine(rotn);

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

			this.writeParent(ref f, encryption);

			f.WriteLine(string.Format("/Parent {0} 0 R", _group.ObjectNumber));
			f.WriteLine(string.Format("/P {0} 0 R", Page.ObjectNumber));
			f.WriteLine(string.Format("/F {0} ", PdfNumberFormat.Format(AnnotFlag)));

			// A structure element to which the annotation belongs
			// as a new entry
			if (document.isIncremental)
				f.WriteLine(string.Format("/StructParent {0} ", this.cacheIndex));

			f.WriteLine(">>");
			f.WriteLine("endobj");

			this.writeAPStream(apRef, encryption, ref f);
			writeParent(ref f);
		}

		private GraphicsBuffer createRadioButtonElement(bool isChecked)
		{

			GraphicsBuffer ge = new GraphicsBuffer();
			float borderWidth = (BorderWidth > 0 ? BorderWidth : 1) * 0.75f;

			float x = 0.0f;
			float y = 0.0f;
			float min = this.Bounds.Width / 2 - borderWidth;

			ge.Append("q ");

			// Clipping path...
			ge.Append(
				string.Format("0 0 {0} {1} re W n ",
					PdfNumberFormat.Format(Bounds.Width, false),
					PdfNumberFormat.Format(Bounds.Height, false)));

			// The X and Y of the center of the appearance...
			x = Bounds.Width / 2;
			y = Bounds.Height / 2;

			// Add the radio glyph...
			ge.Append(this.BorderColor.getPDFStroke(true));
			ge.Append("0.50 w");

			// Border...
			GraphicsElement.Ellipse(ref ge, x, y, min, min, GraphicsMode.stroke);

			// Ellipse...
			// radio on is true...
			if (isChecked == true)
			{
				x = Bounds.Width / 2;
				y = Bounds.Height / 2;
				min = min - 2;

				ge.Append("");
				ge.Append("");

				ge.Append("0.50 w");
				GraphicsElement.Ellipse(ref ge, x, y, min, min, GraphicsMode.fill);
			}

			ge.Append("Q");
			ge.lockBuffer();

			return ge;

		}
		internal override void writeAPStream(int apRef, PdfEncryption encryption, ref PdfStreamWriter f)
		{
			GraphicsBuffer ge = createRadioButtonElement(true);

			writeAPStream(apRef, encryption, ref ge, ref f);

			ge = createRadioButtonElement(false);

			writeAPStream(apRef + 1, encryption, ref ge, ref f);
		}

		internal override PdfField getClone()
		{
			var clone = new PdfRadioButton(null, null, null);
			base.getP(clone);
			return clone;
		}

		public override void Close(ref PdfStreamWriter frm)
		{
			updateProperties();
		}
		#endregion
	}
}
