/*
 * Turns PDF object syntax read byte by byte from a PdfByteReader into PdfData values:
 * dictionaries, arrays, names, numbers, strings, booleans, null and indirect references.
 * ReadObject looks at the first byte after whitespace and comments and hands off to a specific
 * reader, which in turn may call ReadObject for nested values. Each reader consumes its own
 * opening delimiter only when the caller has not, and pushes back the first byte that does not
 * belong to the token with Unread, so the next call starts exactly on it. When DecryptStrings is
 * set and the document has Encryption, string bodies pass through its Decrypt before being
 * wrapped.
 */
using System;
using System.Text;

namespace solroRio.PDFWriter
{
	internal class PdfParser
	{
		/// <summary>
		/// Shared cursor: every method advances it, and lookahead is undone through Unread or Seek.
		/// </summary>
		protected PdfByteReader Reader;
		internal DocumentBase Document;
		internal bool DecryptStrings;
		/// <summary>
		/// When set, malformed keywords become PdfValueKind.None tokens holding the raw text
		/// instead of throwing.
		/// </summary>
		private bool LenientParsing;
		/// <summary>
		/// One-shot flag: the next ReadObject stores a position in LastObjectOffset and then clears
		/// it.
		/// </summary>
		internal bool MarkObjectStart;
		/// <summary>
		/// Reader position just after the first byte of the marked object (one past its start), or
		/// -1 before any mark or after hitting end of input.
		/// </summary>
		internal int LastObjectOffset;
		internal PdfParser(PdfByteReader input,DocumentBase doc,bool lenient)
		{
			LastObjectOffset=-1;
			Reader=input;
			Document=doc;
			DecryptStrings=false;
			LenientParsing=lenient;
		}
		/**
		 * Parses a dictionary.
		 * @return the parsed dictionary
		 */
		internal PdfDictionary ReadDictionary(out int streamPos,bool zapIt)
		{
			streamPos=-1;
			SkipWhitespace();
			PdfDictionary objDic = new PdfDictionary();
			PdfData key = null;
			PdfData value= null;
			string streamobjEndobj = null;
			StringBuilder objBuf = new StringBuilder();
			bool firstCharIsOk = false;
			int endMarker = zapIt ? Reader.Read() : 60; 
			if (endMarker == 60)
			{
				endMarker = zapIt ? Reader.Read() : 60;
				if (endMarker == 60)
				{
					endMarker = Reader.Read();
					while (endMarker!= -1)
					{
						// A single '>' resets the keyword buffer; only a second '>' right after it
						// ends the dictionary.
						if(endMarker == '>')
						{
							if(firstCharIsOk)
							{
								objBuf.Length=0;
								firstCharIsOk = false;
							}
							endMarker = Reader.Read();
							if(endMarker == '>')
							{
								streamPos=Reader.Position;
								break; //dictionary read successfully
							}
						}
						else if(endMarker=='/')
						{
							if(firstCharIsOk)
							{
								objBuf.Length=0;
								firstCharIsOk = false;
							}
							// Entries are read as name then value; a pair is kept only when both
							// parts are non-null.
							key=ReadName();
							value=ReadValue();
							if(key!=null && value != null)
							{
								objDic.Add(key,value);
							}
							endMarker= Reader.Read();
							continue;
						}
						// Bare lowercase letters in the range a to t are gathered to spot
						// keywords; any other byte clears the buffer.
						if(endMarker>='a' && endMarker<='t')// dictionary must not contain 'stream' or "endobj' words
						{
							objBuf.Append((char)endMarker);
							firstCharIsOk = true;
							// The buffer is tested only at 6 letters ("stream", "endobj") and 9
							// letters ("endstream").
							if(objBuf.Length != 6 && objBuf.Length != 9)
							{
								endMarker= Reader.Read();
								continue;
							}
							streamobjEndobj=objBuf.ToString(); 
							if(streamobjEndobj.Equals("stream") || streamobjEndobj.Equals("endobj"))
							{
								// Six letters were just consumed, so this is the offset where the
								// keyword starts.
								streamPos=Reader.Position-6;
								break;
							}
							else if(streamobjEndobj.Equals("endstream"))
							{
								break; // malformed document
							}
						}
						else if(firstCharIsOk)
						{
							objBuf.Length=0;
							firstCharIsOk = false;
						}
						endMarker= Reader.Read();
					}
				}
			}
			else if(zapIt)
			{
				Reader.Unread(endMarker);
				objDic=null;
			}
			return objDic;
		}
		/// <summary>
		/// Returns the next bare token, stopping before whitespace, a delimiter or ']' (e.g. in
		/// "abc]" it returns "abc" and leaves ']' unread).
		/// </summary>
		internal string ReadUntilBracket()
		{
			SkipWhitespace();
			StringBuilder buf = new StringBuilder();
			int ch = Reader.Read();
			while(!Utilities.IsWhitespaceOrDelimiter(ch) && ch!=']' &&ch!=-1)
			{
				buf.Append((char)ch);
				ch=Reader.Read();
			}
			if(ch!=-1)
			{
				Reader.Unread(ch);
			}
			return buf.ToString();
		}
		/// <summary>
		/// Folds "obj gen R" into a PdfObjectReference: a number followed by a digit must be a
		/// generation number followed by 'R', otherwise this throws.
		/// </summary>
		private PdfData ReadValue()
		{
		 	PdfData obj = ReadObject();
			if(obj != null && obj.Kind == PdfValueKind.Number)
		 	{
		 		SkipWhitespace();
				int j = Reader.Peek();
				if(j >= '0' && j <= '9')
				{
					PdfData generationNumber = ReadObject();
					this.SkipWhitespace();
					int ch=Reader.Read();
					if(ch != 'R')
					{
						throw new PDFWriterException("á4 : Expected='R' actual='"+ch+"' ");
					}
					obj = new PdfObjectReference(Int32.Parse(obj.RawData),Int32.Parse(generationNumber.RawData));
				}
			}
			return obj;
		}
		/// <summary>
		/// Seeks to the given value as a byte offset and parses whatever object starts there.
		/// </summary>
		internal PdfData ReadObjectAt(int objectNumber)
		{
			Reader.Seek(objectNumber);
			return ReadObject();
		}
		/**
		 * This will parse the next object from the stream and return it.
		 * @return the next object or null if none.
		 */
		internal PdfData ReadObject()
		{
			PdfData obj = null;
			SkipWhitespace();
			int nextByte = Reader.Read();
			// EOF
			if (nextByte == -1)
			{
				LastObjectOffset = -1;
				return obj;
			}
			// Taken after the first byte is read, so the offset is one past the object's first
			// byte.
			if(MarkObjectStart)// during encryption offset of "stream" must be recorded as soon as possible
			{
				LastObjectOffset=Reader.Position;// closest we can get as parsing correct dictionary was not guaranteed 
				MarkObjectStart=false;
			}
			switch (nextByte)
			{
				case '<':
					nextByte = Reader.Read();
					if (nextByte == '<')
					{
						int streamOffsetPos=-1;
						obj = ReadDictionary(out streamOffsetPos,false);
					}
					else
					{
						// A single '<' opens a hex string; the byte after it is put back for
						// ReadHexString.
						Reader.Unread(nextByte);
						obj = ReadHexString();
					}
					break;
				case '[':
					obj = ReadArray(false);
					break;
				// A stray ']' is left for the enclosing ReadArray and no object is returned.
				case ']':
					Reader.Unread(nextByte);
					break;
				case '(':
					obj = ReadLiteralString();
					break;
				case '/':
					obj=ReadName();
					break;

				case 'n':
					string noM = "n"+Reader.ReadString(3);
					if(noM.Equals("null"))
					{
						obj=new PdfNull();
					}
					else if(LenientParsing)
					{
						// Rewinds to just after the 'n' so ReadBadToken collects the whole word,
						// e.g. "nope" becomes a None token with RawData "nope".
						Reader.Seek(Reader.Position-3);
						obj=ReadBadToken(ref nextByte);
						Reader.Unread(nextByte);
					}
					else
					{
						throw new PDFWriterException("Error parsing PdfNull: expected='null' actual='"+noM+"'");
					}
					break;
				case 't':
					string tM = "t"+Reader.ReadString(3);
					if(tM.Equals("true"))
					{
						obj=PdfBool.True;
					}
					else if(LenientParsing)
					{
						Reader.Seek(Reader.Position-3);
						obj=ReadBadToken(ref nextByte);
						Reader.Unread(nextByte);
					}
					else
					{
						throw new PDFWriterException("Error parsing bool: expected='true' actual='"+tM+"'");
					}
					break;
				case 'f':
					string fM = "f"+Reader.ReadString(4);
					if(fM.Equals("false"))
					{
						obj=PdfBool.False;
					}
					else if(LenientParsing)
					{
						Reader.Seek(Reader.Position-4);
						obj=ReadBadToken(ref nextByte);
						Reader.Unread(nextByte);
					}
					else
					{
						throw new PDFWriterException("Error parsing bool: expected='false' actual='"+fM+"'");
					}
					break;
				// A comment produces no object; the reader stops after the line break.
				case '%':
					{// read till end of line or stream is exhausted
						do
						{
							nextByte = Reader.Read(); 
						}
						while(nextByte != -1 && !(nextByte == '\r' || nextByte == '\n'));
					}
					break;
				// A standalone 'R' yields only an ObjRef marker; ReadArray merges it with the two
				// preceding numbers.
				case 'R':
					if(Utilities.IsWhitespaceOrDelimiter(Reader.Peek()))
					{
						obj = new PdfData(PdfValueKind.ObjRef);
					}
					else if(LenientParsing)
					{ 
						obj = ReadBadToken(ref nextByte);
						Reader.Unread(nextByte);
					}
					break;

				default:
				{
					StringBuilder numBuffer = new StringBuilder();
					// A sign or '.' is accepted only as the first byte; after it only digits and
					// '.' follow, so "-12.5" gives PdfNumber("-12.5") and "1-2" stops at the '-'.
					if (nextByte == '-' || nextByte == '+' || nextByte == '.' || (nextByte >= '0' && nextByte <= '9'))
					{
						do
						{
							numBuffer.Append((char)nextByte);
							nextByte = Reader.Read();
						}
						while (nextByte != -1 && ((nextByte >= '0' && nextByte <= '9') || nextByte == '.'));
						obj= new PdfNumber(numBuffer.ToString());
						Reader.Unread(nextByte);
					}
					else
					{
						obj = ReadBadToken(ref nextByte);
						Reader.Unread(nextByte);
					}
					break;
				}
			}
			return obj;
		}
		/// <summary>
		/// Collects bytes from ch up to the next whitespace or delimiter, which is left in ch for
		/// the caller to Unread.
		/// </summary>
		private PdfData ReadBadToken(ref int ch)
		{
			StringBuilder badString = new StringBuilder();
			do
			{
				badString.Append((char)ch);
				ch = Reader.Read();
			}
			while(ch != -1 && !(Utilities.IsDelimiterChar(ch) || Utilities.IsWhitespaceChar(ch)));

			PdfData obj= new PdfData(PdfValueKind.None);
			obj.RawData=badString.ToString();  
			return obj;
		}
		private PdfString ReadHexString()
		{
			int nextByte = -1;
			int c = 0;
			StringBuilder ret = new StringBuilder();

			// '<' and '>' adjust a depth counter; the closing '>' drives it to -1 and ends the
			// string. Bytes that are neither hex digits nor whitespace are dropped.
			while( (nextByte = Reader.Read()) > 0 )
			{
				if( nextByte == '<' )
				{
					c++;
				}
				else if ( nextByte == '>' )
				{
					c--;
				}
				else if( Utilities.IsHexDigit(nextByte)||Utilities.IsWhitespaceChar(nextByte))
				{
					ret.Append((char)nextByte);
				}
				if( c == -1 )
				{
					break;
				}
			}
			if (DecryptStrings && Document.Encryption != null)
			{
				// The raw hex text goes to Decrypt with its hex flag set, and the returned value
				// is wrapped as a non-hex string.
				return new PdfString(Document.Encryption.Decrypt(ret.ToString(),true),false);//encrypted
			}
			return new PdfString(ret.ToString(),true);
		}
		/**
		* This will read a string from the stream.
		* @return An string object.
		*/

