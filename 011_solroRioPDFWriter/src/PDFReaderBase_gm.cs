/*
 * Parses PDF object syntax from a PDFInputBuffer_gm one character at a time into PdfData values:
 * dictionaries, arrays, names, literal and hex strings, numbers, booleans and indirect references.
 * ParsePdfData_gm is the dispatcher. It skips whitespace and comments, reads one character, and
 * hands off to the matching parser, which calls back into it for nested values. Most parsers read
 * one character past their token and push it back with MoveBack_gm, so the next read starts on
 * that terminator. References written as "n g R" are recognised in two places: dictionary values
 * look ahead for a second number, while arrays fold the last two numbers into a reference when an
 * R marker arrives. String contents are decrypted only when useDecryptor_gm is set and the
 * document has an encryptor.
 */
using solroRio.PDFEditor.Graphics.Elements;
using System;
using solroRio.PDFEditor.Graphics.FillFormsExtension;
using solroRio.PDFEditor.Graphics;
using solroRio.PDFEditor.Graphics.Elements.Table;
using solroRio.PDFEditor.Graphics.Elements.Table.CellData;
using solroRio.PDFEditor.Graphics.Elements.Chapters;

namespace solroRio.PDFWriter
{
	public class PDFReaderBase_gm
	{
		public PDFInputBuffer_gm input_gm;
		internal DocumentBase doc_gm;
		/// <summary>
		/// Stays false unless a caller sets it; while it is false, strings are returned exactly as
		/// read even if doc_gm has an encryptor.
		/// </summary>
		internal bool useDecryptor_gm=false;
		internal PDFReaderBase_gm(PDFInputBuffer_gm input, DocumentBase doc)
		{

			this.input_gm = input;
			this.doc_gm = doc;
		}
		// returns dic
		internal PdfDictionary  ReadDictionary_gm(out int endOfDic_pm,bool checkstart_pm)
		{
			// When checkstart_pm is true, the opening "<<" is read from the input; when false, the
			// caller has already consumed it and both checks are fed a fake '<'. endOfDic_pm stays
			// -1 unless a closing ">>" or a stream/endobj keyword is found.
			endOfDic_pm = -1;
			
			SkipSpaces_gm();
			
			PdfDictionary dic = new PdfDictionary();
			PdfData keyData = null;
			PdfData valueData=null;
			string keyName=null;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();;
			bool isValidChar = false;

			int c = (checkstart_pm) ? input_gm.Read_gm() : (int)'<';
			if (c == (int)'<')
			{
				c = (checkstart_pm) ? input_gm.Read_gm() : (int)'<';
				if (c == (int)'<')
				{
					c = input_gm.Read_gm();
					while (c != -1)
					{
						// A single '>' not followed by a second one does not end the dictionary;
						// the loop goes on from the character after it.
						if (c == (int)'>')
						{
							if (isValidChar)
							{
								sb.Length = 0; isValidChar = false;
							}
							c = input_gm.Read_gm();
							if (c == (int)'>')
							{
								endOfDic_pm = input_gm.CharPos_gm;
								break;
							}
						}
						else if (c == (int)'/')
						{
							if (isValidChar)
							{
								sb.Length = 0; isValidChar = false;
							}
							// The key's leading '/' is already consumed here. An entry is added
							// only when both key and value parse to non-null, so a value like null
							// (which ParsePdfData_gm returns as null) drops the whole pair.
							keyData = ParsePdfName_pm();
							valueData = ParseDictionaryValue_pm();
							if (keyData!=null)
								if (valueData!=null)
									dic.Add(keyData, valueData);
							c = input_gm.Read_gm();
							continue;
						}
					
						// handle starting of stream
						if (c >= 'a' && c <= 't')
						{
							sb.Append((char)c);
							isValidChar = true;
							if (sb.Length == 6 || sb.Length == 9)
							{
								keyName = sb.ToString();
								if (keyName.Equals("stream") || keyName.Equals("endobj"))
								{
									// Backs off the six keyword characters so the end offset
									// points at the start of "stream" or "endobj".
									endOfDic_pm = input_gm.CharPos_gm - 6;
									break;
								}
								else if (keyName.Equals("endstream"))
								{
									// Reaching "endstream" stops parsing but leaves endOfDic_pm at
									// -1.
									break;
								}
							}
						}
						else // all other characters
						{
							if (isValidChar)
							{
								sb.Length = 0; isValidChar = false;
							}
						}
						c = input_gm.Read_gm();
					}
				}
			}
			else
			{
				// Pushes back the non-'<' character only when it was actually read here, then
				// returns null to signal there was no dictionary.
				if (checkstart_pm)
					input_gm.MoveBack_gm(c);
				dic = null;
			}
			return dic;
		}

