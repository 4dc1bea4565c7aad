using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing;

namespace solroRio.PDFWriter.Element
{
    /// <summary>
	/// This class contain image about image in pdf document. 
	/// </summary>
    internal class ImageXObject : PDFImage
    {
		protected int[] ColorKeyMask;
		protected bool Interpolate = false;
		internal int Counter;
		internal float Scale = 0;	
		internal bool IsCompressed =	false;
		internal bool InvertDecode =	false;
		internal int ComponentCount = 0;
		internal int BitDepth = 0;
		internal byte[] RawData = null;
		internal PdfICCProfile IccProfile= null;
		private TFilterType _compression;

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
            _idx = objectIndex;            
            _res = String.Format(("I{0}"), indexImage);
            document = doc;
            _isMask = isMask;
            _imageMask = maskImage;			
            
            _imageWidth = imageWidth;
			this._compression =				compression;						        
        }        

        internal ImageXObject (int objectId, int resourceIndex, DocumentBase doc, bool mask, 
			int width, int height, int components, int bitsPerComponent, byte[] imageBytes, int[] maskValue)
		{
            _idx = objectId;			
            _res = String.Format(("I{0}"), resourceIndex);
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
			
			if (components ==1 && bitsPerComponent ==1) 
			{
				BitReader flateFilter = BitmapBuilder.ConvertToBilvelBinaryImage(bytes, width, height);
				flateFilter.Invert();
				//get bitmap.
				byte[] values = flateFilter.Bytes;

				this.SetCcittData(width,height, false, PDFImage.CCITTG4,	PDFImage.GrayComponents,values,maskValue);		
				return;
			}
			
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
			if (!(filterType == PDFImage.CCITTG4 || filterType == PDFImage.CCITTG3_1D ||
				filterType == PDFImage.CCITTG3_2D))
                throw new Exception("The CCITT compression type must be CCITTG4, CCITTG3_1D or CCITTG3_2D");
				
			this.ComponentCount =				components;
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
				if (this.RawData !=null)	return this.RawData.Length;
				return 0L;
			}			
		}

        internal override void Initialise(DocumentBase doc)
        {
            this.SetDocument(doc);
            if (this._idx >0) return;
            this._idx = document.AllocateObjectNumber();
            if  ((IsMask && (this.BitDepth ==1 || this.BitDepth >8))==false)
            {
                if (this.IccProfile != null)
                    this.IccProfile.Initialise(doc);
            }
        }
        
		public override void WritePdf (ref PdfStreamWriter pdfBuf)
        {
			bool writeProfile = false;
			
            if (RawData == null) return;            
                       
            BitReader imgRead = new BitReader(this.RawData);
            if (imgRead.Length >0 && !IsCompressed) imgRead.CompressFlate();

            PdfEncryption encr = document.encryption;
            if (encr != null) 
                encr.SetObjectIds(this._idx, 0);

            document.SetLocation(this._idx, (int)pdfBuf.Position);
            pdfBuf.Write(String.Format("{0} 0 obj", this._idx));
            pdfBuf.Write("<<");
            pdfBuf.Write("/Type /XObject ");
            pdfBuf.Write("/Subtype /Image ");
            if (!this.IsMask)
                pdfBuf.Write(String.Format("/Name /{0} ", base.Resource));
            pdfBuf.Write(String.Format("/Width {0} ", this._width));
            pdfBuf.Write(String.Format("/Height {0} ", this._height));
            pdfBuf.Write(String.Format("/Length {0} ", imgRead.Length));

			if (_compression == TFilterType.CCITTG4)
			{
				// CCITT filter
				pdfBuf.Write("/Filter /CCITTFaxDecode ");
				pdfBuf.Write("/ColorSpace /DeviceGray ");
				pdfBuf.Write("/BitsPerComponent 1 ");
				pdfBuf.Write("/DecodeParms " + (string)Parameters[PDFImage.CCITTK]);
			}
			else 
			{
				if (_compression ==TFilterType.DCTDecode)
				{
					pdfBuf.Write("/Filter /DCTDecode ");
				}
				else if (_compression == TFilterType.JPXDecode)
				{
					pdfBuf.Write("/Filter /JPXDecode ");
				} 
				else if (imgRead.Compressed || IsCompressed)
				{
					// Use flate filter 			
					pdfBuf.Write("/Filter /FlateDecode ");
				}
	          
				if (this.IsMask)
				{
					if (this.BitDepth ==1	|| this.BitDepth >255)
						pdfBuf.Write("/ImageMask true "); 
				}
			
				if (this.IsMask && InvertDecode)
					pdfBuf.Write("/Decode [1 0] ");

				if ((Interpolate))
					pdfBuf.Write("/Interpolate true "); 

				if ((this.GetParameterValue(PDFImage.PARM_SMASK)==null) 
					&& this.ColorKeyMask != null && !IsMask	 && _imageMask== null) 
					pdfBuf.Write(String.Format("/Mask {0} ",  (object)PdfNumberFormat.Format(ColorKeyMask)));
			
				if (this.BitDepth <= 255)
				{	
					writeProfile =(IsMask && (this.BitDepth ==1 || this.BitDepth >8))==false;
					if (writeProfile)
					{			
                        string profile = (this.IccProfile != null) ? string.Format("[/ICCBased {0} 0 R] ", IccProfile._idx) : null;

                        object parms = this.GetParameterValue(PDFImage.PARM_COLORSPACE);
                        if (parms != null)
                        {
                            if (parms is System.Array)
                            {
                                string[] arr = (string[])parms;
                                if (arr.Length ==3)  
                                {
                                    // [Indexed indexType lookUpTable]
                                    pdfBuf.Write(String.Format("/ColorSpace[/Indexed {0} {1} ", (IccProfile != null) ? (object)profile : (object)arr[0], arr[1]));                                    
                                    PdfString.WriteName(ref pdfBuf, arr[2], encr);
                                    pdfBuf.Write("]");
                                }
                            }
                            else
                                pdfBuf.Write(String.Format("/{0} {1}", PdfKey.ColorSpace, (IccProfile != null) ? (object)profile : (object)(string)parms));
                        }
                        else if (this.IccProfile != null)
                            pdfBuf.Write(string.Format("/{0} {1}", PdfKey.ColorSpace,profile));
                        else if (this.ComponentCount >0)
                        {
                            switch (this.ComponentCount)
                            {
                                case 1: 
                                    pdfBuf.Write("/ColorSpace /DeviceGray ");
                                    break;
                                case 3: 
                                    pdfBuf.Write("/ColorSpace /DeviceRGB ");
                                    break;
                                default:// 4
                                    pdfBuf.Write("/ColorSpace /DeviceCMYK ");
                                    break;
                            }
                        }				
					}
                    if (InvertDecode)
                    {
                        switch (this.ComponentCount)
                        {
                            case 1: 
                                if (_compression != TFilterType.DCTDecode)pdfBuf.Write("/Decode [1 0] ");
                                break;
                            case 3: 
                                if (_compression != TFilterType.DCTDecode)pdfBuf.Write("/Decode [1 0 1 0 1 0] ");
                                break;
                            default:// 4
                                pdfBuf.Write("/Decode [1 0 1 0 1 0 1 0] ");
                                break;
                        }	
                    }
                    foreach (string key in Parameters.Keys)
                    {
                        if (Helper.ContentsEquals(key, PDFImage.PARM_COLORSPACE, false) == false)
                            pdfBuf.Write(String.Format("/{0} {1}", key, Parameters[key]));
                    }

					pdfBuf.Write(String.Format("/BitsPerComponent {0} ", this.BitDepth));
				}			
			}

            //If mask has been added as a png smask (ie. alpha), so needs to add as a soft mask rather than stencil
            if (this._imageMask != null)
                pdfBuf.Write(string.Format("/{0} {1} 0 R ", (IsSoftMask()) ? "SMask" :"Mask", this._imageMask._idx));
			
			pdfBuf.Write(">>");	
			pdfBuf.WriteStringCrLf("stream");
            if (imgRead != null)
			{	                
				byte[] imgBytes = imgRead.Bytes;
				int imgLen =  (int)imgRead.Length;					
                if (document.encryption != null)
                {                    
                    document.encryption.SetObjectIds(this._idx, 0);                              
					imgBytes =document.encryption.EncryptBytes(imgBytes, imgLen);				
                    pdfBuf.WriteBytesWithLength(imgBytes, imgBytes.Length);
                }
                else
                    pdfBuf.WriteBytesWithLength(imgBytes, imgLen);
            }			
            pdfBuf.WriteRawByte((byte)13);
            pdfBuf.Write("");
            pdfBuf.Write("endobj");         
			imgRead =		 null;
			RawData =	 null;

			if (writeProfile && (this.IccProfile != null))
				this.IccProfile.WritePdf(ref pdfBuf);			
        }       

        private object GetParameterValue(string key)
        {
            if (this.Parameters.ContainsKey(key)) return this.Parameters[key];
            return null;
        }
        internal static string[] MakeStringArray(string parmK, string parmH, string parmGlobals)
        {
            return new string[] { parmK, parmH, parmGlobals };

        }
	}
}