		private PdfString ReadLiteralString()
		{
			// The opening '(' was already consumed, so the matching ')' brings the depth to -1 and
			// is not appended; nested balanced parentheses are kept in the output.
			int parenthesesDepth = 0;
			int ch;
			StringBuilder output = new StringBuilder();

			while((ch = Reader.Read()) != -1)
			{
				if(ch == '(')
				{
					parenthesesDepth++;
				}
				else if( ch == ')')
				{
					parenthesesDepth--;
				}
				else if(ch == '\\')
				{ // patch to allow things like (cat\)
					bool checkForLineBreak = false;
					ch = Reader.Read();
					switch (ch)
					{
						case 'n':
							ch = (char)'\n';
							break;
						case 'r':
							ch = (char)'\r';
							break;
						case 't':
							ch = (char)'\t';
							break;
						case 'b': 
							ch = (char)'\b';
							break;
						case 'f': 
							ch = (char)'\f';
							break;
						// A backslash before a line break is a line continuation: the break (CR,
						// LF or CRLF) is consumed and nothing is appended.
						case '\r':
							checkForLineBreak = true;
							ch = Reader.Read();
							if(ch != '\n')
							{
								Reader.Unread(ch);
							}
							break;
						case '\n':
							checkForLineBreak = true;
							break;
						case '(':
						case ')':
						case '\\':
							break;
						case -1:
							break;
						default:
						{
							// Up to three octal digits are read and the result masked to one byte,
							// e.g. "\101" gives 65 ('A'); a shorter run such as "\7x" gives 7 and
							// pushes back 'x'.
							if (ch>='0' && ch<='7')
							{
								int oct = ch - '0';


								ch = Reader.Read();
								if (ch < '0' || ch > '7')
								{
									Reader.Unread(ch);
									ch=oct;
								}
								else
								{
									oct = (oct << 3) + ch - '0';
									ch = Reader.Read();
									if (ch < '0' || ch > '7')
									{
										Reader.Unread(ch);
										ch=oct;
									}
									else
									{
										oct = (oct << 3) + ch - '0';
										ch = (int)(oct & 0xff);
									}
								}
							}
						}
							break;
					}

					if(checkForLineBreak)
					{
						continue;
					}
					// End of input right after a backslash ends the string.
					if(ch < 0)
					{
						break;
					}
				}
				else if( ch == '\r' )
				{ // this is a patch for MAC OS X CR-only line breaks
					// A CR or CRLF pair inside the string is stored as a single '\n'.
					ch = Reader.Read();
					if (ch < 0)
						break;
					if (ch != '\n')
					{
						Reader.Unread(ch);
						ch = '\n';
					}
				}
				if( parenthesesDepth == -1)
				{
					break;
				}
				output.Append((char)ch);
			}
			if (DecryptStrings && Document.Encryption != null)
			{
				return new PdfString(Document.Encryption.Decrypt(output.ToString(),false),false);//encrypted
			}
			return new PdfString(output.ToString(),false);
		}

