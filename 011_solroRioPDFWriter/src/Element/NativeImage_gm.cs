/*
 * Holds one image XObject's pixel data and dictionary settings, and writes it out as a PDF
 * indirect object. The constructors set the resource name ("I" plus an index), the owning
 * document, the mask flags and the frame. The raw-data constructor goes through Reset_gm, which
 * turns 1-component 1-bit data into CCITT G4 data and otherwise stores the bytes as given.
 * Write_gm compresses and encrypts the data, registers its byte offset with the document, emits
 * the dictionary and stream, and drops the raw data afterwards. GetIndexColorSpace_gm builds the
 * three-string array that Write_gm recognises as an indexed colour space.
 */
using System;
using System.Collections;

namespace solroRio.PDFWriter.Element
{
	internal class NativeImage_gm : PDFImage_gm
	{

        /// <summary>
        /// Colour-key values, written as a /Mask array when no other mask applies.
        /// </summary>
        protected int[] _transparency_gm;
        protected bool _inverted_gm = false;
        protected bool _interpolation_gm = false;
        /// <summary>
        /// Holds the component count for raw data (1 is gray, 3 is RGB, anything else is treated as
        /// CMYK); for CCITT data it holds the CCITT parameters instead.
        /// </summary>
        protected int _colorspace_gm;
        protected int _components_gm;
        protected float _XYRatio_gm;
        protected int _dpiX_gm, _dpiY_gm;
        protected bool _compressed_gm = false;
        /// <summary>
        /// For CCITT data this holds the CCITT type code rather than a bit depth; Write_gm skips
        /// the colour-space and BitsPerComponent entries when the value exceeds 255.
        /// </summary>
        protected int _bpc_gm;//BitsPerComponent
        protected byte[] _rawData_gm;
        private ImageType_gm _imgType_pm;
        /// <summary>
        /// Extra dictionary entries keyed by name. The COLORSPACE_gm entry is either a string or a
        /// three-string indexed array, and every other entry is written verbatim as /key value.
        /// </summary>
        protected System.Collections.Hashtable _attributes_gm =
            new System.Collections.Hashtable();

        internal NativeImage_gm(ImageType_gm imgType_pm)
        {
            _imgType_pm = imgType_pm;
        }

	    internal NativeImage_gm( int hashCode_pm, int nameIndex_pm, DocumentBase doc_pm, bool mask_pm, PDFImage_gm imageMask_pm, int frameindex_pm, ImageType_gm imgType_pm )
	    {
            _hashCode_gm = hashCode_pm;
            // The PDF resource name is "I" followed by the index; for example, index 5 gives I5.
            _pdfName_gm = String.Format("I{0}", nameIndex_pm);
		    doc_gm = doc_pm;
		    _mask_gm = mask_pm;
		    _imageMask_gm = imageMask_pm;
		    _frameindex_gm = frameindex_pm;
            _imgType_pm = imgType_pm;
	    }


        internal NativeImage_gm(int hashCode_pm, int nameIndex_pm, DocumentBase doc_pm, bool mask_pm, int width, int height, int components, int bpc, byte[] data, int[]transparency)
        {
            _hashCode_gm = hashCode_pm;
            _pdfName_gm = String.Format("I{0}", nameIndex_pm);
            doc_gm = doc_pm;
            _mask_gm = mask_pm;
            _frameindex_gm = 0;
            _imgType_pm = ImageType_gm.RAW_gm;
            _imageMask_gm = null;
            Reset_gm(width, height, components, bpc, data, transparency);
        }

        internal void Reset_gm(int width, int height, int components, int bpc, byte[] data, int[] transparency)
        {
            _transparency_gm = transparency;
            // Bilevel grayscale data is compressed with CCITT G4 and stored through the CCITT
            // overload, so the components and bpc values are not kept as given.
            if (components == 1 && bpc == 1)
            {
                ContentStream_gm cs = CCITTG4Encoder_gm.Compress_gm(data, width, height);
                cs.Flush_gm();
                byte[] ccittData = cs.Data_gm;
                this.Reset_gm(width, height, false, CCITTG4_gm,CCITT_BLACKIS1_gm, ccittData,transparency);
                return;
            }
            // Clears earlier attributes so that a reset image does not carry over colour-space or
            // other entries.
            _attributes_gm.Clear();
            _width_gm = width;
            _height_gm = height;
            _colorspace_gm = components;
            _bpc_gm = bpc;
            _rawData_gm = data;
        }

