/*
 * Keeps one registry per document of fonts, graphics states, images, annotations, form fields,
 * layers, spot and pattern colors, shadings, patterns and XObjects, so that each resource is
 * registered once and then reused. Most Add methods search their own typed list first and return
 * the existing entry on a hit. Fonts, graphics states and images are matched by value checks, and
 * the other kinds by reference. On a miss the object is registered, stored in its typed list and
 * appended to the shared sequence list exposed as Resources_gm. That list keeps objects in the
 * order they were added. In single-pass mode, images and XObjects are written straight to the
 * document's output stream instead of being queued. A typed list's count is read before insertion
 * and handed to the new object as its index or name suffix.
 */
namespace solroRio.PDFWriter
{
    using System;
    using System.IO;
    using System.Drawing;
    using System.Drawing.Imaging;
    using solroRio.PDFWriter.Graphics;
    using solroRio.PDFWriter.Element;
    using solroRio.PDFWriter.Form;

    /// <summary>
    /// Bound to one DocumentBase, and the constructor reads doc_pm.Form.Fields, so the document's
    /// form must already be set up when this is built.
    /// </summary>
    internal class DocInfo_gm
    {
        private PDFFonts_gm _Fonts_pm;

        private ExtGStates_gm _ExtGStates_pm;

        private PDFImages_gm _PdfImages_pm;

        private Annotations_gm _Annots_pm;

        /// <summary>
        /// Taken from the document's form, so parent fields added here go into the form's own
        /// collection.
        /// </summary>
        private PdfFields _fields_pm;

        private PDFLayers _layers_pm;

        private PdfSpotColors_gm _spotColors_pm;

        private PdfPatternColors_gm _patternColors_pm;

        private PdfShadings_gm _shadings_pm;

        private PdfShadingPatterns_gm _shadingPatterns_pm;

        private PdfTilingPatterns_gm _tilingPatterns_pm;

        /// <summary>
        /// Tracks XObjects separately so the same instance is not registered twice.
        /// </summary>
        private PdfObjects_gm _xobjects_pm;

        /// <summary>
        /// Ordered list of registered objects queued for writing, shared by the Add methods and
        /// exposed as Resources_gm.
        /// </summary>
        private PdfObjects_gm _seqList_pm;

        private DocumentBase _doc_pm;

        /// <summary>
        /// Lazily registered fallback fonts: Helvetica regular serves a null font or
        /// DefaultFontType_gm 1, and Courier regular serves DefaultFontType_gm 2.
        /// </summary>
        private PDFFont _defaultFont_pm;

        private PDFFont _defaultBarcodeFont_pm;

        internal DocInfo_gm(DocumentBase doc_pm)
        {
            _doc_pm = doc_pm;
            _seqList_pm = new PdfObjects_gm();
            _fields_pm = doc_pm.Form.Fields;
            _Fonts_pm = new PDFFonts_gm();
            _ExtGStates_pm = new ExtGStates_gm();
            _PdfImages_pm = new PDFImages_gm();
            _Annots_pm = new Annotations_gm();
            _layers_pm = new PDFLayers();
            _spotColors_pm = new PdfSpotColors_gm();
            _patternColors_pm = new PdfPatternColors_gm();
            _shadings_pm = new PdfShadings_gm();
            _shadingPatterns_pm = new PdfShadingPatterns_gm();
            _tilingPatterns_pm = new PdfTilingPatterns_gm();
            _xobjects_pm = new PdfObjects_gm();
            _defaultFont_pm = new PDFFont(StandardFonts.Helvetica, FontStyle.Regular);
            _defaultBarcodeFont_pm = new PDFFont(StandardFonts.Courier, FontStyle.Regular);
        }

        internal PdfObjects_gm Resources_gm
        {
            get { return _seqList_pm; }
        }

