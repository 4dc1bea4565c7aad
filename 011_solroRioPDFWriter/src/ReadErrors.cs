namespace solroRio.PDFWriter
{
	/// <summary>
	/// Errors found while reading a PDF (PDFEditor.ReadErrors). The reader sets a flag per part
	/// that failed and appends its text to the message.
	/// </summary>
	public class ReadErrors
	{
		/// <summary>The input was empty.</summary>
		internal bool acr;
		/// <summary>The cross-reference section was not valid.</summary>
		internal bool b;
		/// <summary>The trailer was not valid.</summary>
		internal bool c;
		/// <summary>The catalog was not valid.</summary>
		internal bool d;
		/// <summary>The security handler or the password was not valid.</summary>
		internal bool e;
		/// <summary>The messages of every error found, one after another.</summary>
		internal string f = string.Empty;

		internal ReadErrors()
		{
		}

		/// <summary>True when the input was empty.</summary>
		public bool InputEmpty
		{
			get { return this.acr; }
		}

		/// <summary>True when the cross-reference section was not valid.</summary>
		public bool XRefError
		{
			get { return this.b; }
		}

		/// <summary>True when the trailer was not valid.</summary>
		public bool TrailerError
		{
			get { return this.c; }
		}

		/// <summary>True when the catalog was not valid.</summary>
		public bool CatalogError
		{
			get { return this.d; }
		}

		/// <summary>True when the document could not be decrypted (security or password not valid).</summary>
		public bool EncryptorError
		{
			get { return this.e; }
		}

		/// <summary>The error messages.</summary>
		public string Message
		{
			get { return this.f; }
		}

		/// <summary>Clears every flag and the message before a new read.</summary>
		internal void Clear()
		{
			this.acr = false;
			this.b = false;
			this.c = false;
			this.d = false;
			this.e = false;
			this.f = string.Empty;
		}
	}
}
