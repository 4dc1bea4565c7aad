using System;
using System.Drawing;

namespace solroRio.PDFWriter
{
    using PdfObject = Element.PdfObject;

    /// <summary>
    /// PDFLayerBase is a base class for PDFLayer and
    /// PDFLayerGroup.
    /// </summary>
    public abstract class PDFLayerBase : PdfObject
    {
        internal PDFLayerBase parentLayer;

        private PDFLayers subLayers;

        private bool showOnPanel;

        private bool radioGroup;

        /// <summary>
        /// constructor
        /// </summary>
        internal PDFLayerBase()
            : base()
        {
            // Layers appear in the viewer's layer panel unless hidden through ShowOnPanel.
            this.showOnPanel = true;
            // The collection gets this layer as its owner from the start, so SubLayers is never
            // null.
            this.subLayers = new PDFLayers(this);
        }

        /// <summary>
        /// get a collection of PDFLayerBase objects
        /// </summary>
        public solroRio.PDFWriter.PDFLayers SubLayers
        {
            get
            {
                return subLayers;
            }
        }

        /// <summary>
        /// getthe parent object of this object, null will be returned
        /// if the object doesnt have parent
        /// </summary>
        public PDFLayerBase Parent
        {
            get
            {
                return parentLayer;
            }
        }

        /// <summary>
        /// get or set if the layer should be shown on the layer panel
        /// </summary>
        public bool ShowOnPanel
        {
            get
            {
                return showOnPanel;
            }
            set
            {
                this.showOnPanel = value;
            }
        }

        /// <summary>
        /// if the parent PDFLayerGroup is set to
        /// radio group, creates a radio group out of the 
        /// elements when true
        /// </summary>
        public Boolean IsRadioGroup
        {
            get
            {
                return radioGroup;
            }
            set
            {
                radioGroup = value;
            }
        }

        /// <summary>
        /// build called after the object is bound to Document
        /// </summary>
        /// <param name="doc">document to which this object is bound</param>
        internal override void Register(DocumentBase doc)
        {
            // The layer takes the document before the base build runs, so the base build and the
            // loop below see it through this.document.
            base.SetDocument(doc);
            base.Register(doc);

            //and build childs
            for (int k = 0; k < SubLayers.Size; k++)
            {
                // Each sub-layer's SetDocument runs its own BuildWhileBind, so binding recurses
                // down the whole tree in depth-first order.
                SubLayers[k].SetDocument(this.document);
            }
        }

        /// <summary>
        /// builds object while binding it to document
        /// </summary>
        /// <param name="doc">document</param>
        internal new void SetDocument(DocumentBase doc)
        {
            // This hides the base SetDocument, so a call through a PDFLayerBase reference binds
            // and builds the whole subtree, while a call through a PdfObject reference reaches
            // only the base method.
            Register(doc);
        }

        /// <summary>
        /// get the root element for this layer
        /// </summary>
        /// <returns>root element</returns>
        internal PDFLayerBase GetRoot()
        {
            PDFLayerBase o = this;

            // The walk ends only when a layer has no parent, so a parent chain that loops back on
            // itself never returns.
            while (o.Parent != null)
                o = o.Parent;

            return o;
        }

        /// <summary>
        /// get or set if the object is modified
        /// </summary>
        public override bool IsModified
        {
            get
            {
                return base.IsModified;
            }
            set
            {
                base.IsModified = value;
            }
        }

        /// <summary>
        /// preserialize object, formats it for output when needed
        /// </summary>
        /// <param name="writer">writer used for the output</param>
        public override void Close(ref PdfStreamWriter writer)
        {
            if (this.IsClosed)
                return;

            // Only a hard-buffered layer is formatted here; otherwise nothing is written, whether
            // modified or not.
            if (this.IsNew)
            {
                Write(ref writer);
            }
            else
            {
                if (this.IsModified)
                {
                }
            }

            // The layer is marked built even when nothing was formatted, but a closed layer
            // returns early and is left unmarked.
            closed = true;
        }
    }
}
