/*
 * Implements a PDF list-box form field that keeps its selection in one of two places: in a local
 * array while the field is new, or in the field dictionary's /V and /I entries once loaded from a
 * document. For a new field, PrepareAppearance settles the value, default value and /DA string,
 * and WriteFieldDictionary then writes the field object at m_tatt, its appearance stream at m_tatt
 * + 1 and the /MK data at m_tatt + 2. For a loaded field, the selection setters edit the
 * dictionary through setSelection and set IsModified. WriteAppearanceEntries rebuilds the
 * appearance under a new token and repoints /AP /N to it. BuildAppearanceCombo renders the item
 * lines for both paths.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Form
{
	public class PdfListBox : PdfChoiceField
	{

		internal PdfListBox(Page page, DocumentBase doc, PdfObject template) : base(page, doc, template)
		{
		}

		internal PdfListBox(Page page, string name, string[] items, RectangleF bound, PDFFont font, float fontsize) : base(page, name, items, bound, font, fontsize)
		{
		}

		/// <summary>
		/// For a new field this returns Value; for a loaded field it returns the first of
		/// SelectedItems, or null when nothing is selected. Setting a null or empty string on a
		/// loaded field clears /V and removes /I.
		/// </summary>
		public string SelectedItem
		{
			get
			{
				if (IsNew)
				{
					return Value;
				}
				string[] vals = SelectedItems;
				if (vals != null && vals.Length > 0)
				{
					return vals[0];
				}
				return null;
			}
			set
			{
				if (IsNew)
				{
					Value = value;
				}
				else
				{
					if (!Utilities.IsEmpty(value))
					{
						setSelection(new string[] {
							value
						});
					}
					else
					{
						setSelection(null);
					}
					IsModified = true;
				}
			}
		}

		/// <summary>
		/// The loaded-field getter reads the dictionary through getSelections and discards the
		/// index array it also returns.
		/// </summary>
		public string[] SelectedItems
		{
			get
			{
				if (IsNew)
				{
					return m_selected;
				}
				string[] vals = null;
				int[] isel = null;
				getSelections(out vals, out isel);
				return vals;
			}
			set
			{
				if (IsNew)
				{
					m_selected = value;
				}
				else
				{
					setSelection(value);
					IsModified = true;
				}
			}
		}

		/// <summary>
		/// Returns early once m_tatt is already set, so attaching a second time reserves no further
		/// token.
		/// </summary>
		internal override void AttachToDocument(DocumentBase doc)
		{
			bindDocument(doc);
			if (m_tatt > 0)
			{
				return;
			}
			base.AttachToDocument(doc);
			m_doc.ReserveTokens(1);
		}

		internal override void PrepareAppearance(ref PageResources resources, ref ImageDataType stream)
		{
			// Sorting happens before the first item is chosen, so with Sorted set, the default value
			// (and the value when the caller selected none) is the first item in sorted order.
			if (Sorted)
			{
				Array.Sort(Items, Comparer.Default);
			}
			// With no items, both the fallback value and the default value become the empty
			// string.
			string thevalue = (Items.Length == 0 ? string.Empty : Items[0]);
			if (Utilities.IsEmpty(Value))
			{
				// An existing Value is kept; otherwise the first locally selected item is used,
				// then the first item.
				base.Value = (m_selected != null && m_selected.Length > 0) ? m_selected[0] : thevalue;
			}
			DefaultValue = thevalue;
			m_da = getDefaultAppearance(ref resources);
			updateAppearanceStream();
			resources.AddField(this, true, true);
		}

		public override void WriteFieldDictionary(ref PdfWriter w)
		{
			int i = 0;
			int length = 0;
			int idObj = m_tatt + 1;
			int idChild = m_tatt + 2;
			XRefTable encx = m_doc.crypt;
			if (encx != null)
			{
				encx.hitObject(m_tatt, 0);
			}
			m_doc.recordXref(m_tatt, (int)w.Length);
			w.AppendLine(m_tatt + " 0 obj");
			w.AppendLine("<<");
			w.AppendLine("/FT /Ch");
			w.Append("/T ");
			PdfString.Write(ref w, Name, encx);
			// Only two or more local selections are written as /V and /I arrays; one selection or
			// none goes out as the single string Value, which PrepareAppearance has already filled
			// from m_selected[0] when Value was empty.
			if (m_selected != null && m_selected.Length > 1)
			{
				int[] insel = null;
				getSelectionIndices(m_selected, out insel);
				w.Append("/V [ ");
				length = m_selected.Length;
				for (i = 0; i < length; i++)
				{
					PdfString.Write(ref w, m_selected[i], encx, false);
				}
				w.AppendLine("]");
				if (insel != null && insel.Length > 0)
				{
					w.Append("/I [ ");
					length = insel.Length;
					for (i = 0; i < length; i++)
					{
						w.Append(string.Concat(insel[i], " "));
					}
					w.AppendLine("]");
				}
			}
			else
			{
				w.Append("/V ");
				PdfString.Write(ref w, Value, encx);
			}
			w.Append("/DV ");
			PdfString.Write(ref w, DefaultValue, encx);
			length = Items.Length;
			w.Append("/Opt [ ");
			for (i = 0; i < length; i++)
			{
				PdfString.Write(ref w, Items[i], encx, false);
			}
			w.AppendLine("]");
			w.AppendLine(string.Format("/Ff {0} ", DateUtil.FormatNumber((float)(int)m_ff, false)));
			w.Append("/TU ");
			PdfString.Write(ref w, ToolTip, encx);
			w.Append("/DA ");
			PdfString.Write(ref w, m_da, encx);
			w.AppendLine("/Type /Annot");
			w.AppendLine("/Subtype /Widget");
			string str = getWidgetFlags(idChild);
			if (str != null && str.Length > 0)
			{
				w.AppendLine(str);
			}
			// cy is the box's upper edge in PDF space, so the rectangle runs from cy - Height up
			// to cy.
			float cy = m_page.InvertY(Bounds.Y);
			w.AppendLine(string.Concat("/Rect ", DateUtil.FormatRect(Bounds.X, cy - Bounds.Height, Bounds.Right, cy)));
			w.AppendLine(string.Concat("/AP << /N ", idObj, " 0 R >>"));
			w.AppendLine("/P " + m_page.m_tatt + " 0 R");
			// The value 4 is the annotation Print flag in the PDF standard.
			w.AppendLine("/F 4");
			writeActions(ref w, null);
			writeAdditionalActions(ref w, null);
			w.AppendLine(">>");
			w.AppendLine("endobj");
			writeStream(idObj, encx, ref w);
			writeMKDict(idChild, ref w);
		}

		private string getDefaultAppearance(ref PageResources fontref)
		{
			StringBuilder sb = new StringBuilder();
			// BestMap may return a different font, and m_vfont is replaced with it; the font
			// operator goes into sb before the colour is appended.
			m_vfont = GraphicsElement.BestMap(m_vfont, m_fontsize, ref fontref, ref sb);
			sb.Append("\r\n");
			sb.Append(Forecolor.ToString(false));
			return sb.ToString();
		}

		internal override void WriteAppearance(int FIRST, XRefTable encx, ref PdfWriter w)
		{
			ImageDataType s = BuildAppearanceCombo(this);
			writeStream(FIRST, encx, ref s, ref w);
		}

		/// <summary>
		/// Draws the visible lines top-down. Rows that match a selection get a filled bar collected
		/// in sbBack and white text; other drawn rows use the foreground colour. The bars are
		/// emitted before the text, so the text lands on top of them.
		/// </summary>
		private static ImageDataType BuildAppearanceCombo(PdfListBox me)
		{
			me.computeLines();
			RectangleF bound = me.Bounds;
			PDFFont lvfont = me.m_vfont;
			float lfontsize = me.m_fontsize;
			PDFColor fc = me.Forecolor;
			string[] items = me.Items;
			string[] icons = me.m_icons;
			string[] sels = me.SelectedItems;
			ImageDataType ret = new ImageDataType();
			bound = PdfField.PrepareWidget(ref ret, me.Rotation, bound);
			PdfField.StringBrush(ref ret, me, bound);
			StringBuilder sb = new StringBuilder();
			StringBuilder sbBack = new StringBuilder();
			string EACH = null;
			string original = null;
			float Scent = lvfont.GetAscent(lfontsize);
			// Rows are the font height plus 2 apart, starting Pad below the top; for example, a
			// height of 12 gives 14-unit rows.
			float lineH = lvfont.Height(lfontsize) + 2f;
			float Posy = bound.Height - me.Pad;
			float Posx;
			bool IsForcingFocus = false;
			bool NeedStringBrush = false;
			bool MultiSel = false;
			string svf;
			bool IsRTL;
			float NewPad;
			// MultiSel here only means that some selection exists; when SelectedItems is empty,
			// the single SelectedItem is promoted to a one-element list.
			if (sels != null && sels.Length > 0)
			{
				MultiSel = true;
			}
			else
			{
				string sv = me.SelectedItem;
				if (!Utilities.IsEmpty(sv))
				{
					sels = new string[1]
					{
						sv
					};
					MultiSel = true;
				}
				else
				{
					MultiSel = false;
				}
			}
			svf = fc.ToString(false);
			// If any item contains right-to-left text, every drawn item is flipped, not only that
			// one.
			IsRTL = me.IsRightToLeft || listHasRTL(items);
			NewPad = me.Pad;
			for (int i = 0; i < items.Length; i++)
			{
				// Despite its name, Posx is the text baseline y: the row top minus the font ascent
				// minus 2.
				Posx = Posy - Scent - 2f;
				EACH = icons[i];
				original = EACH;
				int ndx;
				if (MultiSel)
				{
					for (ndx = 0; ndx < sels.Length; ndx++)
					{
						if (Utilities.StringEquals(items[i], sels[ndx], true))
						{
							// The bar starts at x = 2 and is bound.Width - 4 wide, running from
							// Posy - lineH up through one row height.
							sbBack.Append(string.Concat(DateUtil.FormatNumber(2), " ", DateUtil.FormatNumber(Posy - lineH, false), " ", DateUtil.FormatNumber(bound.Width - 4f, false), " ", DateUtil.FormatNumber(lineH, false), " re f\r\n"));
							IsForcingFocus = true;
							NeedStringBrush = true;
							break;
						}
					}
				}
				else
				{
					NeedStringBrush = true;
				}
				if (NeedStringBrush)
				{
					sb.Append("q\r\n");
					sb.Append("BT\r\n");
					if (IsForcingFocus)
					{
						sb.Append("1 g\r\n");
						IsForcingFocus = false;
					}
					else
					{
						sb.Append(svf + "\r\n");
					}
					sb.Append(string.Concat("/", lvfont.Name, " ", DateUtil.FormatNumber(lfontsize, false), " Tf \r\n"));
					if (me.CharSpace > 0f)
					{
						sb.Append(string.Concat(DateUtil.FormatNumber(me.CharSpace, false), " Tc\r\n"));
					}
					if (IsRTL)
					{
						EACH = GraphicsElement.Flip(ref EACH);
					}
					if (lvfont != null)
					{
						EACH = lvfont.ToSafeText(EACH);
					}
					else
					{
						EACH = "(" + EACH + ")";
					}
					// Right and centre alignment shift the start by the free width. For example,
					// with width 100, Pad 2 and text width 40, the free width is 96, giving a pad
					// of 56 for right alignment or 28 for centre. A result below Pad or beyond the
					// free width falls back to Pad.
					if (lvfont != null && me.TxtAlign != 0 && me.TxtAlign != TextAlignment.Justify)
					{
						NewPad = me.Pad;
						float newOne = lvfont.GetTextWidth(original, lfontsize);
						float newTwo = bound.Width - 2f * me.Pad;
						if (me.TxtAlign == TextAlignment.Right)
						{
							NewPad = newTwo - newOne;
						}
						else if (me.TxtAlign == TextAlignment.Center)
						{
							NewPad = (newTwo - newOne) / 2f;
						}
						if (NewPad < me.Pad || NewPad > newTwo)
						{
							NewPad = me.Pad;
						}
					}
					else
					{
						NewPad = me.Pad;
					}
					sb.Append("1 0 0 1 " + DateUtil.FormatNumber(NewPad, false) + " " + DateUtil.FormatNumber(Posx, false) + " Tm\r\n");
					sb.Append("" + EACH + " Tj\r\n");
					sb.Append("ET\r\n");
					sb.Append("Q\r\n");
					Posy -= lineH;
				}
			}
			ret.AppendLine("/Tx BMC ");
			ret.AppendLine("q ");
			// Clips drawing to the widget area, with the clip rectangle's lower edge raised by
			// Pad.
			ret.AppendLine("0 " + DateUtil.FormatNumber(me.Pad, false) + " " + DateUtil.FormatNumber(bound.Width, false) + " " + DateUtil.FormatNumber(bound.Height, false) + " re W n ");
			if (sbBack.Length > 0)
			{
				// The selection bars share one fixed RGB fill set inside their own q/Q, so the
				// colour does not carry over into the text.
				ret.AppendLine("q 0.0392 0.1411 0.4156 rg " + sbBack.ToString() + " Q");
			}
			if (sb.Length > 0)
			{
				ret.Append(sb.ToString());
			}
			ret.AppendLine("Q");
			ret.AppendLine("EMC");
			// stampIt is applied only when the document's Compress flag is set.
			if (me.m_doc.Compress)
			{
				ret.stampIt();
			}
			return ret;
		}

		private static bool listHasRTL(string[] items)
		{
			bool IsRTL = false;
			for (int n = 0; n < items.Length; n++)
			{
				IsRTL = GraphicsElement.hasRTL(items[n]);
				if (IsRTL)
				{
					break;
				}
			}
			return IsRTL;
		}

		/// <summary>
		/// Yields null unless MultiSelect is set. Each value adds the index of every item it
		/// matches, so duplicates add several entries. For example, vals {"b"} against items
		/// {"a","b","b"} grows the array from 1 to 3 slots and trims it to {1,2}.
		/// </summary>
		private void getSelectionIndices(string[] vals, out int[] indices)
		{
			if (MultiSelect)
			{
				indices = new int[vals.Length];
				string[] items = Items;
				if (items != null && items.Length > 0)
				{
					int iKam = 0;
					for (int n = 0; n < vals.Length; n++)
					{
						string thisv = vals[n];
						if (!Utilities.IsEmpty(thisv))
						{
							for (int k = 0; k < items.Length; k++)
							{
								if (Utilities.StringEquals(thisv, items[k], true))
								{
									if (iKam == indices.Length)
									{
										Array.Resize(ref indices, iKam * 2 + 1);
									}
									indices[iKam] = k;
									iKam++;
								}
							}
						}
					}
					if (iKam < indices.Length)
					{
						Utilities.Resize(ref indices, iKam);
					}
				}
			}
			else
			{
				indices = null;
			}
		}

		internal override PdfField CreateCopy()
		{
			// The null arguments only satisfy the constructor; all state then comes from
			// CopyMemberwiseFrom.
			PdfListBox NewOne = new PdfListBox(null, null, null);
			NewOne.CopyMemberwiseFrom(this);
			return NewOne;
		}

		internal override void WriteAppearanceEntries(ref PdfWriter w)
		{
			loadFont();
			// The font is loaded first so GetFontAndColor has it when /DA is rewritten.
			writeKey(PdfKey.DA, GetFontAndColor(), false);
			XRefTable encx = m_doc.crypt;
			if (encx != null)
			{
				encx.hitObject(m_tatt, 0);
			}
			// The new stream is written under a freshly issued token, and /AP /N below is pointed
			// at that object.
			int ATT = m_doc.GetToken();
			updateAppearanceStream();
			writeStream(ATT, encx, ref w);
			PdfObject src = null;
			PdfDictionary ap = null;
			PdfData blindness = GetDictionaryItem(PdfKey.AP);
			if (blindness != null)
			{
				ap = Utilities.Lookup(blindness, m_doc, out src);
			}
			if (ap != null)
			{
				ap.AddOrUpdate(PdfKey.N, new PdfObjectReference(ATT, 0));
				// When /AP is held in a separate object, that object is flagged so that it is
				// written again with the new reference.
				if (src != null)
				{
					src.IsModified = true;
				}
			}
			else
			{
				ap = new PdfDictionary();
				ap.AddOrUpdate(PdfKey.N, new PdfObjectReference(ATT, 0));
				SetDictionaryItem(PdfKey.AP, ap);
			}
		}

		private void getSelections(out string[] vals, out int[] indices)
		{
			vals = null;
			indices = null;
			PdfData DICK = GetDictionaryItem(PdfKey.I);
			// /I is read only for a MultiSelect field holding an array; /V is read as an array
			// under the same conditions, and is otherwise wrapped as a single string.
			if (DICK != null && MultiSelect && DICK.DataType == PdfValueType.Array)
			{
				FetchArray(DICK, out indices);
			}
			DICK = GetDictionaryItem(PdfKey.V);
			if (DICK != null)
			{
				if (MultiSelect && DICK.DataType == PdfValueType.Array)
				{
					FetchArray(DICK, out vals, true);
				}
				else
				{
					vals = new string[1]
					{
						PdfData.AsString(DICK, true)
					};
				}
			}
			// Without /V, the values come from /I; out-of-range indices are skipped. For example,
			// items {"a","b"} with /I [1 5] gives {"b"}.
			if (vals == null)
			{
				string[] items = Items;
				if (items != null && items.Length > 0 && indices != null && indices.Length > 0)
				{
					int vi = 0;
					int fillndx = 0;
					vals = new string[indices.Length];
					for (int n = 0; n < indices.Length; n++)
					{
						vi = indices[n];
						if (vi < items.Length)
						{
							vals[fillndx] = items[vi];
							fillndx++;
						}
					}
					if (fillndx < vals.Length)
					{
						Utilities.Resize(ref vals, fillndx);
					}
				}
			}
		}

		private void setSelection(string[] sels)
		{
			// When indices can be resolved, /V and /I are written as parallel arrays. Otherwise,
			// for example when MultiSelect is off, only the first value is stored and /I is
			// removed so no stale indices remain.
			if (sels != null && sels.Length != 0)
			{
				int[] indices = null;
				getSelectionIndices(sels, out indices);
				if (indices != null && indices.Length > 0)
				{
					AddArray(PdfKey.V, sels);
					AddArray(PdfKey.I, indices);
				}
				else
				{
					writeKey(PdfKey.V, sels[0], true);
					m_dict.Remove(PdfKey.I);
				}
			}
			else
			{
				writeKey(PdfKey.V, string.Empty, false);
				m_dict.Remove(PdfKey.I);
			}
		}
	}
}
