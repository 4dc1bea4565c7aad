/*
 * Builds a PDF document and writes it out in one of two ways. The Generate overloads call Output,
 * which sets the thread culture to invariant, writes the header and every object in a fixed order,
 * then the cross-reference table, and hands the bytes to a file, a stream or an HTTP response. In
 * single-pass mode, SetSinglePassWriter chooses the writer, Prepare writes the header and leading
 * objects the first time it runs, and Close writes the remaining objects in the same order and,
 * for the response variant, sends the buffered bytes. The viewer-preference properties forward to
 * the catalog, and the metadata properties forward to the info dictionary.
 */
using System; 
using System.Collections.Specialized;
using System.Security.Permissions;
using System.Web;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Threading;
using solroRio.PDFWriter.Element;


namespace solroRio.PDFWriter
{
    public class Document : DocumentBase
    {
        /// <summary>
        /// Thread culture saved by Prepare and restored by Close, so the invariant culture stays in
        /// effect across the whole single-pass write.
        /// </summary>
        private CultureInfo _culture;
        /// <summary>
        /// Response settings stored by the HttpResponse overload of SetSinglePassWriter; Close
        /// sends the buffered PDF with them and then sets this to null.
        /// </summary>
        private SinglePassOptions _reprtParams;
        /// <summary>
        /// Set by the first Prepare that runs in single-pass mode, so later calls do not write the
        /// header and leading objects a second time.
        /// </summary>
        private bool _bFlushContent;
        /// <summary>
        /// Written right after the info dictionary in both Output and Prepare.
        /// </summary>
        private solroRio.PDFWriter.Element.ProcSetObject _resDict;

        /// <summary>
        /// The trailer stays null until output time, because Output and Prepare each create a new
        /// PdfTrailer.
        /// </summary>
        public Document()
            : base(EditorMode.Create)
        {
            this.trailer = null;
            catalog = new PdfCatalog(this);
            contentElement = new solroRio.PDFWriter.Element.BookmarkRoot(this);
            _resDict = new solroRio.PDFWriter.Element.ProcSetObject(this);
            pages = new Pages(this);
            info = new PdfInfo(this);


            objectStore = new DocumentResources(this);
            // Takes an object number only when the xref table is still empty.
            if (xrefTable.Count == 0)
                AllocateObjectNumber();
        }
		public override PageMode PageMode
		{
			get { return catalog.InitialPageMode; }
			set { catalog.InitialPageMode = value; }
		}
		public override bool HideToolbar
		{
			get { return catalog.HideToolbar; }
			set { catalog.HideToolbar = value; }
		}
		public override bool HideMenubar
		{
			get { return catalog.HideMenubar; }
			set { catalog.HideMenubar = value; }
		}
		public override bool HideWindowUI
		{
			get { return catalog.HideWindowUI; }
			set { catalog.HideWindowUI = value; }
		}
		public override bool FitWindow
		{
			get { return catalog.FitWindow; }
			set { catalog.FitWindow = value; }
		}
		public override bool CenterWindow
		{
			get { return catalog.CenterWindow; }
			set { catalog.CenterWindow = value; }
		}
		public override bool DisplayDocTitle
		{
			get { return catalog.DisplayDocTitle; }
			set { catalog.DisplayDocTitle = value; }
		}
		public override PageMode NonFullScreenPageMode
		{
			get { return catalog.NonFullScreenPageMode; }
			set { catalog.NonFullScreenPageMode = value; }
		}

		public override string OpenActionJavaScript {
			get {
				// Returns an empty string when the open action is not a JScriptAction, for example
				// a different PdfAction assigned through OpenAction; the setter replaces any
				// existing action.
				if (catalog.OpenAction != null && catalog.OpenAction is JScriptAction)
				{
					return ((JScriptAction)catalog.OpenAction).JavaScript;
				}

				return string.Empty;
			}
			set {
				catalog.OpenAction = new JScriptAction(this, value);
			}
		}
		public override PdfAction OpenAction
		{
			get { return catalog.OpenAction; }
			set { catalog.OpenAction = value; }
		}

        public override String Title
        {
            get { return info.Title; }
            set { info.Title = value; }
        }

        public override String Author
        {
            get { return info.Author; }
            set { info.Author = value; }
        }

