/*
 * Replaces the strings of text-showing operations in a page content stream with text chosen by an
 * evaluator delegate. à1880 scans the stream bytes once into an output buffer; a string or array
 * that follows whitespace is read and kept only if IsFollowedByShowOperator finds a show operator
 * next. The decoded text goes to the evaluator, and on a match the replacement, with an optional
 * font switch and line breaks, replaces the operand while the original operator bytes are copied
 * after it. If anything changed, page resources are merged and the stream, Length and Filter are
 * replaced.
 */
namespace solroRio.PDFWriter
{
	using solroRio.PDFWriter.Element;
	using solroRio.PDFWriter.Graphics;
	using System;
	using System.Globalization;
	using System.Text;

	internal class TextRewriter : TextProcessorBase
	{
		/// <summary>
		/// Reads the stream being rewritten; a new one is created for each call of à1880.
		/// </summary>
		private ByteArrayReader reader;

		/// <summary>
		/// Gets the decoded text of each candidate and returns the replacement, reporting through
		/// out parameters whether to replace, which font and size to switch to and whether to split
		/// lines.
		/// </summary>
		private PdfTextEvaluator evaluator;

		internal TextRewriter(Page page, PdfTextEvaluator evaluator) : base(page)
		{
			this.reader = null;
			this.evaluator = evaluator;
		}

