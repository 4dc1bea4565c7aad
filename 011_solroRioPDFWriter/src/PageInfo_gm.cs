/*
 * Tracks the resources and graphics state of one page. Each Add method first registers the
 * resource with the shared DocInfo_gm and uses the object it returns. It then appends that object
 * to the page's own list only if a == scan finds it absent, so the page lists each resource once
 * while the document keeps its own registry. Graphics state is a current GraphicsState_gm plus a
 * stack of saved copies for save and restore. Page size, colour use and the document all come from
 * the page template.
 */
using System;
using System.Drawing;
using System.Collections;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
	public class PageInfo_gm
	{
		/// <summary>
		/// Page-level resource lists: each starts empty in Intialize_pm and grows through the
		/// matching Add method or through the public getters.
		/// </summary>
		private PdfObjects_gm _Fonts_pm;
		private PdfObjects_gm _ExtGStates_pm;
		private PdfObjects_gm _PdfImages_pm;
		private PdfObjects_gm _Annots_pm;
		private PDFLayers _layers_pm;
		private PdfObjects_gm _spotColors_pm;
		private PdfObjects_gm _patternColors_pm;
		private PdfObjects_gm _shadings_pm;
		private PdfObjects_gm _shadingPatterns_pm;
		private PdfObjects_gm _tilingPatterns_pm;
		private PdfObjects_gm _xobjects_pm;
		private DocInfo_gm _docInfo_pm;
		/// <summary>
		/// Current state. _gstates_pm holds what SaveState_gm pushed, and RestoreState_gm swaps the
		/// top entry back in.
		/// </summary>
		private GraphicsState_gm _gstate_pm;
		private Stack _gstates_pm;
		private IPageTemplate _pageTemplate_pm;
		private PDFGraphics _pdfGraphics_pm;

        /// <summary>
        /// Builds a new Page of the given size as the template and takes its Graphics. It wraps
        /// doc_pm in a DocInfo_gm created here rather than using the document's own docInfo_gm.
        /// </summary>
        internal PageInfo_gm(DocumentBase doc_pm, float width_pm, float heigth_pm)
		{
			_docInfo_pm = new DocInfo_gm(doc_pm);
			Page pageTemplate = new Page(width_pm, heigth_pm);
			_pageTemplate_pm = pageTemplate;
			_pdfGraphics_pm = pageTemplate.Graphics;
			Intialize_pm();
		}
		/// <summary>
		/// Shares the document's docInfo_gm, so resources go to the document-wide registry.
		/// PDFGraphics_gm stays null with this constructor.
		/// </summary>
		public PageInfo_gm(IPageTemplate pageTemplate)
		{
			_docInfo_pm = pageTemplate.Document.docInfo_gm;
			_pageTemplate_pm = pageTemplate;
			_pdfGraphics_pm = null;
			Intialize_pm();
		}
		/// <summary>
		/// docinfo_pm arrives by ref, but only its reference is stored; reassigning the caller's
		/// variable later has no effect here.
		/// </summary>
		internal PageInfo_gm(IPageTemplate pageTemplate_pm, 
			PDFGraphics pdfGraphics_pm, ref DocInfo_gm docinfo_pm)
		{
			_docInfo_pm = docinfo_pm;
			_pageTemplate_pm = pageTemplate_pm;
			_pdfGraphics_pm = pdfGraphics_pm;
			Intialize_pm();
		}
		/// <summary>
		/// Creates every list and the state stack so that all three constructors start from the
		/// same empty state. Add and state calls need these objects to exist.
		/// </summary>
		private void Intialize_pm()
		{
			_Fonts_pm = new PdfObjects_gm();
			_ExtGStates_pm = new PdfObjects_gm();
			_PdfImages_pm = new PdfObjects_gm();
			_Annots_pm = new PdfObjects_gm();
			_layers_pm = new PDFLayers();
			_spotColors_pm = new PdfObjects_gm();
			_patternColors_pm = new PdfObjects_gm();
			_shadings_pm = new PdfObjects_gm();
			_shadingPatterns_pm = new PdfObjects_gm();
			_tilingPatterns_pm = new PdfObjects_gm();
			_gstate_pm = new GraphicsState_gm();
			_gstates_pm = new Stack();
			_xobjects_pm = new PdfObjects_gm();
		}
        internal PDFGraphics PDFGraphics_gm
		{
            get { return _pdfGraphics_pm; }
		}
        public PdfObjects_gm Shadings_gm
		{
            get { return _shadings_pm; }
		}
        public PdfObjects_gm ShadingPatterns_gm
		{
            get { return _shadingPatterns_pm; }
		}
        public PdfObjects_gm TilingPatterns_gm
		{
            get { return _tilingPatterns_pm; }
		}
        public PdfObjects_gm SpotColors_gm
		{
            get { return _spotColors_pm; }
		}
        public PdfObjects_gm PatternColors_gm
		{
            get { return _patternColors_pm; }
		}
        public PDFLayers Layers_gm
		{
            get { return _layers_pm; }
		}
        public PdfObjects_gm Fonts_gm
		{
            get { return _Fonts_pm; }
		}
        public PdfObjects_gm ExtGStates_gm
		{
            get { return _ExtGStates_pm; }
		}
        public PdfObjects_gm PDFImages_gm
		{
            get { return _PdfImages_pm; }
		}
        public PdfObjects_gm Annots_gm
		{
            get { return _Annots_pm; }
		}
        public GraphicsState_gm State_gm
		{
            get { return _gstate_pm; }
		}
        public Stack States_gm
		{
            get { return _gstates_pm; }
		}
        public PdfObjects_gm XObjects_gm
		{
            get { return _xobjects_pm; }
		}
        internal float Width_gm
		{
            get { return _pageTemplate_pm.Width; }
		}
        internal float Height_gm
		{
            get { return _pageTemplate_pm.Height; }
		}
        public DocumentBase Document_gm
		{
            get { return _pageTemplate_pm.Document; }
		}
        internal bool UseColors_gm
		{
            get { return _pageTemplate_pm.UseColors; }
		}

        /// <summary>
        /// Replaces the current state with the top saved entry. Calls must pair with SaveState_gm,
        /// because popping an empty System.Collections.Stack throws InvalidOperationException.
        /// </summary>
        public void RestoreState_gm()
		{
			_gstate_pm = (GraphicsState_gm)_gstates_pm.Pop();
		}
        /// <summary>
        /// Pushes Clone_gm's result rather than the current object, so RestoreState_gm returns
        /// whatever that clone holds.
        /// </summary>
        public void SaveState_gm()
		{
			_gstates_pm.Push(_gstate_pm.Clone_gm());
		}

        /// <summary>
        /// Resets the current state object in place; saved states on the stack are left as they
        /// are.
        /// </summary>
        internal void ResetState_gm()
        {
            if (_gstate_pm != null)
            {
                _gstate_pm.Reset_gm();
            }
        }
		/// <summary>
		/// The DocInfo_gm result replaces the argument, so callers must use the returned object.
		/// That result is also what the page list checks and stores.
		/// </summary>
		public PdfObject AddXObject_gm(PdfObject xobject_pm)
		{
			xobject_pm = _docInfo_pm.AddXObject_gm(xobject_pm);

			for (int i = 0; i < _xobjects_pm.Size_gm; i++)
			{
				if (_xobjects_pm[i] == xobject_pm)
				{
					return xobject_pm;
				}
			}
			_xobjects_pm.Add_gm(xobject_pm);
			return xobject_pm;
		}
		public PDFFont AddFont_gm(PDFFont font_pm)
		{
			PDFFont font1_pm = _docInfo_pm.AddFonts_gm(font_pm);
			for (int i = 0; i < _Fonts_pm.Size_gm; i++)
			{
				if (_Fonts_pm[i] == font1_pm)
				{
					return font1_pm;
				}
			}
			_Fonts_pm.Add_gm(font1_pm);
			return font1_pm;
		}
		/// <summary>
		/// Same flow, but DocInfo_gm resolves the font from the family, style and embed flag
		/// instead of from a given PDFFont.
		/// </summary>
		public PDFFont AddFont_gm(string fontFamily_pm, FontStyle fontStyle_pm, bool embeded_pm)
		{
			PDFFont font_pm = _docInfo_pm.AddFonts_gm(fontFamily_pm, fontStyle_pm, embeded_pm);
			for (int i = 0; i < _Fonts_pm.Size_gm; i++)
			{
				if (_Fonts_pm[i] == font_pm)
				{
					return font_pm;
				}
			}
			_Fonts_pm.Add_gm(font_pm);
			return font_pm;
		}
        internal ExtGState_gm AddExtGState_gm(float stroke_pm, float nonstroke_pm)
        {
            ExtGState_gm extGState_pm = _docInfo_pm.AddExtGState_gm(stroke_pm, nonstroke_pm);
            for (int i = 0; i < _ExtGStates_pm.Size_gm; i++)
            {
                if (_ExtGStates_pm[i] == extGState_pm)
                {
                    return extGState_pm;
                }
            }
            _ExtGStates_pm.Add_gm(extGState_pm);
            return extGState_pm;
        }
        /// <summary>
        /// Returns null without touching the page list when DocInfo_gm yields no image. The Uri
        /// overload below behaves the same way.
        /// </summary>
        internal PDFImage_gm AddPDFImage_gm(Image image_pm, int hashCode_pm, ColorSpace cspace_pm,
            bool mask_pm, PDFImage_gm imageMask_pm, int frameindex_pm)
        {
            PDFImage_gm image = _docInfo_pm.AddPDFImage_gm(image_pm, hashCode_pm, cspace_pm, 
                mask_pm, imageMask_pm, frameindex_pm);
            if (image == null)
            {
                return null;
            }
            return AddPDFImage_pm(image, mask_pm);
        }
        internal PDFImage_gm AddPDFImage_gm(Uri url_pm, string path_pm, ColorSpace cspace_pm,
            bool mask_pm, PDFImage_gm imageMask_pm, int frameindex_pm)
        {
            PDFImage_gm image = _docInfo_pm.AddPDFImage_gm(url_pm, path_pm, cspace_pm, mask_pm, imageMask_pm, frameindex_pm);
            if (image == null)
            {
                return null;
            }
            return AddPDFImage_pm(image, mask_pm);
		}
        /// <summary>
        /// Returns the DocInfo_gm result directly, ignoring what AddPDFImage_pm returns. Because
        /// mask is passed as false, a non-null image joins the page list unless it is already
        /// there.
        /// </summary>
        public PDFImage_gm AddPDFImage_gm(int width_pm, int height_pm, ContentStream_gm imageData_pm,
            byte[] imageMask_pm, int maskColorIndex_pm, string csLookup, ColorSpace colorspace_pm)
        {
            PDFImage_gm image = _docInfo_pm.AddPDFImage_gm(width_pm, height_pm, imageData_pm, imageMask_pm, 
                maskColorIndex_pm, csLookup, colorspace_pm);
            AddPDFImage_pm(image, false);
            return image;
        }
        /// <summary>
        /// The dedupe scan runs first. Images flagged as masks are returned but never appended to
        /// the page list.
        /// </summary>
        private PDFImage_gm AddPDFImage_pm(PDFImage_gm pdfImage_pm, bool mask_pm)
        {
            if (pdfImage_pm == null)
            {
                return null;
            }
            for (int i = 0; i < _PdfImages_pm.Size_gm; i++)
            {
                if (_PdfImages_pm[i] == pdfImage_pm)
                {
                    return pdfImage_pm;
                }
            }
            if (!mask_pm)
            {
                _PdfImages_pm.Add_gm(pdfImage_pm);
            }
            return pdfImage_pm;
        }
        internal Annot_gm AddAnnot_gm(Annot_gm annot_pm)
        {
            Annot_gm annot = _docInfo_pm.AddAnnots_gm(annot_pm);
            for (int i = 0; i < _Annots_pm.Size_gm; i++)
            {
                if (_Annots_pm[i] == annot)
                {
                    return annot;
                }
            }
            _Annots_pm.Add_gm(annot);
            return annot;
        }
        /// <summary>
        /// Fields are always registered with DocInfo_gm, but they join the annotation list only
        /// when lastfield is true, and without the duplicate scan the other Add methods use.
        /// </summary>
        internal void AddPdfFields_gm(Form.PdfField pdffield_pm, bool rootfield, bool lastfield)
        {
            _docInfo_pm.AddPdfFields_gm(pdffield_pm, rootfield);
            if (lastfield)
            {
                _Annots_pm.Add_gm(pdffield_pm);
            }
        }
        /// <summary>
        /// The DocInfo_gm call's result is ignored. The page list is searched for the argument
        /// itself, and the stored entry is returned if found.
        /// </summary>
        internal PDFLayerBase AddPDFLayer_gm(PDFLayerBase layer_pm)
        {
            _docInfo_pm.AddPDFLayer_gm(layer_pm);
            for (int i = 0; i < _layers_pm.Size; i++)
            {
                if (_layers_pm[i] == layer_pm)
                {
                    return _layers_pm[i];
                }
            }
            _layers_pm.Add(layer_pm);
            return layer_pm;
        }
        /// <summary>
        /// Spot colours, pattern colours, shadings and tiling patterns all follow the same
        /// register-then-dedupe flow, each against its own page list.
        /// </summary>
        internal PdfSpotColor_gm AddSpotColors_gm(SpotColor spotColor_pm)
		{
            PdfSpotColor_gm spotColor_PdfObject = _docInfo_pm.AddSpotColors_gm(spotColor_pm);
            for (int i = 0; i < _spotColors_pm.Size_gm; i++)
            {
                if (_spotColors_pm[i] == spotColor_PdfObject)
                {
                    return spotColor_PdfObject;
                }
            }
            _spotColors_pm.Add_gm(spotColor_PdfObject);
            return spotColor_PdfObject;
        }
        internal PdfPatternColor_gm AddPatternColors_gm(PatternColor color_pm)
        {
            PdfPatternColor_gm patternColor_PdfObject = _docInfo_pm.AddPatternColors_gm(color_pm);
            for (int i = 0; i < _patternColors_pm.Size_gm; i++)
            {
                if (_patternColors_pm[i] == patternColor_PdfObject)
                {
                    return patternColor_PdfObject;
                }
            }
            _patternColors_pm.Add_gm(patternColor_PdfObject);
            return patternColor_PdfObject;
        }
        internal PDFShading AddPdfShadings_gm(PDFShading shading_pm)
        {
            shading_pm = _docInfo_pm.AddPdfShadings_gm(shading_pm);
            for (int i = 0; i < _shadings_pm.Size_gm; i++)
            {
                if (_shadings_pm[i] == shading_pm)
                {
                    return shading_pm;
                }
            }
            _shadings_pm.Add_gm(shading_pm);
            return shading_pm;
        }
        /// <summary>
        /// Takes a PDFShading but stores and returns the PDFShadingPattern_gm that DocInfo_gm gives
        /// for it.
        /// </summary>
        internal PDFShadingPattern_gm AddPdfShadingPatterns_gm(PDFShading shading_pm)
        {
            PDFShadingPattern_gm shadingPattern_gm = _docInfo_pm.AddPdfShadingPatterns_gm(shading_pm);
            for (int i = 0; i < _shadingPatterns_pm.Size_gm; i++)
            {
                if (_shadingPatterns_pm[i] == shadingPattern_gm)
                {
                    return shadingPattern_gm;
                }
            }
            _shadingPatterns_pm.Add_gm(shadingPattern_gm);
            return shadingPattern_gm;
        }
        internal PDFTilingPattern AddPdfTilingPatterns_gm(PDFTilingPattern tilingPattern_pm)
        {
            tilingPattern_pm = _docInfo_pm.AddPdfTilingPatterns_gm(tilingPattern_pm);
            for (int i = 0; i < _tilingPatterns_pm.Size_gm; i++)
            {
                if (_tilingPatterns_pm[i] == tilingPattern_pm)
                {
                    return tilingPattern_pm;
                }
            }
            _tilingPatterns_pm.Add_gm(tilingPattern_pm);
            return tilingPattern_pm;
        }
        /// <summary>
        /// Mirrors y against the template height: with a height of 792, y = 100 becomes 692 and y =
        /// 0 becomes 792.
        /// </summary>
        internal float InvertY_gm(float y_pm)
        {
            return _pageTemplate_pm.Height - y_pm;
        }
	}
    /// <summary>
    /// Four page boxes, each starting as an empty RectangleF until a caller sets it.
    /// </summary>
    internal class PageBoundaries_gm
    {
        internal RectangleF CropBox_gm = new RectangleF();
        internal RectangleF BleedBox_gm = new RectangleF();
        internal RectangleF TrimBox_gm = new RectangleF();
        internal RectangleF ArtBox_gm = new RectangleF();
    }
}