		/**
		* This will read a name from the stream.
		* @return An string object.
		*/
		private PdfName ReadName()
		{
			StringBuilder buffer = new StringBuilder();
			int nextByte = Reader.Read();
			while ( nextByte != -1 )
			{
				if( nextByte == '#' )
				{
					int ch1 = Reader.Read();
					int ch2 = Reader.Read();
					if(Utilities.IsHexDigit(ch1)&& Utilities.IsHexDigit(ch2))
					{
						buffer.Append((char)nextByte);
						buffer.Append((char)ch1);
						buffer.Append((char)ch2);
						nextByte = Reader.Read();
					}
					else
					{
						buffer.Append((char)nextByte);
						Reader.Unread(ch2);
						nextByte=ch1;
					}
				}
				else if( Utilities.IsWhitespaceOrDelimiter(nextByte))
				{
					break;
				}
				else
				{
					buffer.Append((char)nextByte);
					nextByte = Reader.Read();
				}
			}
			if(nextByte != -1)
			{
				Reader.Unread(nextByte);
			}
			return new PdfName(buffer.ToString());
		}

		/**
		* This will parse a PDF array.
		* @param startBracket The first bracket character.
		* @return An array object.
		*/
		private PdfArray ReadArray(bool startBracket)
		{
			int ch;
			if(startBracket)
			{
				// read '['
				if((ch = Reader.Read()) != '[')
				{
					throw new PDFWriterException("expected='[' actual='"+ch+"'");
				}
			}
			PdfArray po= new PdfArray();
			SkipWhitespace();
			while((ch=Reader.Peek()) > 0 )
			{// check for closing brace
				if (ch == ']')
				{// read ']'
					Reader.Read();
					break;
				}
				else
				{
					PdfData obj = ReadObject();
					// On an R marker, the two items before it, if both are numbers, are replaced
					// by one reference, so "[1 0 R]" gives a single item; the marker itself is
					// never stored, and a parse failure leaves both numbers in place.
					if (obj != null && obj.Kind==PdfValueKind.ObjRef)
					{
						int pLast = po.Items.Count;
						if (pLast>1)
						{
							PdfData p2 = po.Items[pLast-2];
							PdfData p1=po.Items[pLast-1];
							if (p2.Kind==PdfValueKind.Number && p1.Kind==PdfValueKind.Number)
							{
								try
								{
									PdfData nextR = new PdfObjectReference(Int32.Parse(p2.RawData),Int32.Parse(p1.RawData));
									po.Items.RemoveRange(pLast-2,2);
									po.Add(nextR);
								}
								catch{}
							}
						}
					}else
					{
						po.Add(obj);
					}
				}
				SkipWhitespace();
			}

			return po;
		}

