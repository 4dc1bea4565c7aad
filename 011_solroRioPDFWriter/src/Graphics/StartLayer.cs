using System;

namespace solroRio.PDFWriter.Graphics {
    /// <summary>
    /// Starts a graphics layer. The layer is visible (along with any objects
    /// drawing on it), until the end of its page, or until the containing form
    /// ends (the visibility state of the layer does not affect the visibility
    /// of other layers).
    /// </summary>
    public class StartLayer : GraphicsElement {

        private PDFLayerBase pdfLayer;

        /// <summary>
        /// Creates and initializes the marker for starting a layer.
        /// </summary>
        /// <param name="pdflayer">The layer to start.</param>
        public StartLayer(PDFLayerBase pdflayer) {
            this.pdfLayer=pdflayer;
        }

        /// <summary>
        /// Gets the PDF Layer for this StartLayer.
        /// </summary>
        public PDFLayerBase PDFLayer {
            get { return pdfLayer; }
        }

        internal override void à55(ref à88 moduleList,ref à14 writer) {
            PdfAValidator pdfAValidator=moduleList.à596.PdfAValidator;
            // When the PDF/A validator disallows layers, nothing is written and the content draws
            // as ordinary, unlayered content.
            if(pdfAValidator!=null&&(!pdfAValidator.AllowLayers)) {
                return;
            }
            // The field is replaced with the layer returned by the module list, and that layer's
            // identifier is the one referenced in the BDC operator.
            pdfLayer=moduleList.AddLayer(pdfLayer);
            writer.WriteLine(String.Format("/OC /L{0} BDC",pdfLayer.ObjectNumber));
        }
    }
}
