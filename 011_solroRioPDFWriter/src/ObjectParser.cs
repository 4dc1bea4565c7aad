/*
 * Tokenizes PDF object syntax from a ReaderBase into PdfData values. ParseValue reads one value,
 * picking a reader by its first byte, and dictionaries and arrays call back into ParseValue for
 * their members. Each reader consumes what it needs and pushes one lookahead byte back with
 * UnreadByte, so the next call starts at the right byte. Strings are decrypted through
 * document.encryption only while DecryptStrings is set. allowBareTokens decides whether a word
 * that isn't null, true or false becomes an untyped token or an error.
 */
namespace solroRio.PDFWriter
{
	using System.Text;

	internal class ObjectParser
	{
		protected ReaderBase lexer;

		internal DocumentBase document;

		internal bool DecryptStrings;

		/// <summary>
		/// When false, a word starting with n, t or f that isn't null, true or false throws; when
		/// true, it becomes an untyped bare token.
		/// </summary>
		private bool allowBareTokens;

		/// <summary>
		/// One-shot flag: the next ParseValue stores the reader position just after its first byte
		/// in ObjectOffset, then clears the flag.
		/// </summary>
		internal bool RecordOffset;

		internal int ObjectOffset = -1;

		internal ObjectParser(ReaderBase reader, DocumentBase document, bool allowBareTokens)
		{
			this.lexer = reader;
			this.document = document;
			this.DecryptStrings = false;
			this.allowBareTokens = allowBareTokens;
		}

		internal PdfDictionary ParseDictionary(out int endOffset, bool readOpening)
		{
			endOffset = -1;
			this.SkipWhitespace();
			PdfDictionary dictionary = new PdfDictionary();
			PdfData key = null;
			PdfData value = null;
			string keyword = null;
			StringBuilder word = new StringBuilder();
			bool inWord = false;
			// With readOpening false the caller has already consumed <<, so both checks are met by
			// standing in the two bytes.
			int c = readOpening ? this.lexer.ReadRawByte() : 60;
			if (c == 60)
			{
				c = (readOpening ? this.lexer.ReadRawByte() : 60);
				if (c == 60)
				{
					c = this.lexer.ReadRawByte();
					while (c != -1)
					{
						// A single > is skipped; only >> ends the dictionary and records the
						// offset just after it.
						if (c == 62)
						{
							if (inWord)
							{
								word.Length = 0;
								inWord = false;
							}
							c = this.lexer.ReadRawByte();
							if (c == 62)
							{
								endOffset = this.lexer.GetPosition();
								break;
							}
						}
						else
						{
							// Each /Key is followed by its value, which may be an indirect
							// reference such as 5 0 R; a pair whose value comes back null is
							// dropped.
							if (c == 47)
							{
								if (inWord)
								{
									word.Length = 0;
									inWord = false;
								}
								key = this.ParseName();
								value = this.ParseValueOrReference();
								if (key != null && value != null)
								{
									dictionary.Add(key.RawData, value);
								}
								c = this.lexer.ReadRawByte();
								continue;
							}
						}
						// Letters a to t are gathered so an unterminated dictionary can still stop
						// at stream, endobj or endstream; the word is tested at 6 and 9 letters
						// and cleared by any other byte.
						if (c >= 97 && c <= 116)
						{
							word.Append((char)c);
							inWord = true;
							if (word.Length == 6 || word.Length == 9)
							{
								keyword = word.ToString();
								if (keyword.Equals("stream") || keyword.Equals("endobj"))
								{
									// endOffset points at the start of the keyword, 6 bytes back;
									// endstream stops without setting it, leaving -1 as on end of
									// input.
									endOffset = this.lexer.GetPosition() - 6;
									break;
								}
								if (keyword.Equals("endstream"))
								{
									break;
								}
							}
						}
						else if (inWord)
						{
							word.Length = 0;
							inWord = false;
						}
						c = this.lexer.ReadRawByte();
					}
				}
			}
			else
			{
				if (readOpening)
				{
					this.lexer.UnreadByte(c);
				}
				// No << here: the byte is given back and null is returned.
				dictionary = null;
			}
			return dictionary;
		}