		// reads till '/' '[' ' '
		internal string ReadString_gm()
		{
			SkipSpaces_gm();
			
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			
			int c = input_gm.Read_gm();
			while (!Helper_gm.IsEndOfName_gm(c) && c != (int)']' && c != -1)
			{
				sb.Append((char)c);
				c = input_gm.Read_gm();
			}
			if (c != -1)
				input_gm.MoveBack_gm(c);
			return sb.ToString();

		}


		// read the value of dictionary after /key ,returns the data found
		// this is also used to parse array
		PdfData ParseDictionaryValue_pm()
		{
	
			// A number directly followed by another number must be an indirect reference. For
			// example, "12 0 R" becomes ObjectRef_gm(12, 0), and a missing 'R' throws.
			PdfData d = ParsePdfData_gm();
			// this can be object ref too, so check for object ref here
			if (d != null && d.DataType_gm == PdfDataType_gm.Number)
			{
				SkipSpaces_gm();
				int c1 = input_gm.Peek_gm();
				if (c1 >= '0' && c1 <= '9')
				{
					PdfData d2 = ParsePdfData_gm();
					SkipSpaces_gm();
					c1 = input_gm.Read_gm();
					if(c1 !='R')
						throw new PDFWriterException("ParseDictionaryValue_pm : Expected='R' actual='" + c1 + "' " );
					d = new ObjectRef_gm(Int32.Parse(d.RawData), Int32.Parse(d2.RawData));
				}
			}
			return d;
		}
		/// <summary>
		/// Moves the buffer to an absolute offset before parsing a single value there.
		/// </summary>
		internal PdfData ParsePdfData_gm(int offset_pm)
		{
			input_gm.Seek_gm(offset_pm);
			return ParsePdfData_gm();
		}
		internal PdfData ParsePdfData_gm()
		{
			PdfData d = null;
			SkipSpaces_gm();
			int c = input_gm.Read_gm();
			if (c == -1)
				return d;

			switch (c)
			{
				// "<<" opens a dictionary, which is read with checkstart false because both
				// brackets are already consumed; a lone '<' starts a hex string.
				case (int)'<':
					{
						c = input_gm.Read_gm();
						if (c == (int)'<')
						{
							int endOfDic;
							d = ReadDictionary_gm(out endOfDic, false);
						}
						else
						{
							input_gm.MoveBack_gm(c);
							d = ParseHexPdfString_pm();
						}
					}
					break;
				case (int)'[':
					d=ParsePdfArray_pm(false);
					break;
				// A closing bracket is pushed back and null returned, so the array parser's peek
				// can see and consume it.
				case (int)']':
					input_gm.MoveBack_gm(c);
					break;
				case (int)'(':
					d = ParsePdfString_pm();
					break;
				case (int)'/':
					d = ParsePdfName_pm();
					break;
				case (int)'%':
					// it is a comment so ignore it
					while ((c = input_gm.Read_gm()) != -1)
						if (c == 13 || c == 10)
							break;
					break;
				// A standalone R yields an ObjRef marker with no numbers; ParsePdfArray_pm
				// replaces it, together with the two numbers before it, with a real reference.
				case (int)'R':
					c = input_gm.Peek_gm();
					if (Helper_gm.IsEndOfName_gm(c))
						d = new PdfData(PdfDataType_gm.ObjRef);
					break;
				case (int)'t':
					string strTrue = "t" + input_gm.ReadString_gm(3);
					if (strTrue.Equals("true"))
						d = PdfBool.PDFTRUE_gm;
					else
						throw new PDFWriterException("Error parsing bool: expected='true' actual='" + strTrue + "'");
					break;
				case (int)'f':
					string strFalse = "f" + input_gm.ReadString_gm(4);
					if (strFalse.Equals("false"))
						d = PdfBool.PDFFALSE_gm;
					else
						throw new PDFWriterException("Error parsing bool: expected='false' actual='" + strFalse + "'");
					break;
				// The whole word starting with 'n' is consumed up to the next delimiter or
				// whitespace.
				case (int)'n':
					// ignore
					while ((c = input_gm.Read_gm()) != -1 && !Helper_gm.IsDelimiter_gm(c) && !Helper_gm.IsWhitespace_gm(c))
						;
					if (c != -1)
						input_gm.MoveBack_gm(c);
					break;

				default:
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					// A number may start with a sign, '.' or a digit, but only digits and '.'
					// continue it. For example, "-3.5/" yields "-3.5" and the '/' is pushed back.
					if (c == (int)'-' || c == (int)'+' || c == (int)'.' || (c >= '0' && c <= '9'))
					{
						while (true)
						{
							sb.Append((char)c);
							c = input_gm.Read_gm();
							if (c == -1 || (c < '0' || c > '9') && c != '.')
								break;
						}
						d = new PdfNumber(sb.ToString());
					}
					else
					{
						while (true)
						{
							sb.Append((char)c);
							c = input_gm.Read_gm();
							if (c == -1 || (Helper_gm.IsDelimiter_gm(c) || Helper_gm.IsWhitespace_gm(c)))
								break;
						}
						// Any other bare word is kept as raw text with type None, ending at a
						// delimiter or whitespace.
						d = new PdfData(PdfDataType_gm.None);
						d.RawData = sb.ToString();
					}
					input_gm.MoveBack_gm(c);
					break;
			}
			return d;
		}
		
