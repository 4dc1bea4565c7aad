using System.Collections.Generic;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// An ordered collection of layers: the document's root layers (PdfCatalog), the layers a page
    /// uses, or the sub-layers of a layer. Layers added to a layer's collection get that layer as
    /// their parent, and are bound to its document when it has one.
    /// </summary>
    public class PDFLayers
    {
        private readonly List<PDFLayerBase> items = new List<PDFLayerBase>();

        private readonly PDFLayerBase owner;

        public PDFLayers()
        {
        }

        internal PDFLayers(PDFLayerBase owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// The number of layers.
        /// </summary>
        public int Size
        {
            get { return this.items.Count; }
        }

        public PDFLayerBase this[int index]
        {
            get { return this.items[index]; }
        }

        public void Add(PDFLayerBase layer)
        {
            if (layer == null)
            {
                return;
            }
            if (this.owner != null)
            {
                layer.parentLayer = this.owner;
                if (this.owner.document != null)
                {
                    layer.SetDocument(this.owner.document);
                }
            }
            this.items.Add(layer);
        }
    }

    /// <summary>
    /// A layer (optional content group): what is drawn between StartLayer and EndLayer on it is
    /// shown or hidden with it in the viewer's layer panel.
    /// </summary>
    public class PDFLayer : PDFLayerBase
    {
        private string title;

        private bool on;

        public PDFLayer(string title)
        {
            this.title = title;
            this.on = true;
            this.IsNew = true;
        }

        /// <summary>
        /// The name shown in the layer panel.
        /// </summary>
        public string Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        /// <summary>
        /// Whether the layer is visible when the document opens.
        /// </summary>
        public bool On
        {
            get { return this.on; }
            set { this.on = value; }
        }

        /// <summary>
        /// Whether the user cannot switch the layer in the viewer.
        /// </summary>
        public bool Locked { get; set; }

        /// <summary>
        /// The zoom range (magnification factors) in which the layer is visible; 0 leaves a bound
        /// open.
        /// </summary>
        public float ZoomMin { get; set; }

        public float ZoomMax { get; set; }

        /// <summary>
        /// Writes the optional content group, then the sub-layers.
        /// </summary>
        public override void Write(ref PdfStreamWriter writer)
        {
            if (!this.closed && this.document != null)
            {
                if (this.ObjectNumber == 0)
                {
                    this.Register(this.document);
                }
                PdfEncryption encryption = this.document.encryption;
                if (encryption != null)
                {
                    encryption.SetObjectIds(this.ObjectNumber, 0);
                }
                this.document.SetObjectOffset(this.ObjectNumber, (int)writer.Position);
                writer.WriteLine(this.ObjectNumber + " 0 obj");
                writer.Write("<</Type /OCG /Name ");
                PdfString.WriteString(ref writer, this.title ?? string.Empty, encryption);
                if (this.ZoomMin > 0f || this.ZoomMax > 0f)
                {
                    writer.Write("/Usage <</Zoom <<");
                    if (this.ZoomMin > 0f)
                    {
                        writer.Write("/min " + PdfNumberFormat.Format(this.ZoomMin));
                    }
                    if (this.ZoomMax > 0f)
                    {
                        writer.Write(" /max " + PdfNumberFormat.Format(this.ZoomMax));
                    }
                    writer.Write(">>>>");
                }
                writer.WriteLine(">>");
                writer.WriteLine("endobj");
                this.closed = true;
            }
            WriteSubLayers(this, ref writer);
        }

        internal static void WriteSubLayers(PDFLayerBase layer, ref PdfStreamWriter writer)
        {
            PDFLayers subLayers = layer.SubLayers;
            for (int i = 0; i < subLayers.Size; i++)
            {
                subLayers[i].Write(ref writer);
            }
        }
    }

    /// <summary>
    /// A title in the layer panel that groups its sub-layers; it is no layer itself and has no
    /// object of its own.
    /// </summary>
    public class PDFLayerTitle : PDFLayerBase
    {
        public PDFLayerTitle(string title)
        {
            this.Title = title;
            this.IsNew = true;
        }

        public string Title { get; set; }

        /// <summary>
        /// Binds the title and its sub-layers to the document; the title takes no object number.
        /// </summary>
        internal override void Register(DocumentBase doc)
        {
            ((PdfObject)this).SetDocument(doc);
            for (int i = 0; i < this.SubLayers.Size; i++)
            {
                this.SubLayers[i].SetDocument(doc);
            }
        }

        public override void Write(ref PdfStreamWriter writer)
        {
            PDFLayer.WriteSubLayers(this, ref writer);
        }
    }
}
