using System.Collections.Generic;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// The common base of annotations (PdfAnnot) and form field widgets (PdfField): the annotation
    /// flags (/F), the optional content layers the annotation belongs to (/OC), its structure
    /// element for tagged output, and the appearance streams a caller sets (/AP).
    /// </summary>
    public abstract class PdfAnnotBase : PdfObject
    {
        // Annotation flag bits (/F), PDF 32000-1 table 165.
        internal const int Invisible = 1;
        /// <summary>Hidden (bit 2).</summary>
        internal const int b = 2;
        /// <summary>Print (bit 3).</summary>
        internal const int c = 4;
        internal const int NoZoom = 8;
        internal const int NoRotate = 16;
        /// <summary>NoView (bit 6).</summary>
        internal const int a = 32;
        internal const int NoView = a;
        internal const int ReadOnly = 64;
        internal const int Locked = 128;
        internal const int ToggleNoView = 256;
        internal const int LockedContents = 512;

        private int flag;
        private List<PDFLayer> layers;
        private Dictionary<AppearanceType, PdfAppearance> appearances;
        private bool layerMembershipWritten;

        /// <summary>
        /// Object number of the layer membership object written after the annotation (/OC).
        /// </summary>
        internal int LayerObjId;

        /// <summary>
        /// The structure element of a tagged document that holds this annotation.
        /// </summary>
        internal PdfStructElement StructElement;

        /// <summary>
        /// True for an annotation made by code (its entries live in fields and are written whole);
        /// false for one read from a file (its entries live in its dictionary).
        /// </summary>
        internal bool IsUsedDefaultAppreance;

        internal PdfAnnotBase()
        {
        }

        internal PdfAnnotBase(DocumentBase doc)
            : base(doc)
        {
        }

        /// <summary>
        /// The annotation flags (/F).
        /// </summary>
        public int Flag
        {
            get { return this.flag; }
            set { this.flag = value; }
        }

        /// <summary>
        /// The layers the annotation belongs to; it is shown only while all of them are visible.
        /// </summary>
        public List<PDFLayer> Layers
        {
            get { return this.layers; }
            set { this.layers = value; }
        }

        /// <summary>
        /// The appearance streams set by the caller, by appearance kind.
        /// </summary>
        public Dictionary<AppearanceType, PdfAppearance> Appearances
        {
            get { return this.appearances; }
        }

        /// <summary>
        /// Sets the appearance stream drawn for the given state (normal, rollover, down).
        /// </summary>
        public void SetAppearance(AppearanceType type, PdfAppearance appearance)
        {
            if (this.appearances == null)
                this.appearances = new Dictionary<AppearanceType, PdfAppearance>();
            this.appearances[type] = appearance;
        }

        /// <summary>
        /// Gives the caller's appearance streams their object numbers in the document.
        /// </summary>
        internal void InitFormXObject(DocumentBase doc)
        {
            if (this.appearances == null)
                return;
            foreach (PdfAppearance appearance in this.appearances.Values)
            {
                if (appearance == null)
                    continue;
                appearance.SetDocument(doc);
                appearance.Register(doc);
            }
        }

        /// <summary>
        /// Writes the appearance streams the caller set, each as its own object, ahead of the
        /// annotation object that refers to them.
        /// </summary>
        internal void GetAnnotationsSetByUser(ref PdfStreamWriter writer)
        {
            if (!this.layerMembershipWritten)
            {
                this.WriteLayerMembership(ref writer);
                this.layerMembershipWritten = true;
            }
            if (this.appearances == null)
                return;
            foreach (PdfAppearance appearance in this.appearances.Values)
            {
                if (appearance == null || appearance.IsClosed)
                    continue;
                appearance.SetDocument(this.document);
                appearance.Register(this.document);
                appearance.Write(ref writer);
            }
            // Each appearance keyed the encryption on its own number; the annotation's strings
            // that follow are keyed on the annotation's.
            if (this.document != null && this.document.encryption != null)
                this.document.encryption.SetObjectIds(this.ObjectNumber, 0);
        }

        /// <summary>
        /// Fills the /AP dictionary with references to the caller's appearance streams (/N, /R,
        /// /D), writing those not written yet.
        /// </summary>
        internal void GetAppearance(ref PdfStreamWriter writer, ref PdfDictionary apDictionary)
        {
            if (this.appearances == null)
                return;
            this.GetAnnotationsSetByUser(ref writer);
            foreach (KeyValuePair<AppearanceType, PdfAppearance> item in this.appearances)
            {
                if (item.Value == null)
                    continue;
                string key = item.Key == AppearanceType.Rollover ? "R" : (item.Key == AppearanceType.Down ? "D" : "N");
                apDictionary.AddOrUpdate(key, new PdfObjectReference(item.Value));
            }
        }

        /// <summary>
        /// Tags the annotation in a tagged document (as each annotation kind does in its à55): a
        /// structure element of the given type under the page's annotations, and its /StructParent key.
        /// </summary>
        internal void AttachToStructTree(ref à88 lib, string structType, string alternateText)
        {
            if (!lib.à1216)
                return;
            lib.structured = true;
            if (this.StructElement == null)
            {
                this.StructElement = new PdfStructElement { StructType = structType };
                if (this.document.SkipAnnotAltText)
                    this.StructElement.Title = alternateText;
                else
                    this.StructElement.AlternateText = alternateText;
            }
            this.StructElement = lib.AttachStructElement(this, this.StructElement, false);
            if (this.StructElement != null && this.cacheIndex == -1)
                this.cacheIndex = lib.à596.StructTreeRoot.AddToParentTree(this.StructElement);
            lib.structured = false;
        }

        /// <summary>
        /// Writes the optional content membership of the annotation (the object /OC points at):
        /// an /OCMD whose /OCGs lists the layers, visible while all of them are on. It is written
        /// once, with the appearance streams, before the annotation object.
        /// </summary>
        private void WriteLayerMembership(ref PdfStreamWriter writer)
        {
            if (this.layers == null || this.layers.Count == 0 || this.LayerObjId <= 0)
                return;
            this.document.SetObjectOffset(this.LayerObjId, (int)writer.Position);
            writer.WriteLine(string.Format("{0} 0 obj", this.LayerObjId));
            writer.Write("<< /Type /OCMD /OCGs [");
            foreach (PDFLayer layer in this.layers)
            {
                layer.Register(this.document);
                writer.Write(string.Format(" {0} 0 R", layer.ObjectNumber));
            }
            writer.WriteLine(" ] /P /AllOn >>");
            writer.WriteLine("endobj");
        }
    }
}