		/// <summary>
		/// The opening '&lt;' is already consumed, so depth starts at 0 and the closing '&gt;'
		/// drives it to -1. Only hex digits and whitespace are kept. The read loop also stops on a
		/// zero byte, because the condition is &gt; 0.
		/// </summary>
		private PdfString ParseHexPdfString_pm()
		{
			int e;
			int count = 0;
			System.Text.StringBuilder s = new System.Text.StringBuilder();
			// do not delete this argument assignment
			e = -1;
				
			while((e=input_gm.Read_gm()) > 0)
			{
				if(e == '<') 
					count++;
				else if(e == '>')
					count--;
				else if(Helper_gm.IsHexDigit_gm(e) || Helper_gm.IsWhitespace_gm(e))
					s.Append((char)e);
				if(count == -1)
					break;
			}
			if (useDecryptor_gm && doc_gm.Encryptor_gm !=null)
				return new PdfString(doc_gm.Encryptor_gm.Decrypt_gm(s.ToString(), true), false);
			else
				return new PdfString(s.ToString(), true);
		}

		/// <summary>
		/// The opening '(' is already consumed. ct tracks nested parentheses, and the string ends
		/// when ct reaches -1 without appending that ')'. Unescaped inner parentheses are kept as
		/// text.
		/// </summary>
		private PdfString ParsePdfString_pm()
		{
			int ct = 0;
			System.Text.StringBuilder s = new System.Text.StringBuilder();
			bool continueOuter = false;
			int i;
			int c;
			while (true)
			{
				c = input_gm.Read_gm();
				if (c == -1)
					break;
				if (c == '(')
					ct++;
				else if (c == ')')
					ct--;
				else if (c == '\\')
				{
					c = input_gm.Read_gm();
					switch (c)
					{
						case 'n':
							c = '\n';
							break;
						case 'r':
							c = '\r';
							break;
						case 't':
							c = '\t';
							break;
						case 'b':
							c = '\b';
							break;
						case 'f':
							c = '\f';
							break;
						case '(':
						case ')':
						case '\\':
							break;

						// A backslash before an end of line (CR, LF or CRLF) is a line
						// continuation: nothing is appended and the loop moves on.
						case '\r':
							continueOuter = true;
							c = input_gm.Read_gm();
							if (c != '\n')
								input_gm.MoveBack_gm(c);
							break;

						case '\n':
							continueOuter = true;
							break;
						default:
							// Octal escapes take up to three digits. "\101" gives 65 ('A'), and a
							// three-digit value is masked to a byte, so "\777" gives 511 & 0xff =
							// 255. Shorter escapes push back the non-octal character.
							if (c >= '0' && c <= '7')
							{
								i = c - '0';
								c = input_gm.Read_gm();
								if (c >= '0' && c <= '7')
								{
									i = (i << 3) + c - '0';
									c = input_gm.Read_gm();
									if (c >= '0' && c <= '7')
									{
										i = (i << 3) + c - '0';
										c = i & 0xff;
									}
									else
									{
										input_gm.MoveBack_gm(c);
										c = i;
									}
								}
								else
								{
									input_gm.MoveBack_gm(c);
									c = i;
								}
							}
							break;
					}
				}
				else
					if (c == 13)
					{
						c = input_gm.Read_gm();
						if (c == -1)
							break;
						if (c != '\n')
						{
							input_gm.MoveBack_gm(c);
							c = '\n';
						}
					}// if
				if (continueOuter)
				{
					continueOuter = false;
					continue;
				}
				if (c < 0)
					break;
				if (ct == -1)
					break;

				s.Append((char)c);

			}//while ends
			if (useDecryptor_gm && doc_gm.Encryptor_gm != null)
				return new PdfString(doc_gm.Encryptor_gm.Decrypt_gm(s.ToString(), false), false);
			else
				return new PdfString(s.ToString(), false);
		}
		/// <summary>
		/// The leading '/' is already consumed. "#xx" is decoded as a hex byte, so "#20" becomes a
		/// space. A '#' not followed by two hex digits is kept literally, and scanning resumes at
		/// the character after it.
		/// </summary>
		private PdfName ParsePdfName_pm()
		{
			int c;
			System.Text.StringBuilder s = new System.Text.StringBuilder();
			c = input_gm.Read_gm();
			while (c != -1)
			{
				if (c == '#')
				{
					int c2 = input_gm.Read_gm();
					int c3 = input_gm.Read_gm();
					if (Helper_gm.IsHexDigit_gm(c2) && Helper_gm.IsHexDigit_gm(c3))
					{
						c = (Helper_gm.GetHexIndex_gm(c2) << 4) + Helper_gm.GetHexIndex_gm(c3);
						s.Append((char)c);
						c = input_gm.Read_gm();
					}
					else
					{
						s.Append((char)c);
						input_gm.MoveBack_gm(c3);
						c = c2;
					}
				}
				else if (Helper_gm.IsEndOfName_gm(c))
					break;
				else
				{
					s.Append((char)c);
					c = input_gm.Read_gm();
				}
			}
			if (c != -1)
				input_gm.MoveBack_gm(c);
			return new PdfName(s.ToString());
		}

		
		/// <summary>
		/// Elements are parsed until a peeked ']', which is consumed, or until the input ends.
		/// Values come from ParsePdfData_gm, so an R marker can arrive after its two numbers.
		/// </summary>
		private PdfArray ParsePdfArray_pm(bool checkStart_pm)
		{
			PdfArray retVal;
			int ch;
			if (checkStart_pm)
			{
				ch = input_gm.Read_gm();
				if (ch != '[')
					throw new PDFWriterException("expected='[' actual='" + ch + "'");
			}
			 retVal = new PdfArray();
			SkipSpaces_gm();
			while( (ch = input_gm.Peek_gm()) > 0)
			{
				if(ch == ']')
				{
					input_gm.Read_gm();
					break;
				}
				PdfData d1 = ParsePdfData_gm();
				if (d1 != null && d1.DataType_gm == PdfDataType_gm.ObjRef)
				{

					// For "[1 0 R 2]", the items 1 and 0 are replaced by ObjectRef_gm(1, 0). If
					// fewer than two items precede R, the preceding items are not both numbers, or
					// either one fails Int32.Parse (such as "1.5"), the R marker is discarded and
					// the items stay as they are.
					if (retVal.Items.Count > 1)
					{
						int cnt = retVal.Items.Count;
						PdfData d2;
						PdfData d3;						
						d2 = retVal.Items[cnt - 2];
						d3 = retVal.Items[cnt - 1];
						if (d2.DataType_gm == PdfDataType_gm.Number && d3.DataType_gm == PdfDataType_gm.Number)
						{
							try
							{
								int i2 = Int32.Parse(d2.RawData);
								int i3 = Int32.Parse(d3.RawData);
								d1 = new ObjectRef_gm(i2, i3);
								retVal.Items.RemoveRange(cnt - 2, 2);
								retVal.Add(d1);
							}
							catch // these may not be reference, so do not give error
							{
							}
						}
					}
				}
				else
					retVal.Add(d1);
				SkipSpaces_gm();
			}

			return retVal;
		}



		//
		// reader methods
		//
	
		internal void SkipEOLMarker_gm()
		{
			int ch = input_gm.Read_gm();
			if (ch == 13)
			{
				ch = input_gm.Read_gm();
				if (ch != 10)
					input_gm.MoveBack_gm(ch);
			}
			else if (ch != 10)
			{
				input_gm.MoveBack_gm(ch);
			}
			// default just ignore, a syntax error
		}
		/// <summary>
		/// Treats NUL, tab, form feed, LF, CR and space as whitespace, and skips '%' comments up to
		/// the end of the line. The first other character is pushed back so the caller reads it
		/// next.
		/// </summary>
		internal void SkipSpaces_gm()
		{
			int c = input_gm.Read_gm();
			// handle comments also here
			while ((c == 0 || c == 9 || c == 12 || c == 10
				|| c == 13 || c == 32 || c=='%'))
				if (c == '%')
				{
					c = input_gm.Read_gm();
					while ((!Helper_gm.IsEOL_gm(c)) && c != -1)
						c = input_gm.Read_gm();
				}
				else
					c = input_gm.Read_gm();

			if (c != -1)
				input_gm.MoveBack_gm(c);
		}
	}
}