		internal override void à1880(ref PdfObject po)
		{
			// Fonts chosen by the evaluator gather in resources and are merged into the page only
			// when something was replaced.
			à88 resources = new à88(null, null, ref base.Document.objectStore);
			bool modified = false;
			this.reader = new ByteArrayReader(po.StreamBytes);
			à14 buffer = new à14();
			string text = null;
			string replacement = null;
			bool afterWhitespace = false;
			bool matched = false;
			int start = -1;
			int end = -1;
			bool isHex = false;
			StringBuilder arrayText = new StringBuilder();
			StringBuilder lines = new StringBuilder();
			bool isArray = false;
			for (;;)
			{
				int c = this.reader.ReadRawByte();
				if (c == -1)
				{
					break;
				}
				// Whitespace is copied and arms afterWhitespace; a string or array right after any
				// other byte, or at the very start, as in BT(Hi), is copied unchanged.
				if (Helper.IsPdfWhitespace(c))
				{
					afterWhitespace = true;
					((PdfStreamWriter)buffer).WriteRawByte((byte)c);
				}
				else if (afterWhitespace && (c == 40 || c == 60))
				{
					isArray = false;
					matched = false;
					start = this.reader.GetPosition();
					isHex = (c == 60);
					text = (isHex ? this.ReadHexString() : this.ReadLiteralString());
					end = this.reader.GetPosition();
					// Empty text never matches. IsFollowedByShowOperator has already moved the
					// reader past the bytes it tried, which is why the unmatched path copies
					// everything from start to the current position back into buffer.
					if (!Helper.IsNullOrEmpty(text) && this.IsFollowedByShowOperator(isArray))
					{
						matched = true;
					}
					else if (this.reader.GetPosition() > start)
					{
						buffer.CopyFrom(this.reader.ReadDouble(), start, (int)buffer.Length, this.reader.GetPosition() - start + 1);
					}
					else
					{
						((PdfStreamWriter)buffer).WriteRawByte((byte)c);
					}
					// A show operator was read up to the whitespace after it.
					afterWhitespace = matched;
				}
				else if (afterWhitespace && c == 91)
				{
					isArray = true;
					// Only strings inside the array are collected and joined; numbers between
					// them, such as kerning, are dropped from the text. depth reaches -1 only if a
					// ] is found before end of input.
					int depth = 0;
					start = this.reader.GetPosition();
					arrayText.Length = 0;
					while ((c = this.reader.ReadRawByte()) != -1)
					{
						if (c == 93)
						{
							depth--;
							break;
						}
						if (c == 40 || c == 60)
						{
							isHex = (c == 60);
							text = (isHex ? this.ReadHexString() : this.ReadLiteralString());
							if (!Helper.IsNullOrEmpty(text))
							{
								arrayText.Append(text);
							}
						}
					}
					end = this.reader.GetPosition();
					text = arrayText.ToString();
					if (depth == -1 && !Helper.IsNullOrEmpty(text) && this.IsFollowedByShowOperator(isArray))
					{
						matched = true;
					}
					else if (this.reader.GetPosition() > start)
					{
						buffer.CopyFrom(this.reader.ReadDouble(), start, (int)buffer.Length, this.reader.GetPosition() - start + 1);
					}
					else
					{
						((PdfStreamWriter)buffer).WriteRawByte((byte)c);
					}
					// A show operator was read up to the whitespace after it.
					afterWhitespace = matched;
				}
				else
				{
					afterWhitespace = false;
					((PdfStreamWriter)buffer).WriteRawByte((byte)c);
				}
				if (matched)
				{
					matched = false;
					PDFFont font = null;
					float fontSize = -1f;
					bool splitLines = false;
					string original = text;
					try
					{
						// If decoding fails, the raw bytes are used as the text.
						text = PdfString.ProcessUnicode(text, false);
					}
					catch
					{
						text = original;
					}
					// matched is reused to hold the evaluator's verdict.
					replacement = this.evaluator(text, out matched, out font, out fontSize, out splitLines);
					if (matched)
					{
						lines.Length = 0;
						// A font switch needs both a font and a positive size; the Tf goes out
						// before the replacement, using the name of the font returned by
						// resources.à90.
						if (font != null && fontSize > 0f)
						{
							font = resources.à90(font);
							buffer.WriteLine(string.Format(" /{0} {1} Tf ", font.ObjectName, PdfNumberFormat.Format(fontSize, false)));
							font.AddText(replacement);
						}
						// Each part but the last is shown with its own Tj and a move down by
						// fontSize + 1: size 10 and parts A and B give (A) Tj 0 -11 Td before (B),
						// and the last part keeps the original operator.
						if (splitLines && fontSize > 0f)
						{
							string[] parts = Helper.SplitLines(replacement);
							if (parts != null && parts.Length > 1)
							{
								int last = parts.Length - 1;
								string lineBreak = string.Format(CultureInfo.InvariantCulture, "Tj 0 -{0} Td ", fontSize + 1f);
								if (isHex)
								{
									for (int i = 0; i < last; i++)
									{
										lines.Append(string.Format(" <{0}> {1}", Helper.StringToHex(parts[i]), lineBreak));
									}
								}
								else
								{
									for (int j = 0; j < last; j++)
									{
										lines.Append(string.Format(" ({0}) {1}", PdfNumberFormat.EscapeString(parts[j]), lineBreak));
									}
								}
								replacement = parts[last];
							}
						}
						// The operand is rebuilt in its original form, hex or literal, and wrapped
						// in brackets for an array, so a whole array collapses to one string.
						if (isHex)
						{
							replacement = (isArray ? "[<" : "<") + Helper.StringToHex(replacement) + (isArray ? ">]" : ">");
						}
						else
						{
							replacement = (isArray ? "[(" : "(") + PdfNumberFormat.EscapeString(replacement) + (isArray ? ")]" : ")");
						}
						if (splitLines && lines.Length > 0)
						{
							replacement = lines.ToString() + replacement;
						}
						// The reader stands past the operator and the byte after it; the bytes
						// from just after the operand to here, the operator itself, are copied
						// behind the replacement.
						int position = this.reader.GetPosition();
						buffer.Write(replacement);
						buffer.CopyFrom(this.reader.ReadDouble(), end + 1, (int)buffer.Length, position - end);
						modified = true;
					}
					else
					{
						// The evaluator declined, so the original operand and operator bytes are
						// copied back unchanged.
						buffer.CopyFrom(this.reader.ReadDouble(), start, (int)buffer.Length, this.reader.GetPosition() - start + 1);
					}
					matched = false;
					start = -1;
					end = -1;
					isHex = false;
				}
			}
			if (modified)
			{
				bool isModified = base.CurrentPage.IsModified;
				// The page is flagged modified if the merge reports a change.
				Page.MergeResources(ref this.Document, ref base.CurrentPage.dictionary, ref resources, ref isModified);
				if (isModified)
				{
					base.CurrentPage.IsModified = true;
				}
				po.skipCache = true;
				// Length is set after compressing so it matches the stored bytes; Filter is
				// removed when the buffer stays uncompressed so the plain bytes aren't inflated.
				buffer.Compress();
				po.SetDictionaryItem("Length", new PdfNumber((int)buffer.Length));
				if (buffer.Compressed)
				{
					po.SetDictionaryItem("Filter", new PdfName("FlateDecode"));
				}
				else
				{
					po.dictionary.Remove("Filter");
				}
				byte[] content = new byte[buffer.Length];
				// Only the first Length bytes of buffer.Buffer become the new stream.
				System.Array.Copy(buffer.Buffer, content, buffer.Length);
				po.StreamBytes = content;
			}
		}

