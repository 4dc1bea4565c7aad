/*
 * Base class for PDF objects. It holds an object's dictionary, its non-dictionary value or stream
 * bytes, and its object and generation numbers within a document. Register binds the object to a
 * document and takes a number from it, which Write implementations use when they emit the object;
 * SetDocument clears the numbering whenever the document changes. The typed getters read
 * dictionary entries, and the numeric and array getters follow indirect references through
 * XRefReader against the bound document, so the document must be set before they can see
 * referenced values. Setters mark the object modified through the virtual IsModified.
 */
using System;
namespace solroRio.PDFWriter.Element
{
	public abstract class PdfObject: solroRio.PDFWriter.Graphics.GraphicsElement
	{
		/// <summary>
		/// Writes a new object once; an object read from a file is written by the editor's save.
		/// </summary>
		public virtual void Close(ref PdfStreamWriter writer)
		{
			// Both conditions must hold: an object not marked new is skipped here, and once a
			// subclass sets closed, a second write is prevented.
			if (this.isNew && !this.closed)
			{
				this.Write(ref writer);
			}
		}

		public virtual bool IsModified
		{
			get {return this.modified;}
			set {this.modified = value;}
		}

		/// <summary>
		/// Runs the parameterless constructor first, so the dictionary and flags exist before the
		/// document is attached.
		/// </summary>
		public PdfObject(DocumentBase doc):this()
		{
			this.document=doc;
			excluded=false;
		}

		internal int cacheIndex=-1;

		public PdfObject()
		{
            this.isNew = false;
            closed = false;
			this.dictionary = new PdfDictionary();
			this.skipCache = false;
			excluded = false;
		}

		public bool IsNew
		{
            get { return isNew; }
            set { isNew = value; }
		}

		public bool IsClosed
		{
			get {return closed;}
		}

		public DocumentBase GetDocument()
		{
			return this.document;
		}

		/// <summary>
		/// The name the object is known by in a resource dictionary (for example F1 or X12).
		/// </summary>
		public virtual string ObjectName
		{
			get {return this.objectName;}
			set {this.objectName = value;}
		}

		public virtual int ObjectNumber
		{
			get {return this.objectNumber;}
			set {this.objectNumber = value;}
		}

		internal virtual bool Processed
		{
			get {return this.processed;}
			set {this.processed = value;}
		}

		internal virtual bool Excluded
		{
			get {return excluded;}
			set {excluded = value;}
		}

		internal void SetDocument(DocumentBase doc)
		{
			// Rebinding to a different document drops the old number and generation and reopens
			// the object, because those numbers belong to the old document's numbering; rebinding
			// to the same document keeps them.
			if (this.document == null || this.document != doc)
			{
				this.document = doc;
				this.objectNumber = 0;
				this.generation = 0;
				this.closed = false;
			}
		}

		internal virtual void Register(DocumentBase doc)
		{
			this.SetDocument(doc);
            // Only an unnumbered object takes a new number, so registering twice in one document
            // reuses the first number.
            if (this.ObjectNumber == 0)
			{
				this.ObjectNumber = this.document.AllocateObjectNumber();
			}
		}

		public virtual void Write(ref PdfStreamWriter writer)
		{
		}

		internal override void à55(ref à88 page, ref Graphics.à14 context)
		{
		}

		/// <summary>
		/// Releases what the object holds once the document is written: its stream bytes.
		/// </summary>
		internal virtual void Dispose()
		{
			// Only the stream bytes are released; the dictionary and Data stay readable.
			this.streamBytes = null;
		}

		public PdfDictionary Dictionary
		{
			get {return this.dictionary;}
		}

		/// <summary>
		/// The value of an indirect object that is not a dictionary (an array, a number ...).
		/// </summary>
		internal virtual PdfData Data
		{
			get {return this.data;}
			set {this.data = value;}
		}

		/// <summary>
		/// The bytes of a stream object, as read (still encoded) or as set to be written.
		/// </summary>
		internal virtual byte[] StreamBytes
		{
			get {return this.streamBytes;}
			set {this.streamBytes = value;}
		}