		internal string ReadBareText()
		{
			this.SkipWhitespace();
			StringBuilder stringBuilder = new StringBuilder();
			int c = this.lexer.ReadRawByte();
			// Reads up to a delimiter, ] or end of input; the stop byte is pushed back.
			while (!Helper.IsPdfDelimiter(c) && c != 93 && c != -1)
			{
				stringBuilder.Append((char)c);
				c = this.lexer.ReadRawByte();
			}
			if (c != -1)
			{
				this.lexer.UnreadByte(c);
			}
			return stringBuilder.ToString();
		}

		private PdfData ParseValueOrReference()
		{
			PdfData value = this.ParseValue();
			if (value != null && value.DataType == PdfDataType.Number)
			{
				this.SkipWhitespace();
				int c = this.lexer.PeekByte();
				// A number followed by a digit must start an indirect reference: 12 0 R becomes
				// PdfObjectReference(12, 0), and a missing R throws.
				if (c >= 48 && c <= 57)
				{
					PdfData generation = this.ParseValue();
					this.SkipWhitespace();
					c = this.lexer.ReadRawByte();
					if (c != 82)
					{
						throw new PDFWriterException("á4 : Expected='R' actual='" + c + "' ");
					}
					int objectNumber = 0;
					// If either number doesn't parse as an int, the first number is returned as is
					// and the generation is dropped.
					if (Helper.TryParseInt(value.RawData, out objectNumber))
					{
						int generationNumber = 0;
						if (Helper.TryParseInt(generation.RawData, out generationNumber))
						{
							value = new PdfObjectReference(objectNumber, generationNumber);
						}
					}
				}
			}
			else if (value != null && value.DataType == PdfDataType.Name)
			{
				((PdfName)value).WriteEmptySlash = true;
			}
			return value;
		}

		internal PdfData ParseAt(int offset)
		{
			this.lexer.Seek(offset);
			return this.ParseValue();
		}

