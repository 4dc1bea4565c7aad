/*
 * Writes the catalog's /Names object, which holds at most an /EmbeddedFiles name tree. That tree
 * is written as a single node whose /Names array pairs each key string with a reference to its
 * object. Callers fill EmbeddedFiles.Names. Write then registers the dictionary, records its
 * offset, builds a key for each item, sorts the keys and writes the pairs in that order.
 */
using System.Collections.Generic;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// The catalog's name dictionary (/Names); it holds the embedded files' name tree, one leaf
    /// node listing each file specification under its file name.
    /// </summary>
    internal class PdfNameDictionary : PdfObject
    {
        private readonly PdfNameTree embeddedFiles = new PdfNameTree();

        internal PdfNameDictionary(DocumentBase doc)
        {
            IsNew = true;
            document = doc;
        }

        internal PdfNameTree EmbeddedFiles
        {
            get { return embeddedFiles; }
        }

        public override void Write(ref PdfStreamWriter writer)
        {
            Register(document);
            PdfEncryption encryption = document.encryption;
            if (encryption != null)
                encryption.SetObjectIds(ObjectNumber, 0);
            document.SetObjectOffset(ObjectNumber, (int)writer.Position);
            writer.WriteLine(string.Format("{0} 0 obj", ObjectNumber));
            writer.WriteLine("<<");
            // With no items, the object is written as an empty dictionary.
            if (embeddedFiles.Names.Count > 0)
            {
                writer.Write("/EmbeddedFiles << /Names [");
                // A name tree's keys are sorted.
                List<KeyValuePair<string, PdfObject>> entries = new List<KeyValuePair<string, PdfObject>>();
                for (int i = 0; i < embeddedFiles.Names.Count; i++)
                {
                    PdfObject item = embeddedFiles.Names[i];
                    PdfEmbeddedFile file = item as PdfEmbeddedFile;
                    // An item that is not an embedded file, or has no file name, is keyed by its
                    // 1-based position: an unnamed item at index 1 becomes File2. Duplicate file
                    // names are kept, so the array can repeat a key.
                    string key = (file != null && !string.IsNullOrEmpty(file.FileName)) ? file.FileName : "File" + (i + 1);
                    entries.Add(new KeyValuePair<string, PdfObject>(key, item));
                }
                // Ordinal comparison sorts by UTF-16 code units, so uppercase comes before
                // lowercase: B.pdf precedes a.pdf.
                entries.Sort((x, y) => string.CompareOrdinal(x.Key, y.Key));
                foreach (KeyValuePair<string, PdfObject> entry in entries)
                {
                    PdfString.WriteString(ref writer, entry.Key, encryption);
                    // Each reference uses the item's ObjectNumber as it stands; this method does
                    // not register the items.
                    writer.Write(string.Format(" {0} 0 R ", entry.Value.ObjectNumber));
                }
                writer.WriteLine("] >>");
            }
            writer.WriteLine(">>");
            writer.WriteLine("endobj");
            closed = true;
        }
    }

    /// <summary>
    /// A name tree written as one node: the objects under their names.
    /// </summary>
    internal class PdfNameTree
    {
        internal List<PdfObject> Names = new List<PdfObject>();
    }
}
