using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Form
{
	/// <summary>
	/// A <code>list box</code> appears as a rectangular area containing
	/// zero or more items. If the total number of items needed to be displayed 
	/// exceeds the available height, a scroll bar shall appear to the side of the sele
	/// ction view, allowing other items to be scrolled into view.
	/// </summary>
	public class PdfListBox : PdfChoiceField
	{
		#region Fields...
		string[] _selItems;
		#endregion

		#region Constructor...
		internal PdfListBox(Page page, DocumentBase doc, Element.PdfObject obj) :
			base(page, doc, obj)
		{ }

		internal PdfListBox(Page page, string name, string[] items,
			RectangleF bounds, PDFFont font, float fsize) :
			base(page, name, items, bounds, font, fsize)
		{
			IsPrint = true;
		}
		#endregion

		#region Properties...
		/// <summary>
		/// Gets or sets the selected item(or value if IsNew) for a single selection list box or combo box.
		/// Use SelectedItems property for multiple selection list boxes.
		/// </summary>
		/// <remarks></remarks>
		public string SelectedItem
		{
			get
			{
				if (this.IsNew)
					return this.Value;

				string[] sels = this.SelectedItems;
				if (sels != null && sels.Length > 0)
					return sels[0];

				return null;
			}
			set
			{
				if (IsNew)
				{
					Value = value;
					return;
				}

				if (!Helper.IsEmpty(value))
					this.setVMultipleSel(new string[] { value });
				else
					this.setVMultipleSel(null);

				this.IsModified = true;
				m_acroFormModified = true;
			}
		}

		/// <summary>
		/// Gets or sets value of selected items in multi-select list box.
		/// Use SelectedItem property for single selection list boxes or combo boxes
		/// </summary>
		/// <remarks></remarks>
		public string[] SelectedItems
		{
			get
			{
				if (IsNew)
					return _selItems;

				string[] items = null;
				int[] indices = null;
				this.getVI(out items, out indices);
				return items;
			}
			set
			{
				if (IsNew)
				{
					_selItems = value;
					return;
				}

				this.setVMultipleSel(value);
				this.IsModified = true;
				m_acroFormModified = true;
			}
		}
		#endregion

		#region Methods...
		// This is the first method to get called after the Field obj is constructed
		internal override void initFromDoc(DocumentBase doc)
		{
			base.initFrmDoc(doc);

			if (ObjectNumber > 0)
				return;

			base.initFromDoc(doc);
			document.ReserveObjectNumbers(1);
		}

		internal override void onBeforeSave(ref GraphicsState gs, ref GraphicsBuffer buffer)
		{
			if (Sorted)
				Array.Sort(Items, System.Collections.Comparer.Default);
			string val = Items.Length == 0 ? string.Empty : Items[0];
			Value = DefaultValue = val;

			m_da = this.formatDA(ref gs);
			refreshDictionary();

			if (gs.Doc.isIncremental)
				this.generateFormFldApProps(ref gs, "ListBox");

			gs.renderFormFld(this, true, true);
		}

		public override void Write(ref PdfStreamWriter f)
		{
			int i;
			int bref = ObjectNumber + 1;
			PdfEncryption encryption = document.encryption;

			if (encryption != null)
				encryption.SetObjectIds(ObjectNumber, 0);

			document.SetObjectOffset(ObjectNumber, (int)f.Position);
			f.WriteLine(string.Format("{0} 0 obj", ObjectNumber));
			f.WriteLine("<<");

			f.WriteLine("/FT /Ch");
			f.Write("/T ");
			PdfString.WriteString(ref f, this.Name, encryption);

			if (_selItems != null && _selItems.Length > 1)
			{
				int[] indices;
				this.setVMultipleSel(_selItems, out indices);

				f.Write("/V [ ");
				var n = _selItems.Length;
				for (i = 0; i < n; i++)
					PdfString.WriteString(ref f, _selItems[i], encryption, false);
				f.WriteLine("]");
				if (indices != null && indices.Length > 0)
				{
					f.Write("/I [ ");
					n = indices.Length;
					for (i = 0; i < n; i++)
						f.Write(string.Format("{0} ", indices[i]));
					f.WriteLine("]");
				}
			}
			else
			{
				f.Write("/V "); PdfString.WriteString(ref f, this.Value, encryption);
			}
			f.Write("/DV "); PdfString.WriteString(ref f, this.DefaultValue, encryption);

			// Options
			i = Items.Length;
			// If any of the items to be displayed in a choice field are applicable text strings, 
			// the Opt array shall be present.
			f.Write("/Opt [ ");
			for (var j = 0; j < i; j++)
				PdfString.WriteString(ref f, Items[j], encryption, false);
			f.WriteLine("]");

			f.WriteLine(string.Format("/Ff {0} ", PdfNumberFormat.Format((int)this.Flag, false)));

			// Tool tip
			f.Write("/TU ");
			PdfString.WriteString(ref f, Helper.IsEmpty(this.ToolTip) ? "ListBox" : this.ToolTip, encryption);

			f.Write("/DA ");
			PdfString.WriteString(ref f, m_da, encryption);

			// Widget annotation
			f.WriteLine("/Type /Annot");
			f.WriteLine("/Subtype /Widget");
			string rotn = this.annotRotationString();
			if (rotn != null && rotn.Length > 0) f.WriteLine(rotn);

			var ypos = Page.InvertY(Bounds.Y);
			f.WriteLine(string.Format("/Rect {0}",
				PdfNumberFormat.FormatRect(Bounds.X, ypos - Bounds.Height, Bounds.Right, ypos)));

			// See 12.5.2: Annotation Dictionaries     (P. 391)
			f.WriteLine(string.Format("/AP << /N {0} 0 R >>", bref));

			f.WriteLine(string.Format("/P {0} 0 R", Page.ObjectNumber));
			f.WriteLine("/F 4");		// Need to specify interger

			base.writeParent(ref f, null);
			base.saveAdditionalActions(ref f, null);

			// A structure element to which the annotation belongs
			// as a new entry
			if (document.isIncremental)
				f.WriteLine(string.Format("/StructParent {0} ", this.cacheIndex));

			f.WriteLine(">>");
			f.WriteLine("endobj");

			writeAPStream(bref, encryption, ref f);
			writeParent(ref f);
		}

		string formatDA(ref GraphicsState gs)
		{
			var s = new StringBuilder();
			this.m_font = GraphicsElement.SelectFont(m_font, m_fontsize, ref gs, ref s);

			s.Append("\r\n");
			s.Append(Forecolor.getPDFStroke(false));
			return s.ToString();
		}

		internal override void writeAPStream(int apN, PdfEncryption encryption, ref PdfStreamWriter frm)
		{
			GraphicsBuffer ge = composeGraphicsContents(this);

			writeAPStream(apN, encryption, ref ge, ref frm);
		}

		static GraphicsBuffer composeGraphicsContents(PdfListBox fld)
		{
			fld.normalize();
			RectangleF bounds = fld.Bounds;

			PDFFont font = fld.m_font;
			float fsize = fld.m_fontsize;
			PDFColor tcolor = fld.Forecolor;

			string[] items = fld.Items;
			string[] items_tip = fld.ItemsTip;
			string[] selItems = fld.SelectedItems;

			GraphicsBuffer ge = new GraphicsBuffer();
			bounds = PdfField.SetAppearanceRotation(ref ge, fld.Rotation, bounds);

			// Border / Background first
			PdfField.SetBackground(ref ge, fld, bounds);

			StringBuilder sb = new StringBuilder();
			StringBuilder sbBg = new StringBuilder();
			string txt = null;
			string itemTxt;
			float asc = font.GetAscent(fsize);
			float incr = font.Height(fsize) + 2f;// the line gap
			float ypos = bounds.Height - fld.Pad;
			float baseline;
			float xpos;
			bool hiLit = false;
			bool hasTextSel = false;
			bool selectionActive = false;
			string foreColor;

			selectionActive = selItems != null && selItems.Length > 0;
			if (selectionActive == false)
			{
				string arNE = fld.SelectedItem;
				if (Helper.IsEmpty(arNE) == false)
				{
					selItems = new string[] { arNE };
					selectionActive = true;
				}
				else
					selectionActive = false;
			}

			foreColor = tcolor.getPDFStroke(false);

			var hasUnicode = fld.HasUTF8;
			if (!hasUnicode)
				hasUnicode = hasUnicodeV(items);

			xpos = fld.Pad;
			for (int i = 0; i < items.Length; i++)
			{
				baseline = ypos - asc - 2f;		// Left-bottom here is 0
				itemTxt = items_tip[i];
				txt = itemTxt;

				// HIGHLIGHT IF it's selected
				if (selectionActive == true)
				{
					for (int j = 0; j < selItems.Length; j++)
					{
						if (Helper.IsEqual(items[i], selItems[j], true))
						{
							// Selected
							sbBg.Append(string.Format("{0} {1} {2} {3} re f\r\n",
										PdfNumberFormat.Format(2),
										PdfNumberFormat.Format((ypos - incr), false),
										PdfNumberFormat.Format((bounds.Width - 4), false),
										PdfNumberFormat.Format(incr, false)));
							hiLit = true;       // Highlighted selected
							hasTextSel = true;
							break;
						}
					}
				}
				else
					hasTextSel = true;

				if (hasTextSel == true)
				{
					sb.Append("q\r\n");
					sb.Append("BT\r\n");

					// WHITE FILL COLOR
					if (hiLit == true)
					{
						sb.Append("1 g\r\n");
						hiLit = false;
					}
					else
					{
						sb.Append(foreColor + "\r\n");
					}

					sb.Append(string.Format("/{0} {1} Tf \r\n",
						font.internalName, PdfNumberFormat.Format(fsize, false)));

					if (fld.CharSpace > 0)
						sb.Append(string.Format("{0} Tc\r\n", fld.CharSpace));

					if (hasUnicode == true)
						txt = GraphicsElement.encapUTF8(ref txt);

					if (font != null)
						txt = font.encodeText(txt);
					else
						txt = "(" + txt + ")";

					if (font != null && fld.m_talign != TextAlignment.Left && fld.m_talign != TextAlignment.Justify)
					{
						float x = fld.Pad;
						float textWidth = font.GetTextWidth(itemTxt, fsize);
						float avail = bounds.Width - 2f * fld.Pad;

						if (fld.m_talign == TextAlignment.Right)
							x = avail - textWidth;
						else if (fld.m_talign == TextAlignment.Center)
							x = (avail - textWidth) / 2f;

						if (x < fld.Pad || x > avail)
							x = fld.Pad;

						xpos = x;
					}
					else
						xpos = fld.Pad;

					// CR
					sb.Append(string.Format("1 0 0 1 {0} {1} Tm\r\n",
						xpos, baseline));

					sb.Append(string.Format("{0} Tj\r\n", txt));

					sb.Append("ET\r\n");
					sb.Append("Q\r\n");

					ypos -= incr;
				}
			}

			ge.Append("/Tx BMC ");
			ge.Append("q ");

			// Clip
			ge.Append(
				string.Format("0 {0} {1} {2} re W n ",
					fld.Pad,
					PdfNumberFormat.Format(bounds.Width, false),
					PdfNumberFormat.Format(bounds.Height, false)));

			if (sbBg.Length > 0)
				ge.Append(string.Format("q 0.0392 0.1411 0.4156 rg {0} Q", sbBg.ToString()));

			if (sb.Length > 0)
				ge.AppendRaw(sb.ToString());

			ge.Append("Q");
			ge.Append("EMC");

			ge.lockBuffer();

			return ge;
		}

		static bool hasUnicodeV(string[] items)
		{
			bool res = false;

			for (int i = 0; i < items.Length; i++)
			{
				res = GraphicsElement.hasUnicode(items[i]);
				if (res)
					break;
			}

			return res;
		}

		internal override PdfField getClone()
		{
			var clone = new PdfListBox(null, null, null);
			base.getP(clone);
			return clone;
		}

		public override void Close(ref PdfStreamWriter frm)
		{
			if (loaded && !m_acroFormModified)
				return;

			updateProperties();
			this.SetString(PdfKey.DA, this.composeDA(), false);

			PdfEncryption encryption = document.encryption;
			if (encryption != null)
				encryption.SetObjectIds(ObjectNumber, 0);

			int apRef = document.AllocateObjectNumber();
			refreshDictionary();
			writeAPStream(apRef, encryption, ref frm);

			Element.PdfObject apOwner = null;
			PdfDictionary ap = null;
			PdfData apData = GetDictionaryItem(PdfKey.AP);
			if (apData != null)
				ap = Helper.getDictionary(apData, document, out apOwner);

			if (ap != null)
			{
				ap.AddOrUpdate(PdfKey.N, new PdfObjectReference(apRef, 0));
				if (apOwner != null)
					apOwner.IsModified = true;
			}
			else
			{
				ap = new PdfDictionary();
				ap.AddOrUpdate(PdfKey.N, new PdfObjectReference(apRef, 0));
				SetDictionaryItem(PdfKey.AP, ap);
			}
		}

		void getVI(out string[] appStates, out int[] indices)
		{
			appStates = null;
			indices = null;

			var v = GetDictionaryItem(PdfKey.I);
			if (v != null && MultiSelect && v.DataType == PdfDataType.Array)
				getSelOpts(v, out indices);

			v = GetDictionaryItem(PdfKey.V);
			if (v != null)
			{
				if (MultiSelect && v.DataType == PdfDataType.Array)
					getAppearanceStates(v, out appStates, true);
				else
					appStates = new string[] { PdfData.GetString(v, true) };
			}

			if (appStates == null)
			{
				var opts = this.Items;
				if (opts != null && opts.Length > 0 && indices != null && indices.Length > 0)
				{
					// No choice selected.. however, 'I' is present with values of indices of the selections.
					// We need to get the selections based on the 'I'
					int idx = 0;
					int num = 0;
					appStates = new string[indices.Length];
					for (int i = 0; i < indices.Length; i++)
					{
						idx = indices[i];
						if (idx < opts.Length)
						{
							appStates[num] = opts[idx];
							num++;
						}
					}

					if (num < appStates.Length)
						Helper.toResized(ref appStates, num);
				}
			}
		}

		void setVMultipleSel(string[] appStates)
		{
			if (appStates == null || appStates.Length == 0)
			{
				SetString(PdfKey.V, string.Empty, false);
				dictionary.Remove(PdfKey.I);
				return;
			}

			int[] indices = null;
			setVMultipleSel(appStates, out indices);

			if (indices != null && indices.Length > 0)
			{
				setVI(PdfKey.V, appStates);
				setVI(PdfKey.I, indices);
			}
			else
			{
				SetString(PdfKey.V, appStates[0], true);
				dictionary.Remove(PdfKey.I);
			}
		}

		void setVMultipleSel(string[] appStates, out int[] indices)
		{
			if (MultiSelect)
			{
				indices = new int[appStates.Length];
				var items = Items;

				if (items != null && items.Length > 0)
				{
					string sItem;
					int n = 0;

					for (int i = 0; i < appStates.Length; i++)
					{
						sItem = appStates[i];
						if (!Helper.IsEmpty(sItem))
						{
							for (int j = 0; j < items.Length; j++)
							{
								if (Helper.IsEqual(sItem, items[j], true))
								{
									indices[n] = j;     // found the index
									n++;
								}
							}
						}
					}

					if (n < appStates.Length)
						Helper.toResized(ref indices, n);
				}
			}
			else
				indices = null;
		}
		#endregion
	}
}
