using System.Collections.Generic;
using System.Text;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// The root of the document's structure tree (tagged PDF, PDF/UA): its kids are the structure
    /// elements without a parent (the pages' "Part" elements), and its parent tree maps each
    /// annotation's or widget's /StructParent to its structure element.
    /// </summary>
    public class PdfStructTreeRoot : PdfObject
    {
        private readonly List<PdfStructElement> parentTree = new List<PdfStructElement>();

        public PdfStructTreeRoot()
        {
            IsNew = true;
        }

        /// <summary>
        /// Adds an annotation's or widget's structure element to the parent tree and returns the
        /// key that the annotation writes as /StructParent.
        /// </summary>
        internal int AddToParentTree(PdfStructElement element)
        {
            int index = parentTree.IndexOf(element);
            if (index >= 0)
                return index;
            parentTree.Add(element);
            return parentTree.Count - 1;
        }

        /// <summary>
        /// Whether there is a structure to write: elements registered with the document, or
        /// entries in the parent tree.
        /// </summary>
        internal bool IsValidDocStructElement
        {
            get { return parentTree.Count > 0 || GetKids().Count > 0; }
        }

        private List<PdfStructElement> GetKids()
        {
            List<PdfStructElement> kids = new List<PdfStructElement>();
            if (document == null || document.objectStore == null)
                return kids;
            à593 objects = document.objectStore.GetObjects();
            for (int i = 0; i < objects.Count; i++)
            {
                PdfStructElement element = objects[i] as PdfStructElement;
                if (element != null && element.l == null)
                    kids.Add(element);
            }
            return kids;
        }

        public override void Write(ref PdfStreamWriter writer)
        {
            Register(document);
            document.SetObjectOffset(ObjectNumber, (int)writer.Position);
            writer.WriteLine(string.Format("{0} 0 obj", ObjectNumber));
            writer.WriteLine("<<");
            writer.WriteLine("/Type /StructTreeRoot");
            List<PdfStructElement> kids = GetKids();
            if (kids.Count > 0)
            {
                StringBuilder refs = new StringBuilder("/K [");
                foreach (PdfStructElement kid in kids)
                    refs.Append(kid.ObjectNumber).Append(" 0 R ");
                writer.WriteLine(refs.Append("]").ToString());
            }
            StringBuilder nums = new StringBuilder("/ParentTree << /Nums [");
            for (int i = 0; i < parentTree.Count; i++)
            {
                parentTree[i].Register(document);
                nums.Append(i).Append(' ').Append(parentTree[i].ObjectNumber).Append(" 0 R ");
            }
            writer.WriteLine(nums.Append("] >>").ToString());
            writer.WriteLine(string.Format("/ParentTreeNextKey {0}", parentTree.Count));
            writer.WriteLine(">>");
            writer.WriteLine("endobj");
            closed = true;
        }
    }

    /// <summary>
    /// A structure element (/Type /StructElem): its type (/S), title and alternate text, the page
    /// it is on, its child elements, and as content either a marked-content id on its page or an
    /// object reference (an annotation or a form field's widget).
    /// </summary>
    public class PdfStructElement : PdfObject
    {
        private readonly List<PdfStructElement> elements = new List<PdfStructElement>();
        private PdfObject contentObject;

        /// <summary>The parent element; null for an element directly under the root.</summary>
        internal PdfStructElement l;

        /// <summary>The marked-content id on the page (its place in the page's element list);
        /// negative: none.</summary>
        internal int h = -1;

        /// <summary>The page the element's content is on.</summary>
        internal Page zo;

        public PdfStructElement()
        {
            IsNew = true;
        }

        /// <summary>
        /// The structure type (/S), e.g. Part, P, Figure, Annot, Form, Lbl.
        /// </summary>
        public string StructType { get; set; }

        public string Title { get; set; }

        public string AlternateText { get; set; }

        public List<PdfStructElement> Elements
        {
            get { return elements; }
        }

        /// <summary>
        /// Makes obj (an annotation or widget on page) the element's content.
        /// </summary>
        internal void e(PdfObject obj, Page page)
        {
            contentObject = obj;
            zo = page;
        }

        public override void Write(ref PdfStreamWriter writer)
        {
            Register(document);
            PdfEncryption encryption = document.encryption;
            if (encryption != null)
                encryption.SetObjectIds(ObjectNumber, 0);
            int parentNumber = 0;
            if (l != null)
            {
                l.Register(document);
                parentNumber = l.ObjectNumber;
            }
            else if (document.StructTreeRoot != null)
            {
                document.StructTreeRoot.Register(document);
                parentNumber = document.StructTreeRoot.ObjectNumber;
            }
            document.SetObjectOffset(ObjectNumber, (int)writer.Position);
            writer.WriteLine(string.Format("{0} 0 obj", ObjectNumber));
            writer.WriteLine("<<");
            writer.WriteLine("/Type /StructElem");
            writer.WriteLine("/S /" + (string.IsNullOrEmpty(StructType) ? "NonStruct" : StructType));
            if (parentNumber > 0)
                writer.WriteLine(string.Format("/P {0} 0 R", parentNumber));
            if (!string.IsNullOrEmpty(Title))
            {
                writer.Write("/T ");
                PdfString.WriteString(ref writer, Title, encryption);
                writer.WriteLine(string.Empty);
            }
            if (!string.IsNullOrEmpty(AlternateText))
            {
                writer.Write("/Alt ");
                PdfString.WriteString(ref writer, AlternateText, encryption);
                writer.WriteLine(string.Empty);
            }
            int pageNumber = zo != null ? zo.ObjectNumber : 0;
            if (pageNumber > 0)
                writer.WriteLine(string.Format("/Pg {0} 0 R", pageNumber));
            StringBuilder kids = new StringBuilder("/K [");
            if (h >= 0 && pageNumber > 0)
                kids.Append(h).Append(' ');
            if (contentObject != null && contentObject.ObjectNumber > 0)
            {
                kids.Append(string.Format("<< /Type /OBJR /Obj {0} 0 R ", contentObject.ObjectNumber));
                if (pageNumber > 0)
                    kids.Append(string.Format("/Pg {0} 0 R ", pageNumber));
                kids.Append(">> ");
            }
            foreach (PdfStructElement element in elements)
            {
                element.Register(document);
                kids.Append(element.ObjectNumber).Append(" 0 R ");
            }
            writer.WriteLine(kids.Append("]").ToString());
            writer.WriteLine(">>");
            writer.WriteLine("endobj");
            closed = true;
        }
    }
}
