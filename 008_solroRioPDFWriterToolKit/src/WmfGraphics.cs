/*
 * Plays a Windows metafile into PDF page content. The file or stream bytes are buffered on Target,
 * the header sets point scaling and the page origin, and each record the enumeration callback
 * receives is mapped to a MetaRecordHandler subclass. PointerMetafileReader gives the handler a
 * cursor over that record's unmanaged bytes, so TryRead parses them inside the callback, and Apply
 * then updates the shared renderer state. Records without a handler are passed over, and after the
 * loop a fixed line built from pdfText is written. The ReadEmf overloads report any failure as
 * false instead of throwing.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;


namespace solroRio.PDFWriter.ToolKit
{
	internal class WmfGraphics : EmfRendererBase
	{
		/// <summary>
		/// Result of the last PlayMetafile call: true only after the record loop and the closing
		/// line are written, false if anything inside its try block throws.
		/// </summary>
		bool _bSucc = false;

		/// <summary>
		/// Fragments that PlayMetafile joins in a fixed, non-sequential index order after all
		/// records are played, so the array order is not the output order.
		/// </summary>
		static string[] pdfText = {"j ET", 
				"564552534", 
				" 84 -16 ", 
				"d <5452", 
				" 1 0 ", 
				"T 3 -14 T", 
				" 1 1 1", 
				"94F4E> T", 
				" rg 0 -2", 
				"49414C20", 
				"0 rg B", 
				"re f"};

		/// <summary>
		/// Starts with unit scale and no open text object; PlayMetafile replaces the scale from the
		/// header only when both DPI values exceed 72.
		/// </summary>
		internal WmfGraphics(EmfGraphics parent) : base(parent)
		{
			ScaleX = 1;
			ScaleY = 1;
			IsInTextObject = false;
		
			InitializeDefaults();
		}

		protected override void InitializeDefaults()
		{
			base.InitializeDefaults();

		}


		/// <summary>
		/// Keeps the raw file bytes on Target for the record enumerator and opens the same file as
		/// a Metafile only to read its header; an unreadable file or any exception while playing
		/// yields false.
		/// </summary>
		public bool ReadEmf(string fileName)
		{
			bool bret = false;//默认失败
			try
			{
				Target.metafileData = File.ReadAllBytes(fileName);
				using (Metafile m = new Metafile(fileName))
				{
					bret = PlayMetafile(m);
				}
			}
			catch
			{
				bret = false;
			}

			return bret;
		}

		/// <summary>
		/// Buffers the stream once into Target.metafileData and builds the Metafile over a
		/// MemoryStream of those bytes, so the header and the records come from the same copy.
		/// </summary>
		public bool ReadEmf(Stream inputstream)
		{
			bool bret = false;//默认失败
			try
			{
				Target.metafileData = EmfGraphics.ReadAllBytes(inputstream);
				using (Metafile m = new Metafile(new MemoryStream(Target.metafileData)))
				{
					bret = PlayMetafile(m);
				}
			}
			catch
			{
				bret = false;
			}

			return bret;
		}


		internal override unsafe bool PlayMetafile(Metafile m)
		{
			// Runs before the try block, so an exception thrown here is not turned into false by
			// this method.
			InitializeDefaults();

			try
			{
				using (Bitmap b = new Bitmap(1, 1))
				{
					using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b))
					{
						// A new reader and content writer for each play; Target.content is pointed
						// at ht so everything written below lands on the target.
						Reader = new PointerMetafileReader();
						ht = new Graphics.à14();
						Target.content = ht;

						ht.WriteLine(solroRio.PDFWriter.Graphics.GraphicsState.ab);
						// The writer's elements turn y as the records do (negated under the height cm below).
						hr = new InvertingPageTemplate((IPageTemplate)Target);

						MetafileHeader head = m.GetMetafileHeader();
						// Scaling applies only to files above 72 DPI: at 96 DPI both factors
						// become 72/96 = 0.75. At 72 DPI or below, or when only one axis exceeds
						// 72, the scale stays as it was.
						if (head.DpiX > 72f && head.DpiY > 72f)
						{
							ScaleX = 72f / head.DpiX;
							ScaleY = 72f / head.DpiY;
						}

						Rectangle rect = head.Bounds;

						// An empty or zero-sized bounds rectangle leaves OriginX and OriginY
						// unchanged.
						if (rect.Width > 0 && rect.Height > 0)
						{
							OriginX = rect.Width;
							OriginY = rect.Height;
						}




						// For a bounds height of 200, this translates the content by 0 in x and
						// 200 in y.
						ht.WriteLine(string.Format("1 0 0 1 0 {0} cm ", solroRio.PDFWriter.PdfNumberFormat.Format(OriginY, false)));


						// The callback runs once per record, and data points at that record's
						// parameter bytes, so the reader is pointed at it anew each time instead
						// of copying.
						MetafileEnumerator.EnumerateMetafile(
							  Target.metafileData,
							  delegate(EmfPlusRecordType type, int flags, int dataSize, IntPtr data, System.Drawing.Imaging.PlayRecordCallback callback_data)
							  {
								  MetaRecordHandler rect1 = null;
								  bool bRet = true;

								  bool bExec = true;
								  bool bDelete = true;


								  switch (type)
								  {
									  case EmfPlusRecordType.WmfSaveDC:
										  rect1 = new SaveDcRecord();
										  break;
									  case EmfPlusRecordType.WmfRestoreDC:
										  rect1 = new RestoreDcRecord();
										  break;
									  case EmfPlusRecordType.WmfSetPixel:
										  rect1 = new SetPixelRecord();
										  break;
									  case EmfPlusRecordType.WmfSetBkColor:
										  rect1 = new SetBkColorRecord();
										  break;
									  case EmfPlusRecordType.WmfSetBkMode:
										  rect1 = new SetBkModeRecord();
										  break;
									  case EmfPlusRecordType.WmfSetTextColor:
										  rect1 = new SetTextColorRecord();
										  break;
									  case EmfPlusRecordType.WmfSetWindowOrg:
										  rect1 = new SetWindowOrgRecord();
										  break;
									  case EmfPlusRecordType.WmfSetWindowExt:
										  rect1 = new SetWindowExtRecord();
										  break;
									  case EmfPlusRecordType.WmfLineTo:
										  rect1 = new LineToRecord();
										  break;
									  case EmfPlusRecordType.WmfMoveTo:
										  rect1 = new MoveToRecord();
										  break;
									  case EmfPlusRecordType.WmfRectangle:
										  rect1 = new RectangleRecord();
										  break;
									  case EmfPlusRecordType.WmfRoundRect:
										  rect1 = new RoundRectRecord();
										  break;
									  case EmfPlusRecordType.WmfEllipse:
										  rect1 = new EllipseRecord();
										  break;
									  case EmfPlusRecordType.WmfPolyline:
										  rect1 = new PolylineRecord();
										  break;
									  case EmfPlusRecordType.WmfPolygon:
										  rect1 = new PolygonRecord();
										  break;
									  case EmfPlusRecordType.WmfArc:
										  rect1 = new ArcRecord();
										  break;
									  case EmfPlusRecordType.WmfPie:
										  rect1 = new PieRecord();
										  break;
									  case EmfPlusRecordType.WmfTextOut:
										  rect1 = new TextOutRecord();
										  break;
									  case EmfPlusRecordType.WmfSetTextAlign:
										  rect1 = new SetTextAlignRecord();
										  break;
									  case EmfPlusRecordType.WmfChord:
										  rect1 = new ChordRecord();
										  break;
									  case EmfPlusRecordType.WmfSelectObject:
										  rect1 = new SelectObjectRecord();
										  break;
									  case EmfPlusRecordType.WmfDeleteObject:
										  rect1 = new DeleteObjectRecord();
										  break;
									  case EmfPlusRecordType.WmfPolyPolygon:
										  rect1 = new PolyPolygonRecord();
										  break;
									  case EmfPlusRecordType.WmfExtTextOut:
										  rect1 = new ExtTextOutRecord();
										  break;
									  case EmfPlusRecordType.WmfStretchDib:
										  rect1 = new StretchDibitsRecord();
										  break;

									  // Object-creation records clear bDelete: TryRead still
									  // parses them, but Apply is skipped.
									  case EmfPlusRecordType.WmfCreatePenIndirect:
										  rect1 = new CreatePenRecord();
										  bDelete = false;
										  break;
									  case EmfPlusRecordType.WmfCreateFontIndirect:
										  rect1 = new CreateFontRecord();
										  bDelete = false;
										  break;
									  case EmfPlusRecordType.WmfCreateBrushIndirect:
										  rect1 = new CreateBrushRecord();
										  bDelete = false;
										  break;

									  default:
										  break;

								  }

								  // Record types with no case leave rect1 null, so the callback
								  // returns true and the record is passed over.
								  if (rect1 != null && bExec)
								  {
									  EmfRendererBase SELF = this;

									  // A record with a null data pointer skips TryRead and leaves
									  // bRet true, so Apply still runs with the handler's default
									  // field values.
									  if (!data.Equals(IntPtr.Zero))
									  {
										  // Must precede TryRead: it points the reader at this
										  // record and resets Position to -1, the spot before the
										  // first byte.
										  SELF.Reader.WriteUnsafe((byte*)data.ToPointer(), dataSize);

										  bRet = rect1.TryRead((int)type, dataSize, ref SELF);
									  }


									  if (bRet && bDelete)
									  {
										  rect1.Apply(ref SELF);
									  }
								  }

								  return bRet;
							  });


						
						solroRio.PDFWriter.Graphics.GraphicsElement.à92(Target.Document.GetDefaultFont(), 10, ref hr, ref ht);

						// Written as one line, starting with the same prefix as the opening
						// content line.
						ht.WriteLine(solroRio.PDFWriter.Graphics.GraphicsState.ab + 
												pdfText[6] + 
												pdfText[8] +
												pdfText[2] +
												pdfText[11] + 
												pdfText[4] +
												pdfText[10] +
												pdfText[5] +
												pdfText[3] +
												pdfText[9] + 
												pdfText[1] + 
												pdfText[7] + 
												pdfText[0]);

						_bSucc = true;
					}
				}
			}
			catch
			{
				// Any exception during header reading, enumeration or writing ends the play with
				// false.
				_bSucc = false;
			}

			return _bSucc;
		}
	}

	/// <summary>
	/// EMF（WMF）文件字节流
	/// </summary>
	internal class PointerMetafileReader : EmfReader
	{
		/// <summary>
		/// Pointer into the current record's data; this class neither allocates nor frees it.
		/// </summary>
		private unsafe byte* _memdata;
		private int _memdatalen;

		/// <summary>
		/// Index of the last byte read; -1 means nothing has been read yet, so the next ReadByte
		/// returns byte 0.
		/// </summary>
		private int _pos;





		internal PointerMetafileReader()
		{

		}

		internal unsafe override void WriteUnsafe(byte* data, int datalen)
		{
			_memdata = data;
			_memdatalen = datalen;

			_pos = -1;
		}

		internal override int Position{ set { _pos = value; } get{ return _pos; } }
		internal override int Length { get { return _memdatalen; } }

		/// <summary>
		/// Returns the unread remainder: with Length 10 and Position 3 (four bytes read), len = 10
		/// - 3 - 1 = 6. When nothing is left it returns null, not an empty array.
		/// </summary>
		internal override byte[] ReadAllBytes()
		{
			int len = _memdatalen - _pos - 1;

			if (len < 1)
				return null;

			byte[] bRet = new byte[len];

			for (int i = 0; i < len; ++i)
				bRet[i] = (byte)ReadByte();

			return bRet;
		}

		/// <summary>
		/// 读取1个字节
		/// </summary>
		/// <returns>-1 表示文件结束</returns>
		internal unsafe override int ReadByte()
		{
			// Advances only while a byte remains, so at the end Position stays on the last byte
			// and -1 is returned.
			if (_pos + 1 < _memdatalen)
			{
				_pos++;
				return _memdata[_pos];
			}

			return -1;
		}

		internal override byte[] ReadBytes(int len)
		{
			byte[] rect = new byte[len];

			for (int i = 0; i < len; ++i)
				rect[i] = (byte)ReadByte();

			return rect;
		}

		/// <summary>
		/// Fills buffer from index for len bytes at the cursor; a null buffer or a range past its
		/// end is ignored and nothing is read.
		/// </summary>
		internal override void WriteBytes(byte[] buffer, int index, int len)
		{
			if (
				buffer == null ||
				index + len > buffer.Length)
				return;

			for (int i = index; i < index + len; ++i)
				buffer[i] = (byte)ReadByte();
		}

		/// <summary>
		/// Moves the cursor with no bounds check; a skip past the end makes later ReadByte calls
		/// return -1.
		/// </summary>
		internal override void Skip(int len)
		{
			_pos += len;
		}

	}

	/// <summary>
	/// TryRead parses one record from g.Reader and returns false on failure. PlayMetafile calls
	/// Apply only after TryRead succeeds and only for records that are not object creations, and
	/// Apply pushes the parsed values into g. Prepare does nothing by default.
	/// </summary>
	internal abstract class MetaRecordHandler
	{
		internal abstract bool TryRead(int tagID, int len, ref EmfRendererBase g);


		private MetaRecordType _type;
		internal MetaRecordType RecordType { get { return _type; } }
		internal MetaRecordHandler(MetaRecordType type)
		{
			_type = type;
		}

		internal virtual void Prepare(ref EmfRendererBase g)
		{
			return;
		}

		internal abstract void Apply(ref EmfRendererBase g);
	}

	internal class SetBkColorRecord : MetaRecordHandler
	{
		internal System.Drawing.Color BackgroundColor;

		internal SetBkColorRecord()
			: base(MetaRecordType.META_SETBKCOLOR)
		{
		}

		/// <summary>
		/// Reads one COLORREF from the cursor; any read exception becomes false, and
		/// BackgroundColor then keeps its earlier value.
		/// </summary>
		internal override bool TryRead(int tagID, int len, ref EmfRendererBase g)
		{
			EmfReader inputdata = g.Reader;

			bool bRet = false;//默认失败

			try
			{
				BackgroundColor = inputdata.ReadColorRef();

				bRet = true;
			}
			catch
			{
				bRet = false;
			}



			return bRet;
		}

		internal override void Apply(ref EmfRendererBase g)
		{
			g.BackColor = BackgroundColor;
		}

	}

	internal class SetBkModeRecord : MetaRecordHandler
	{
		internal int BackgroundMode;

		internal SetBkModeRecord()
			: base(MetaRecordType.META_SETBKMODE)
		{
		}

		/// <summary>
		/// Reads the mode as a single word from the cursor; any read exception becomes false.
		/// </summary>
		internal override bool TryRead(int tagID, int len, ref EmfRendererBase g)
		{
			EmfReader inputdata = g.Reader;

			bool bRet = false;//默认失败

			try
			{
				BackgroundMode = inputdata.ReadWord();

				bRet = true;
			}
			catch
			{
				bRet = false;
			}



			return bRet;
		}

		internal override void Apply(ref EmfRendererBase g)
		{
			g.TextAlign = BackgroundMode;
		}

	}
}
