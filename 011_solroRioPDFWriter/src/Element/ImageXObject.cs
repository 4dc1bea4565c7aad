/*
 * Represents one image as a PDF image XObject: it holds raw or already-encoded pixel data with its
 * size, bit depth, component count, mask links and an optional ICC profile, then writes them as a
 * PDF object dictionary plus stream. SetImageData or SetCcittData fill the data. For one-bit gray
 * input, SetImageData hands over to SetCcittData. Register must run before Write, because Write
 * uses the object number that Register allocates. Write reads the shared Parameters dictionary and
 * IccProfile to build the colour-space and decode entries. Afterwards it drops RawData, so a
 * second Write outputs nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Element
{
    /// <summary>
	/// This class contain image about image in pdf document. 
	/// </summary>
    internal class ImageXObject : PDFImage
    {
		/// <summary>
		/// Colour-key range array, written as /Mask only when no soft mask parameter, mask image or
		/// mask flag applies.
		/// </summary>
		protected int[] ColorKeyMask;
		protected bool Interpolate = false;
		internal int Counter;
		internal float Scale = 0;	
		internal int DpiX;
		internal int DpiY;
		/// <summary>
		/// True when RawData is already compressed: Write then skips its own compression and still
		/// declares FlateDecode.
		/// </summary>
		internal bool IsCompressed =	false;
		/// <summary>
		/// Inverts sample decoding: a mask gets /Decode [1 0], other images get one 1 0 pair per
		/// component.
		/// </summary>
		internal bool InvertDecode =	false;
		internal int ComponentCount = 0;
		internal int BitDepth = 0;
		internal byte[] RawData = null;
		internal PdfICCProfile IccProfile= null;
		private TFilterType _compression;

        /// <summary>
        /// Extra image dictionary entries keyed by name; Write copies every key except the
        /// colour-space key verbatim, and the CCITT branch reads its decode parameters from here.
        /// </summary>
        internal Dictionary<string, Object> Parameters = new Dictionary<string, object>();

		internal bool IsActive=	true;	 
        internal ImageXObject ()
        {}              

        internal ImageXObject(int imageWidth, int width, int height, int bitDepth, 
			TFilterType compression) 
        {
			this._imageWidth =				imageWidth;
			this._width =					width;
			this._height =					height;
			this.BitDepth =					bitDepth;
			this._compression =				compression;			
        }
		
        internal ImageXObject (int objectIndex, int indexImage,
			DocumentBase doc, bool isMask, PDFImage maskImage, int imageWidth,	TFilterType compression) 
        {			
            // The first value is the source hash the image is found again by (PDFImage.e); the object
            // number comes with Register.
            q = objectIndex;            
            r = String.Format(("I{0}"), indexImage);
            document = doc;
            _isMask = isMask;
            _imageMask = maskImage;			
            
            _imageWidth = imageWidth;
            // Kept for finding the image again with the same options (PDFImage.e).
            w = isMask;
            x = maskImage;
            y = imageWidth;
			this._compression =				compression;						        
        }        

        /// <summary>
        /// Builds an image from pixel bytes with Flate as the default filter and no mask image; the
        /// data goes through SetImageData, so one-bit gray input is rerouted to CCITT.
        /// </summary>
        internal ImageXObject (int objectId, int resourceIndex, DocumentBase doc, bool mask, 
			int width, int height, int components, int bitsPerComponent, byte[] imageBytes, int[] maskValue)
		{
            q = objectId;			
            r = String.Format(("I{0}"), resourceIndex);
            document = doc;
            _isMask = mask;
            _imageMask = null;
            _imageWidth = 0;
			_compression =					TFilterType.Flate;
			this.SetImageData(width,height,components,bitsPerComponent,imageBytes, maskValue);
		}        

		internal void SetImageData(int width, int height, int components, int bitsPerComponent, byte[] bytes, int[] maskValue)
		{	
			this.ColorKeyMask =  maskValue;
			
			// One component at one bit is converted to a bilevel bitmap and inverted, then stored
			// through SetCcittData with CCITTG4; SetCcittData clears Parameters itself.
			if (components ==1 && bitsPerComponent ==1) 
			{
				à14 flateFilter = BitmapBuilder.ConvertToBilvelBinaryImage(bytes, width, height);
				flateFilter.Invert();
				//get bitmap.
				byte[] values = flateFilter.Content;

				this.SetCcittData(width,height, false, PDFImage.CCITTG4,	PDFImage.GrayComponents,values,maskValue);		
				return;
			}
			
			// Replacing the data drops any parameters set for the previous data.
			Parameters.Clear();
			this._width =				width;
			this._height =				height;
			this.ComponentCount =		components;
			this.BitDepth =				bitsPerComponent;			
			this.RawData =				bytes;
		}
				
        internal void SetCcittData(int imageWidth, int imageHeight, bool inverse,int filterType, 
			int components, byte[] img, int[] maskValue)
        {
			Parameters.Clear();
			// Any filter type other than the three CCITT variants throws before any field is
			// changed.
			if (!(filterType == PDFImage.CCITTG4 || filterType == PDFImage.CCITTG3_1D ||
				filterType == PDFImage.CCITTG3_2D))
                throw new Exception("The CCITT compression type must be CCITTG4, CCITTG3_1D or CCITTG3_2D");
				
			this.ComponentCount =				components;
            // The filter type is stored in BitDepth, which the ColorSpace property also returns.
            this.BitDepth =						filterType;     
            this.RawData =						img;            
            this._width =						imageWidth;
            this._height =						imageHeight;
        }
              
		internal TFilterType GetFilter()
		{
			return	this._compression;
		}	
		 
		internal byte []GetRawData()
		{
			return this.RawData;        
		}
        
		internal bool IsSoftMask()
		{
			// ColorSpace of an ImageXObject returns its BitDepth, so a mask image with depth 8 is
			// written as SMask and one with depth 1 as a stencil Mask.
			return (_imageMask!= null && (_imageMask.ColorSpace >1) && (_imageMask.ColorSpace <=8));
		}
				
		internal override int ColorSpace
		{
			get
			{				
				return this.BitDepth;        
			}
		}
		
		internal override long ImageByteLength
		{
			get
			{
				// Reports zero when there is no data, e.g. after Write has released it.
				if (this.RawData !=null)	return this.RawData.Length;
				return 0L;
			}			
		}

        internal override void Register(DocumentBase doc)
        {
            this.SetDocument(doc);
            // Registration is idempotent: a second call only rebinds the document and keeps the
            // existing object number.
            if (this.ObjectNumber >0) return;
            this.ObjectNumber = document.AllocateObjectNumber();
            // Masks with depth 1 or above 8 get no colour space, so their profile is not
            // registered; Write uses the same test to decide whether to write the profile.
            if  ((IsMask && (this.BitDepth ==1 || this.BitDepth >8))==false)
            {
                if (this.IccProfile != null)
                    this.IccProfile.Register(doc);
            }
        }
        
		public override void Write(ref PdfStreamWriter pdfBuf)
        {
			bool writeProfile = false;
			
            // Nothing is written when there is no data, which covers a repeated Write since the
            // data is released at the end.
            if (RawData == null) return;            
                       
            à14 imgRead = new à14(this.RawData, this.RawData.Length);
            // Compresses only non-empty data not flagged as already compressed; the resulting
            // Position becomes the /Length value.
            if (imgRead.Position >0 && !IsCompressed) imgRead.Compress();

            PdfEncryption encr = document.encryption;
            if (encr != null) 
                encr.SetObjectIds(this.ObjectNumber, 0);

            // The byte offset is recorded for the cross-reference table before the object header
            // is written.
            document.SetObjectOffset(this.ObjectNumber, (int)pdfBuf.Position);
            pdfBuf.WriteLine(String.Format("{0} 0 obj", this.ObjectNumber));
            pdfBuf.WriteLine("<<");
            pdfBuf.WriteLine("/Type /XObject ");
            pdfBuf.WriteLine("/Subtype /Image ");
            if (!this.IsMask)
                pdfBuf.WriteLine(String.Format("/Name /{0} ", base.r));
            pdfBuf.WriteLine(String.Format("/Width {0} ", this._width));
            pdfBuf.WriteLine(String.Format("/Height {0} ", this._height));
            pdfBuf.WriteLine(String.Format("/Length {0} ", imgRead.Position));

			// The CCITT branch writes a fixed one-bit gray dictionary and skips the colour-space,
			// ICC, Parameters and BitsPerComponent handling. The CCITTK lookup throws
			// KeyNotFoundException if that key is missing from Parameters.
			if (_compression == TFilterType.CCITTG4)
			{
				// CCITT filter
				pdfBuf.WriteLine("/Filter /CCITTFaxDecode ");
				pdfBuf.WriteLine("/ColorSpace /DeviceGray ");
				pdfBuf.WriteLine("/BitsPerComponent 1 ");
				pdfBuf.WriteLine("/DecodeParms " + (string)Parameters[PDFImage.CCITTK]);
			}
			else 
			{
				if (_compression ==TFilterType.DCTDecode)
				{
					pdfBuf.WriteLine("/Filter /DCTDecode ");
				}
				else if (_compression == TFilterType.JPXDecode)
				{
					pdfBuf.WriteLine("/Filter /JPXDecode ");
				} 
				else if (imgRead.Compressed || IsCompressed)
				{
					// Use flate filter 			
					pdfBuf.WriteLine("/Filter /FlateDecode ");
				}
	          
				if (this.IsMask)
				{
					// Depth 1 or above 255 makes the mask a stencil mask.
					if (this.BitDepth ==1	|| this.BitDepth >255)
						pdfBuf.WriteLine("/ImageMask true "); 
				}
			
				if (this.IsMask && InvertDecode)
					pdfBuf.WriteLine("/Decode [1 0] ");

				if ((Interpolate))
					pdfBuf.WriteLine("/Interpolate true "); 

				if ((this.GetParameterValue(PDFImage.PARM_SMASK)==null) 
					&& this.ColorKeyMask != null && !IsMask	 && _imageMask== null) 
					pdfBuf.WriteLine(String.Format("/Mask {0} ",  PdfNumberFormat.FormatArray(ColorKeyMask)));
			
				// Colour-space, decode, parameter and bit-depth entries are written only for
				// depths up to 255.
				if (this.BitDepth <= 255)
				{	
					writeProfile =(IsMask && (this.BitDepth ==1 || this.BitDepth >8))==false;
					if (writeProfile)
					{			
                        // Indirect reference to the ICC profile, which replaces any named colour
                        // space when present.
                        string profile = (this.IccProfile != null) ? string.Format("[/ICCBased {0} 0 R] ", IccProfile.ObjectNumber) : null;

                        object parms = this.GetParameterValue(PDFImage.ColorSpaceKey);
                        if (parms != null)
                        {
                            if (parms is System.Array)
                            {
                                string[] arr = (string[])parms;
                                // Only a three-element array is written, as base space, highest
                                // index and lookup table; other arrays produce no colour space.
                                if (arr.Length ==3)  
                                {
                                    // [Indexed indexType lookUpTable]
                                    pdfBuf.Write(String.Format("/ColorSpace[/Indexed {0} {1} ", (IccProfile != null) ? (object)profile : (object)arr[0], arr[1]));                                    
                                    // The lookup table is a hex string, encrypted with the object's key.
                                    byte[] lookup = PdfString.HexToBytes(arr[2]);
                                    // The lookup table is encrypted with the object ids set
                                    // earlier in this method.
                                    if (encr != null)
                                        lookup = encr.EncryptBytes(lookup, lookup.Length);
                                    pdfBuf.Write(PdfNumberFormat.FormatHex(lookup, lookup.Length));
                                    pdfBuf.WriteLine("]");
                                }
                            }
                            else
                                pdfBuf.WriteLine(String.Format("/{0} {1}", PdfKey.ColorSpace, (IccProfile != null) ? (object)profile : (object)(string)parms));
                        }
                        else if (this.IccProfile != null)
                            pdfBuf.WriteLine(string.Format("/{0} {1}", PdfKey.ColorSpace,profile));
                        else if (this.ComponentCount >0)
                        {
                            switch (this.ComponentCount)
                            {
                                case 1: 
                                    pdfBuf.WriteLine("/ColorSpace /DeviceGray ");
                                    break;
                                case 3: 
                                    pdfBuf.WriteLine("/ColorSpace /DeviceRGB ");
                                    break;
                                // Any count other than 1 or 3 is written as CMYK, e.g. 2
                                // components also gives DeviceCMYK.
                                default:// 4
                                    pdfBuf.WriteLine("/ColorSpace /DeviceCMYK ");
                                    break;
                            }
                        }				
					}
                    if (InvertDecode)
                    {
                        switch (this.ComponentCount)
                        {
                            case 1: 
                                // DCT images with one or three components get no Decode array, but
                                // four-component images always do.
                                if (_compression != TFilterType.DCTDecode)pdfBuf.WriteLine("/Decode [1 0] ");
                                break;
                            case 3: 
                                if (_compression != TFilterType.DCTDecode)pdfBuf.WriteLine("/Decode [1 0 1 0 1 0] ");
                                break;
                            default:// 4
                                pdfBuf.WriteLine("/Decode [1 0 1 0 1 0 1 0] ");
                                break;
                        }	
                    }
                    foreach (string key in Parameters.Keys)
                    {
                        if (!string.Equals(key, PDFImage.ColorSpaceKey))
                            pdfBuf.WriteLine(String.Format("/{0} {1}", key, Parameters[key]));
                    }

					// For CCITT data stored through SetCcittData this writes the filter type held
					// in BitDepth.
					pdfBuf.WriteLine(String.Format("/BitsPerComponent {0} ", this.BitDepth));
				}			
			}

            //If mask has been added as a png smask (ie. alpha), so needs to add as a soft mask rather than stencil
            if (this._imageMask != null)
                pdfBuf.WriteLine(string.Format("/{0} {1} 0 R ", (IsSoftMask()) ? "SMask" :"Mask", this._imageMask.ObjectNumber));
			
			pdfBuf.WriteLine(">>");	
			pdfBuf.WriteStringCrLf("stream");
            if (imgRead != null)
			{	                
				byte[] imgBytes = imgRead.Buffer;
				int imgLen =  (int)imgRead.Position;					
                // Encryption can change the byte count, so the encrypted array's own length is
                // written.
                if (document.encryption != null)
                {                    
                    document.encryption.SetObjectIds(this.ObjectNumber, 0);                              
					imgBytes =document.encryption.EncryptBytes(imgBytes, imgLen);				
                    pdfBuf.WriteBytesWithLength(imgBytes, imgBytes.Length);
                }
                else
                    pdfBuf.WriteBytesWithLength(imgBytes, imgLen);
            }			
            // A carriage return separates the stream data from the endstream keyword.
            pdfBuf.WriteRawByte((byte)13);
            pdfBuf.WriteLine("endstream");
            pdfBuf.WriteLine("endobj");         
			imgRead =		 null;
			RawData =	 null;

			// The profile object follows the image, only in the same cases where Register
			// allocated its number.
			if (writeProfile && (this.IccProfile != null))
				this.IccProfile.Write(ref pdfBuf);			
        }       

        private object GetParameterValue(string key)
        {
            if (this.Parameters.ContainsKey(key)) return this.Parameters[key];
            return null;
        }
        /// <summary>
        /// Packs the three values into an array in the order given.
        /// </summary>
        internal static string[] MakeStringArray(string parmK, string parmH, string parmGlobals)
        {
            return new string[] { parmK, parmH, parmGlobals };

        }
	}
}
