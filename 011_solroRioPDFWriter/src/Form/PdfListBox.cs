/*
 * Represents a PDF list box choice field, both when built new and when loaded from an existing
 * document's dictionary. For a new field the selection lives in _selItems and Value. à55 fills in
 * defaults and the DA string, then Write emits the field and widget dictionary, followed by the
 * appearance stream in the extra object number that Register reserved. For a loaded field the
 * selection is read from and written to /V and /I through getVI and setVMultipleSel.
 * _InternalWriteObject then rewrites the field and a fresh /AP /N stream only after a change, and
 * composeGraphicsContents draws the rows with selected items highlighted for both paths.
 */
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
		/// <summary>
		/// Holds the selection of a new field only; loaded fields keep their selection in the /V
		/// and /I dictionary entries instead.
		/// </summary>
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
			Flag |= PdfAnnotBase.c;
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
				// New fields answer from Value, so a selection set only through SelectedItems
				// shows up here once à55 has copied its first entry into Value.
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

				// A null or empty value clears /V and removes /I instead of storing an empty
				// selection.
				if (!string.IsNullOrEmpty(value))
					this.setVMultipleSel(new string[] { value });
				else
					this.setVMultipleSel(null);

				// Both flags are set so that _InternalWriteObject, which skips loaded fields that
				// are not dirty, regenerates the field and its appearance.
				this.IsModified = true;
				isDirty = true;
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
				// Indices are read but only the strings are returned; when /V is absent, getVI
				// builds the strings by mapping /I onto Items.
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

				// For a multi-select field this writes /V as an array plus the matching /I
				// indices; otherwise only the first entry is stored.
				this.setVMultipleSel(value);
				this.IsModified = true;
				isDirty = true;
			}
		}
		#endregion

		#region Methods...
		// This is the first method to get called after the Field obj is constructed
		internal override void Register(DocumentBase doc)
		{
			// The form XObject is set up on every call, while the registration below runs only
			// once, since ObjectNumber is positive after it.
			base.InitFormXObject(doc);

			if (ObjectNumber > 0)
				return;

			base.Register(doc);
			// One extra number is reserved so that Write can put the appearance stream at
			// ObjectNumber + 1.
			document.ReserveObjectNumbers(1);
		}

		internal override void à55(ref à88 gs, ref à14 buffer)
		{
			// Sorting happens before the default is picked, so DefaultValue is the first item in
			// sorted order; for example, items {"b","a"} give DefaultValue "a".
			if (Sorted)
				Array.Sort(Items, System.Collections.Comparer.Default);
			string val = Items.Length == 0 ? string.Empty : Items[0];
			DefaultValue = val;
			// An explicit Value wins; otherwise the first preset selection becomes Value, or else
			// the first item.
			if (string.IsNullOrEmpty(Value))
				Value = _selItems != null && _selItems.Length > 0 ? _selItems[0] : val;

			// formatDA also selects and registers the font, so it has to run before
			// _generateContent and Write use that font.
			m_da = this.formatDA(ref gs);
			_generateContent();

			if (gs.à596.isIncremental)
				this.SetStructureElement(ref gs, "ListBox");

			gs.AddFormField(this, true, true);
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

			// Only two or more preset selections produce an array /V with /I; a single selection
			// is written as the scalar Value, which à55 already set from it.
			if (_selItems != null && _selItems.Length > 1)
			{
				int[] indices;
				// Indices come back null when the field is not MultiSelect, so /I is left out
				// while /V is still written as an array.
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

			f.WriteLine(string.Format("/Ff {0} ", PdfNumberFormat.Format((int)this.flags, false)));

			// Tool tip
			f.Write("/TU ");
			// A missing tooltip falls back to the fixed text "ListBox".
			PdfString.WriteString(ref f, string.IsNullOrEmpty(this.ToolTip) ? "ListBox" : this.ToolTip, encryption);

			f.Write("/DA ");
			PdfString.WriteString(ref f, m_da, encryption);

			// Widget annotation
			f.WriteLine("/Type /Annot");
			f.WriteLine("/Subtype /Widget");
			this.WriteAppearanceCharacteristics(ref f, encryption);

			// Bounds use a top-left origin, so Y is inverted and the rectangle runs from ypos -
			// Height up to ypos in page space.
			var ypos = Page.InvertY(Bounds.Y);
			f.WriteLine(string.Format("/Rect {0}",
				PdfNumberFormat.FormatRect(Bounds.X, ypos - Bounds.Height, Bounds.Right, ypos)));

			// See 12.5.2: Annotation Dictionaries     (P. 391)
			f.WriteLine(string.Format("/AP << /N {0} 0 R >>", bref));

			f.WriteLine(string.Format("/P {0} 0 R", Page.ObjectNumber));
			f.WriteLine("/F 4");		// Need to specify interger

			base.WriteBorderStyle(ref f, encryption);
			{ string aa = base.GetAdditionalActionsEntry(); if (aa != null) f.WriteLine(aa); }

			// A structure element to which the annotation belongs
			// as a new entry
			if (document.isIncremental)
				f.WriteLine(string.Format("/StructParent {0} ", this.cacheIndex));

			f.WriteLine(">>");
			f.WriteLine("endobj");

			// The appearance stream is written right after this dictionary as object bref, which
			// matches the /AP /N reference above.
			_writeAppearance(bref, encryption, ref f);
			WriteAdditionalActions(ref f);
		}

		string formatDA(ref à88 gs)
		{
			var s = new StringBuilder();
			// SelectFont appends the font operator to s and returns the font to use, which
			// replaces the field's font for all later drawing.
			this.font = GraphicsElement.SelectFont(font, fontSize, ref gs, ref s);
			this.RegisterFont(this.font);

			s.Append("\r\n");
			s.Append(Forecolor.GetColorOperator(false));
			return s.ToString();
		}

		internal override void _writeAppearance(int apN, PdfEncryption encryption, ref PdfStreamWriter frm)
		{
			à14 ge = composeGraphicsContents(this);

			WriteXObject(apN, encryption, ref ge, ref frm);
		}

		static à14 composeGraphicsContents(PdfListBox fld)
		{
			fld.normalize();
			RectangleF bounds = fld.Bounds;

			PDFFont font = fld.font;
			float fsize = fld.fontSize;
			PDFColor tcolor = fld.Forecolor;

			string[] items = fld.Items;
			string[] items_tip = fld.ItemsTip;
			// For loaded fields this reads /V or /I; for new ones it is _selItems, so a new field
			// with only a Value reaches the SelectedItem fallback below.
			string[] selItems = fld.SelectedItems;

			à14 ge = new à14();
			bounds = PdfField.ApplyRotation(ref ge, fld.Rotation, bounds);

			// Border / Background first
			PdfField.DrawBackgroundAndBorder(ref ge, fld, bounds);

			StringBuilder sb = new StringBuilder();
			StringBuilder sbBg = new StringBuilder();
			string txt = null;
			string itemTxt;
			float asc = font.GetAscent(fsize);
			// Each row is the font height plus 2 points; for example, a 10-point height gives
			// 12-point rows whose tops start at Height - Pad and step down by 12.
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
				if (string.IsNullOrEmpty(arNE) == false)
				{
					selItems = new string[] { arNE };
					selectionActive = true;
				}
				else
					selectionActive = false;
			}

			foreColor = tcolor.GetColorOperator(false);

			// Unicode encoding is decided once for all rows: if the value or any item needs it,
			// every row is encoded that way.
			var hasUnicode = GraphicsElement.hasUnicode(fld.Value);
			if (!hasUnicode)
				hasUnicode = hasUnicodeV(items);

			xpos = fld.Pad;
			for (int i = 0; i < items.Length; i++)
			{
				// The baseline sits the font ascent plus 2 points below the current row top.
				baseline = ypos - asc - 2f;		// Left-bottom here is 0
				itemTxt = items_tip[i];
				txt = itemTxt;

				// HIGHLIGHT IF it's selected
				if (selectionActive == true)
				{
					for (int j = 0; j < selItems.Length; j++)
					{
						// Matching ignores case, and the highlight rectangle spans from x = 2 to
						// Width - 2 across the full row height.
						if ((string.Compare(items[i], selItems[j], true) == 0))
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

				// ypos moves down only inside this block, so rows are laid out only when they are
				// drawn.
				if (hasTextSel == true)
				{
					sb.Append("q\r\n");
					sb.Append("BT\r\n");

					// WHITE FILL COLOR
					if (hiLit == true)
					{
						// Selected rows get white text over the dark highlight; hiLit is cleared
						// so the next row goes back to the field colour.
						sb.Append("1 g\r\n");
						hiLit = false;
					}
					else
					{
						sb.Append(foreColor + "\r\n");
					}

					sb.Append(string.Format("/{0} {1} Tf \r\n",
						font.ObjectName, PdfNumberFormat.Format(fsize, false)));

					if (fld.CharSpace > 0)
						sb.Append(string.Format("{0} Tc\r\n", PdfNumberFormat.Format(fld.CharSpace, false)));

					if (hasUnicode == true)
						txt = GraphicsElement.encapUTF8(ref txt);

					if (font != null)
						txt = font.ConvertString(txt);
					else
						txt = "(" + txt + ")";

					// Only Right and Center alignment compute an offset; Left and Justify both
					// start at Pad.
					if (font != null && fld.alignment != TextAlignment.Left && fld.alignment != TextAlignment.Justify)
					{
						float x = fld.Pad;
						float textWidth = font.GetTextWidth(itemTxt, fsize);
						float avail = bounds.Width - 2f * fld.Pad;

						if (fld.alignment == TextAlignment.Right)
							x = avail - textWidth;
						else if (fld.alignment == TextAlignment.Center)
							x = (avail - textWidth) / 2f;

						// A result outside Pad..avail, such as text wider than the box, falls back
						// to Pad; for example, avail 100 and text width 40 centred give x = 30.
						if (x < fld.Pad || x > avail)
							x = fld.Pad;

						xpos = x;
					}
					else
						xpos = fld.Pad;

					// CR
					sb.Append(string.Format("1 0 0 1 {0} {1} Tm\r\n",
						PdfNumberFormat.Format(xpos, false), PdfNumberFormat.Format(baseline, false)));

					sb.Append(string.Format("{0} Tj\r\n", txt));

					sb.Append("ET\r\n");
					sb.Append("Q\r\n");

					ypos -= incr;
				}
			}

			ge.WriteLine("/Tx BMC ");
			ge.WriteLine("q ");

			// Clip
			ge.WriteLine(
				string.Format("0 {0} {1} {2} re W n ",
					PdfNumberFormat.Format(fld.Pad, false),
					PdfNumberFormat.Format(bounds.Width, false),
					PdfNumberFormat.Format(bounds.Height, false)));

			// Highlights go out before the text, so selected rows show their text on top of the
			// fill.
			if (sbBg.Length > 0)
				ge.WriteLine(string.Format("q 0.0392 0.1411 0.4156 rg {0} Q", sbBg.ToString()));

			if (sb.Length > 0)
				ge.Write(sb.ToString());

			ge.WriteLine("Q");
			ge.WriteLine("EMC");

			ge.Compress();

			return ge;
		}

		static bool hasUnicodeV(string[] items)
		{
			bool res = false;

			// Stops at the first item that needs Unicode; an empty array gives false.
			for (int i = 0; i < items.Length; i++)
			{
				res = GraphicsElement.hasUnicode(items[i]);
				if (res)
					break;
			}

			return res;
		}

		internal override PdfField _asTreeChildNode()
		{
			// The clone starts with no page, document or object, and CopyTo supplies all of its
			// state.
			var clone = new PdfListBox(null, null, null);
			base.CopyTo(clone);
			return clone;
		}

		internal override void _InternalWriteObject(ref PdfStreamWriter frm)
		{
			// Loaded fields that were not changed keep their stored dictionary and appearance.
			if (loaded && !isDirty)
				return;

			_generateField();
			this.SetString(PdfKey.DA, this.BuildDefaultAppearance(), false);

			PdfEncryption encryption = document.encryption;
			if (encryption != null)
				encryption.SetObjectIds(ObjectNumber, 0);

			// Each call allocates a new object number for the regenerated appearance.
			int apRef = document.AllocateObjectNumber();
			_generateContent();
			_writeAppearance(apRef, encryption, ref frm);

			Element.PdfObject apOwner = null;
			PdfDictionary ap = null;
			PdfData apData = GetDictionaryItem(PdfKey.AP);
			if (apData != null)
				ap = Helper.ResolveDictionary(apData, document, out apOwner);

			// An existing /AP, direct or indirect, is updated in place and its owner is marked
			// modified so that it is rewritten; otherwise a new /AP dictionary is attached to the
			// field.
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
			// /I is used only for multi-select fields where it is stored as an array.
			if (v != null && MultiSelect && v.DataType == PdfDataType.Array)
				TryGetIntArray(v, out indices);

			v = GetDictionaryItem(PdfKey.V);
			if (v != null)
			{
				// A single-select field, or a /V that is not an array, yields a one-item array.
				if (MultiSelect && v.DataType == PdfDataType.Array)
					TryGetStringArray(v, out appStates, true);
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
						// Indices at or past the option count are dropped and the array is shrunk;
						// for example, /I [0 5] with three options gives just Items[0].
						if (idx < opts.Length)
						{
							appStates[num] = opts[idx];
							num++;
						}
					}

					if (num < appStates.Length)
						Helper.TruncateStringArray(ref appStates, num);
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

			// Indices are non-empty only for a MultiSelect field with at least one matching item;
			// otherwise the first string is stored alone and /I is removed.
			if (indices != null && indices.Length > 0)
			{
				SetStringArray(PdfKey.V, appStates);
				SetIntArray(PdfKey.I, indices);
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
						if (!string.IsNullOrEmpty(sItem))
						{
							for (int j = 0; j < items.Length; j++)
							{
								// Every matching option is recorded, so repeated option texts can
								// need more slots than appStates has; for example, states {"A"}
								// with items {"a","A"} grow indices from length 1 to 3, then
								// truncate to [0,1].
								if ((string.Compare(sItem, items[j], true) == 0))
								{
									if (n == indices.Length)
										Array.Resize(ref indices, n * 2 + 1);
									indices[n] = j;     // found the index
									n++;
								}
							}
						}
					}

					// Trims the unused tail so that /I lists only the indices actually found.
					if (n < indices.Length)
						Helper.TruncateIntArray(ref indices, n);
				}
			}
			else
				indices = null;
		}
		#endregion
	}
}
