using System;
using System.Collections.Generic;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// The document information dictionary. A new document keeps its values in the properties
	/// below and writes them as one object; a loaded document's values stay in the dictionary
	/// (GetString/SetString) and are written back with the other changed objects.
	/// </summary>
	internal class PdfInfo : PdfObject
	{
		public string Title;
		public string Author;
		public string Subject;
		public string Keywords;
		public string Creator;
		public string Producer;
		public DateTime CreationDate;
		public DateTime ModDate;
		internal Dictionary<string, string> userProperties = new Dictionary<string, string>();
		private PdfObject sourceObject;

		internal PdfInfo(DocumentBase document) : base(document)
		{
			this.isNew = true;
			this.CreationDate = DateTime.Now;
			this.ModDate = this.CreationDate;
		}

		/// <summary>
		/// Wraps the information dictionary read from an existing document.
		/// </summary>
		internal PdfInfo(PdfObject source) : base()
		{
			this.isNew = false;
			this.document = source.document;
			this.dictionary = source.dictionary;
			this.pendingOffset = source.pendingOffset;
			this.SetObjectIds(source.ObjectNumber, source.generation);
			this.sourceObject = source;
			// The editor's full save writes this field back as /Creator.
			this.Creator = this.GetString(PdfKey.Creator, true);
			this.CreationDate = DateTime.Now;
			this.ModDate = this.CreationDate;
		}

		/// <summary>
		/// A loaded dictionary is written by the editor through the object its cross-reference
		/// entry holds, so a change is passed on to it.
		/// </summary>
		public override bool IsModified
		{
			get { return base.IsModified; }
			set
			{
				base.IsModified = value;
				if (this.sourceObject != null)
				{
					this.sourceObject.IsModified = value;
				}
			}
		}

		/// <summary>
		/// A null or empty key is ignored; an existing key gets the new value.
		/// </summary>
		internal void AddUserProperty(string key, string value)
		{
			if (string.IsNullOrEmpty(key))
			{
				return;
			}
			if (this.isNew)
			{
				this.userProperties[key] = value;
			}
			else
			{
				this.SetString(key, value, true);
			}
		}

		/// <summary>
		/// Writes the new information dictionary: the set text entries, the two dates and the
		/// custom properties, strings encrypted when the document is.
		/// </summary>
		public override void Write(ref PdfStreamWriter writer)
		{
			if (!this.isNew)
			{
				return;
			}
			if (this.ObjectNumber == 0)
			{
				this.Register(this.document);
			}
			PdfEncryption encryption = this.document.encryption;
			if (encryption != null)
			{
				encryption.SetObjectIds(this.ObjectNumber, 0);
			}
			this.document.SetObjectOffset(this.ObjectNumber, (int)writer.Position);
			writer.WriteLine(string.Format("{0} 0 obj", this.ObjectNumber));
			writer.WriteLine("<<");
			WriteEntry(ref writer, PdfKey.Title, this.Title, encryption);
			WriteEntry(ref writer, PdfKey.Author, this.Author, encryption);
			WriteEntry(ref writer, PdfKey.Subject, this.Subject, encryption);
			WriteEntry(ref writer, PdfKey.Keywords, this.Keywords, encryption);
			WriteEntry(ref writer, PdfKey.Creator, this.Creator, encryption);
			WriteEntry(ref writer, PdfKey.Producer, this.Producer, encryption);
			WriteEntry(ref writer, PdfKey.CreationDate, PdfNumberFormat.FormatDate(this.CreationDate), encryption);
			WriteEntry(ref writer, PdfKey.ModDate, PdfNumberFormat.FormatDate(this.ModDate), encryption);
			foreach (KeyValuePair<string, string> property in this.userProperties)
			{
				WriteEntry(ref writer, property.Key, property.Value, encryption);
			}
			writer.WriteLine(">>");
			writer.WriteLine("endobj");
			this.closed = true;
		}

		/// <summary>
		/// A loaded dictionary is written by the editor with the other changed objects; a new one
		/// is written here once.
		/// </summary>
		public override void Close(ref PdfStreamWriter writer)
		{
			if (this.IsClosed)
			{
				return;
			}
			this.Write(ref writer);
			this.closed = true;
		}

		private static void WriteEntry(ref PdfStreamWriter writer, string key, string value, PdfEncryption encryption)
		{
			if (string.IsNullOrEmpty(value))
			{
				return;
			}
			writer.Write("/" + EscapeName(key) + " ");
			PdfString.WriteString(ref writer, value, encryption, true);
			writer.WriteLine();
		}

		/// <summary>
		/// Characters outside the regular set of a PDF name are written as #xx.
		/// </summary>
		private static string EscapeName(string key)
		{
			System.Text.StringBuilder name = new System.Text.StringBuilder();
			foreach (char c in key)
			{
				if (c < 33 || c > 126 || "#()<>[]{}/%".IndexOf(c) >= 0)
				{
					name.Append('#').Append(((int)c & 0xff).ToString("X2"));
				}
				else
				{
					name.Append(c);
				}
			}
			return name.ToString();
		}
	}
}