		internal PdfData ParseValue()
		{
			PdfData value = null;
			this.SkipWhitespace();
			int c = this.lexer.ReadRawByte();
			if (c == -1)
			{
				this.ObjectOffset = -1;
				return value;
			}
			if (this.RecordOffset)
			{
				this.ObjectOffset = this.lexer.GetPosition();
				this.RecordOffset = false;
			}
			int start = -1;
			switch (c)
			{
			case 60:
				c = this.lexer.ReadRawByte();
				if (c == 60)
				{
					value = this.ParseDictionary(out c, false);
				}
				else
				{
					this.lexer.UnreadByte(c);
					// A single < starts a hex string; the byte after it is given back so
					// ParseHexString sees it.
					value = this.ParseHexString();
				}
				break;
			case 91:
				value = this.ParseArray(false);
				break;
			case 93:
				// A closing bracket is left unread and null is returned, so an enclosing array can
				// see it.
				this.lexer.UnreadByte(93);
				break;
			case 40:
				value = this.ParseLiteralString();
				break;
			case 47:
				value = this.ParseName();
				break;
			case 110:
			{
				start = this.lexer.GetPosition();
				// Matched on these bytes alone; the byte after null, true or false is not checked.
				string text = "n" + this.lexer.ReadString(3);
				if (text.Equals("null"))
				{
					value = new PdfNull();
					break;
				}
				if (!this.allowBareTokens)
				{
					throw new PDFWriterException("Error parsing PdfNull: expected='null' actual='" + text + "'");
				}
				// Back to just after the first letter; ReadBareToken begins with c, still that
				// letter, so nil followed by a space becomes the bare token nil.
				this.lexer.Seek(start);
				value = this.ReadBareToken(ref c);
				this.lexer.UnreadByte(c);
				break;
			}
			case 116:
			{
				start = this.lexer.GetPosition();
				string trueText = "t" + this.lexer.ReadString(3);
				if (trueText.Equals("true"))
				{
					value = PdfBool.TrueInstance;
					break;
				}
				if (!this.allowBareTokens)
				{
					throw new PDFWriterException("Error parsing bool: expected='true' actual='" + trueText + "'");
				}
				this.lexer.Seek(start);
				value = this.ReadBareToken(ref c);
				this.lexer.UnreadByte(c);
				break;
			}
			case 102:
			{
				start = this.lexer.GetPosition();
				string falseText = "f" + this.lexer.ReadString(4);
				if (falseText.Equals("false"))
				{
					value = PdfBool.FalseInstance;
					break;
				}
				if (!this.allowBareTokens)
				{
					throw new PDFWriterException("Error parsing bool: expected='false' actual='" + falseText + "'");
				}
				this.lexer.Seek(start);
				value = this.ReadBareToken(ref c);
				this.lexer.UnreadByte(c);
				break;
			}
			// A comment is skipped to the end of its line and yields null.
			case 37:
				for (;;)
				{
					c = this.lexer.ReadRawByte();
					if (c == -1 || c == 13 || c == 10)
					{
						break;
					}
				}
				break;
			case 82:
				// A lone R yields an ObjRef marker without numbers, which ParseArray merges with
				// the two numbers before it.
				if (Helper.IsPdfDelimiter(this.lexer.PeekByte()))
				{
					value = new PdfData(PdfDataType.ObjRef);
				}
				else if (this.allowBareTokens)
				{
					value = this.ReadBareToken(ref c);
					this.lexer.UnreadByte(c);
				}
				break;
			default:
			{
				StringBuilder stringBuilder = new StringBuilder();
				// Numbers start with a sign, a point or a digit and continue over digits and
				// points only: -1.5 is one number, while 1-2 stops at the minus.
				if (c == 45 || c == 43 || c == 46 || (c >= 48 && c <= 57))
				{
					while (true)
					{
						stringBuilder.Append((char)c);
						c = this.lexer.ReadRawByte();
						if (c == -1)
						{
							break;
						}
						if (c < 48 || c > 57)
						{
							if (c != 46)
							{
								break;
							}
						}
					}
					value = new PdfNumber(stringBuilder.ToString());
				}
				else
				{
					// Any other byte starts a bare token, whether or not allowBareTokens is set.
					value = this.ReadBareToken(ref c);
				}
				this.lexer.UnreadByte(c);
				break;
			}
			}
			return value;
		}

		private PdfData ReadBareToken(ref int c)
		{
			StringBuilder stringBuilder = new StringBuilder();
			do
			{
				stringBuilder.Append((char)c);
				c = this.lexer.ReadRawByte();
			}
			while (c != -1 && !Helper.IsPdfSpecialChar(c) && !Helper.IsPdfWhitespace(c));
			return new PdfData(PdfDataType.None)
			{
				RawData = stringBuilder.ToString()
			};
		}

		private PdfString ParseHexString()
		{
			int key = -1;
			int depth = 0;
			StringBuilder stringBuilder = new StringBuilder();
			// Stops on end of input and also on a zero byte. Nested < and > are counted so only
			// the matching > ends the string; only hex digits and whitespace are kept, undecoded.
			while ((key = this.lexer.ReadRawByte()) > 0)
			{
				if (key == 60)
				{
					depth++;
				}
				else if (key == 62)
				{
					depth--;
				}
				else if (Helper.IsHexDigit(key) || Helper.IsPdfWhitespace(key))
				{
					stringBuilder.Append((char)key);
				}
				if (depth == -1)
				{
					break;
				}
			}
			if (!this.DecryptStrings || this.document.encryption == null)
			{
				// The raw hex text is stored with the hex flag true; when decrypted, the decrypted
				// text is stored with the flag false.
				return new PdfString(stringBuilder.ToString(), true);
			}
			return new PdfString(this.document.encryption.GetString(stringBuilder.ToString(), true), false);
		}