		public PdfData GetDictionaryItem(string key)
		{
			if (Helper.IsNullOrEmpty(key))
			{
				return null;
			}
			return this.dictionary[key];
		}
		public void SetDictionaryItem(string key, PdfData value)
		{
			// A null key or value is ignored and leaves the modified flag as it was; otherwise the
			// entry is added or replaced, and the object is flagged through the virtual
			// IsModified, which a subclass may map to a different field.
			if (key == null || value == null)
			{
				return;
			}
			this.dictionary.AddOrUpdate(key, value);
			this.IsModified = true;
		}
		public void RemoveDictionaryItem(string key)
		{
			if (key == null)
			{
				return;
			}
			this.dictionary.Remove(key);
			this.IsModified = true;
		}

		internal PdfObjectReference GetObjectRef(string key)
		{
			PdfData data = this.dictionary[key];
			if (data != null && data.DataType == PdfDataType.ObjRef)
			{
				return (PdfObjectReference) data;
			}
			return null;
		}
		internal void SetObjectIds(int objectNumber, int generation)
		{
			this.ObjectNumber = objectNumber;
			this.generation = generation;
		}
		internal void SetObjectRef(PdfObjectReference reference)
		{
			this.ObjectNumber = reference.ObjectNumber();
			this.generation = reference.GenerationNumber();
		}
		internal static PdfObjectReference ParseObjectRef(string text)
		{
			PdfObjectReference reference = null;
			if (Helper.IsNullOrEmpty(text))
			{
				return null;
			}
			text = text.Trim();
			// Accepts both a reference and an object header. For example, "12 0 R" splits into 12,
			// 0 and R and yields number 12, generation 0, while "5 0 obj" yields 5 and 0. Other
			// endings, fewer than two parts, or first two parts that are not integers give null.
			if (!text.EndsWith("R") && !text.EndsWith("obj"))
			{
				return null;
			}
			string[] parts = text.Split(Helper.SpaceChars, System.StringSplitOptions.RemoveEmptyEntries);
			if (parts == null || parts.Length < 2)
			{
				return null;
			}
			int number= 0, generationNumber = 0;
			if (Helper.TryParseInt(parts[0], out number) && Helper.TryParseInt(parts[1], out generationNumber))
			{
				reference = new PdfObjectReference(number, generationNumber);
			}
			else
			{
				reference = null;
			}
			return reference;
		}
		private bool ResolveReference(ref PdfData data)
		{
			// Only a reference is replaced, by the loaded object's Data value. Returns false when
			// the target cannot be loaded or has no Data, and true for direct values.
			if (data.DataType == PdfDataType.ObjRef)
			{
				PdfObject target = XRefReader.LoadObjectResolved(((PdfObjectReference) data).ObjectNumber(), this.document, false);
				if (target != null && target.Data != null)
				{
					data = target.Data;
				}
				else
				{
					return false;
				}
			}
			return true;
		}
    	internal PdfArray GetArray(string key)
		{
			PdfData data = this.GetDictionaryItem(key);
			// A missing key yields an empty array rather than null, so callers can iterate without
			// checking.
			if (data == null)
			{
				return new PdfArray();
			}
			return this.AsArray(data);
		}
		internal PdfArray AsArray(PdfData data)
		{
			PdfArray array = new PdfArray();
			// A direct array is returned as is. A reference to an array object returns that
			// object's array, and a reference to any other loaded object returns a one-item array
			// holding the reference itself. A reference that fails to load, or any other data
			// type, gives an empty array.
			if (data.DataType == PdfDataType.Array)
			{
				array = (PdfArray) data;
			}
			else
				if (data.DataType == PdfDataType.ObjRef)
			{
				PdfObject target = XRefReader.LoadObjectResolved(((PdfObjectReference) data).ObjectNumber(), this.document, false);
				if (target != null)
				{
					if (target.Data != null && target.Data is PdfArray)
					{
						array = (PdfArray) target.Data;
					}
					else
					{
						array = new PdfArray();
						array.Items.Add(data);
					}
				}
			}
			return array;
    	}

