/*
 * Keeps the per-page registries of fonts, ExtGStates, images, annotations, layers, spot colors,
 * patterns, shadings, tiling patterns and registered PDF objects, together with the live graphics
 * state and its save stack. Most Add methods first pass the object to the DocumentResources in
 * m_resourcesDictMgr and work with what that call returns. They then compare that object with ==
 * against the matching page list and pass it to cou only if it is not already there. Width,
 * Height, Document and UseColors come from the IPageTemplate, while Page is set only by
 * constructors that have a Page instance at hand. The graphics stack relies on callers pairing
 * PushGraphicsState with PopGraphicsState.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using solroRio.PDFWriter.Form;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;
using System.IO;


namespace solroRio.PDFWriter
{
    #region Page Content

    /// <summary>
    /// Resources registered for a page.
    /// </summary>
    public class PageResources
    {
        /// <summary>
        /// Each list is created empty in CommonPageDataInit, which all three constructors call.
        /// </summary>
        ResourceList m_fontList;
        ResourceList m_extGStateList;
        ResourceList m_imageList;
        ResourceList m_annotList;
        /// <summary>
        /// Layers use PDFLayers and are checked through Size and its indexer rather than fcg.
        /// </summary>
        PDFLayers m_layerList;
        ResourceList m_sepList;
        ResourceList m_patternList;
        ResourceList m_shadingList;
        ResourceList m_shadingPatternList;
        ResourceList m_tilingList;
        /// <summary>
        /// Backs the PdfObjects property and receives objects from AddPdfObject.
        /// </summary>
        ResourceList m_fieldList;

        /// <summary>
        /// The first constructor creates its own instance; the other two reuse one taken from the
        /// template's document or from the caller.
        /// </summary>
        DocumentResources m_resourcesDictMgr;
        solroRio.PDFWriter.Graphics.GraphicsState m_graphicsState;
        /// <summary>
        /// Saved copies pushed by PushGraphicsState, while m_graphicsState holds the live state.
        /// </summary>
        System.Collections.Generic.Stack<solroRio.PDFWriter.Graphics.GraphicsState> m_graphicsStack;
        IPageTemplate m_pageTemplate;
        /// <summary>
        /// Null when the object is built from a bare IPageTemplate, or from a null graphics object.
        /// </summary>
        Page m_pageInstance;

        /// <summary>
        /// Constructor
        /// </summary>
        internal PageResources(DocumentBase doc, float width, float height)
        {
            // A fresh DocumentResources for this page alone, unlike the other constructors.
            m_resourcesDictMgr = new DocumentResources(doc);

            // The new Page serves both as the template (supplying Width, Height, Document and
            // UseColors) and as the page instance.
            Page p = new Page(width, height);
            m_pageTemplate = p;
            m_pageInstance = p;

            CommonPageDataInit();
        }
        public PageResources(IPageTemplate pageTemplate)
        {
            // The resource object comes from the template's document instead of being created, and
            // no Page instance is kept.
            m_resourcesDictMgr = pageTemplate.Document.zm;
            m_pageTemplate = pageTemplate;
            m_pageInstance = null;

            CommonPageDataInit();
        }
        /// <summary>
        /// This constructor is used in PDFGraphics.
        /// </summary>
        /// <param name="pageTemplate"></param>
        /// <param name="graphicsObject"></param>
        /// <param name="resources"></param>
        internal PageResources(IPageTemplate pageTemplate, solroRio.PDFWriter.Graphics.PDFGraphics graphicsObject, ref DocumentResources resources)
        {
            m_resourcesDictMgr = resources;
            m_pageTemplate = pageTemplate;
            // Page is taken from the graphics object when one is given; with a null graphics
            // object Page stays null.
            m_pageInstance = (graphicsObject != null) ? graphicsObject.exq : null;

            CommonPageDataInit();
        }
        void CommonPageDataInit()
        {
            m_fontList = new ResourceList();
            m_extGStateList = new ResourceList();
            m_imageList = new ResourceList();
            m_annotList = new ResourceList();
            m_layerList = new PDFLayers();
            m_sepList = new ResourceList();
            m_patternList = new ResourceList();
            m_shadingList = new ResourceList();
            m_shadingPatternList = new ResourceList();
            m_tilingList = new ResourceList();
            // The graphics state starts new and the stack starts empty, so the first
            // PopGraphicsState needs an earlier PushGraphicsState.
            m_graphicsState = new solroRio.PDFWriter.Graphics.GraphicsState();
            m_graphicsStack = new System.Collections.Generic.Stack<solroRio.PDFWriter.Graphics.GraphicsState>();
            m_fieldList = new ResourceList();
        }

        internal Page Page
        {
            get
            {
                return m_pageInstance;
            }
        }

        public ResourceList Shadings
        {
            get
            {
                return m_shadingList;
            }
        }
        /// <summary>
        /// Gets the shading pattern list.
        /// </summary>
        /// <value>The shading pattern list.</value>
        public ResourceList ShadingPatterns
        {
            get 
            {
                return m_shadingPatternList;
            }
        }
        /// <summary>
        /// Gets the pattern color list.
        /// </summary>
        /// <value>The pattern color list.</value>
        public ResourceList PatternColors
        {
            get { 
                return m_patternList; 
            }
        }
        public ResourceList TilingPatterns
        {
            get { 
                return m_tilingList; 
            }
        }
        public PDFLayers Layers
        {
            get { 
                return m_layerList; 
            }
        }
        /// <summary>
        /// Gets the font list.
        /// </summary>
        /// <value>The font list.</value>
        public ResourceList Fonts
        {
            get { 
                return m_fontList; 
            }
        }
        /// <summary>
        /// Gets the ExtGState list.
        /// </summary>
        /// <value>The ExtGState list.</value>
        public ResourceList ExtGStates
        {
            get { 
                return m_extGStateList; 
            }
        }
        /// <summary>
        /// Gets the image list.
        /// </summary>
        /// <value>The image list.</value>
        public ResourceList Images
        {
            get { 
                return m_imageList; 
            }
        }
        /// <summary>
        /// Annotations collection for this page.
        /// </summary>
        /// <value>The Annots list.</value>
        public ResourceList Annotations
        {
            get { 
                return m_annotList; 
            }
        }
        /// <summary>
        /// Gets the registered PDF object list.
        /// </summary>
        /// <value>The registered PDF object list.</value>
        public ResourceList PdfObjects
        {
            get { 
                return m_fieldList; 
            }
        }
        public GraphicsState GraphicsState
        {
            get
            {
                return m_graphicsState;
            }
        }
        public Stack<GraphicsState> GraphicsStateStack
        {
            get
            {
                return m_graphicsStack;
            }
        }
        public ResourceList SpotColors
        {
            get
            {
                return m_sepList;
            }
        }
        /// <summary>
        /// Width, Height, Document and UseColors read through to the page template on every access,
        /// so they follow any change made there.
        /// </summary>
        internal float Width
        {
            get
            {
                return m_pageTemplate.Width;
            }
        }
        internal float Height
        {
            get
            {
                return m_pageTemplate.Height;
            }
        }
        public DocumentBase Document
        {
            get
            {
                return m_pageTemplate.Document;
            }
        }
        internal bool UseColors
        {
            get
            {
                return m_pageTemplate.UseColors;
            }
        }

        /// <summary>
        /// Restores the graphics state saved on the stack.
        /// </summary>
        public void PopGraphicsState()
        {
            // Replaces the live state with the last saved copy; Stack.Pop throws
            // InvalidOperationException if nothing was pushed.
            m_graphicsState = m_graphicsStack.Pop();
        }

        public void PushGraphicsState()
        {
            // A Clone is pushed, so later changes to the live state leave the saved copy untouched
            // until PopGraphicsState restores it.
            m_graphicsStack.Push(m_graphicsState.Clone());
        }
        /// <summary>
        /// Resets the graphics state.
        /// </summary>
        internal void ResetGraphicsState()
        {
            // Resets the live state in place and leaves the stack as it is.
            if (m_graphicsState != null)
            {
                m_graphicsState.Reset();
            }
        }

        public PdfObject AddPdfObject(PdfObject dict)
        {
            // The object returned by boa, not the argument, is what gets compared, passed to cou
            // and returned to the caller.
            PdfObject p = m_resourcesDictMgr.boa(dict);
            // Linear scan with ==; a match returns early, so this method never passes the same
            // object to cou twice for this page.
            for (int i = 0; i < m_fieldList.fcg; ++i)
            {
                if (m_fieldList[i] == p)
                {
                    return p;
                }
            }
            m_fieldList.cou(p);
            return p;
        }

        public PDFFont AddFont(PDFFont font)
        {
            // Same pattern as AddPdfObject: the result of bns is checked against m_fontList and
            // returned whether or not it was already there.
            PDFFont f = this.m_resourcesDictMgr.bns(font);
            for (int i = 0; i < m_fontList.fcg; ++i)
            {
                if (m_fontList[i] == f)
                {
                    return f;
                }
            }
            m_fontList.cou(f);
            return f;
        }
        public PDFFont AddFont(string fontname, FontStyle fs, bool isEmbed)
        {
            // The font is obtained from bns by name, style and embedding flag, and the page list
            // then receives it at most once.
            PDFFont f = this.m_resourcesDictMgr.bns(fontname, fs, isEmbed);
            for (int i = 0; i < m_fontList.fcg; ++i)
            {
                if (m_fontList[i] == f)
                {
                    return f;
                }
            }
            m_fontList.cou(f);
            return f;
        }
        public ExtGState AddExtGState(float opacityAlpha, float strockAlpha)
        {
            // Both overloads go through bnx first and then share RegisterExtGStateReference for
            // the page-side duplicate check.
            ExtGState es = this.m_resourcesDictMgr.bnx(opacityAlpha, strockAlpha);
            return this.RegisterExtGStateReference(es);
        }
        public ExtGState AddExtGState(ExtGState gs)
        {
            gs = this.m_resourcesDictMgr.bnx(gs);
            return this.RegisterExtGStateReference(gs);
        }
        /// <summary>
        /// Returns its argument in every case; only the first call for a given object reaches cou.
        /// </summary>
        ExtGState RegisterExtGStateReference(ExtGState gs)
        {
            for (int i = 0; i < m_extGStateList.fcg; ++i)
            {
                if (this.m_extGStateList[i] == gs)
                {
                    return gs;
                }
            }
            m_extGStateList.cou(gs);
            return gs;
        }
        public PDFImage AddImage(System.Drawing.Image referenceImg, int quality, ColorSpace colorSapce, bool compress, PDFImage maskimag, int resampleRes)
        {
            // With compress true the image is still created, but RegisterImageReference leaves the
            // page image list unchanged.
            PDFImage f = this.m_resourcesDictMgr.bny(referenceImg, quality, colorSapce, compress, maskimag, resampleRes, false);
            this.RegisterImageReference(f, compress);
            return f;
        }

        internal PDFImage AddImage(System.Uri fileName, string originalfilename, System.IO.Stream stream, ColorSpace colorSpace, bool compress, PDFImage maskimage, int resampleResolution)
        {
            PDFImage f = this.m_resourcesDictMgr.bny(fileName, originalfilename, stream, colorSpace, compress, maskimage, resampleResolution, false);
            this.RegisterImageReference(f, compress);
            return f;
        }

        public PDFImage AddImage(int width, int height, ImageDataType imageDataType, byte[] imageData, int bitsPerComponent, string csLookup, ColorSpace baseColor)
        {
            // Raw pixel data is registered with compress false, so it reaches the page image list
            // unless it is null or already present.
            PDFImage f = this.m_resourcesDictMgr.bny(width, height, imageDataType, imageData, bitsPerComponent, csLookup, baseColor);
            this.RegisterImageReference(f, false);
            return f;
        }
        internal PDFImage AddImage(PDFImage image, bool compress, bool convertAsJPeg)
        {
            // A null image returns null and registers nothing.
            if (image == null)
            {
                return null;
            }
            // Only images that are not new are imported and named here; new images go straight to
            // the JPEG and registration steps.
            if (!image.IsNew)
            {
                // An existing image owned by a different document is imported into this one, but
                // only when this page's document is a PDFEditor.
                if ((image.adf != this.Document) && (this.Document is PDFEditor))
                {
                    PDFEditor pe = (PDFEditor)this.Document;
                    image = (PDFImage)PDFEditor.ImportPdfObject(ref pe, image);
                }
                if (image.anv == null || image.anv == string.Empty)
                {
                    image.anv = string.Format("I{0}{1}", this.Document.zt, this.m_imageList.fcg);
                }
            }
            if (convertAsJPeg)//rasterize to jpg
            {
                // The image returned by bny replaces the argument and is the one registered and
                // returned.
                image = this.m_resourcesDictMgr.bny(image);
            }

            RegisterImageReference(image, compress);
            return image;
        }
        private void RegisterImageReference(PDFImage image, bool compress)
        {
            // With compress true, or a null image, the page image list is left as it is.
            if ((image == null) || compress)
            {
                return;
            }
            for (int i = 0; i < m_imageList.fcg; ++i)
            {
                if (m_imageList[i] == image)
                {
                    return;
                }
            }
            m_imageList.cou(image);
        }
        internal PdfAnnot AddAnnotation(PdfAnnot annot)
        {
            // Same replace-then-scan pattern: the result of bob, not the argument, is what gets
            // compared and returned.
            PdfAnnot f = this.m_resourcesDictMgr.bob(annot);
            for (int i = 0; i < m_annotList.fcg; ++i)
            {
                if (m_annotList[i] == f)
                {
                    return f;
                }
            }
            m_annotList.cou(f);
            return f;
        }
        internal void AddField(PdfField field, bool rootfield, bool lastfield)
        {
            // Every field goes to boc, but only the one flagged lastfield is passed to cou on the
            // annotation list, and without a duplicate check.
            this.m_resourcesDictMgr.boc(field, rootfield);
            if (lastfield)
            {
                m_annotList.cou(field);
            }
        }
        internal PDFLayerBase AddLayer(PDFLayerBase layer)
        {
            // Any result of bod is not used; the argument itself is compared against the layer
            // list and added to it.
            this.m_resourcesDictMgr.bod(layer);
            for (int i = 0; i < m_layerList.Size; ++i)
            {
                if (m_layerList[i] == layer)
                {
                    // Returns the entry already in the list that == matched, rather than the
                    // argument.
                    return m_layerList[i];
                }
            }
            m_layerList.Add(layer);
            return layer;
        }

        /// <summary>
        /// Registers the spot color.
        /// </summary>
        /// <param name="sp">The spot color.</param>
        internal SpotColorResource AddSpotColor(SpotColor sp)
        {
            // The result of boe is what the page compares and returns, following the same pattern
            // as AddFont.
            SpotColorResource f = this.m_resourcesDictMgr.boe(sp);
            for (int i = 0; i < m_sepList.fcg; ++i)
            {
                if (m_sepList[i] == f)
                {
                    return f;
                }
            }
            m_sepList.cou(f);
            return f;
        }
        internal PatternColorResource AddPatternColor(PatternColor pc)
        {
            PatternColorResource f = this.m_resourcesDictMgr.bof(pc);
            for (int i = 0; i < m_patternList.fcg; ++i)
            {
                if (m_patternList[i] == f)
                {
                    return f;
                }
            }
            m_patternList.cou(f);
            return f;
        }
        internal PDFShading AddShading(PDFShading shading)
        {
            // The argument is replaced by the result of bog before the scan, so the caller should
            // use the returned shading.
            shading = this.m_resourcesDictMgr.bog(shading);
            for (int i = 0; i < m_shadingList.fcg; ++i)
            {
                if (m_shadingList[i] == shading)
                {
                    return shading;
                }
            }
            m_shadingList.cou(shading);
            return shading;
        }
        public PDFShadingPattern AddShadingPattern(PDFShading shading)
        {
            // Takes a PDFShading but returns the PDFShadingPattern built by boh; that pattern, not
            // the shading, is what the scan compares.
            PDFShadingPattern f = this.m_resourcesDictMgr.boh(shading);
            for (int i = 0; i < m_shadingPatternList.fcg; ++i)
            {
                if (m_shadingPatternList[i] == f)
                {
                    return f;
                }
            }
            m_shadingPatternList.cou(f);
            return f;
        }
        /// <summary>
        /// Registers the tiling pattern.
        /// </summary>
        /// <param name="t">The tiling pattern.</param>
        internal PDFTilingPattern AddTilingPattern(PDFTilingPattern t)
        {
            // Same replace-then-scan pattern as AddShading, this time through boi.
            t = this.m_resourcesDictMgr.boi(t);
            for (int i = 0; i < m_tilingList.fcg; ++i)
            {
                if (m_tilingList[i] == t)
                {
                    return t;
                }
            }
            m_tilingList.cou(t);
            return t;
        }

        /// <summary>Change y coordinate from top-left to bottom-left</summary>
        /// <param name="yTopLeft">Y coordinate with TopLeft origin TLO</param>
        /// <returns>Y coordinate with bottom-left origin BLO</returns>
        public virtual float YRevert(float yTopLeft)
        {
            // Flips the y axis around the template height: on a 792-point-high page, a top-origin
            // y of 100 becomes 692.
            return (Height - yTopLeft);
        }

    }

    #endregion

}