        public override String Subject
        {
            get { return info.Subject; }
            set { info.Subject = value; }
        }

        public override String Keywords
        {
            get { return info.Keywords; }
            set { info.Keywords = value; }
        }

        public override String Creator
        {
            get { return info.Creator; }
            set { info.Creator = value; }
        }

        public override String Producer
        {
            get { return info.Producer;  }
            set { info.Producer = value; }
        }

        public override DateTime CreationDate
        {
			get { return info.CreationDate;  }
			set { info.CreationDate = value; }
        }

        public override DateTime ModDate
        {
			get { return info.ModDate; }
            set { info.ModDate = value; }
        }

        public override Bookmarks Bookmarks
        { 
			// The same bookmark root decides whether bookmarks are written: Output and Close skip
			// it when its count is zero.
			get { return contentElement.Bookmarks();} 
		}

        public override PDFLayers Layers
        {
            get { return catalog.Layers; }
        }

		public override void AddCustomProperty(string key, string value)
		{
			// Null or empty keys are ignored silently; a key that already exists has its value
			// overwritten instead of throwing.
			if (!String.IsNullOrEmpty(key))
			{
				if (info.userProperties.ContainsKey(key))
					info.userProperties[key] = value;
				else
					info.userProperties.Add(key, value);
			}
		}

        public byte[] Generate()
        {
            // Renders the whole document into memory and returns the buffered bytes after the
            // flush.
            MemoryStreamWriter MyStream = new MemoryStreamWriter();
            this.Output(MyStream);
            MyStream.Flush();
            return MyStream.Content;
        }

        public void Generate(string filename)
        {
            FileIOPermission MyPermission = new FileIOPermission(FileIOPermissionAccess.NoAccess, filename);
            MyPermission.Demand();
            // FileMode.Create truncates an existing file, and FileShare.None blocks other access
            // while writing; the finally block flushes and closes the file even when Output
            // throws.
            FileStream MyStream = new System.IO.FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None);
            MyStream.Seek(0, SeekOrigin.Begin);
            try
            {
                StreamOutputStream OutputStream = new StreamOutputStream(MyStream);
                this.Output(OutputStream);
            }
            finally
            {
                MyStream.Flush();
                MyStream.Close();
            }
        }

