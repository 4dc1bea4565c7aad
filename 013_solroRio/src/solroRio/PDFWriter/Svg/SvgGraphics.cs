/*
 * Renders an SVG document into this PDF form XObject. ReadSvg clears the gradient and font
 * dictionaries, resources, content and image size, loads the file or stream into an SvgDocument
 * bound to a PdfSvgWindow sized to this form, writes the initial matrix and walks the DOM from the
 * root svg element. The walk alternates between DoRender, which sends use elements to
 * ProcessUseElement and all others to ProcessElement, and DoSwitchRender, which picks one child of
 * a switch or renders every child otherwise. Each visited element gets a PdfElement whose
 * BeginRender, Render and EndRender write into Content around its children. The IRenderer members
 * return empty values and do nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Xml;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;
using SvgEngine.Dom.Svg;
using SvgEngine.Pdf;

namespace solroRio.PDFWriter.Svg
{
    /// <summary>
    /// Graphics which draw svg.
    /// </summary>
    public class SvgGraphics : PdfFormXObject, IRenderer
    {
        /// <summary>
        /// Created on the first read of DefaultFont with the EmbedFont value at that moment;
        /// changing EmbedFont later does not rebuild it.
        /// </summary>
        private PDFFont _defaultFont;
        private bool _embedFont = true;
        /// <summary>
        /// Two-letter ISO code of the culture current at construction, compared with systemLanguage
        /// lists in switch tests.
        /// </summary>
        private string _currentLang;
        private SvgWindow _svgwindow;

        internal const string RESOURCEPREFIX = "solroRio.PDFWriter.Converter";

        /// <summary>
        /// Both dictionaries are cleared at the start of every ReadSvg, so entries never carry over
        /// between documents.
        /// </summary>
        internal Dictionary<string, PDFShading> gradientDictionary = new Dictionary<string, PDFShading>();
        internal Dictionary<string, PDFFont> fontsDictionary = new Dictionary<string, PDFFont>();
        internal SizeF imagesize = SizeF.Empty;
        /// <summary>
        /// Initialised a new instance of the <see cref="SvgGraphics">SvgGraphics</see> class.
        /// </summary>
        /// <param name="width">the width of the picture element.</param>
        /// <param name="height"> the height of the picture element.</param>
        /// <param name="document"></param>
        /// <param name="emdedfont"></param>
        public SvgGraphics(float width, float height, DocumentBase document,bool emdedfont)
            : base(width, height, document,emdedfont)
        {
            // Captured once, so a later culture change has no effect on switch evaluation.
            _currentLang = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
           
        }

        /// <summary>
        /// Read a *.svg file and transform to pdf.
        /// </summary>
        /// <param name="fileName">The file name of *.svg file.</param>
        /// <returns>If successed transform return true, failed return false.</returns>
        public bool ReadSvg(string fileName)
        {
            // Any exception while clearing, loading or rendering is caught and turned into a false
            // result.
            bool succeeded = true;
            try
            {
                ClearGraphics();
                // A new window is made for each read, sized to this form and pointing back to it.
                _svgwindow = new PdfSvgWindow(this._width, this._height, this);
                SvgDocument svgdoc = new SvgDocument(_svgwindow);
                svgdoc.Load(fileName);
                // The matrix is written before any element, so every later operator in Content is
                // drawn under it.
                TransformMatrix();
                DoRender(svgdoc);
            }
            catch
            {
                succeeded = false;
            }

            return succeeded;

        }

        /// <summary>
        /// Get or set the fonts of text which will be drawn, when font has null.
        /// </summary>
        public PDFFont DefaultFont
        {
            get {
                if (_defaultFont == null)
                {
                    _defaultFont = new PDFFont(new System.Drawing.Font("Arial", 10f, System.Drawing.FontStyle.Regular), EmbedFont);
                }
                return _defaultFont; }
            set { _defaultFont = value; }
        }
        /// <summary>
        /// Get or set if embed fonts to pdf document.Default value is true.
        /// </summary>
        public bool EmbedFont
        {
            get { return _embedFont; }
            set { _embedFont = value; }
        }

        /// <summary>
        /// Read a stream of formart *.svg file and transform to pdf.
        /// </summary>
        /// <param name="inputstream">The stream of the *.svg file.</param>
        /// <returns>If successed transform return true, failed return false.</returns>
        public bool ReadSvg(System.IO.Stream inputstream)
        {
            // Same steps as the file overload, with the document loaded from the given stream.
            bool succeeded = true;
            try
            {
                ClearGraphics();
                _svgwindow = new PdfSvgWindow(this._width, this._height, this);
                SvgDocument svgdoc = new SvgDocument(_svgwindow);
                svgdoc.Load(inputstream);
                TransformMatrix();
                DoRender(svgdoc);
            }
            catch
            {
                succeeded = false;
            }

            return succeeded;

        }

       
        /// <summary>
        /// Replaces everything a previous read built: Ressource becomes a new PdfInvertedTemplate
        /// tied to this form and Content a new à14.
        /// </summary>
        private void ClearGraphics()
        {
            gradientDictionary.Clear();
            fontsDictionary.Clear();
            this.Ressource = new PdfInvertedTemplate(this);
            Content = new à14();
            imagesize = SizeF.Empty;
        }

        private void TransformMatrix()
        {
            FlipVertical();
            
        }

        /// <summary>
        /// Writes the matrix 1 0 0 1 0 h cm, a pure translation that moves the origin up by
        /// _height; with height 200 every later coordinate is shifted up 200 units.
        /// </summary>
        internal void FlipVertical()
        {
            // Flip the image.
            Content.WriteLine($"1 0 0 1 0 {PdfNumberFormat.Format(_height, true)} cm");
        }

        internal void DoRender(IDocumentModel docElement)
        {
            // Only a root that is an SvgSvgElement is rendered; any other root draws nothing, and
            // the root's parent PdfElement is null.
            SvgSvgElement svgElement = docElement.GetRootElement() as SvgSvgElement;
            PdfElement pdfElement = null;
            if (svgElement != null)
            {
                DoRender(svgElement, ref pdfElement);
            }
        }

        internal void DoRender(SvgDocument docElement)
        {
            SvgSvgElement svgElement = docElement.GetRootElement() as SvgSvgElement;
            PdfElement pdfElement = null;
            if (svgElement != null)
            {
                DoRender(svgElement, ref pdfElement);
            }
        }

        internal void DoRender(INode svgElement, ref PdfElement pdfElement)
        {
            if (svgElement == null)
            {
                return;
            }

            // Use elements are caught first so the referenced content is grafted in before
            // ProcessElement runs.
            if (string.Equals(svgElement.LocalName, "use"))
            {
                ProcessUseElement(svgElement, ref pdfElement);
                return;
            }

            ProcessElement(svgElement, ref pdfElement);
        }

        internal void DoSwitchRender(INode svgElement, ref PdfElement pdfElement)
        {
            if (svgElement == null)
            {
                return;
            }

            // A switch draws at most one child; any other element draws all its element children.
            if (string.Equals(svgElement.LocalName, "switch"))
            {
                ProcessSwitchElement(svgElement, ref pdfElement);
                return;
            }

            ProcessSwitchDefaultElement(svgElement, ref pdfElement);
        }

        private void ProcessElement(INode svgElement, ref PdfElement pdfElement)
        {
            // Elements that are not drawn where they stand (definitions and data) are skipped
            // entirely, including their subtree; a link ("a") is drawn as a group.
            if (!svgElement.GetHasChildren())
            {
                return;
            }

            // Create gets the parent by ref and returns null for elements it does not handle,
            // which skips them and their whole subtree.
            PdfElement newPdfElement = PdfElement.Create(svgElement, ref pdfElement);
            if (newPdfElement == null)
            {
                return;
            }

            // visibility "hidden" or display "none" in the computed style skips the element and
            // all its children, though it is still disposed.
            bool isVisible = true;
            if (svgElement is ISvgStylable)
            {
                var style = (svgElement as ISvgStylable);
                string visibility = style.GetCalculatedStyle("visibility");
                string display = style.GetCalculatedStyle("display");
                if (string.Equals(visibility, "hidden")
                    || string.Equals(display, "none"))
                {
                    isVisible = false;
                }
            }

            if (isVisible)
            {
                SvgGraphics pdfGraphics = this;
                // Begin, Render, children and End run in this order so the element's setup wraps
                // its children's output; EndRender runs even when the children are skipped.
                newPdfElement.BeginRender(ref pdfGraphics);
                newPdfElement.Render(ref pdfGraphics);

                // Children are walked through DoSwitchRender on this element, each getting
                // newPdfElement as parent.
                if (!newPdfElement.ShouldSkipRendering() && svgElement.HasChildNodes)
                {
                    DoSwitchRender(svgElement, ref newPdfElement);
                }
                newPdfElement.EndRender(ref pdfGraphics);
            }
            // Every created element is disposed, whether it was drawn or not.
            newPdfElement.Dispose();
            newPdfElement = null;
        }

        private void ProcessUseElement(INode svgElement, ref PdfElement pdfElement)
        {
            // The cast requires a node named use to be an SvgUseElement.
            var useElement = (SvgUseElement)svgElement;
            XmlElement referencedElement = useElement.GetReferencedElement();
            if (referencedElement == null)
            {
                return;
            }
            // The referenced element's parent and next sibling are saved so it can be put back at
            // the same place afterwards.
            XmlElement originalParentElement = (XmlElement)referencedElement.ParentNode;
            XmlNode originalNextSibling = referencedElement.NextSibling;
            useElement.GetOwnerSvgDocument().SetIgnoreAttributes(true);

            // Remove node
            useElement.DetachReferencedElement(referencedElement);
            // The referenced element is moved, not copied: it leaves its parent and becomes the
            // use element's child, so ProcessElement on the use element renders it as its content.
            originalParentElement.RemoveChild(referencedElement);

            // Append node
            useElement.AppendChild(referencedElement);

            // Processing element
            ProcessElement(svgElement, ref pdfElement);
            
            // Remove node
            useElement.RemoveChild(referencedElement);

            // Reset element
            useElement.PutReferencedElement(referencedElement);
            
            // Restore original parent, at its original place
            originalParentElement.InsertBefore(referencedElement, originalNextSibling);
            // Attributes were ignored for the whole graft and are turned back on only after the
            // element is restored; InsertBefore with a null sibling appends, which puts a former
            // last child back at the end.
            useElement.GetOwnerSvgDocument().SetIgnoreAttributes(false);
        }

        private void ProcessSwitchDefaultElement(INode svgElement, ref PdfElement pdfElement)
        {
            // Every element child that is an SvgElement is drawn; text and other non-element nodes
            // are skipped.
            foreach (XmlNode childNode in svgElement.ChildNodes)
            {
                if (childNode.NodeType == XmlNodeType.Element)
                {
                    var childElement = childNode as SvgElement;
                    if (childElement != null)
                    {
                        DoRender(childElement, ref pdfElement);
                    }
                }
            }
        }

        private void ProcessSwitchElement(INode svgElement, ref PdfElement pdfElement)
        {
            // Only the first child that is an SvgElement, implements ISvgTests and passes
            // ParseConditionalElement is drawn, then the loop stops; if none passes, nothing in
            // the switch is drawn.
            foreach (XmlNode childNode in svgElement.ChildNodes)
            {
                if (childNode.NodeType == XmlNodeType.Element)
                {
                    var childElement = childNode as SvgElement;
                    var conditionalElement = childNode as ISvgTests;
                    if (childElement != null && conditionalElement != null && ParseConditionalElement(conditionalElement))
                    {
                        DoRender(childElement, ref pdfElement);
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// Every required feature and every required extension must be supported by the document,
        /// and empty lists pass. A non-empty systemLanguage list needs one entry equal, ignoring
        /// case, to the current two-letter code: "EN" matches "en", but "en-US" does not.
        /// </summary>
        private bool ParseConditionalElement(ISvgTests element)
        {
            SvgDocument svgdoc = ((SvgElement)element).GetOwnerSvgDocument();
            bool isRequiredFeaturesSupported = true;
            if (element.GetRequiredFeatures().GetNumberOfItems() > 0)
            {
                foreach (string requiredFeature in element.GetRequiredFeatures())
                {
                    if (!svgdoc.Supports(requiredFeature, string.Empty))
                    {
                        isRequiredFeaturesSupported = false;
                        break;
                    }
                }
            }
            if (!isRequiredFeaturesSupported)
            {
                return false;
            }

            bool isRequiredExtensionsSupported = true;
            if (element.GetRequiredExtensions().GetNumberOfItems() > 0)
            {
                foreach (string requiredExtension in element.GetRequiredExtensions())
                {
                    if (!svgdoc.Supports(requiredExtension, string.Empty))
                    {
                        isRequiredExtensionsSupported = false;
                        break;
                    }
                }
            }
            if (!isRequiredExtensionsSupported)
            {
                return false;
            }

            bool isSystemLanguageSupported = true;
            if (element.GetSystemLanguage().GetNumberOfItems() > 0)
            {
                isSystemLanguageSupported = false;
                foreach (string systemLanguage in element.GetSystemLanguage())
                {
                    if (string.Equals(systemLanguage, this._currentLang, StringComparison.OrdinalIgnoreCase))
                        isSystemLanguageSupported = true;
                }
            }

            return isSystemLanguageSupported;
        }

        internal void DrawImage(ref System.Drawing.Image image, float x, float y, float width, float height)
        {
            // Null images draw nothing.
            if (image != null)
            {
                PDFImage pdfImage = this.Ressource.à163(image, image.GetHashCode(), ColorSpace.RGB, false, null, -1);
                GraphicsElement.à284(ref this.Ressource, ref Content);
                // A PDF image fills the unit square, so this matrix scales it to width by height
                // and puts its lower-left corner at (x, InvertY(y) - height); e.g. width 100,
                // height 50 at x 10 writes 100 0 0 50 10 and that y value before cm.
                Content.WriteLine($"{PdfNumberFormat.Format(width, false)} 0 0 {PdfNumberFormat.Format(height, false)} {PdfNumberFormat.Format(x, false)} {PdfNumberFormat.Format(InvertY(y) - height, false)} cm ");
                Content.WriteLine($"/{pdfImage.r} Do");
                GraphicsElement.à278(ref this.Ressource, ref Content);
            }
        }

        /// <summary>
        /// Get the svg window of this graphics; setting has no effect.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IWindow Window
        {
            // Null until the first ReadSvg creates the window.
            get { return _svgwindow; }
            set { ;}
        }

        /// <summary>
        /// Always an empty rectangle; setting has no effect.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SvgRectF InvalidRect
        {
            get { return SvgRectF.Empty; }
            set { ;}
        }

        /// <summary>
        /// Always null; setting has no effect.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RenderHandler OnRender
        {
            get { return null; }
            set { ;}
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        /// <param name="node">Ignored.</param>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Render(INode node)
        {
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        /// <param name="node">Ignored.</param>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]

        public void Render(IDocumentModel node)
        {
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]

        public void InvalidateRect(SvgRectF rect)
        {
        }

        /// <summary>
        /// Always returns an empty bounding box.
        /// </summary>
        /// <param name="element">Ignored.</param>
        /// <param name="margin">Ignored.</param>
        /// <returns></returns>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]

        public ISvgRect GetRenderedBounds(INode element, float margin)
        {
            return SvgRect.Empty;
        }
    }
}