        internal void Reset_gm(int width, int height, bool reverseBits, int typeCCITT, int parameters, byte[] data,int[] transparency)
        {
            this._attributes_gm.Clear();
            // Only the three CCITT types are accepted; any other value throws before the data
            // fields change, although the attributes have already been cleared.
            if ((typeCCITT != CCITTG4_gm) && (typeCCITT != CCITTG3_1D_gm) && (typeCCITT != CCITTG3_2D_gm))
            {
                throw new Exception("The CCITT compression type must be CCITTG4, CCITTG3_1D or CCITTG3_2D");
            }
            _colorspace_gm = parameters;
            _bpc_gm = typeCCITT;
            _rawData_gm = data;
            _width_gm = width;
            _height_gm = height;

        }

        internal ImageType_gm ImageType_gm
        {
            get
            {
                return _imgType_pm;
            }
        }

        internal byte[] RawData_gm
        {
            get
            {
                return _rawData_gm;
            }
        }

        internal override int Bpc_gm
        {
            get
            {
                return _bpc_gm;
            }
        }

        internal Boolean Smask
        {
            get
            {
                // True when the mask image has 2 to 8 bits per component, which makes it a soft
                // mask; an 8-bit mask gives /SMask, while a 1-bit mask gives /Mask.
                return _imageMask_gm != null
                        && this._imageMask_gm.Bpc_gm > 1
                        && this._imageMask_gm.Bpc_gm <= 8;
            }
        }