        public void Generate(Stream stream)
        {
            try
            {
                // A FileStream is written to directly, while any other stream gets the complete
                // byte array built in memory first and then written in one call.
                if (stream is FileStream)
                {
                    StreamOutputStream OutputStream = new StreamOutputStream(stream);
                    this.Output(OutputStream);
                }
                else
                {
                    byte[] buffer = this.Generate();
                    stream.Write(buffer, 0, buffer.Length);
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception that carries only the original message.
                throw new Exception(ex.Message);
            }
        }
            
            
        public void Generate(HttpResponse response, String filename)
        {
            // Defaults to inline display with no extra headers.
            Generate(response, filename, true);
        }
        public void Generate(HttpResponse response, String filename, bool IsInline)
        {
            Generate(response, filename, IsInline, null);
        }
        
        public void Generate(HttpResponse response, String filename, bool IsInline, NameValueCollection headers)
        {
            // The whole PDF is built in memory before WritePdfResponse receives it.
            byte[] Content = Generate();
            DocumentBase.WritePdfResponse(response, Content, filename, IsInline, headers);
        }
                        
        /// <summary>
        /// The write order matters: the header comes first, objects follow, and the cross-reference
        /// table comes after every object so that their offsets are known.
        /// </summary>
        void Output(PdfStreamWriter stream)
        {
			CultureInfo oCulture = Thread.CurrentThread.CurrentCulture;
			// Invariant culture keeps numbers formatted with a '.' decimal separator whatever the
			// caller's locale; the finally block restores the previous culture.
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // PDF/UA conformance forces isIncremental and makes sure a structure tree root
                // exists before anything is written.
                if (this.ComformanceLevel == ComformanceLevel.PDFUA)
                {
                    isIncremental = true;
                    if (StructTreeRoot == null)
                        StructTreeRoot = new PdfStructTreeRoot();
                }

                this.trailer = new PdfTrailer(this, true);
                OverlayAllPages(pages);
                if (objectStore == null)
                    objectStore = new DocumentResources(this);
                
                // Conformance is applied before the version string is read, and
                // ExtractEncryptionDictionary may then raise that version.
                ApplyConformance();
                string version = GetVersionString();
                ExtractEncryptionDictionary(ref version);

                stream.WriteLine("%PDF-" + version);
                // Comment line with bytes above 127, which by PDF convention marks the file as
                // containing binary data.
                stream.WriteLine("%âãÏÓ");
                stream.WriteLine("%PDF-Writer.NET solroRio Ltd.");

            
				if (digitalSignature != null)
				{
					digitalSignature.SetDocument(this);
					digitalSignature.Write(ref stream);
				}

				info.SetDocument(this);
				info.Write(ref stream);
				_resDict.SetDocument(this);
				_resDict.Write(ref stream);

                for (int i = 0; i < embeddedFiles.Count; i++)
                {
                    PdfEmbeddedFile pEmbFile = embeddedFiles[i];
                    pEmbFile.SetDocument(this);
                    pEmbFile.Write(ref stream);
                }


                pages.SetDocument(this);
                pages.Write(ref stream);

                // The structure tree gets its document here but is written only later, after the
                // form.
                if (StructTreeRoot != null && StructTreeRoot.IsValidDocStructElement)
                    StructTreeRoot.SetDocument(this);

                // The form's default font is resolved through objectStore before the font loop, so
                // that font is among the objects written.
                if (form.Fields.Size > 0)
					form.DefaultFont = objectStore.GetFont(form.DefaultFont);

                var fontObjs = objectStore.GetObjects(); 
                for (int i = 0; i < fontObjs.Count; i++)
                    fontObjs[i].Write(ref stream);


                if (contentElement.Bookmarks().Count > 0)
                {
                    contentElement.SetDocument(this);
                    contentElement.Write(ref stream);
                }

				if (form.Fields.Size > 0)
				{
					form.SetDocument(this);
					form.Write(ref stream);
				}

                if (StructTreeRoot != null && StructTreeRoot.IsValidDocStructElement)
                    StructTreeRoot.Write(ref stream);

                // The catalog is written after pages, bookmarks, form and structure tree.
                catalog.SetDocument(this);
                catalog.Write(ref stream);


                if (encryption != null)
                    encryption.Write(ref stream);

                // Once the xref table is written, the signature is closed.
                this.WriteXRefTable(stream, -1, -1, null, false);
                if (digitalSignature != null)
					digitalSignature.Close(ref stream);

                objectStore.DisposeObjects();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally{

				  Thread.CurrentThread.CurrentCulture = oCulture;

                // Runs whether the write succeeded or failed.
                if (this.bookmarkSet != null)
                    this.bookmarkSet.Dispose();
            }
           
        }

		/// <summary>
		/// Decides on encryption and adjusts the header version. If the validator's AllowEncrypt is
		/// true, encryption is switched off and no dictionary is made. With AES_256Bit, a version
		/// of Unknown, PDF14, PDF15 or PDF16 becomes "1.7"; for example, PDF15 with AES-256 gives
		/// "%PDF-1.7". With any other encryption, only Unknown is changed, to "1.4". Without
		/// encryption, the field is cleared.
		/// </summary>
		void ExtractEncryptionDictionary(ref string version)
		{
			if (this.SecurityManager != null && this.SecurityManager.UseEncryption)
			{
                if (this.PdfAValidator != null && this.PdfAValidator.AllowEncrypt)
                {
                    this.SecurityManager.UseEncryption = false;
                    this.encryption = null;
                    return;
                }

                if (this.SecurityManager.Encryption == solroRio.PDFWriter.Encryption.AES_256Bit)
				{
                    if (Version == PDFVersion.Unknown || Version == PDFVersion.PDF14
					  || Version == PDFVersion.PDF15 || Version == PDFVersion.PDF16)
						version = "1.7";
				}
                else if (Version == PDFVersion.Unknown)
					version = "1.4";

				this.encryption = new PdfEncryption(this);
				this.encryption.SetDocument(this);
				this.encryption.SetString(SecurityManager.OwnerPassword, SecurityManager.UserPassword, true);
			}
			else
				encryption = null;
		}

        #region Single Pass Writer Functions
        public void SetSinglePassWriter(System.Web.HttpResponse response, string filename, bool IsInline)
        {
            SetSinglePassWriter(response, filename, IsInline, null);
        }
        /// <summary>
        /// Output is buffered in a MemoryStreamWriter until Close sends it with these response
        /// settings.
        /// </summary>
        public void SetSinglePassWriter(System.Web.HttpResponse response, string filename, bool IsInline, NameValueCollection headers)
        {
            singlePassMode = true;
            writer  = new solroRio.PDFWriter.MemoryStreamWriter();

            if(_reprtParams == null)
                _reprtParams = new SinglePassOptions();

            _reprtParams.Response = response;
            _reprtParams.Filename = filename;
            _reprtParams.IsInline = IsInline;
            _reprtParams.Headers  = headers;
        }

        /// <summary>
        /// Writes straight to the caller's stream; no response settings are stored, so Close sends
        /// nothing itself.
        /// </summary>
        public void SetSinglePassWriter(Stream stream)
        {
            singlePassMode = true;
            writer = new StreamOutputStream(stream);
        }

        internal override void Prepare()
        {
            // Does work only in single-pass mode, and only on the first call.
            if (!_bFlushContent && singlePassMode == true)
            {
                AllocateObjectNumber();
                _bFlushContent = true;
                _culture = Thread.CurrentThread.CurrentCulture;
                // The culture is restored in Close, not here, because writing continues until
                // Close runs.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

                trailer = new PdfTrailer(this,true);

                if (objectStore == null)
                    objectStore = new DocumentResources(this);

                ApplyConformance();
                string version = GetVersionString();
                ExtractEncryptionDictionary(ref version);

                writer.WriteLine("%PDF-" + version);
                writer.WriteLine("%âãÏÓ");
                writer.WriteLine("%PDF-Writer.NET solroRio Ltd.");

                if (digitalSignature != null)
                {
                    digitalSignature.SetDocument(this);
                    digitalSignature.Write(ref writer);
                }

                info.SetDocument(this);
                info.Write(ref writer);

                _resDict.SetDocument(this);
                _resDict.Write(ref writer);
				
                // The page tree gets its document now but is written in Close, after
                // OverlayAllPages.
                pages.SetDocument(this);
             }
        }
		
        /// <summary>
        /// Does nothing unless a SetSinglePassWriter overload has switched on single-pass mode.
        /// Otherwise it writes the objects Prepare left out, in the same order as Output, then the
        /// xref table.
        /// </summary>
        public void Close()
        {                
             if (singlePassMode == true)
             {
                OverlayAllPages(pages);
          
                pages.Write(ref writer);

                // The attachments, as Generate writes them: the catalog's /Names lists them.
                for (int i = 0; i < embeddedFiles.Count; i++)
                {
                    embeddedFiles[i].SetDocument(this);
                    embeddedFiles[i].Write(ref writer);
                }

				if (form.Fields.Size > 0)
                    form.DefaultFont = objectStore.GetFont(form.DefaultFont);
                  
                var fontObjs = objectStore.GetObjects();
                for (int i = 0; i < fontObjs.Count; i++)
                    fontObjs[i].Write(ref writer);

				if (contentElement.Bookmarks().Count > 0)
				{
					contentElement.SetDocument(this);
					contentElement.Write(ref writer);
				}

				if (form.Fields.Size > 0)
				{
					form.SetDocument(this);
					form.Write(ref writer);
				}

				catalog.SetDocument(this);
				catalog.Write(ref writer);

				if (encryption != null)
					encryption.Write(ref writer);

				this.WriteXRefTable(writer, -1, -1, null, false);
				if (digitalSignature != null)
					digitalSignature.Close(ref writer);

				// Only the response variant reaches this step, since its writer is a
				// MemoryStreamWriter and its settings are set.
				if (_reprtParams != null && writer is MemoryStreamWriter)
				{
					var stream = writer as MemoryStreamWriter;

					stream.Flush();
                    DocumentBase.WritePdfResponse(_reprtParams.Response, stream.Content, _reprtParams.Filename, _reprtParams.IsInline, _reprtParams.Headers);
				}

				_reprtParams = null;
				// Puts back the culture that Prepare saved.
				Thread.CurrentThread.CurrentCulture = _culture;
			}
        }
        #endregion Single Pass Writer Functions	
    }
}
