using System;
using System.IO;
using solroRio.PDFWriter;

namespace solroRio.DataReports.PDFExport
{
    /// <summary>
    /// Exports a generated report to PDF through the PDF writer (solroRio.PDFWriter): each page of the report
    /// becomes a page of the report's size, its texts real PDF text, its lines and shapes paths, its pictures,
    /// barcodes, charts and rich text images (see PdfPageWriter).
    /// </summary>
    public class PDFDocument
    {
        private bool compress = true;

        /// <summary>The document title written into the file's information dictionary.</summary>
        public string Title { get; set; }

        /// <summary>Whether the page contents are Flate-compressed (on by default).</summary>
        public bool Compress
        {
            get { return compress; }
            set { compress = value; }
        }

        /// <summary>Embeds the installed TrueType file of each font the report uses; else the standard fonts stand in.</summary>
        public bool EmbedFont { get; set; }

        /// <summary>Passwords, permissions and encryption: the file is encrypted with them; not when null.</summary>
        public SecurityManager SecurityManager { get; set; }

        /// <summary>The folder of the files FontFileInfoList names.</summary>
        public string ResourcePath { get; set; }

        /// <summary>Font files to embed by family; a family listed here is embedded from its file.</summary>
        public FontFileInfos FontFileInfoList { get; set; }

        public void Export(Document document, string file)
        {
            using (FileStream stream = new FileStream(file, FileMode.Create, FileAccess.Write))
            {
                Export(document, stream);
            }
        }

        public void Export(Document document, Stream stream)
        {
            Export(document, stream, 1, (int)document.MaxPages, null);
        }

        /// <summary>Exports pages fromPage..toPage (1-based); the script, when given, runs as the file opens.</summary>
        public void Export(Document document, Stream stream, int fromPage, int toPage, string openActionJs)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            if (stream == null)
                throw new ArgumentNullException("stream");
            solroRio.PDFWriter.Document pdf = new solroRio.PDFWriter.Document();
            pdf.Compress = Compress;
            if (!Helper.IsNullString(Title))
                pdf.Title = Title;
            if (SecurityManager != null)
            {
                // A security manager given to the export is there to secure the file (the viewers set passwords only).
                SecurityManager.UseEncryption = true;
                pdf.SecurityManager = SecurityManager;
            }
            if (!Helper.IsNullString(openActionJs))
                pdf.OpenActionJavaScript = openActionJs;
            new PdfPageWriter(pdf, this).Write(document, fromPage, toPage);
            byte[] bytes = pdf.Generate();
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