		private PdfString ParseLiteralString()
		{
			int depth = 0;
			StringBuilder stringBuilder = new StringBuilder();
			for (;;)
			{
				int c = this.lexer.ReadRawByte();
				if (c == -1)
				{
					break;
				}
				// Unescaped parentheses must balance: inner ones stay in the text, and the ) that
				// takes depth to -1 ends the string without being added.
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
					// Escapes map n, r, t, b and f to control bytes; a backslash before a line end
					// drops both; escaped parentheses and backslash keep the second byte; any
					// other escaped byte is kept without its backslash.
					bool lineContinuation = false;
					c = this.lexer.ReadRawByte();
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
						c = this.lexer.ReadRawByte();
						if (c != 10)
						{
							this.lexer.UnreadByte(c);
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
						// Up to three octal digits: \101 gives 65, \7 before a non-digit gives 7,
						// and three digits are cut to a byte, so \777 gives 255.
						if (c >= 48 && c <= 55)
						{
							int octal = c - 48;
							c = this.lexer.ReadRawByte();
							if (c < 48 || c > 55)
							{
								this.lexer.UnreadByte(c);
								c = octal;
							}
							else
							{
								octal = (octal << 3) + c - 48;
								c = this.lexer.ReadRawByte();
								if (c < 48 || c > 55)
								{
									this.lexer.UnreadByte(c);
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
					// A backslash at the very end of input ends the string.
					if (c < 0)
					{
						break;
					}
				}
				else if (c == 13)
				{
					// A bare CR or a CR LF pair inside the string becomes a single LF.
					c = this.lexer.ReadRawByte();
					if (c < 0)
					{
						break;
					}
					if (c != 10)
					{
						this.lexer.UnreadByte(c);
						c = 10;
					}
				}
				if (depth == -1)
				{
					break;
				}
				stringBuilder.Append((char)c);
			}
			if (!this.DecryptStrings || this.document.encryption == null)
			{
				return new PdfString(stringBuilder.ToString(), false);
			}
			return new PdfString(this.document.encryption.GetString(stringBuilder.ToString(), false), false);
		}

		private PdfName ParseName()
		{
			StringBuilder stringBuilder = new StringBuilder();
			int c = this.lexer.ReadRawByte();
			while (c != -1)
			{
				// #xx with two hex digits is kept as the three raw bytes, not decoded; a # without
				// them is kept and the two bytes after it are read again as ordinary name bytes.
				if (c == 35)
				{
					int high = this.lexer.ReadRawByte();
					int low = this.lexer.ReadRawByte();
					if (Helper.IsHexDigit(high) && Helper.IsHexDigit(low))
					{
						stringBuilder.Append((char)c);
						stringBuilder.Append((char)high);
						stringBuilder.Append((char)low);
						c = this.lexer.ReadRawByte();
						continue;
					}
					stringBuilder.Append((char)c);
					this.lexer.UnreadByte(low);
					c = high;
					continue;
				}
				else
				{
					if (Helper.IsPdfDelimiter(c))
					{
						break;
					}
					stringBuilder.Append((char)c);
					c = this.lexer.ReadRawByte();
					continue;
				}
			}
			if (c != -1)
			{
				this.lexer.UnreadByte(c);
			}
			return new PdfName(stringBuilder.ToString());
		}

		private PdfArray ParseArray(bool readOpening)
		{
			if (readOpening)
			{
				int opening;
				if ((opening = this.lexer.ReadRawByte()) != 91)
				{
					throw new PDFWriterException("expected='[' actual='" + opening + "'");
				}
			}
			PdfArray pdfArray = new PdfArray();
			this.SkipWhitespace();
			int next;
			// The loop stops at end of input and at a zero byte; ] is consumed here so the caller
			// never sees it.
			while ((next = this.lexer.PeekByte()) > 0)
			{
				if (next == 93)
				{
					this.lexer.ReadRawByte();
					break;
				}
				PdfData pdfData = this.ParseValue();
				if (pdfData == null || pdfData.DataType != PdfDataType.ObjRef)
				{
					pdfArray.Add(pdfData);
				}
				else if (pdfArray.Items.Count > 1)
				{
					// On R, the last two items, if both parse as ints, are replaced by one
					// reference, so [1 0 R 2] gives a reference and 2; otherwise the R is dropped.
					int index = pdfArray.Items.Count;
					PdfData objectNumberData = pdfArray.Items[index - 2];
					PdfData generationData = pdfArray.Items[index - 1];
					if (objectNumberData.DataType == PdfDataType.Number && generationData.DataType == PdfDataType.Number)
					{
						int objectNumber = 0;
						if (Helper.TryParseInt(objectNumberData.RawData, out objectNumber))
						{
							int generationNumber = 0;
							if (Helper.TryParseInt(generationData.RawData, out generationNumber))
							{
								pdfData = new PdfObjectReference(objectNumber, generationNumber);
								pdfArray.Items.RemoveRange(index - 2, 2);
								pdfArray.Add(pdfData);
							}
						}
					}
				}
				this.SkipWhitespace();
			}
			return pdfArray;
		}

		internal void SkipEol()
		{
			// Consumes exactly one line end, CR LF, CR or LF; any other byte is pushed back.
			int c = this.lexer.ReadRawByte();
			if (c == 13)
			{
				c = this.lexer.ReadRawByte();
				if (c != 10)
				{
					this.lexer.UnreadByte(c);
					return;
				}
			}
			else if (c != 10)
			{
				this.lexer.UnreadByte(c);
			}
		}

		internal void SkipWhitespace()
		{
			int c = this.lexer.ReadRawByte();
			// Skips NUL, tab, form feed, LF, CR, space and % comments; a comment stops at its line
			// break, which the loop then skips as whitespace.
			while (c == 0 || c == 9 || c == 12 || c == 10 || c == 13 || c == 32 || c == 37)
			{
				if (c == 37)
				{
					for (c = this.lexer.ReadRawByte(); !Helper.IsLineBreak(c); c = this.lexer.ReadRawByte())
					{
						if (c == -1)
						{
							break;
						}
					}
				}
				else
				{
					c = this.lexer.ReadRawByte();
				}
			}
			if (c != -1)
			{
				this.lexer.UnreadByte(c);
			}
		}

		internal void SkipInlineImageEnd()
		{
			// Consumes bytes through an EI that has whitespace before it and whitespace or end of
			// input after it, e.g. stopping after the space in data EI followed by a space; an EI
			// inside a word is passed over.
			int c = this.lexer.ReadRawByte();
			int previous = c;
			while (c != -1)
			{
				if (c == 69 && Helper.IsPdfWhitespace(previous))
				{
					c = this.lexer.ReadRawByte();
					if (c == 73)
					{
						c = this.lexer.ReadRawByte();
						if (c == -1 || Helper.IsPdfWhitespace(c))
						{
							break;
						}
					}
				}
				previous = c;
				c = this.lexer.ReadRawByte();
			}
		}

		internal void SkipWhitespaceNoComments()
		{
			int c = this.lexer.ReadRawByte();
			// Same whitespace set as SkipWhitespace but without %, so a comment stops the scan and
			// is left unread.
			while (c == 0 || c == 9 || c == 12 || c == 10 || c == 13 || c == 32)
			{
				if (c == 37)
				{
					for (c = this.lexer.ReadRawByte(); !Helper.IsLineBreak(c); c = this.lexer.ReadRawByte())
					{
						if (c == -1)
						{
							break;
						}
					}
				}
				else
				{
					c = this.lexer.ReadRawByte();
				}
			}
			if (c != -1)
			{
				this.lexer.UnreadByte(c);
			}
		}

		internal static bool IsEndOfLine(int c)
		{
			// Space counts as an end of line here too.
			return c == 10 || c == 13 || c == 32;
		}

		internal bool PeekIsEndOfLine()
		{
			// Looks at the next byte without consuming it; end of input gives false.
			int c = this.lexer.ReadRawByte();
			if (c != -1)
			{
				this.lexer.UnreadByte(c);
			}
			return ObjectParser.IsEndOfLine(c);
		}
	}
}
