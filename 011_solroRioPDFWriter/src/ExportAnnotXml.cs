/*
 * Reads a PDF with PDFEditor and writes its page annotations to an indented UTF-8 XML document,
 * with one Page element per page that has annotations and one Annot element per annotation. All
 * public Export overloads lead into internalExport, which walks the pages in order, groups each
 * page's annotations with Utilities.BuildAnnotGroups and hands each group to WritePdfAnnotNode.
 * That method recurses into child groups, so replies end up nested inside their parent's Annot
 * element, and it turns each XmlAnnotKey into one attribute. A running counter, reset at the start
 * of every export, supplies sequence numbers that continue across pages.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Drawing.Imaging;
using solroRio.PDFWriter.Element;


namespace solroRio.PDFWriter
{
	/// <summary>
	/// Export annotations XML Helper Class 
	/// </summary>
	public class ExportAnnotXml
	{
        /// <summary>
        /// Used whenever DateFormat is set to a value string.IsNullOrWhiteSpace rejects.
        /// </summary>
        private const string AnnotDateFormat = "yyyy-MM-dd HH:mm";
        /// <summary>
        /// Written as the Title and Subject attributes of the root AnnotExport element.
        /// </summary>
        private string m_titleAttr;
        private string m_subjectAttr;
        /// <summary>
        /// Used to format the parsed CreationDate and M values; it starts at the default, so a new
        /// instance never holds a blank format.
        /// </summary>
        private string m_dtFormat = AnnotDateFormat;
        /// <summary>
        /// One more than the last sequence number handed out: internalExport sets it to 1, and
        /// WritePdfAnnotNode increments it before writing each annotation.
        /// </summary>
        private int m_AnnotID;
		/// <summary>
		/// Gets or sets Annotation export title attribute.
		/// </summary>
		public string Title
		{
			get { return m_titleAttr; }
			set { m_titleAttr = value;}
		}
		/// <summary>
		/// Gets or sets Annotation export subject attribute.
		/// </summary>
		public string Subject
		{
			get { return m_subjectAttr; }
			set { m_subjectAttr = value;}
		}
		/// <summary>
		/// Gets or sets annotation export date/time format.
		/// Default format is 'yyyy-MM-dd HH:mm'
		/// </summary>
        public string DateFormat
        {
            get { return m_dtFormat; }
            set {
                if (string.IsNullOrWhiteSpace(value))
                    value = AnnotDateFormat;
                m_dtFormat = value; 
            }
        }

        /// <summary>
        /// Sequence number of the annotation being written. Example: after the reset m_AnnotID is
        /// 1, the first annotation raises it to 2 so its SEQ_NO is 1, and the next annotation gets
        /// 2.
        /// </summary>
        private int currentAnnotSQId
        {
            get { return m_AnnotID - 1; }
        }
        /// <summary>Export annotations with help of XML template by given page no and columns. 
        /// LibreOffice Calc could easily open resulting .XML file.
        /// </summary>
        public bool Export(string inputPdfFile, string outputXlsFile, List<XmlAnnotKey> xmlAnnotKeys)
        {
          // The null password makes internalExport read the PDF without one.
          return Export(inputPdfFile,null, outputXlsFile, xmlAnnotKeys);
        }
        /// <summary>Export annotations with help of XML template by given page no and columns. 
        /// LibreOffice Calc could easily open resulting .XML file.
        /// </summary>
        public bool Export(string inputPdfFile,string pdfPassword, string outputXlsFile, List<XmlAnnotKey> xmlAnnotKeys)
		{
			bool returnValue = false;
			// The file is opened read-only before the try, so a missing or locked file throws to
			// the caller instead of returning false.
			FileStream fs = new FileStream(inputPdfFile, FileMode.Open, FileAccess.Read);
			try
			{
			   // Any exception from the export, including one raised while reading the PDF,
			   // becomes a false result here.
			   returnValue = Export(fs, pdfPassword, outputXlsFile, xmlAnnotKeys);
			}
           catch { returnValue = false; }
           finally
           {
               // Runs whether or not the export succeeded, so the input file handle is released
               // once the try has been entered.
               fs.Close();
               fs.Dispose();
           }
			return returnValue;
		}
        /// <summary>Export annotations with help of XML template by given page no and columns. 
        /// LibreOffice Calc could easily open resulting .XML file.
        /// </summary>
		public bool Export(Stream inputPdfFile, string pdfPassword, Stream outputXlsStream, List<XmlAnnotKey> xmlAnnotKeys)
		{
			// The output path is null, so the writer targets the given stream.
			return internalExport(inputPdfFile, pdfPassword,null, outputXlsStream, xmlAnnotKeys);
		}
        /// <summary>Export annotations with help of XML template by given page no and columns. 
        /// LibreOffice Calc could easily open resulting .XML file.
        /// </summary>
        public bool Export(Stream inputPdfFile, string pdfPassword, string outputXlsFile, List<XmlAnnotKey> xmlAnnotKeys)
        {
            // The output stream is null, so XmlTextWriter creates the file at the given path.
            return internalExport(inputPdfFile, pdfPassword, outputXlsFile, null, xmlAnnotKeys);
        }
		private bool internalExport(Stream inputPdfFile, string pdfPassword, string outputXlsFile, Stream outputXlsStream, List<XmlAnnotKey> xmlAnnotKeys)
		{
			bool returnValue = false;
            XmlTextWriter xmlWorker = null;
           
            // Rewinds the input so it is read from the start even if the caller has already
            // consumed it; this requires a seekable stream.
            inputPdfFile.Position = 0;

            // Restarts numbering so the first annotation of this export gets SEQ_NO 1.
            m_AnnotID = 1;
            
            PDFEditor pe = new PDFEditor();
            // A null, empty or whitespace-only password means the PDF is read without one. Reading
            // happens before the try, so a failure here propagates out of this method rather than
            // producing false.
            if (!string.IsNullOrWhiteSpace(pdfPassword))
            {
                pe.ReadPdf(inputPdfFile, pdfPassword);
            }
            else
            {
                pe.ReadPdf(inputPdfFile);
            }

            try
            {
            	// Pages are numbered from 1 through pe.Pages.Count; a page without annotations
            	// produces no Page element.
            	for (int outpageCount = 1; outpageCount <= pe.Pages.Count;outpageCount++)
            	{
                    Page currentPage = pe.GetPage(outpageCount);
	                if (currentPage != null)
	                {
	                    
	                    List<PdfObject> currentAnnots = PDFEditor.GetPageAnnots(currentPage);
	                    if (currentAnnots != null)
	                    {
	                    	
	                        // The writer and root element are created on the first page that has
	                        // annotations. If no page has any, nothing is written and no output
	                        // file is created, yet the method still returns true.
	                        if (xmlWorker == null)
	                        {
	                           // A supplied stream takes precedence over the file path.
	                           if (outputXlsStream != null)
                                    xmlWorker = new XmlTextWriter(outputXlsStream, Encoding.UTF8);
	                            else
                                   xmlWorker = new XmlTextWriter(outputXlsFile, Encoding.UTF8);
	                           
	                           xmlWorker.Formatting = Formatting.Indented;
	                            xmlWorker.Indentation = 2;
	                            
	                            xmlWorker.WriteStartDocument();
                                xmlWorker.WriteComment("PDF-Writer.NET Annotation Export Version - 8.2.2017.0311");
	                            xmlWorker.WriteStartElement("AnnotExport");
	                            
	                            xmlWorker.WriteAttributeString("Title", m_titleAttr);
	                            xmlWorker.WriteAttributeString("Subject", m_subjectAttr);
	                           
	                        }

	                        // Groups the page's annotations into AnnotGroup entries; each entry's
	                        // ChildAnnots are written nested inside it.
	                        List<AnnotGroup> xmlGroupAnnots = Utilities.BuildAnnotGroups(ref currentAnnots);
	                        
	                        xmlWorker.WriteStartElement("Page");
                                xmlWorker.WriteAttributeString("Index", outpageCount.ToString());
                                for (int m = xmlGroupAnnots.Count, i = 0; i < m; i++)
                                {
                                    // Top-level groups get -1 as the parent id and null content,
                                    // so their IRT_ID and IRT_CONTENT attributes come out empty.
                                    WritePdfAnnotNode(outpageCount.ToString(), xmlGroupAnnots[i], -1, null, ref xmlAnnotKeys, ref xmlWorker);
                                }
	                        xmlWorker.WriteEndElement();
                            
						}
					}
				}	
                
	             // Closes the root AnnotExport element only if it was opened. Setting the writer
	             // to null keeps the finally block from closing it a second time.
	             if (xmlWorker != null)
	             {
	             	xmlWorker.WriteEndElement();	
	                
	             	xmlWorker.WriteEndDocument();
	                xmlWorker.Flush();
	                xmlWorker.Close();
	                xmlWorker = null;
	                
	             }
	             returnValue = true;
            }
            catch 
            {
            	returnValue = false;
            }
            finally
            {
                // A live writer reaches this point only when an exception left the document
                // unfinished; the partial output is closed as it stands.
                if (xmlWorker != null)
                {
                    xmlWorker.Close();
                    xmlWorker = null;
                }
            }
            return returnValue;
		}
		/// <summary>
		/// Write annotation rows to stream
		/// </summary>
		private void WritePdfAnnotNode(string curPageNo, AnnotGroup annotation, int rootAnnotId, string rootAnnotContent, ref List<XmlAnnotKey> xmlAnnotKeys, ref XmlTextWriter xtw)
        {        	
            PdfObject annotation1 = annotation.Annot;

            // Incremented before any attribute is written, so currentAnnotSQId is this
            // annotation's own number for the rest of the call.
            m_AnnotID++;
            xtw.WriteStartElement("Annot");
            
            // Attributes follow the order of xmlAnnotKeys: ColumnName becomes the attribute name
            // and AnnotKey selects the value.
            for (int i = 0, m = xmlAnnotKeys.Count; i < m; i++)
            {            	
               XmlAnnotKey xmlAnnotKey = xmlAnnotKeys[i];
               switch (xmlAnnotKey.AnnotKey)
               {
                   // The keys P, SEQ_NO, IRT_ID and IRT_CONTENT are computed here rather than read
                   // from the annotation dictionary.
                   case "P"://Page No
                       xtw.WriteAttributeString(xmlAnnotKey.ColumnName, curPageNo);
                       break;
                   case "SEQ_NO":
                       xtw.WriteAttributeString(xmlAnnotKey.ColumnName, currentAnnotSQId.ToString());
                       break;
                   case "IRT_ID":
                       // Only a positive parent id is written; top-level annotations receive -1
                       // and get an empty value.
                       xtw.WriteAttributeString(xmlAnnotKey.ColumnName, (rootAnnotId > 0) ? rootAnnotId.ToString() : string.Empty);
                       break;
                   case "IRT_CONTENT":
                       xtw.WriteAttributeString(xmlAnnotKey.ColumnName, (rootAnnotId > 0 && !string.IsNullOrWhiteSpace(rootAnnotContent)) ? rootAnnotContent.ToString() : string.Empty);
                       break;
                   default:
                       PdfData pDate = annotation1.GetDictionaryItem(xmlAnnotKey.AnnotKey);
                       // A key that is absent or blank in the annotation dictionary writes no
                       // attribute, so Annot elements can carry different attribute sets.
                       if (pDate != null && !string.IsNullOrWhiteSpace(pDate.RawData))
                       {
                           // CreationDate and M hold PDF date strings; they are parsed and
                           // reformatted with DateFormat, which is yyyy-MM-dd HH:mm by default.
                           if (xmlAnnotKey.AnnotKey == "CreationDate" || xmlAnnotKey.AnnotKey == "M")
                           {
                               xtw.WriteAttributeString(xmlAnnotKey.ColumnName, PdfNumberFormat.ParseDate(pDate.RawData).ToString(m_dtFormat));
                           }
                           else
                           {
                               string val = PdfData.GetString(pDate, true);
                               // An RT value of R is written as ReplyTo; any other value is
                               // written as read.
                               val = (xmlAnnotKey.AnnotKey == "RT" && val == "R") ? "ReplyTo" : val;
                               xtw.WriteAttributeString(xmlAnnotKey.ColumnName, val);
                           }
                       }
                       break;
               }
            }
            List<AnnotGroup> childAnnotations = annotation.ChildAnnots;
            if (childAnnotations != null && childAnnotations.Count > 0)
            {            	
                // Children get this annotation's sequence number as their parent id. The parent
                // content is replaced only when HasReplies is set; otherwise the content passed in from
                // above is kept.
                rootAnnotId = currentAnnotSQId;
                if (annotation.HasReplies)
                {
                    // Example: a parent with Contents "Looks good" and sequence number 4 passes
                    // "Looks good ( ID 4 )" to its children as IRT_CONTENT.
                    rootAnnotContent = string.Format("{0} ( ID {1} )", annotation.Annot.GetString("Contents", true), currentAnnotSQId);
                }
                // Each child is written inside this Annot element and takes the next sequence
                // numbers, so numbering follows depth-first order.
                for (int m = childAnnotations.Count, i = 0; i < m; i++)
                {
                    WritePdfAnnotNode(curPageNo, childAnnotations[i], rootAnnotId, rootAnnotContent, ref xmlAnnotKeys, ref xtw);
                }
            }
            // This element is closed only after all of its children, which is what nests replies
            // under their parent.
            xtw.WriteEndElement();
        }        
	}}