		private string ReadLiteralString()
		{
			// Same unescaping as ObjectParser's literal string reader, returning plain text; the
			// closing ) is consumed.
			int depth = 0;
			StringBuilder stringBuilder = new StringBuilder();
			for (;;)
			{
				int c = this.reader.ReadRawByte();
				if (c == -1)
				{
					break;
				}
				if (c == 40)
				{
					depth++;
				}
				else if (c == 41)
				{
					depth--;
				}
				else if (c == 92)
				{
					bool lineContinuation = false;
					c = this.reader.ReadRawByte();
					switch (c)
					{
					case 110:
						c = 10;
						break;
					case 114:
						c = 13;
						break;
					case 116:
						c = 9;
						break;
					case 98:
						c = 8;
						break;
					case 102:
						c = 12;
						break;
					case 13:
						lineContinuation = true;
						c = this.reader.ReadRawByte();
						if (c != 10)
						{
							this.reader.UnreadByte(c);
						}
						break;
					case 10:
						lineContinuation = true;
						break;
					case 40:
					case 41:
					case 92:
						break;
					default:
						if (c >= 48 && c <= 55)
						{
							int octal = c - 48;
							c = this.reader.ReadRawByte();
							if (c < 48 || c > 55)
							{
								this.reader.UnreadByte(c);
								c = octal;
							}
							else
							{
								octal = (octal << 3) + c - 48;
								c = this.reader.ReadRawByte();
								if (c < 48 || c > 55)
								{
									this.reader.UnreadByte(c);
									c = octal;
								}
								else
								{
									octal = (octal << 3) + c - 48;
									c = (octal & 255);
								}
							}
						}
						break;
					}
					if (lineContinuation)
					{
						continue;
					}
					if (c < 0)
					{
						break;
					}
				}
				else if (c == 13)
				{
					c = this.reader.ReadRawByte();
					if (c < 0)
					{
						break;
					}
					if (c != 10)
					{
						this.reader.UnreadByte(c);
						c = 10;
					}
				}
				if (depth == -1)
				{
					break;
				}
				stringBuilder.Append((char)c);
			}
			return stringBuilder.ToString();
		}

		private string ReadHexString()
		{
			bool highNibble = true;
			StringBuilder stringBuilder = new StringBuilder();
			int high = 0;
			for (;;)
			{
				int c = this.reader.ReadRawByte();
				// Each pair of hex digits becomes one char, whitespace ignored: <48 65> gives He,
				// and an odd last digit stands as the high nibble, so <4> gives char 0x40. Any
				// non-hex byte empties the result and stops before the closing >.
				if (c == -1 || c == 62)
				{
					break;
				}
				if (!Helper.IsPdfWhitespace(c))
				{
					c = Helper.GetHexValue(c);
					if (c < 0)
					{
						stringBuilder.Length = 0;
						break;
					}
					if (highNibble)
					{
						high = c << 4;
						stringBuilder.Append((char)high);
						highNibble = false;
					}
					else
					{
						stringBuilder[stringBuilder.Length - 1] = (char)(high + c);
						highNibble = true;
					}
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Advances the reader past the operator, which must be the next token after the string.
		/// Arrays need "TJ"; plain strings need "Tj", ''' or '"' followed by whitespace or end of
		/// input.
		/// </summary>
		private bool IsFollowedByShowOperator(bool isArray)
		{
			bool result = false;
			this.reader.GetPosition();
			this.SkipWhitespace();
			// The loop runs at most once; each break is an early exit with the result so far.
			for (;;)
			{
				int c = this.reader.ReadRawByte();
				if (c == -1)
				{
					break;
				}
				if (c == 84)
				{
					c = this.reader.ReadRawByte();
					if (c == -1)
					{
						break;
					}
					if (!(isArray ? (c == 74) : (c == 106)))
					{
						break;
					}
					c = this.reader.ReadRawByte();
					// The byte after the operator is consumed too, so (Hi) Tj followed by a
					// newline leaves the reader after the newline.
					if (c != -1 && !Helper.IsPdfWhitespace(c))
					{
						break;
					}
					result = true;
					break;
				}
				if (!isArray && (c == 39 || c == 34))
				{
					c = this.reader.ReadRawByte();
					if (c == -1 || Helper.IsPdfWhitespace(c))
					{
						result = true;
						break;
					}
				}
				break;
			}
			return result;
		}

		private void SkipWhitespace()
		{
			// Skips NUL, tab, form feed, LF, CR and space, but not comments.
			int c = this.reader.ReadRawByte();
			while (c == 0 || c == 9 || c == 12 || c == 10 || c == 13 || c == 32)
			{
				c = this.reader.ReadRawByte();
			}
			if (c != -1)
			{
				this.reader.UnreadByte(c);
			}
		}
	}
}
