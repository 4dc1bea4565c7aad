/*
 * Merges PDF input into one output PDF that is written out as it is built. Intialize prepares the
 * shared output document held by the base class and writes the header, encryption and signature
 * objects. AddPage and the AddPdf overloads then write pages one at a time, and Close writes the
 * remaining shared objects, the cross-reference data and the trailer. Objects that imports create
 * gather in Document.xrefTable, and RegisterPendingObjects writes and empties it after each step.
 * Outline trees from successive inputs are chained through fLastOutline and fLastOutlineCopy, and
 * both stay unwritten until Close. Calls must come in the order Intialize, adds, Close, because
 * the thread culture is switched in Intialize and put back only in Close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Globalization;

using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Form;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    #region PdfMerge Class

    /// <summary>
    /// Represents a batch pdf processing for the file format Pdf including Pdf Version 1.5
    /// </summary>
    public class PDFMerge : PdfBatchProcessor
    {
        #region Member Variables

        /// <summary>
        /// Set only once Intialize has written the header; AddPage does nothing while it is false.
        /// </summary>
        private bool _initialized;
        private bool _isEncrypted;
        /// <summary>
        /// Passed to every WriteObject call; true only when an existing encryption of a parsed
        /// document is reused.
        /// </summary>
        private bool _isModifySignature;
        /// <summary>
        /// The writer every part of the output goes through; it is passed by ref to each Write
        /// method.
        /// </summary>
        private PdfStreamWriter _currWriter;
        /// <summary>
        /// Thread culture found at Intialize, put back by Close.
        /// </summary>
        private CultureInfo currentCulture;
        internal string doubleClickHint = "Double Click on icon to open the Merged (embedded) XFA Form.";

        /// <summary>
        /// Outline root of the first merged source that has outlines; later sources hang their
        /// top-level items under it, and Close writes it.
        /// </summary>
        PdfObject fLastOutline;
        /// <summary>
        /// Last top-level outline item merged so far, kept out of the pending list so its Next can
        /// still be set when another source's outlines arrive; Close writes it.
        /// </summary>
        PdfObject fLastOutlineCopy;
        /// <summary>
        /// Intialize joins these pieces in the order 5, 4, 3, 6, 0, 2, 1 into a header comment
        /// line.
        /// </summary>
        static string[] headerParts = new string[] { "¯¡©Ä×ÀÍÔÀ", "ÒÈÎÏ¨", "ÕÈÎÏ¡×ÄÓ", "åãÀôõîÕ", "õäó¯ÏÄÕ¡", "ÑÅÇ¬Öóè", "óàâê¡Íõå" };

		#endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PDFMerge"/> class.
        /// </summary>
        public PDFMerge()
            : base(EditorMode.pdfPrint)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Intializes the <see cref="PdfBatchProcessor"/> with the specified output stream.
        /// </summary>
        /// <param name="outputStream">output stream to intialize</param>
        public override void Intialize(Stream outputStream)
        {
            // Reset first, so a set-up that writes no header leaves AddPage doing nothing.
            _initialized = false;

            // Numbers go into the PDF as text, so the invariant culture keeps a '.' decimal
            // separator whatever the locale; the old culture is kept for Close.
            currentCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

            // Taken before CreateNewDocument, which resets the editor's security settings.
            SecurityManager security = SecurityManager;
            Document.CreateNewDocument();
            // A fresh pending-object list; later steps clear it, let an import fill it, then write
            // what it holds.
            Document.xrefTable = new à593();
            // Puts back the security settings taken above, which were set on the processor before
            // this call.
            Document.SecurityManager = security;
            Document.DigitalSignature = DigitalSignature;

            _currWriter = new StreamOutputStream(outputStream);
            _isEncrypted = (Document.encryption != null);

            Document.Creator = Document.info.Creator;

            Document.objectStore = new DocumentResources(Document);
            // The header is written only when the table reached through the DocumentBase cast
            // holds at least one entry; otherwise nothing is written, _initialized stays false and
            // the start event does not fire.
            if (((DocumentBase)Document).xrefTable != null && ((DocumentBase)Document).xrefTable.Count >= 1)
            {
                _currWriter.WriteLine("%PDF-" + ((DocumentBase)Document).GetVersionString());
                // A comment of four characters above 127, which by PDF convention tells readers
                // the file holds binary data.
                _currWriter.WriteLine("%" + (char)226 + (char)227 + (char)207 + (char)211);

                Document.Compress = true;

                _currWriter.WriteLine("%" + PdfTextEncoder.FixString(headerParts[5] + headerParts[4] + headerParts[3] + headerParts[6] + headerParts[0] + headerParts[2] + headerParts[1]));
                // Encryption is added when the security settings ask for it: an existing
                // encryption object is reused, otherwise one is created and flagged new for
                // SetString.
                if (Document.SecurityManager != null && Document.SecurityManager.UseEncryption)
                {
                    _isEncrypted = true;
                    bool isNew = false;
                    if (Document.encryption == null)
                    {
                        Document.encryption = new PdfEncryption(Document);
                        Document.encryption.SetDocument(Document);
                        isNew = true;
                    }
                    else
                    {
                        // Reusing the encryption of a parsed document switches every later
                        // WriteObject call into its signature-modifying mode.
                        _isModifySignature = Document.IsPDFParsed() && !Document.encryption.IsNew;
                    }
                    Document.encryption.encryptionEnabled = true;
                    Document.encryption.SetString(Document.SecurityManager.OwnerPassword, Document.SecurityManager.UserPassword, isNew);
                    // The encryption dictionary is written before any page, and the trailer's
                    // Encrypt entry points at it by object and generation number.
                    Document.encryption.Write(ref _currWriter);
                    Document.trailer.SetDictionaryItem(PdfKey.Encrypt, new PdfObjectReference(Document.encryption.ObjectNumber, ((PdfObject)Document.encryption).generation));
                }
                // A signature set on the processor is bound to this document and its first part
                // written here; Close finishes it after the cross-reference data.
                if (((DocumentBase)Document).digitalSignature != null)
                {
                    ((DocumentBase)Document).digitalSignature.SetDocument(Document);
                    ((DocumentBase)Document).digitalSignature.Write(ref _currWriter);
                }
                _initialized = true;
                // The start event fires only after a successful header write.
                if (startHandler != null)
                    startHandler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Adds a page to the output pdf document.
        /// </summary>
        /// <param name="page">page to add</param>
        public void AddPage(Page page)
        {
            // Ignored without error before a successful Intialize, for a null page, or when there
            // is no writer.
            if (!_initialized || page == null || _currWriter == null)
                return;

            // The page joins the output document and is written at once; it is not kept for a
            // later pass.
            Document.AddPage(page);
            page.Write(ref _currWriter);
        }

        /// <summary>
        /// Adds all the pages of the pdf file including form fields and attachments to the output pdf document
        /// </summary>
        /// <param name="fullFileName">pdf file name with absolute path</param>
        /// <param name="password">password of the existing file to update.If there is no password then pass null</param>
        public void AddPdf(string fullFileName, string password)
        {
            // A missing file is skipped without error.
            if (!File.Exists(fullFileName))
                return;

            // Code access security check for read access to this path; it throws when the caller
            // lacks that permission.
            FileIOPermission fPermission = new FileIOPermission(FileIOPermissionAccess.Read, fullFileName);
            fPermission.Demand();

            FileStream currReader = null;

            try
            {
                currReader = new FileStream(fullFileName, FileMode.Open, FileAccess.Read, FileShare.Read);

                currReader.Seek(0, SeekOrigin.Begin);

                // The editor is closed once the file is merged and the stream after it (the editor
                // does not own a stream it is given). The catch closes the stream when something
                // throws and hands the failure on.
                AddPdf(fullFileName, currReader, password, true);
                currReader.Close();

            }
            catch
            {
                if (currReader != null)
                {
                    currReader.Close();
                    currReader.Dispose();
                }
                throw;
            }
        }

        /// <summary>
        /// Adds all the pages of the pdf file including form fields and attachments to the output pdf document
        /// </summary>
        /// <param name="inputStream">input stream to read the pdf</param>
        /// <param name="password">password of the existing file to update.If there is no password then pass null</param>
        public void AddPdf(Stream inputStream, string password)
        {
            // The stream is left open, and a fallback page for an unreadable stream gets no File
            // Name line.
            AddPdf(null, inputStream, password, false);
        }

        /// <summary>
        /// Adds all the pages of the pdf file including form fields and attachments to the output pdf document
        /// </summary>
        /// <param name="inputStream">input stream to read the pdf</param>
        /// <param name="password">password of the existing file to update.If there is no password then pass null</param>
        /// <param name="canCloseInputStream">specifies whether the input stream should be closed or not</param>
        public void AddPdf(Stream inputStream, string password, bool canCloseInputStream)
        {
            // With no file name, the fallback page for an unreadable stream shows no File Name
            // line.
            AddPdf(null, inputStream, password, canCloseInputStream);
        }

		#region Non-Public Methods

		/// <summary>
		/// Reads one source into its own PDFEditor and copies its pages, optional content, form and
		/// outlines into the output. When ReadPdf fails the source is not rejected: an A4 page is
		/// written instead, embedding the raw stream as a paperclip attachment with a hint beside
		/// it. canClose only decides whether the source editor is closed at the end.
		/// </summary>
		private void AddPdf(string fileName, Stream stream, string password, bool canClose)
        {
            PDFEditor editor = new PDFEditor(EditorMode.pdfPrint);

            if (!editor.ReadPdf(stream, password, false))
            {
                Page page = new Page(PageSize.A4);
                PDFGraphics graphics = page.Graphics;
                PDFFont font = Document.GetDefaultFont();
                // The whole unreadable stream is embedded as the attachment behind the paperclip
                // icon.
                graphics.DrawLinkToFileAttachment(string.Empty, stream, FileAttachmentIcon.Paperclip, 50, 100, 15, 40);

                string text = "Double Click on icon to open the Merged (embedded)";
                // The form can be known even when reading failed; an XFA form, for example, gives
                // 'Double Click on icon to open the Merged (embedded) XFA Form.'
                if (editor.Form != null && editor.Form.IsXFAForm)
                    text += " XFA Form.";
                else
                    text += " Pdf file.";

                graphics.DrawString(75, 120, text, font, 10);
                
                // Only the file-name overload passes a name, so only sources opened by path get a
                // File Name line, 15 units below the hint.
                if (!Helper.IsNullOrEmpty(fileName))
                {
                    fileName = Helper.GetFileNameOnly(fileName);
                    graphics.DrawString(75, 135, "File Name: " + fileName, font, 10);
                }

                // Same order as for any written page: join the output document, bind to it, write
                // it.
                Document.AddPage(page);
                page.SetDocument(Document);
                page.Write(ref _currWriter);
                
                if (canClose)
                    editor.Close();

                return; // ** Could not parse the file **
            }

            // list is the same object as Document.xrefTable, so clearing it before each import
            // leaves in it only what that import adds.
            à593 list = Document.xrefTable;

            // Source pages are fetched by 1-based number, 1 to Count.
            for (int i = 1; i <= editor.Pages.Count; i++)
            {
                Page currPage = editor.GetPage(i);
                list.Clear();
                // AddPage imports the source page; the imported copy is expected first in list,
                // and the page is skipped when it is not.
                Document.AddPage(currPage);

                if (list.Count != 0)
                {
                    PdfObject eachObject = list[0];
                    if (eachObject is Page)
                    {
                        // From here on the imported copy is used, not the source editor's page.
                        currPage = (Page)eachObject;

                        if ((i == 1) && (!currPage.IsModified))
                        {
                            // Ensures that even unmodified pages get rewritten into the file
                            currPage.IsModified = true;
                        }

						// Handlers get the imported page as sender before the template is applied
						// and before it is written, so they can still change it.
						if (this.pageInitHandler != null)
							this.pageInitHandler(currPage, new EventArgs());

                        // TemplateGraphics is applied through Copy to every merged page before it
                        // is written.
                        currPage.Copy(this.TemplateGraphics);
                        currPage.Write(ref _currWriter);
                        // Writes the objects the import pulled in with this page, then empties the
                        // list for the next page.
                        RegisterPendingObjects();
                    }
                }
            }

            if (((DocumentBase)editor).catalog != null)
            {
                PdfData ocPropData = ((DocumentBase)editor).catalog.GetDictionaryItem("OCProperties");
                if (ocPropData != null && (ocPropData is PdfDictionary))
                {
                    list.Clear();
                    // The dictionary is cloned before import; ImportObjectDictionary brings the
                    // objects it references into the output, RegisterPendingObjects writes them,
                    // and only then is the clone merged into the output catalog.
                    PdfDictionary ocProp = (PdfDictionary)ocPropData.Clone();
                    PDFEditor.ImportObjectDictionary(ref pdfEditor, ocProp.Items, editor);
                    RegisterPendingObjects();
                    AddOCProperties(ref ocProp);
                }

                PdfForm form = editor.Form;
                // A form whose IsNew is true is not merged; the form step works the same way as
                // the optional content step above.
                if (form != null && !form.IsNew)
                {
                    list.Clear();
                    PdfDictionary dic = (PdfDictionary)form.dictionary.Clone();
                    PDFEditor.ImportObjectDictionary(ref pdfEditor, dic.Items, editor);
                    RegisterPendingObjects();
                    AddAcroForm(ref dic, editor);
                }

                AddOutlines(editor);
            }

            // Reached only on success; the failure path has already closed the editor.
            if (canClose)
                editor.Close();
        }

        /// <summary>
        /// Writes each object that imports added to Document.xrefTable, using the entry for its
        /// object number in the table behind the DocumentBase cast, then empties the list. Null
        /// slots and objects whose number is above that table's count are dropped without being
        /// written.
        /// </summary>
        private void RegisterPendingObjects()
        {
            à593 pendingList = Document.xrefTable;
            int count = pendingList.Count;
            if (count == 0)
                return;

            for (int i = 0; i < count; i++)
            {
                PdfObject pdfObject = pendingList[i];
                if (pdfObject != null && pdfObject.ObjectNumber <= ((DocumentBase)Document).xrefTable.Count)
                {
                    XrefEntry entry = ((DocumentBase)Document).xrefTable.GetEntry(pdfObject.ObjectNumber);
                    Document.WriteObject(pdfObject, pdfObject.ObjectNumber, entry, _currWriter, _isModifySignature);
                }
            }
            pendingList.Clear();
        }

        /// <summary>
        /// Chains the source's outline tree onto the one already in the output. The first source
        /// with outlines provides the root and sets the catalog entries; each later one has its
        /// top-level items moved under that root, joined after the previous last item, and its
        /// count added. It returns without writing when the source has no Outlines reference, the
        /// import brings nothing, or a needed link is not a reference.
        /// </summary>
        private void AddOutlines(PDFEditor editor)
        {
            bool createNew = false;

            if (((DocumentBase)editor).catalog == null)
                return;

            PdfData data = ((PdfObject)((DocumentBase)editor).catalog).dictionary["Outlines"];
            if (data == null || !(data is PdfObjectReference))
                return;

            PdfObjectReference outlinesRef = (PdfObjectReference)data;
            à593 pdfObjects = Document.xrefTable;
            pdfObjects.Clear();

            // Imports the root and the objects it reaches into the now empty pending list; the
            // root is taken to be the first item.
            PDFEditor.ImportObjectReference(ref pdfEditor, outlinesRef, editor);
            if (pdfObjects.Count == 0)
                return;

            PdfObject outlines = pdfObjects[0];
            // Removed so RegisterPendingObjects never writes it: for the first source Close writes
            // it as the output root, for later sources it is dropped.
            pdfObjects.RemoveAt(0);

            data = outlines.dictionary[PdfKey.Last];
            if (data == null || !(data is PdfObjectReference))
                return;

            PdfObjectReference outlinesLastRef = (PdfObjectReference)data;
            // The source's last top-level item is also taken out of the list, to be written only
            // once its Next link is known.
            PdfObject outlinesLast = pdfObjects.TakeByObjectNumber(outlinesLastRef.ObjectNumber());

            if (fLastOutline == null)
            {
                fLastOutline = outlines;
                fLastOutlineCopy = outlinesLast;
                createNew = true;
            }
            else
            {
                // Top-level items point at the source root through Parent; each such reference is
                // turned to point at the output root instead.
                int count = pdfObjects.Count;
                for (int i = 0; i < count; i++)
                {
                    PdfObject eachObject = pdfObjects[i];

                    if (eachObject.dictionary != null)
                    {
                        data = eachObject.dictionary[PdfKey.Parent];
                        if (data != null && data is PdfObjectReference)
                        {
                            PdfObjectReference objRef = (PdfObjectReference)data;
                            if (objRef.ObjectNumber() == outlines.ObjectNumber)
                                objRef.SetReference(fLastOutline.ObjectNumber, fLastOutline.generation);
                        }
                    }
                }

                data = outlines.dictionary[PdfKey.First];
                if (data == null || !(data is PdfObjectReference))
                    return;

                PdfObjectReference firstChildRef = (PdfObjectReference)data;

                // The previous source's last item now links forward to this source's first item,
                // and only now does it go back into the list to be written.
                if (fLastOutlineCopy != null)
                {
                    fLastOutlineCopy.dictionary.AddOrUpdate(PdfKey.Next, firstChildRef);
                    pdfObjects.Add(fLastOutlineCopy);
                }

                // This source's last item becomes the one held back, and the output root's Last
                // points at it.
                fLastOutlineCopy = outlinesLast;
                fLastOutline.dictionary.AddOrUpdate(PdfKey.Last, outlinesLastRef);
                data = outlines.dictionary[PdfKey.Count];
                // Counts add only when positive: with 3 items merged so far and 4 in this source,
                // the root's Count becomes 7; if the root has no positive Count, it becomes 4; a
                // source Count of 0 or less changes nothing.
                if (data != null && data is PdfNumber && Helper.TryParseInt(((PdfNumber)data).RawData, out int count1) && count1 > 0)
                {
                    data = fLastOutline.dictionary[PdfKey.Count];
                    if (data != null && data is PdfNumber)
                    {
                        int count2 = 0;
                        if (Helper.TryParseInt(((PdfNumber)data).RawData, out count2) && count2 > 0)
                            count1 += count2;
                    }
                    fLastOutline.dictionary.AddOrUpdate(PdfKey.Count, new PdfNumber(count1));
                }
            }

            // Writes the imported outline items now that their links have been redirected.
            RegisterPendingObjects();

            // Only the first source with outlines sets the output catalog's Outlines entry and a
            // PageMode that opens viewers with the outline pane.
            if (createNew)
            {
                ((PdfObject)((DocumentBase)Document).catalog).dictionary.AddOrUpdate("Outlines", new PdfObjectReference(fLastOutline.ObjectNumber, fLastOutline.generation));
                ((PdfObject)((DocumentBase)Document).catalog).dictionary.AddOrUpdate("PageMode", new PdfName("UseOutlines"));
            }
        }

        /// <summary>
        /// Merges a source AcroForm dictionary into the output catalog's: the copy is taken over
        /// whole when the output has none, otherwise merged key by key. DA is dropped first and,
        /// when a DR dictionary is found, rebuilt from it afterwards.
        /// </summary>
        void AddAcroForm(ref PdfDictionary copy, DocumentBase editor)
        {
            PdfData data = ((DocumentBase)Document).catalog.GetDictionaryItem("AcroForm");
            PdfDictionary template = null;
            if (data == null)
            {
                copy.Remove(PdfKey.DA);
                ((DocumentBase)Document).catalog.SetDictionaryItem(PdfKey.AcroForm, copy);
                template = copy;
            }
            else if (data is PdfDictionary)
            {
                template = (PdfDictionary)data;
                template.Remove(PdfKey.DA);
                AddAcroForm(template, copy);
            }

            // Each reference item in DR adds '/key number 0 R ', so a DR holding Helv as object 12
            // gives '/Helv 12 0 R '; other item types are left out, and the generation is always
            // written as 0.
            PdfDictionary copyDR = PdfForm.GetDRDictionary(template[PdfKey.DR], Document);
            if (copyDR != null)
            {
                Dictionary<string, PdfData> items = copyDR.Items;
                StringBuilder builder = new StringBuilder();
                foreach (string key in items.Keys)
                {
                    PdfData pdfData = items[key];
                    if (pdfData != null && pdfData.DataType == PdfDataType.ObjRef)
                        builder.Append(string.Format("/{0} {1} 0 R ", key, ((PdfObjectReference)pdfData).ObjectNumber()));
                }

                template.AddOrUpdate(PdfKey.DA, new PdfString(builder.ToString()));
            }
        }

        /// <summary>
        /// Same merge for the optional content properties; the catalog is marked modified in every
        /// case, so it counts as changed when Close writes it.
        /// </summary>
        void AddOCProperties(ref PdfDictionary copy)
        {
            PdfData data = ((DocumentBase)Document).catalog.GetDictionaryItem("OCProperties");
            if (data == null)
                ((DocumentBase)Document).catalog.SetDictionaryItem("OCProperties", copy);
            else if (data is PdfDictionary)
                AddAcroForm((PdfDictionary)data, copy);

            ((DocumentBase)Document).catalog.IsModified = true;
        }

        /// <summary>
        /// Recursive merge: keys missing in the destination are added with the source value, arrays
        /// in both are appended, dictionaries in both merge again, and any other clash keeps the
        /// destination value.
        /// </summary>
        static void AddAcroForm(PdfDictionary destDictionary, PdfDictionary sourceDictionary)
        {
            if (destDictionary == null || sourceDictionary == null)
                return;

            Dictionary<string, PdfData> sourceItems = sourceDictionary.Items;

            Dictionary<string, PdfData> destItems = destDictionary.Items;

            foreach (string key in sourceItems.Keys)
            {
                if (!destItems.ContainsKey(key))
                {
                    destDictionary.Add(key, sourceDictionary[key]);
                    continue;
                }

                PdfData destData = destDictionary[key];
                PdfData sourceData = sourceDictionary[key];
                if ((destData is PdfArray) && (sourceData is PdfArray))
                    AddAcroForm((PdfArray)destData, (PdfArray)sourceData);
                else if ((destData is PdfDictionary) && (sourceData is PdfDictionary))
                    AddAcroForm((PdfDictionary)destData, (PdfDictionary)sourceData);
            }
        }

        /// <summary>
        /// Appends every source item after the destination's own, keeping order and duplicates;
        /// /Fields [a] merged with [b c] gives [a b c].
        /// </summary>
        static void AddAcroForm(PdfArray destArray, PdfArray sourceArray)
        {
            List<PdfData> destItems = destArray.Items;
            List<PdfData> sourceItems = sourceArray.Items;
            int count = sourceItems.Count;
            for (int i = 0; i < count; i++)
                destItems.Add(sourceItems[i]);
        }

        /// <summary>
        /// Writes one object outside the pending list, using its entry in the table behind the
        /// DocumentBase cast.
        /// </summary>
        private void AddObjectForWriting(PdfObject pdfObject)
        {
            XrefEntry entry = ((DocumentBase)Document).xrefTable.GetEntry(pdfObject.ObjectNumber);
            Document.WriteObject(pdfObject, pdfObject.ObjectNumber, entry, _currWriter, _isModifySignature);
        }

        #endregion

        /// <summary>
        /// Closes the stream.
        /// </summary>
        public override void Close()
        {
            // Finishes the file in order: the objects held by objectStore, info, object number 2,
            // the page tree, the held outline items and the catalog, then cross-reference data and
            // trailer, the signature, and finally the culture and end event. Outline items and
            // catalog wait until here because each merge could still change them.
            à593 pendingList = Document.objectStore.GetObjects();

            for (int i = 0; i < pendingList.Count; i++)
            {
                pendingList[i].Write(ref _currWriter);
            }

            AddObjectForWriting(Document.info);

            XrefEntry entry = ((DocumentBase)Document).xrefTable.GetEntry(2);
            // Object 2 comes from its cross-reference entry when already loaded; otherwise it is
            // resolved from the document.
            PdfObject obj = entry.Target != null ? entry.Target : XRefReader.LoadObjectResolved(2, Document, false);

            AddObjectForWriting(obj);
            Document.pages.IsModified = true;
            Document.pages.Write(ref _currWriter);

            AddObjectForWriting(Document.pages);

            if (fLastOutlineCopy != null)
                AddObjectForWriting(fLastOutlineCopy);

            if (fLastOutline != null)
                AddObjectForWriting(fLastOutline);

            AddObjectForWriting(((DocumentBase)Document).catalog);

            // Prev and XRefStm are removed so the trailer points at no cross-reference section of
            // a source file, only at what is written below.
            Document.trailer.dictionary.Remove(PdfKey.XRefStm);

            Document.trailer.dictionary.Remove(PdfKey.Prev);

            // Hybrid writes the xref stream first, then the classic table with that stream's
            // object number and its offset from the table entry. Table only passes -1 for both;
            // any other type writes just the stream.
            if (Document.xrefType == XRefType.Hybrid)
            {
                int temp = Document.WriteXrefStream(_currWriter, null, false);
                int tempOffset = ((DocumentBase)Document).xrefTable.GetEntry(temp).Offset;
                Document.WriteXRefTable(_currWriter, temp, tempOffset, null, false);
            }
            else if (Document.xrefType == XRefType.Table)
            {
                Document.WriteXRefTable(_currWriter, -1, -1, null, false);
            }
            else
            {
                Document.WriteXrefStream(_currWriter, null, false);
            }

            // The signature is closed only after the cross-reference data is out.
            if (((DocumentBase)Document).digitalSignature != null)
                ((DocumentBase)Document).digitalSignature.Close(ref _currWriter);

            // Restores the culture saved in Intialize, then fires the end event.
            Thread.CurrentThread.CurrentCulture = currentCulture;
            if (endHandler != null)
                endHandler(this, EventArgs.Empty);
        }

		#endregion
	}

	#endregion
}