		/// <summary>
		/// Consumes at most one end-of-line: CRLF, CR or LF.
		/// </summary>
		internal void SkipLineBreak()
		{
			int ws = Reader.Read();
			if(ws == '\r' )
			{
				ws=Reader.Read();
				if( ws != '\n' )
				{
					Reader.Unread(ws);
				}
			}
			else if(ws != '\n')
			{
				Reader.Unread(ws);
			}
		}

		/**
		* This will skip all spaces and comments that are present.
		*/
		internal void SkipWhitespace()
		{
			int ch = Reader.Read();
			// 0x25 is '%': a comment is skipped up to its line break, which the loop then consumes
			// as whitespace.
			while((  ch == 0x00 ) || (ch==0x09) || (ch==0x0C) || (ch==0x0A) || (ch==0x0D) || (ch==0x20) || (ch==0x25))
			{
				if( ch == 0x25 )// comment
				{
					// skip until end of file or line break
					ch = Reader.Read();
					while( !Utilities.IsNewlineChar(ch) && ch != -1 )
					{
						ch = Reader.Read();
					}
				}
				else
				{
					ch = Reader.Read();
				}
			}
			if( ch != -1 )
			{
				Reader.Unread( ch );
			}
		}

		/**
		* This will skip all spaces that are present.
		*/
		internal void SkipBlanks()
		{
			int ch = Reader.Read();
			while((  ch == 0x00 ) || (ch==0x09) || (ch==0x0C) || (ch==0x0A) || (ch==0x0D) || (ch==0x20))
			{
				ch = Reader.Read();
			}
			if( ch != -1 )
			{
				Reader.Unread( ch );
			}
		}



		/**
		 * Helper function to determine if c is a line end marker or a space.
		 *
		 * @param c The possible end of line byte.
		 *
		 * @return true If c is an end of line byte or a space.
		 */
		internal static bool IsLineOrSpace(int c)
		{
			return c == '\n' || c == '\r' || c == ' ';
		}

		/// <summary>
		/// Looks at the next byte without consuming it; only LF, CR and space count, and end of
		/// input returns false.
		/// </summary>
		internal bool PeekIsWhitespace()
		{
			int ch= Reader.Read();
			if(ch!=-1)
			{
				Reader.Unread(ch);
			}
			return IsLineOrSpace(ch);
		}
	}
}
