/*
 * Plain holders for document metadata values grouped by schema: XMP basic, Dublin Core, PDF, PDF/A
 * and ZUGFeRD, all public fields with no logic.
 */
using System;

namespace solroRio.PDFWriter
{
    public class PdfXMPBasicSchema
    {
        public string CreatorTool;
        /// <summary>
        /// DateTime fields stay DateTime.MinValue until set.
        /// </summary>
        public DateTime CreateDate;
        public DateTime ModifyDate;
    }

    public class PdfDublinCoreSchema
    {
        public string Title;
        public string Creator;
        public string Subject;
        public string Description;
        public string Publisher;
        public string Contributor;
        public DateTime Date;
        public string Type;
        public string Format;
        public string Identifier;
        public string Source;
        public string Language;
        public string Relation;
        public string Coverage;
        public string Rights;
    }

    public class PdfSchema
    {
        public string Keywords;
        public string Copyright;
        public string Producer;
    }

    public class PdfASchema
    {
        public string Part;
        public string Conformance;
    }

    public class PdfZUGFeRDSchema
    {
        public string DocumentFileName;
        /// <summary>
        /// Defaults are INVOICE and 1.0; DocumentFileName and Conformance start as null.
        /// </summary>
        public string DocumentType = "INVOICE";
        public string Version = "1.0";
        public string Conformance;
    }
}
