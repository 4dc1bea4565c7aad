using System;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// Page-piece data of one application (an entry of the catalog's /PieceInfo, PDF 1.3+): a data
    /// dictionary with /LastModified and the application's /Private values. Document.SetPieceInfo
    /// stores it under its Name; GetPieceInfo reads it back, also from an edited file.
    /// </summary>
    public class PieceInfo : PdfObject
    {
        private string name;
        private PdfObject sourceObject;

        public PieceInfo(string name)
        {
            IsNew = true;
            this.name = name;
            LastModified = DateTime.Now;
        }

        internal PieceInfo(PdfObject template)
        {
            IsNew = false;
            document = template.document;
            dictionary = template.dictionary;
            pendingOffset = template.pendingOffset;
            SetObjectIds(template.ObjectNumber, template.generation);
            sourceObject = template;
        }

        /// <summary>
        /// The application's name: the key under /PieceInfo.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public DateTime LastModified
        {
            get
            {
                string text = GetString("LastModified", false);
                return string.IsNullOrEmpty(text) ? DateTime.MinValue : PdfNumberFormat.ParseDate(text);
            }
            set { SetDictionaryItem("LastModified", new PdfString(PdfNumberFormat.FormatDate(value), false, false, false)); }
        }

        /// <summary>
        /// A text value of the application's /Private dictionary, or null.
        /// </summary>
        public string GetData(string key)
        {
            PdfDictionary data = GetDictionaryItem("Private") as PdfDictionary;
            if (data == null)
                return null;
            return PdfData.GetString(data[key], true);
        }

        public void SetData(string key, string value)
        {
            PdfDictionary data = GetDictionaryItem("Private") as PdfDictionary;
            if (data == null)
            {
                data = new PdfDictionary();
                SetDictionaryItem("Private", data);
            }
            data.AddOrUpdate(key, new PdfString(value, false, false, true));
            LastModified = DateTime.Now;
        }

        public override bool IsModified
        {
            get { return modified; }
            set
            {
                modified = value;
                if (sourceObject != null)
                    sourceObject.IsModified = value;
            }
        }

        /// <summary>
        /// A new object with the same data, for copying into another document.
        /// </summary>
        internal PieceInfo Clone()
        {
            PieceInfo copy = new PieceInfo(name);
            copy.dictionary = (PdfDictionary)dictionary.Clone();
            copy.document = document;
            copy.SetObjectIds(ObjectNumber, generation);
            copy.StreamBytes = StreamBytes;
            return copy;
        }

        public override void Write(ref PdfStreamWriter writer)
        {
            Register(document);
            Bookmarks.WriteDictionaryObject(ref writer, this);
            closed = true;
        }
    }
}