		internal bool TryGetInt(string key, out int value)
		{
			value = 0;
			PdfData data = this.GetDictionaryItem(key);
			if (data == null)
			{
				return false;
			}
			// An indirect value is resolved first; an unresolvable reference returns false with
			// value left at 0.
			if (data.DataType == PdfDataType.ObjRef)
			{
				if (!this.ResolveReference(ref data))
				{
					return false;
				}
			}
			if (PdfData.TryGetInt(data, out value))
			{
				return true;
			}
			return false;
    	}
		internal bool TryGetFloat(string key, out float value)
		{
			value = 0f;
			PdfData data = this.GetDictionaryItem(key);
			if (data == null)
			{
				return false;
			}
			if (data.DataType == PdfDataType.ObjRef)
			{
				if (!this.ResolveReference(ref data))
				{
					return false;
				}
			}
			if (PdfData.TryGetFloat(data, out value))
			{
				return true;
			}
			return false;
    	}
		internal bool TryGetBool(string key, out bool value)
		{
			value = false;
			PdfData data = this.GetDictionaryItem(key);
			// Unlike the numeric getters, this one does not follow a reference, so an indirect
			// boolean reads as not found.
			if (data == null || data.DataType != PdfDataType.Bool)
			{
				return false;
			}
			value = ((PdfBool) data).BoolValue;
			return true;
		}
		internal string GetString(string key, bool flag)
		{
			return PdfData.GetString(this.GetDictionaryItem(key), flag);
		}
		internal void SetString(string key, string value, bool flag)
		{
			this.SetDictionaryItem(key, new PdfString(value, false, false, flag));
		}
		internal bool TryGetRectangle(string key, float pageHeight, out System.Drawing.RectangleF rectangle)
		{
			bool found = false;
			rectangle = System.Drawing.RectangleF.Empty;
			PdfData data = this.GetDictionaryItem(key);
			if (data != null && data.DataType == PdfDataType.Array)
			{
				PdfArray array = (PdfArray) data;
				float x1, y1, x2, y2;
				if (array.Items.Count == 4 && Helper.TryGetFloat(array.Items[0], out x1) && Helper.TryGetFloat(array.Items[1], out y1) && Helper.TryGetFloat(array.Items[2], out x2) && Helper.TryGetFloat(array.Items[3], out y2))
				{
					// Corners may come in any order, and the rectangle is normalised. Example:
					// [100 200 300 50] with pageHeight 800 gives X 100, with the top of 200
					// flipped to Y 600, Width 200 and Height 150. A pageHeight of 0 or less keeps
					// Y at 200 in PDF units.
					rectangle.X = System.Math.Min(x1, x2);
					rectangle.Y = System.Math.Max(y1, y2);
					if (pageHeight > 0)
					{
						rectangle.Y = pageHeight - rectangle.Y;
					}
					rectangle.Width = (x2 > x1) ? (x2 - x1) : (x1 - x2);
					rectangle.Height = (y2 > y1) ? (y2 - y1) : (y1 - y2);
					found = true;
				}
			}
			return found;
		}
		internal void SetRectangle(string key, float x1, float y1, float x2, float y2)
		{
			// The values are stored in the order given, without normalising the corners.
			PdfArray array = new PdfArray();
			array.Items.Add(new PdfNumber(PdfNumberFormat.Format(x1, false)));
			array.Items.Add(new PdfNumber(PdfNumberFormat.Format(y1, false)));
			array.Items.Add(new PdfNumber(PdfNumberFormat.Format(x2, false)));
			array.Items.Add(new PdfNumber(PdfNumberFormat.Format(y2, false)));
			this.SetDictionaryItem(key, array);
		}

		internal int pendingOffset = 0;
		private int objectNumber = 0;
		internal int generation = 0;
		internal DocumentBase document;
		protected bool closed;
		protected internal bool changed;
		internal bool contentStripped;
		private string objectName;
		private PdfData data;
		private byte[] streamBytes;
		protected bool isNew;
		private bool processed = false;
		private bool excluded = false;
		internal bool loaded = false;
		protected internal bool modified;
		internal bool skipCache;
		internal PdfDictionary dictionary;

		/// <summary>
		/// Whether Close writes the object (a form drawn into its own stream), and whether Close
		/// has run; kept by the objects that close themselves.
		/// </summary>
		public bool WriteOnClose { get; set; }
		public bool Written { get; set; }
	}
}