        /// <summary>
		/// Writes the image to the buffer stream.
		/// </summary>
        /// <param name="bs_pm">The buffer stream to use</param>
        public override  void Write_gm(ref BufferStream_gm bs_pm)
	    {
		    // The raw data is set to null at the end of this method, so a second call writes
		    // nothing.
		    if ( _rawData_gm == null) 
			    return;

            ContentStream_gm cs = new ContentStream_gm(_rawData_gm);
            if (cs.Size_gm > 0)
            {
                // Data is Flate-compressed unless it is 1-bit or already marked as compressed; an
                // empty stream is left as is.
                if ((_bpc_gm != 1) && (!_compressed_gm))
                {
                    cs.Compress_gm();
                }
            }

            Encryptor_gm encryptor = this.doc_gm.Encryptor_gm;
            if (encryptor != null)
            {
                encryptor.GenerateObjKey_gm(objIndex_gm, 0);
            } 
            
            // Records the object's starting offset for the cross-reference table before its header
            // is written.
            doc_gm.SetXRefByteOffset_gm(objIndex_gm, (int)bs_pm.Size_gm);
            bs_pm.Write13_gm(String.Format("{0} 0 obj",objIndex_gm));
	        bs_pm.Write13_gm("<<");
            bs_pm.Write13_gm("/Type /XObject ");

            bs_pm.Write13_gm("/Subtype /Image ");
	        if ( !IsMask_gm) { 
		        bs_pm.Write13_gm(String.Format("/Name /{0} ",NameRef_gm));
	        }

            // Length is taken from the content stream before encryption.
            bs_pm.Write13_gm(String.Format("/Length {0} ", cs.Size_gm));
	        
	        if ( cs.Compressed || _compressed_gm) 
		        bs_pm.Write13_gm("/Filter /FlateDecode ");
	        bs_pm.Write13_gm(String.Format("/Width {0} ",_width_gm));
	        bs_pm.Write13_gm(String.Format("/Height {0} ",_height_gm));
	        if ( IsMask_gm ) {
		        // A mask with 1 bit, or with a value above 255 in _bpc_gm, is flagged as a stencil
		        // /ImageMask.
		        if ( _bpc_gm == 1  ||  _bpc_gm > 255 )
			        bs_pm.Write13_gm("/ImageMask true ");
	        }
	        if ( this._imageMask_gm != null ) {
		        bs_pm.Write13_gm(String.Format("/{0} {1} 0 R ",
                    Smask ?"SMask": "Mask" ,_imageMask_gm.objIndex_gm));
	        }
	        if ( IsMask_gm &&  _inverted_gm)
		        bs_pm.Write13_gm("/Decode [1 0] ");
	       if ( _interpolation_gm)
		        bs_pm.Write13_gm("/Interpolate true ");
	        // Colour-key transparency is used only when there is no explicit Mask attribute, this
	        // image is not itself a mask, and no mask image is attached.
	        if ( _attributes_gm[MASK_gm] == null  &&  _transparency_gm != null  &&  !IsMask_gm  &&  this._imageMask_gm == null ) {
		        bs_pm.Write13_gm(String.Format("/Mask {0} ",Converter_gm.PdfArray_gm(_transparency_gm)));
	        }
	        if ( _bpc_gm <= 255 ) {
                // Stencil masks (1-bit, or above 8 bits) are written without a colour space.
                Boolean isImgMaskBpc = (IsMask_gm && ((_bpc_gm == 1) || (_bpc_gm > 8))) ? true : false;
		        if ( !isImgMaskBpc) {
			        if ( _attributes_gm[ COLORSPACE_gm] != null ) {
                        object colorSpace = _attributes_gm[COLORSPACE_gm];
                        if (colorSpace is Array)
                        {
                            string[] colorSpaceArray = (string[])colorSpace;
                            // The array form is [base, hival, lookup], as built by
                            // GetIndexColorSpace_gm; arrays of any other length write no colour
                            // space.
                            if (colorSpaceArray.Length == 3)
                            {
                                bs_pm.Write_gm(String.Format("/ColorSpace[/Indexed {0} {1} ", colorSpaceArray[0], colorSpaceArray[1]));

                                // With encryption, the lookup string is passed as is to
                                // PdfString.Write_gm together with the encryptor; without it, the
                                // string is first converted by Converter_gm.PdfString_gm.
                                if (encryptor != null)
                                {
                                    PdfString.Write_gm(ref bs_pm, colorSpaceArray[2], encryptor);
                                }
                                else
                                {
                                    PdfString.Write_gm(ref bs_pm, Converter_gm.PdfString_gm(colorSpaceArray[2]), encryptor);
                                }   

                                bs_pm.Write13_gm("]");
                            }

                        }
                        else
                        {
                            bs_pm.Write13_gm(String.Format("/{0} {1}",COLORSPACE_gm, (String)colorSpace));

                        }							
			        }
                    else if (_colorspace_gm == 1)
			        {
                        bs_pm.Write13_gm("/ColorSpace /DeviceGray ");
			        }
			        else if (_colorspace_gm == 3)
			        {
                        bs_pm.Write13_gm("/ColorSpace /DeviceRGB ");
			        }
					else 
			        {
                        bs_pm.Write13_gm("/ColorSpace /DeviceCMYK ");
			        }
		        }
		        // The Decode arrays invert each component: one pair for gray, three pairs for RGB
		        // and four pairs for anything else.
		        if (_inverted_gm)
		        {
			        if (_colorspace_gm == 1)
			        {
                        bs_pm.Write13_gm("/Decode [1 0] ");
			        }
			        else if (_colorspace_gm == 3)
			        {
                        bs_pm.Write13_gm("/Decode [1 0 1 0 1 0] ");
			        }
			        else 
			        {
                        bs_pm.Write13_gm("/Decode [1 0 1 0 1 0 1 0] ");
			        }
		        }
		        // Writes every remaining attribute except the colour space, which was handled
		        // above.
		        foreach(Object name in _attributes_gm.Keys) {
			        String key = (String) name;
			        if ( !Helper_gm.strCompare_gm(key,COLORSPACE_gm,false ))
			        {
                        bs_pm.Write13_gm(String.Format("/{0} {1}",key,_attributes_gm[name]));
			        }
		        }
                bs_pm.Write13_gm(String.Format("/BitsPerComponent {0} ",_bpc_gm));
	        }
            bs_pm.Write13_gm(">>");
            // The stream keyword ends with CR LF, and the data follows directly after it.
            bs_pm.Write1310_gm("stream");
            
            byte[] bcs;
	        int size;

            if (cs != null)
            {
                bcs = cs.Data_gm;
                size = (int)cs.Size_gm;

                if (encryptor != null)
                {
                    // The object key is regenerated before the stream data is encrypted.
                    encryptor.GenerateObjKey_gm(objIndex_gm, 0);

                    bcs = encryptor.Encrypt_gm(bcs, size);
                    // Encrypted output is written at its own length rather than at the earlier
                    // size.
                    bs_pm.Write_gm(bcs, bcs.Length);
                }
                else
                {
                    bs_pm.Write_gm(bcs, size);
                }
             
            }

            // A CR separates the data from endstream.
            bs_pm.Write_gm(13);
            bs_pm.Write13_gm("endstream");
            bs_pm.Write13_gm("endobj");

            cs = null;
            _rawData_gm = null;

            }


        /// <summary>
        /// Packs the parts of an indexed colour space in the order Write_gm reads them: base
        /// device, highest index, lookup string.
        /// </summary>
        internal static string[] GetIndexColorSpace_gm(string device_pm, string hival_pm, string lookup_pm)
        {
            string[] indexColorSpace = new string[3];
            indexColorSpace[0] = device_pm;
            indexColorSpace[1] = hival_pm;
            indexColorSpace[2] = lookup_pm;
            return indexColorSpace;
        }

	}
}
