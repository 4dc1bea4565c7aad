/*
 * Rewrites the text operands of a page's content streams through the caller's PdfTextEvaluator.
 * ProcessContent_gm resolves the page's Contents entry into stream objects, loads each stream's
 * bytes and hands each one to ProcessContent_pm, which copies the stream byte by byte into a new
 * ContentStream_gm. When a string or array operand is followed by a text-showing operator, the
 * evaluator decides whether to replace it, optionally with a new font, size and line splitting.
 * The parsing helpers all share the _input_pm cursor, so they only work during a ProcessContent_pm
 * pass. Streams that changed get new bytes, Length and Filter, and the page's resources are
 * updated.
 */
using System;
using System.Text;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Content string processing based on PdfTextEvaluator.
	/// Each text shown in the page's content streams is passed to the PdfTextEvaluator,
	/// and the text it returns replaces the original in the content stream.
	/// </summary>
	public class ContentTextProcessor_gm
	{
		/// <summary>
		/// Cursor over the bytes of the stream being rewritten; it is replaced for each stream and
		/// read by every parsing helper below.
		/// </summary>
		private InputBufferByte_gm _input_pm;
		private DocumentBase _doc_pm;
		private Page _page_pm;
		private PdfTextEvaluator _txtEvaluator_pm;

		public ContentTextProcessor_gm(DocumentBase doc, Page page, PdfTextEvaluator txtEvaluator)
		{
			_input_pm = null;
			_doc_pm = doc;
			_page_pm = page;
			_txtEvaluator_pm = txtEvaluator;
		}

		internal void ProcessContent_gm()
		{
			if (_page_pm == null || _txtEvaluator_pm == null)
			{
				return;
			}
			// Contents may be a direct array, or a reference that resolves either to an array of
			// stream references or to the stream itself; in the last case the reference is wrapped
			// in a one-item array so the loop handles both. Any other type leaves contentArray
			// null and nothing is done.
			PdfData contents = _page_pm.GetDictionaryItem("Contents");
			if (contents == null)
			{
				return;
			}
			PdfArray contentArray = null;
			if (contents.DataType_gm == PdfDataType_gm.Array)
			{
				contentArray = (PdfArray)contents;
			}
			else if (contents.DataType_gm == PdfDataType_gm.ObjRef)
			{
				solroRio.PDFWriter.Element.PdfObject contentObject = PDFReader_gm.ReadPdfObject_gm(((ObjectRef_gm)contents).Id, _doc_pm);
				if (contentObject != null && contentObject.NonDicPdfData_gm != null && contentObject.NonDicPdfData_gm is PdfArray)
				{
					contentArray = (PdfArray)contentObject.NonDicPdfData_gm;
				}
				else
				{
					contentArray = new PdfArray();
					contentArray.Items.Add(contents);
				}
			}
			if (contentArray == null || contentArray.Items.Count == 0)
			{
				return;
			}
			int count = contentArray.Items.Count;
			for (int i = 0; i < count; i++)
			{
				contents = contentArray.Items[i];
				// Only referenced objects that resolve to a PdfResource are processed; their bytes
				// are loaded once and cached on the object, and empty streams are skipped.
				if (contents != null && contents.DataType_gm == PdfDataType_gm.ObjRef)
				{
					ObjectRef_gm objRef = (ObjectRef_gm)contents;
					solroRio.PDFWriter.Element.PdfObject pdfObject = PDFReader_gm.ReadPdfObject_gm(objRef.Id, _doc_pm);
					if (pdfObject != null && pdfObject is PdfResource)
					{
						if (pdfObject.ContentBytes_gm == null)
						{
							pdfObject.ContentBytes_gm = PDFEditor.GetContentStream_gm(pdfObject, _doc_pm, true, true);
						}
						if (pdfObject.ContentBytes_gm != null && pdfObject.ContentBytes_gm.Length > 0)
						{
							ProcessContent_pm(ref pdfObject);
						}
					}
				}
			}
		}

		private void ProcessContent_pm(ref solroRio.PDFWriter.Element.PdfObject po)
		{
			// Collects the fonts that replacements add, so they can be passed to
			// Page.UpdateResources_gm once the stream has been rewritten.
			PageInfo_gm info = new PageInfo_gm((IPageTemplate)null, (solroRio.PDFWriter.Graphics.PDFGraphics)null, ref _doc_pm.docInfo_gm);
			bool modified = false;
			_input_pm = new InputBufferByte_gm(po.ContentBytes_gm);
			ContentStream_gm cs = new ContentStream_gm();
			string text = null;
			string newText = null;
			// An opening '(', '<' or '[' only starts an operand when the byte before it was
			// whitespace.
			bool afterSpace = false;
			bool showText = false;
			// start and end bracket the operand in the input, so an unchanged operand, or the
			// bytes after a replaced one, can be copied from the original data.
			int start = -1;
			int end = -1;
			bool isHex = false;
			StringBuilder arrayText = new StringBuilder();
			StringBuilder lines = new StringBuilder();
			bool isArray = false;
			while (true)
			{
				int ch = _input_pm.Read_gm();
				if (ch == -1)
				{
					break;
				}
				if (Helper_gm.IsWhitespace_gm(ch))
				{
					afterSpace = true;
					cs.Write_gm((byte)ch);
				}
				else if (afterSpace && (ch == 40 || ch == 60))
				{
					isArray = false;
					showText = false;
					start = _input_pm.CharPos_gm;
					isHex = ch == 60;
					text = isHex ? ReadHex_pm() : ParsePdfString_pm();
					end = _input_pm.CharPos_gm;
					// IsValidShowText_pm reads the next token, which must be a Tj, ' or " operator. On
					// a match, the operand bytes are held back until the replacement is decided.
					// Otherwise the consumed span is copied through verbatim.
					if (!Helper_gm.IsNullString_gm(text) && IsValidShowText_pm(isArray))
					{
						showText = true;
					}
					else if (_input_pm.CharPos_gm > start)
					{
						cs.WriteBytes_gm(_input_pm.Data_gm, start, (int)cs.Size_gm, _input_pm.CharPos_gm - start + 1);
					}
					else
					{
						cs.Write_gm((byte)ch);
					}
					afterSpace = showText;
				}
				else if (afterSpace && ch == 91)
				{
					isArray = true;
					int depth = 0;
					start = _input_pm.CharPos_gm;
					arrayText.Length = 0;
					while (true)
					{
						ch = _input_pm.Read_gm();
						if (ch == -1)
						{
							break;
						}
						if (ch == 93)
						{
							depth--;
							break;
						}
						if (ch != 40 && ch != 60)
						{
							continue;
						}
						isHex = ch == 60;
						text = isHex ? ReadHex_pm() : ParsePdfString_pm();
						if (!Helper_gm.IsNullString_gm(text))
						{
							arrayText.Append(text);
						}
					}
					end = _input_pm.CharPos_gm;
					text = arrayText.ToString();
					if (depth == -1 && !Helper_gm.IsNullString_gm(text) && IsValidShowText_pm(isArray))
					{
						showText = true;
					}
					else if (_input_pm.CharPos_gm > start)
					{
						cs.WriteBytes_gm(_input_pm.Data_gm, start, (int)cs.Size_gm, _input_pm.CharPos_gm - start + 1);
					}
					else
					{
						cs.Write_gm((byte)ch);
					}
					afterSpace = showText;
				}
				else
				{
					afterSpace = false;
					cs.Write_gm((byte)ch);
				}
				// If ProcessUnicode throws, the raw bytes, read as characters, go to the evaluator
				// instead. The evaluator's out showText then means "replace".
				if (showText)
				{
					showText = false;
					PDFFont font = null;
					float fontSize = -1f;
					bool multiLine = false;
					string original = text;
					try
					{
						text = PdfString.ProcessUnicode(text, false);
					}
					catch
					{
						text = original;
					}
					newText = _txtEvaluator_pm.Invoke(text, out showText, out font, out fontSize, out multiLine);
					if (showText)
					{
						lines.Length = 0;
						// With a font and a positive size, a Tf operator selecting the font is
						// written before the new operand, and the font receives the new text.
						if (font != null && fontSize > 0f)
						{
							font = info.AddFont_gm(font);
							cs.Write10_gm(string.Format(" /{0} {1} Tf ", font.NameRef_gm, Converter_gm.ToString_gm(fontSize)));
							font.RegisterText_gm(newText);
						}
						// Every line but the last is shown and followed by a move down of fontSize
						// + 1. With size 12 and text "A\nB", the output is " (A) Tj 0 -13 Td (B)"
						// followed by the original operator.
						if (multiLine && fontSize > 0f)
						{
							string[] parts = Helper_gm.SplitNewLine_gm(newText);
							if (parts != null && parts.Length > 1)
							{
								int last = parts.Length - 1;
								string lineBreak = string.Format("Tj 0 -{0} Td ", Converter_gm.ToString_gm(fontSize + 1f));
								if (isHex)
								{
									for (int i = 0; i < last; i++)
									{
										lines.Append(string.Format(" <{0}> {1}", Helper_gm.ConvertToHex_gm(parts[i]), lineBreak));
									}
								}
								else
								{
									for (int i = 0; i < last; i++)
									{
										lines.Append(string.Format(" ({0}) {1}", Converter_gm.PdfString_gm(parts[i]), lineBreak));
									}
								}
								newText = parts[last];
							}
						}
						// The replacement keeps the original operand kind; an array operand
						// becomes a one-element array, so its kerning numbers are dropped.
						if (isHex)
						{
							newText = (isArray ? "[<" : "<") + Helper_gm.ConvertToHex_gm(newText) + (isArray ? ">]" : ">");
						}
						else
						{
							newText = (isArray ? "[(" : "(") + Converter_gm.PdfString_gm(newText) + (isArray ? ")]" : ")");
						}
						if (multiLine && lines.Length > 0)
						{
							newText = lines.ToString() + newText;
						}
						// pos lies past the operator and the one byte IsValidShowText_pm read
						// after it. Copying from end + 1 therefore reproduces the whitespace and
						// operator that followed the original operand.
						int pos = _input_pm.CharPos_gm;
						cs.Write_gm(newText);
						cs.WriteBytes_gm(_input_pm.Data_gm, end + 1, (int)cs.Size_gm, pos - end);
						modified = true;
					}
					else
					{
						// When the evaluator declines, the original operand and operator bytes are
						// copied unchanged.
						cs.WriteBytes_gm(_input_pm.Data_gm, start, (int)cs.Size_gm, _input_pm.CharPos_gm - start + 1);
					}
					showText = false;
					start = -1;
					end = -1;
					isHex = false;
				}
			}
			if (modified)
			{
				// The page's modified flag can only be raised here, never cleared.
				bool pageModified = _page_pm.IsModified_gm;
				Page.UpdateResources_gm(ref _doc_pm, ref _page_pm.dictionary_gm, ref info, ref pageModified);
				if (pageModified)
				{
					_page_pm.IsModified_gm = true;
				}
				po.IsSetContent_gm = true;
				// Length is the size after compression. Filter is removed when the data stays
				// uncompressed so the plain bytes are not read as Flate data.
				cs.Compress_gm();
				po.SetDictionaryItem("Length", new PdfNumber((int)cs.Size_gm));
				if (cs.Compressed)
				{
					po.SetDictionaryItem("Filter", new PdfName("FlateDecode"));
				}
				else
				{
					po.dictionary_gm.Remove("Filter");
				}
				// Only the first Size_gm bytes of the stream buffer are kept.
				byte[] bytes = new byte[cs.Size_gm];
				System.Array.Copy(cs.Data_gm, bytes, cs.Size_gm);
				po.ContentBytes_gm = bytes;
			}
		}

		/// <summary>
		/// Reads a literal string whose '(' is already consumed and returns its bytes as chars,
		/// without the closing ')'. Unescaped parentheses nest through depth, while escaped ones
		/// are kept as plain characters.
		/// </summary>
		private string ParsePdfString_pm()
		{
			int depth = 0;
			StringBuilder sb = new StringBuilder();
			while (true)
			{
				int ch = _input_pm.Read_gm();
				if (ch == -1)
				{
					break;
				}
				if (ch == 40)
				{
					depth++;
				}
				else if (ch == 41)
				{
					depth--;
				}
				else if (ch == 92)
				{
					// Escaped line breaks (CR, LF or CRLF) are dropped. An unknown escape keeps
					// only the character after the backslash, and a backslash at the end of input
					// ends the string.
					bool lineBreak = false;
					ch = _input_pm.Read_gm();
					switch (ch)
					{
						case 110:
							ch = 10;
							break;
						case 114:
							ch = 13;
							break;
						case 116:
							ch = 9;
							break;
						case 98:
							ch = 8;
							break;
						case 102:
							ch = 12;
							break;
						case 40:
						case 41:
						case 92:
							break;
						case 13:
							lineBreak = true;
							ch = _input_pm.Read_gm();
							if (ch != 10)
							{
								_input_pm.MoveBack_gm(ch);
							}
							break;
						case 10:
							lineBreak = true;
							break;
						default:
							// One to three octal digits form one byte. "\101" gives 65, "\5x"
							// gives 5 and pushes back 'x', and the & 255 turns "\777" into 255.
							if (ch >= 48 && ch <= 55)
							{
								int octal = ch - 48;
								ch = _input_pm.Read_gm();
								if (ch < 48 || ch > 55)
								{
									_input_pm.MoveBack_gm(ch);
									ch = octal;
								}
								else
								{
									octal = (octal << 3) + ch - 48;
									ch = _input_pm.Read_gm();
									if (ch < 48 || ch > 55)
									{
										_input_pm.MoveBack_gm(ch);
										ch = octal;
									}
									else
									{
										octal = (octal << 3) + ch - 48;
										ch = octal & 255;
									}
								}
							}
							break;
					}
					if (lineBreak)
					{
						continue;
					}
					if (ch < 0)
					{
						break;
					}
				}
				else if (ch == 13)
				{
					ch = _input_pm.Read_gm();
					if (ch < 0)
					{
						break;
					}
					if (ch != 10)
					{
						_input_pm.MoveBack_gm(ch);
						ch = 10;
					}
				}
				if (depth == -1)
				{
					break;
				}
				sb.Append((char)ch);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Hex digits are paired into characters with whitespace ignored, so "&lt;48 65&gt;" gives
		/// two characters. An odd final digit keeps only its high nibble ("&lt;4&gt;" gives 0x40).
		/// Any non-hex byte empties the result.
		/// </summary>
		private string ReadHex_pm()
		{
			bool high = true;
			StringBuilder sb = new StringBuilder();
			int value = 0;
			while (true)
			{
				int ch = _input_pm.Read_gm();
				if (ch == -1 || ch == 62)
				{
					break;
				}
				if (Helper_gm.IsWhitespace_gm(ch))
				{
					continue;
				}
				ch = Helper_gm.GetHexIndex_gm(ch);
				if (ch < 0)
				{
					sb.Length = 0;
					break;
				}
				if (high)
				{
					value = ch << 4;
					sb.Append((char)value);
					high = false;
				}
				else
				{
					sb[sb.Length - 1] = (char)(value + ch);
					high = true;
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// After optional whitespace, accepts "Tj" (or "TJ" for arrays), or ' or " for single
		/// strings. The operator must be followed by whitespace or end of input, and that following
		/// byte is consumed. The loop body runs only once.
		/// </summary>
		private bool IsValidShowText_pm(bool isTJ_pm)
		{
			SkipSpaces_pm();
			while (true)
			{
				int ch = _input_pm.Read_gm();
				if (ch == -1)
				{
					return false;
				}
				if (ch == 84)
				{
					ch = _input_pm.Read_gm();
					if (ch == -1)
					{
						return false;
					}
					if (isTJ_pm ? ch != 74 : ch != 106)
					{
						return false;
					}
					ch = _input_pm.Read_gm();
					if (ch == -1 || Helper_gm.IsWhitespace_gm(ch))
					{
						return true;
					}
				}
				else if (!isTJ_pm && (ch == 39 || ch == 34))
				{
					ch = _input_pm.Read_gm();
					if (ch == -1 || Helper_gm.IsWhitespace_gm(ch))
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Skips PDF whitespace (NUL, tab, FF, LF, CR, space) and pushes back the first other byte.
		/// </summary>
		private void SkipSpaces_pm()
		{
			int ch = _input_pm.Read_gm();
			while (ch == 0 || ch == 9 || ch == 12 || ch == 10 || ch == 13 || ch == 32)
			{
				ch = _input_pm.Read_gm();
			}
			if (ch != -1)
			{
				_input_pm.MoveBack_gm(ch);
			}
		}
	}
}
