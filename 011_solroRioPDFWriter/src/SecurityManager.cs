namespace solroRio.PDFWriter
{
	/// <summary>
	/// Security settings of a document: whether it is encrypted, with which algorithm, the user and
	/// owner passwords and the permissions granted to a user who opens it with the user password.
	/// PdfEncryption reads these when it writes the encryption dictionary, and fills them in
	/// (ApplySecurity) when it opens an encrypted file.
	/// </summary>
	public class SecurityManager
	{
		// Backing fields; PdfEncryption.ApplySecurity sets them directly for a loaded file, so that
		// m (changed through the public setters) stays false until the caller changes something.
		internal bool c = true;
		internal bool b = true;
		internal bool a = true;
		internal bool d = true;
		internal bool g = true;
		internal bool e = true;
		internal bool f = true;
		internal bool h = true;
		internal string k = string.Empty;
		internal string j = string.Empty;
		internal Encryption l = Encryption.STANDARD_40Bit;
		internal bool m;
		private bool useEncryption;

		public SecurityManager()
		{
		}

		/// <summary>
		/// Writes the document encrypted (PDFEditor and PDFMerge also re-encrypt with it).
		/// </summary>
		public bool UseEncryption
		{
			get { return this.useEncryption; }
			set { this.useEncryption = value; this.m = true; }
		}

		/// <summary>
		/// The algorithm and key length.
		/// </summary>
		public Encryption Encryption
		{
			get { return this.l; }
			set { this.l = value; this.m = true; }
		}

		/// <summary>
		/// The password that opens the document with the permissions below.
		/// </summary>
		public string UserPassword
		{
			get { return this.j; }
			set { this.j = value; this.m = true; }
		}

		/// <summary>
		/// The password that opens the document with every permission.
		/// </summary>
		public string OwnerPassword
		{
			get { return this.k; }
			set { this.k = value; this.m = true; }
		}

		public bool AllowPrint
		{
			get { return this.c; }
			set { this.c = value; this.m = true; }
		}

		public bool AllowEdit
		{
			get { return this.b; }
			set { this.b = value; this.m = true; }
		}

		public bool AllowCopy
		{
			get { return this.a; }
			set { this.a = value; this.m = true; }
		}

		public bool AllowUpdateAnnotsAndFields
		{
			get { return this.d; }
			set { this.d = value; this.m = true; }
		}

		public bool AllowFormFilling
		{
			get { return this.g; }
			set { this.g = value; this.m = true; }
		}

		public bool AllowAccessibility
		{
			get { return this.e; }
			set { this.e = value; this.m = true; }
		}

		public bool AllowDocumentAssembly
		{
			get { return this.f; }
			set { this.f = value; this.m = true; }
		}

		public bool AllowHighQualityPrinting
		{
			get { return this.h; }
			set { this.h = value; this.m = true; }
		}
	}
}