        /// <summary>
        /// Returns the font instance callers should use, which may differ from the argument. A null
        /// font or DefaultFontType_gm 1 or 2 maps to a shared default, and a match by
        /// PDFFont.IsEqual_gm returns the registered font. Only otherwise is the given instance
        /// registered.
        /// </summary>
        internal PDFFont AddFonts_gm(PDFFont font_pm)
        {
            var pdffont_pm = font_pm;
            if (pdffont_pm == null)
                return GetDefaultFont_pm();
            // Any positive DefaultFontType_gm other than 1 or 2 falls through to the normal lookup
            // below.
            if (pdffont_pm.DefaultFontType_gm > 0)
            {
                if (pdffont_pm.DefaultFontType_gm == 1)
                    return GetDefaultFont_pm();
                if (pdffont_pm.DefaultFontType_gm == 2)
                    return GetDefaultBarcodeFont_pm();
            }

            for (int i = 0; i < _Fonts_pm.Size_gm; i++)
            {
                if (PDFFont.IsEqual_gm(_Fonts_pm[i], pdffont_pm))
                    return _Fonts_pm[i];
            }
            AddFonts_pm(pdffont_pm);
            return pdffont_pm;
        }

        private void AddFonts_pm(PDFFont font_pm)
        {
            // The font gets its position in _Fonts_pm before it is added; for example, with two
            // fonts already registered the new one gets 2.
            font_pm.Initialize_gm(_doc_pm, _Fonts_pm.Size_gm);
            font_pm.Register_gm();
            _Fonts_pm.Add_gm(font_pm);
            _seqList_pm.Add_gm(font_pm);
        }

        /// <summary>
        /// Matches by family name (case-sensitive Equals) and style only, ignoring embeded_pm, so a
        /// later request that differs only in embedding gets the earlier font. A new font is built
        /// from an 8-point System.Drawing Font.
        /// </summary>
        public PDFFont AddFonts_gm(string fontFamily_pm, FontStyle fontStyle_pm, bool embeded_pm)
        {
            PDFFont addedfont_pm = null;
            PDFFont embdfont_pm;
            for (int i = 0; i < _Fonts_pm.Size_gm; i++)
            {
                embdfont_pm = _Fonts_pm[i];
                if (fontFamily_pm.Equals(embdfont_pm.FontName_gm) && embdfont_pm.Style_gm == fontStyle_pm)
                {
                    addedfont_pm = embdfont_pm;
                    break;
                }
            }
            if (addedfont_pm == null)
            {
                addedfont_pm = new PDFFont(new Font(fontFamily_pm, 8f, fontStyle_pm), embeded_pm);
                AddFonts_pm(addedfont_pm);
            }
            return addedfont_pm;
        }

        private PDFFont GetDefaultFont_pm()
        {
            // An objIndex_gm still at 0 is taken to mean the default font has not been added yet,
            // so it is registered on first use only.
            if (_defaultFont_pm.objIndex_gm == 0)
                AddFonts_pm(_defaultFont_pm);
            return _defaultFont_pm;
        }

        private PDFFont GetDefaultBarcodeFont_pm()
        {
            if (_defaultBarcodeFont_pm.objIndex_gm == 0)
                AddFonts_pm(_defaultBarcodeFont_pm);
            return _defaultBarcodeFont_pm;
        }

        /// <summary>
        /// The candidate is built with the next index before the search. If ExtGState_gm.IsEqual_gm
        /// finds an equal opacity pair, the candidate is dropped and the existing state returned,
        /// so a new index is only used when the state is actually added.
        /// </summary>
        internal ExtGState_gm AddExtGState_gm(float sopacity_pm, float nsopacity_pm)
        {
            ExtGState_gm extgstate_pm = new ExtGState_gm(sopacity_pm, nsopacity_pm, _ExtGStates_pm.Size_gm, _doc_pm);
            if (extgstate_pm != null)
            {
                for (int i = 0; i < _ExtGStates_pm.Size_gm; i++)
                {
                    if (ExtGState_gm.IsEqual_gm(_ExtGStates_pm[i], extgstate_pm) == true)
                        return _ExtGStates_pm[i];
                }
                extgstate_pm.Register_gm();
                _ExtGStates_pm.Add_gm(extgstate_pm);
                _seqList_pm.Add_gm(extgstate_pm);
            }
            return extgstate_pm;
        }

        /// <summary>
        /// Loads an image from a URL, which wins when given, or else from a file path, and returns
        /// a cached or newly registered PDF image. Returns null when neither source is given or
        /// when any step below throws.
        /// </summary>
        internal PDFImage_gm AddPDFImage_gm(Uri url_pm, string path_pm, ColorSpace cspace_pm, bool mask_pm, PDFImage_gm imageMask_pm, int frameindex_pm)
        {
            if ((Helper_gm.IsNullString_gm(path_pm) == true) && (url_pm == null))
                return null;

            string fpath_pm = url_pm != null ? url_pm.AbsoluteUri : path_pm;
            // The cache key is the hash of the lower-cased source string, so "Logo.PNG" and
            // "logo.png" hit the same entry. IsEqual_gm also compares the mask flag, mask image
            // and frame index.
            int hashCode_pm = fpath_pm.ToLower().GetHashCode();
            int i;
            for (i = 0; i < _PdfImages_pm.Size_gm; i++)
            {
                if (_PdfImages_pm[i].IsEqual_gm(hashCode_pm, mask_pm, imageMask_pm, frameindex_pm) == true)
                    return _PdfImages_pm[i];
            }

            Stream imgsp_pm = null;
            PDFImage_gm pdfimg_pm = null;
            try
            {
                // A path whose file does not exist leaves the stream null. On the System.Drawing
                // branch, Image.FromStream then throws on it, and the catch turns that into a null
                // result.
                if (url_pm != null)
                    imgsp_pm = Helper_gm.GetResponseStream_gm(url_pm);
                else if (File.Exists(fpath_pm) == true)
                    imgsp_pm = new FileStream(fpath_pm, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                // Native GIF or PNG decoding is chosen by file extension, and only when the
                // document enables UseNativeImageProcessor. Every other case is decoded through
                // System.Drawing.
                ImageType_gm type_pm = GetImageType_pm(fpath_pm);
                if (type_pm != ImageType_gm.UNSUPPORTED_gm)
                {
                    bool isvalid_pm = false;
                    if (type_pm == ImageType_gm.GIF_gm)
                    {
                        // The stream is passed by ref, so the finally block closes whichever
                        // stream validation leaves in the variable.
                        if (GifImage_gm.IsValid_gm(ref imgsp_pm, true) == true)
                            isvalid_pm = true;
                    }
                    else if (type_pm == ImageType_gm.PNG_gm)
                    {
                        if (PngImage_gm.IsValid_gm(ref imgsp_pm, true) == true)
                            isvalid_pm = true;
                    }
                    // A native type that fails validation leaves the result null, with no fallback
                    // to System.Drawing.
                    if (isvalid_pm == true)
                    {
                        pdfimg_pm = AddPDFImage_pm(imgsp_pm, hashCode_pm, type_pm, mask_pm, imageMask_pm, frameindex_pm);
                    }
                }
                else
                {
                    pdfimg_pm = AddPDFImage_pm(System.Drawing.Image.FromStream(imgsp_pm), hashCode_pm, cspace_pm, mask_pm, imageMask_pm, frameindex_pm);
                }
            }
            catch
            {
                pdfimg_pm = null;
            }
            finally
            {
                if (imgsp_pm != null)
                    imgsp_pm.Close();
            }
            return pdfimg_pm;
        }

        /// <summary>
        /// Builds the GIF or PNG image object with the next image index, lets it consume the
        /// stream, then registers it. Any other type yields null.
        /// </summary>
        private PDFImage_gm AddPDFImage_pm(Stream s, int hashCode_pm, ImageType_gm imgType_pm, bool mask_pm, PDFImage_gm imageMask_pm, int frameindex_pm)
        {
            PDFImage_gm pdfimage_pm = null;
            if (imgType_pm == ImageType_gm.GIF_gm)
            {
                pdfimage_pm = new GifImage_gm(hashCode_pm, _PdfImages_pm.Size_gm, _doc_pm, mask_pm, imageMask_pm, frameindex_pm);
            }
            else if (imgType_pm == ImageType_gm.PNG_gm)
            {
                pdfimage_pm = new PngImage_gm(hashCode_pm, _PdfImages_pm.Size_gm, _doc_pm, mask_pm, imageMask_pm, frameindex_pm);
            }
            if (pdfimage_pm != null)
            {
                pdfimage_pm.Process_gm(ref s, true);
                AddPDFImage_gm(pdfimage_pm);
            }
            return pdfimage_pm;
        }

        /// <summary>
        /// The extension comparison ignores case, and a path without an extension counts as
        /// unsupported.
        /// </summary>
        private ImageType_gm GetImageType_pm(string path)
        {
            if (_doc_pm.UseNativeImageProcessor == true)
            {
                var ext = Helper_gm.GetExtension_gm(path);
                if (Helper_gm.IsNullString_gm(ext) == false)
                {
                    ext = ext.ToLower();
                    if (Helper_gm.strCompare_gm(ext, "png", true) == true)
                        return ImageType_gm.PNG_gm;
                    if (Helper_gm.strCompare_gm(ext, "gif", true) == true)
                        return ImageType_gm.GIF_gm;
                }
            }
            return ImageType_gm.UNSUPPORTED_gm;
        }

        /// <summary>
        /// Looks the decoded image up with IsEqual_gm using the image, hash and options. For PNG or
        /// GIF formats under native processing, it re-encodes into a memory stream. If that stream
        /// validates, it disposes the caller's Image and decodes natively from the stream.
        /// Otherwise, including when validation fails, the Image is wrapped as it is.
        /// </summary>
        internal PDFImage_gm AddPDFImage_gm(Image image_pm, int hashCode_pm, ColorSpace cspace_pm, bool mask_pm, PDFImage_gm imageMask_pm, int frameindex_pm)
        {
            if (image_pm != null)
            {
                int i;
                for (i = 0; i < _PdfImages_pm.Size_gm; i++)
                {
                    if (_PdfImages_pm[i].IsEqual_gm(image_pm, hashCode_pm, cspace_pm, mask_pm, imageMask_pm, frameindex_pm) == true)
                        return _PdfImages_pm[i];
                }
                var type_pm = GetImageType_pm(image_pm);
                if (type_pm != ImageType_gm.UNSUPPORTED_gm)
                {
                    Stream imgsp_pm = new MemoryStream();
                    // Saving in the image's own RawFormat gives the native decoder the original
                    // PNG or GIF encoding.
                    image_pm.Save(imgsp_pm, image_pm.RawFormat);
                    bool isvalid_pm = false;
                    if (type_pm == ImageType_gm.GIF_gm)
                    {
                        if (GifImage_gm.IsValid_gm(ref imgsp_pm, true) == true)
                            isvalid_pm = true;
                    }
                    else if (type_pm == ImageType_gm.PNG_gm)
                    {
                        if (PngImage_gm.IsValid_gm(ref imgsp_pm, true) == true)
                            isvalid_pm = true;
                    }
                    if (isvalid_pm == true)
                    {
                        // After this the caller's Image must not be used again.
                        if (image_pm != null)
                            image_pm.Dispose();
                        return AddPDFImage_pm(imgsp_pm, hashCode_pm, type_pm, mask_pm, imageMask_pm, frameindex_pm);
                    }
                }
                return AddPDFImage_pm(image_pm, hashCode_pm, cspace_pm, mask_pm, imageMask_pm, frameindex_pm);
            }
            return null;
        }

        /// <summary>
        /// Builds an image from prepared content data and always registers a new one, without
        /// searching the cache.
        /// </summary>
        public PDFImage_gm AddPDFImage_gm(int width_pm, int height_pm, ContentStream_gm imageData_pm, byte[] imageMask_pm, int maskColorIndex_pm, string csLookup, ColorSpace colorspace_pm)
        {
            PDFImage_gm pdfimage_pm = new PDFImage_gm(width_pm, height_pm, imageData_pm, imageMask_pm, maskColorIndex_pm, csLookup,
                                                              colorspace_pm, -1, _PdfImages_pm.Size_gm, _doc_pm);
            AddPDFImage_gm(pdfimage_pm);
            return pdfimage_pm;
        }

        private PDFImage_gm AddPDFImage_pm(Image image_pm, int hashCode_pm, ColorSpace cspace_pm, bool mask_pm, PDFImage_gm imageMask_pm, int frameindex_pm)
        {
            if (image_pm == null)
                return null;

            var pdfimage_pm = new PDFImage_gm(image_pm, hashCode_pm, _PdfImages_pm.Size_gm, _doc_pm, cspace_pm, mask_pm, imageMask_pm, frameindex_pm);
            AddPDFImage_gm(pdfimage_pm);
            return pdfimage_pm;
        }

        /// <summary>
        /// The format is decided by the decoded image's RawFormat rather than by a file name, and
        /// only when native processing is enabled.
        /// </summary>
        private ImageType_gm GetImageType_pm(Image image_pm)
        {
            if (_doc_pm.UseNativeImageProcessor == true && image_pm != null)
            {
                var format_pm = image_pm.RawFormat;
                if (format_pm.Equals(ImageFormat.Png) == true)
                    return ImageType_gm.PNG_gm;
                if (format_pm.Equals(ImageFormat.Gif) == true)
                    return ImageType_gm.GIF_gm;
            }
            return ImageType_gm.UNSUPPORTED_gm;
        }

        /// <summary>
        /// Wraps raw pixel data (width, height, components, bits per component) and always
        /// registers a new image, without searching the cache.
        /// </summary>
        internal PDFImage_gm AddPDFImage_gm(bool mask_pm, int width, int height, int components,
                                                    int bpc, byte[] data, int[] transparency)
        {
            PDFImage_gm pdfimage_pm = new NativeImage_gm(-1, _PdfImages_pm.Size_gm, _doc_pm, mask_pm, width, height, components, bpc, data, transparency);
            AddPDFImage_gm(pdfimage_pm);
            return pdfimage_pm;
        }

        /// <summary>
        /// Final step shared by every image path. The image is recorded in _PdfImages_pm so later
        /// lookups find it. In single-pass mode it is then written at once to the document stream;
        /// otherwise it is queued in _seqList_pm. A null image is ignored.
        /// </summary>
        private void AddPDFImage_gm(PDFImage_gm pdfImage)
        {
            if (pdfImage == null)
                return;

            pdfImage.Register_gm();
            _PdfImages_pm.Add_gm(pdfImage);
            if (_doc_pm.IsSinglePassMode == true)
                pdfImage.Write_gm(ref _doc_pm.spOutStream_gm);
            else
                _seqList_pm.Add_gm(pdfImage);
        }

        /// <summary>
        /// Matches by reference. A new XObject is named "X" followed by the document time stamp and
        /// the current XObject count; for example, stamp 57 and count 3 give "X573".
        /// </summary>
        public PdfObject AddXObject_gm(PdfObject xobject_pm)
        {
            for (int i = 0; i < _xobjects_pm.Size_gm; i++)
                if (object.ReferenceEquals(_xobjects_pm[i], xobject_pm) == true)
                    return xobject_pm;

            xobject_pm.Register_gm();
            xobject_pm.NameRef_gm = string.Format("X{0}{1}", _doc_pm.timeStamp_gm, _xobjects_pm.Size_gm);
            _xobjects_pm.Add_gm(xobject_pm);
            if (_doc_pm.IsSinglePassMode == true)
                xobject_pm.Write_gm(ref _doc_pm.spOutStream_gm);
            else
                _seqList_pm.Add_gm(xobject_pm);

            _xobjects_pm.Add_gm(xobject_pm);
            return xobject_pm;
        }

        /// <summary>
        /// Annotations are matched by reference, and a null annotation is returned without being
        /// registered.
        /// </summary>
        internal Annot_gm AddAnnots_gm(Annot_gm annot_pm)
        {
            if (annot_pm != null)
            {
                for (int i = 0; i < _Annots_pm.Size_gm; i++)
                {
                    if (object.ReferenceEquals(_Annots_pm[i], annot_pm) == true)
                        return _Annots_pm[i];
                }
                annot_pm.Register_gm();
                _Annots_pm.Add_gm(annot_pm);
                _seqList_pm.Add_gm(annot_pm);
            }
            return annot_pm;
        }

        /// <summary>
        /// Each field is registered and queued for writing, but only parent fields go into the
        /// form's field collection. No duplicate check is made here.
        /// </summary>
        internal void AddPdfFields_gm(PdfField pdffield_pm, bool parentfield)
        {
            if (pdffield_pm != null)
            {
                pdffield_pm.Register_gm();
                if (parentfield)
                    _fields_pm.Add_gm(pdffield_pm);
                _seqList_pm.Add_gm(pdffield_pm);
            }
        }

        /// <summary>
        /// Works on the root of the layer's tree. A root not yet held in _layers_pm is registered
        /// with the document and stored, so adding several layers of one tree registers that root
        /// once. The flag stays true while the root has not been seen.
        /// </summary>
        internal void AddPDFLayer_gm(PDFLayerBase layer_pm)
        {
            if (layer_pm != null)
            {
                PDFLayerBase root_pm = null;
                bool rootfound_pm = true;

                root_pm = layer_pm.GetRoot_gm();
                for (int i = 0; i < _layers_pm.Size; i++)
                {
                    if (object.ReferenceEquals(_layers_pm[i], root_pm) == true)
                    {
                        rootfound_pm = false;
                        break;
                    }
                }
                if (rootfound_pm == true)
                {
                    root_pm.RegisterLayer_gm(_doc_pm);
                    _layers_pm.Add(root_pm);
                }
            }
        }

        /// <summary>
        /// Keyed by the SpotColor reference. A new entry gets the current count as its index and is
        /// given the document before it is registered.
        /// </summary>
        internal PdfSpotColor_gm AddSpotColors_gm(SpotColor spotColor_pm)
        {
            PdfSpotColor_gm pdfSpotColor_pm = null;
            if (spotColor_pm != null)
            {
                for (int i = 0; i < _spotColors_pm.Size_gm; i++)
                {
                    if (object.ReferenceEquals(_spotColors_pm[i].SpotColor_gm, spotColor_pm) == true)
                        return _spotColors_pm[i];
                }
                pdfSpotColor_pm = new PdfSpotColor_gm(spotColor_pm, _spotColors_pm.Size_gm);
                pdfSpotColor_pm.doc_gm = _doc_pm;
                pdfSpotColor_pm.Register_gm();
                _spotColors_pm.Add_gm(pdfSpotColor_pm);
                _seqList_pm.Add_gm(pdfSpotColor_pm);
            }
            return pdfSpotColor_pm;
        }

        /// <summary>
        /// The result is cached on the PatternColor itself, so repeat calls return at once. When
        /// that cache is empty, the list is scanned by reference before a new pattern is created.
        /// If the base color is a separation color, its spot color is registered after the pattern
        /// and linked to it.
        /// </summary>
        internal PdfPatternColor_gm AddPatternColors_gm(PatternColor color_pm)
        {
            PdfPatternColor_gm cPattern_pm = null;
            if (color_pm != null)
            {
                if (color_pm.patternColor_gm != null)
                    return color_pm.patternColor_gm;

                int i = 0;
                for (i = 0; i < _patternColors_pm.Size_gm; i++)
                {
                    if (object.ReferenceEquals(_patternColors_pm[i].Color_gm, color_pm) == true)
                    {
                        color_pm.patternColor_gm = _patternColors_pm[i];
                        return color_pm.patternColor_gm;
                    }
                }
                cPattern_pm = new PdfPatternColor_gm(color_pm.Color, _patternColors_pm.Size_gm);
                cPattern_pm.doc_gm = _doc_pm;
                cPattern_pm.Register_gm();
                _patternColors_pm.Add_gm(cPattern_pm);
                _seqList_pm.Add_gm(cPattern_pm);

                var pdfcolor_pm = color_pm.Color;
                if (pdfcolor_pm != null && pdfcolor_pm.ColorType_gm == ColorType_gm.Seperation_gm)
                    cPattern_pm.SpotColor_gm = AddSpotColors_gm((SpotColor)pdfcolor_pm);

                color_pm.patternColor_gm = cPattern_pm;
            }
            return cPattern_pm;
        }

        /// <summary>
        /// Shadings are matched by reference. A new one gets the document before Register_gm and
        /// takes the current count for its name.
        /// </summary>
        internal PDFShading AddPdfShadings_gm(PDFShading shading_pm)
        {
            if (shading_pm != null)
            {
                for (int i = 0; i < _shadings_pm.Size_gm; i++)
                {
                    if (object.ReferenceEquals(_shadings_pm[i], shading_pm) == true)
                        return _shadings_pm[i];
                }
                shading_pm.SetDoc_gm(_doc_pm);
                shading_pm.Register_gm();
                shading_pm.SetNameRef_gm(_shadings_pm.Size_gm);
                _shadings_pm.Add_gm(shading_pm);
                _seqList_pm.Add_gm(shading_pm);
            }
            return shading_pm;
        }

        /// <summary>
        /// Keyed by the wrapped shading's reference. A new pattern first passes the shading through
        /// AddPdfShadings_gm, so a shading not yet present is queued ahead of its pattern.
        /// </summary>
        internal PDFShadingPattern_gm AddPdfShadingPatterns_gm(PDFShading shading_pm)
        {
            PDFShadingPattern_gm shadingPattern_pm = null;
            if (shading_pm != null)
            {
                for (int i = 0; i < _shadingPatterns_pm.Size_gm; i++)
                {
                    if (object.ReferenceEquals(_shadingPatterns_pm[i].shading_gm, shading_pm) == true)
                    {
                        return _shadingPatterns_pm[i];
                    }
                }
                shading_pm = AddPdfShadings_gm(shading_pm);
                shadingPattern_pm = new PDFShadingPattern_gm(shading_pm);
                shadingPattern_pm.SetDoc_gm(_doc_pm);
                shadingPattern_pm.Register_gm();
                shadingPattern_pm.SetNameRef_gm(_shadingPatterns_pm.Size_gm);
                _shadingPatterns_pm.Add_gm(shadingPattern_pm);
                _seqList_pm.Add_gm(shadingPattern_pm);
            }
            return shadingPattern_pm;
        }

        /// <summary>
        /// Tiling patterns are matched by reference. A new one gets the document, is registered and
        /// takes the current count for its name.
        /// </summary>
        internal PDFTilingPattern AddPdfTilingPatterns_gm(PDFTilingPattern tilingPattern_pm)
        {
            if (tilingPattern_pm != null)
            {
                for (int i = 0; i < _tilingPatterns_pm.Size_gm; i++)
                {
                    if (object.ReferenceEquals(_tilingPatterns_pm[i], tilingPattern_pm) == true)
                        return _tilingPatterns_pm[i];
                }
                tilingPattern_pm.SetDoc_gm(_doc_pm);
                tilingPattern_pm.Register_gm();
                tilingPattern_pm.SetNameRef_gm(_tilingPatterns_pm.Size_gm);
                _tilingPatterns_pm.Add_gm(tilingPattern_pm);
                _seqList_pm.Add_gm(tilingPattern_pm);
            }
            return tilingPattern_pm;
        }

        /// <summary>
        /// Empties the font, graphics-state, image and annotation lists and the sequence list. The
        /// layer, color, shading, pattern and XObject lists are not touched.
        /// </summary>
        internal void Clear_gm()
        {
            _Fonts_pm.Clear_gm();
            _ExtGStates_pm.Clear_gm();
            _PdfImages_pm.Clear_gm();
            _Annots_pm.Clear_gm();
            _seqList_pm.Clear_gm();
        }
    }
}
