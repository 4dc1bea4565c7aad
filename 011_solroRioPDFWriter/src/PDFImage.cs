using System;
using System.Drawing;
using System.Drawing.Imaging;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// An image XObject. Built from a System.Drawing image (JPEG files pass through unchanged,
	/// other formats become Flate-compressed samples, indexed images keep their palette, alpha
	/// becomes a soft mask), from raw samples, or around an image object read from a PDF.
	/// Subclasses (ImageXObject: PNG, CCITT, inline images) write their own dictionaries.
	/// </summary>
	public class PDFImage : PdfObject
	{
		/// <summary>CCITT fax encodings, kept where other images keep their bit depth (above 255).</summary>
		public const int CCITTG4 = 256;
		public const int CCITTG3_1D = 257;
		public const int CCITTG3_2D = 258;
		/// <summary>Colour components of a CCITT (bilevel) image.</summary>
		public const int GrayComponents = 1;

		/// <summary>Keys of the image dictionary entries that subclasses keep in their parameters.</summary>
		public const string ColorSpaceKey = "ColorSpace";
		public const string MaskKey = "Mask";
		public const string DecodeParmsKey = "DecodeParms";
		public const string PARM_SMASK = "SMask";
		public const string CCITTK = "K";

		protected int _imageWidth;
		protected int _width;
		protected int _height;
		internal bool _isMask;
		internal PDFImage _imageMask;

		/// <summary>The resource name ("I" and a number).</summary>
		internal string r;
		/// <summary>What the image was made from, to find it again: source hash, inline flag, mask image, options.</summary>
		internal int q;
		internal bool w;
		internal PDFImage x;
		internal int y;

		private à14 samples;
		private bool jpeg;
		private int bitsPerComponent = 8;
		private string colorSpaceName;
		private Image source;
		private solroRio.PDFWriter.ColorSpace colorSpace;
		private PDFImage softMask;

		protected PDFImage()
		{
			this.IsNew = true;
		}

		/// <summary>
		/// Encodes a System.Drawing image.
		/// </summary>
		internal PDFImage(Image image, int hash, int index, DocumentBase document, solroRio.PDFWriter.ColorSpace colorSpace, bool isInline, PDFImage baseImage, int imageOptions) : this()
		{
			this.document = document;
			this.source = image;
			this.colorSpace = colorSpace;
			this.q = hash;
			this.w = isInline;
			this.x = baseImage;
			this.y = imageOptions;
			this._imageMask = baseImage;
			this.à1207(index);
			this.Encode(image);
		}

		/// <summary>
		/// Raw samples: RGB/CMYK/gray bytes by colorSpace, or palette indexes when csLookup holds
		/// the palette (hex, as PdfImageEncoder.ConvertIndexed gives it). alpha, when given, is one
		/// byte per pixel and becomes the soft mask; transparentIndex marks a transparent palette
		/// entry (-1 for none).
		/// </summary>
		internal PDFImage(int width, int height, à14 samples, byte[] alpha, int transparentIndex, string csLookup, solroRio.PDFWriter.ColorSpace colorSpace, int hash, int index, DocumentBase document) : this()
		{
			this.document = document;
			this._width = width;
			this._height = height;
			this._imageWidth = width;
			this.samples = samples;
			this.colorSpace = colorSpace;
			this.q = hash;
			this.à1207(index);
			if (!string.IsNullOrEmpty(csLookup))
			{
				int entries = csLookup.Replace(">", string.Empty).Trim().Length / 6;
				this.colorSpaceName = string.Format("[/Indexed /DeviceRGB {0} <{1}]", Math.Max(0, entries - 1), csLookup.Trim());
				this.bitsPerComponent = 8;
				if (transparentIndex >= 0)
				{
					this.colorSpaceName += string.Format(" /Mask [{0} {0}]", transparentIndex);
				}
			}
			else
			{
				this.colorSpaceName = DeviceName(colorSpace);
			}
			if (alpha != null && alpha.Length >= width * height)
			{
				this.softMask = MaskFromAlpha(width, height, alpha, document);
			}
		}

		/// <summary>
		/// An image object read from a PDF; it is written back as it was read.
		/// </summary>
		internal PDFImage(PdfObject loaded)
		{
			this.IsNew = false;
			this.document = loaded.document;
			this.dictionary = loaded.dictionary;
			this.ObjectNumber = loaded.ObjectNumber;
			this.generation = loaded.generation;
			this.loadedObject = loaded;
			loaded.TryGetInt("Width", out this._width);
			loaded.TryGetInt("Height", out this._height);
		}

		private PdfObject loadedObject;

		public int Width
		{
			get { return this._width; }
			internal set { this._width = value; }
		}

		public int Height
		{
			get { return this._height; }
			internal set { this._height = value; }
		}

		internal bool IsMask
		{
			get { return this._isMask; }
		}

		/// <summary>The stencil (or soft) mask image given for this image.</summary>
		public PDFImage ImageMask
		{
			get { return this._imageMask; }
		}

		/// <summary>The soft mask made from the source's alpha channel.</summary>
		public PDFImage TransparentMask
		{
			get { return this.softMask; }
		}

		/// <summary>
		/// Bits per component of the samples (the CCITT encoding for CCITT images).
		/// </summary>
		internal virtual int ColorSpace
		{
			get { return this.bitsPerComponent; }
		}

		internal virtual long ImageByteLength
		{
			get { return this.samples != null ? this.samples.Position : 0L; }
		}

		/// <summary>
		/// Names the image by its index among the document's images.
		/// </summary>
		internal void à1207(int index)
		{
			this.r = string.Format("I{0}{1}", this.document != null ? this.document.fileId : string.Empty, index);
		}

		/// <summary>
		/// True when the image was made from the same source with the same options.
		/// </summary>
		internal bool e(int hash, bool isInline, PDFImage baseImage, int imageOptions)
		{
			return this.IsNew && this.q == hash && this.w == isInline && this.x == baseImage && this.y == imageOptions;
		}

		internal bool e(Image image, int hash, solroRio.PDFWriter.ColorSpace colorSpace, bool isInline, PDFImage baseImage, int imageOptions)
		{
			return (this.source == image || (hash != 0 && this.q == hash)) && this.colorSpace == colorSpace && this.e(this.q, isInline, baseImage, imageOptions);
		}

		/// <summary>
		/// For import into another document: an image read from a PDF gives the object it wraps.
		/// </summary>
		internal PdfObject e()
		{
			return this.loadedObject ?? this;
		}

		internal override void Register(DocumentBase doc)
		{
			base.Register(doc);
			if (this.softMask != null)
			{
				this.softMask.Register(doc);
			}
		}

		private static string DeviceName(solroRio.PDFWriter.ColorSpace colorSpace)
		{
			switch (colorSpace)
			{
				case solroRio.PDFWriter.ColorSpace.CMYK:
					return "/DeviceCMYK";
				case solroRio.PDFWriter.ColorSpace.GrayScale:
					return "/DeviceGray";
				default:
					return "/DeviceRGB";
			}
		}

		private static PDFImage MaskFromAlpha(int width, int height, byte[] alpha, DocumentBase document)
		{
			bool opaque = true;
			for (int i = 0; i < width * height; i++)
			{
				if (alpha[i] != 255)
				{
					opaque = false;
					break;
				}
			}
			if (opaque)
			{
				return null;
			}
			à14 maskSamples = new à14();
			maskSamples.WriteBytesWithLength(alpha, width * height);
			maskSamples.Compress();
			PDFImage mask = new PDFImage(width, height, maskSamples, null, -1, null, solroRio.PDFWriter.ColorSpace.GrayScale, 0, 0, document);
			mask._isMask = true;
			return mask;
		}

		/// <summary>
		/// JPEG sources in RGB are embedded as they are (DCTDecode); indexed ones keep their
		/// palette; the rest become 8-bit (16-bit for 48/64 bpp) Flate-compressed samples.
		/// </summary>
		private void Encode(Image image)
		{
			this._width = image.Width;
			this._height = image.Height;
			this._imageWidth = image.Width;
			this.colorSpaceName = DeviceName(this.colorSpace);
			if (PdfImageEncoder.IsJpegPassthrough(image.RawFormat, image.PixelFormat, this.colorSpace))
			{
				this.samples = PdfImageEncoder.EncodeJpeg(ref image);
				this.jpeg = true;
				this.bitsPerComponent = 8;
				return;
			}
			if (image.PixelFormat == PixelFormat.Format4bppIndexed || image.PixelFormat == PixelFormat.Format8bppIndexed)
			{
				int bits = image.PixelFormat == PixelFormat.Format4bppIndexed ? 4 : 8;
				int paletteSize;
				string palette;
				int transparentIndex;
				this.samples = PdfImageEncoder.ConvertIndexed(ref image, out paletteSize, out palette, out transparentIndex, bits);
				if (paletteSize > 0 && palette.Length > 0)
				{
					this.bitsPerComponent = bits;
					this.colorSpaceName = string.Format("[/Indexed /DeviceRGB {0} <{1}]", paletteSize - 1, palette.Trim());
					if (transparentIndex >= 0)
					{
						this.colorSpaceName += string.Format(" /Mask [{0} {0}]", transparentIndex);
					}
					return;
				}
			}
			Bitmap bitmap = image as Bitmap ?? new Bitmap(image);
			byte[] alpha = null;
			if (bitmap.PixelFormat == PixelFormat.Format32bppArgb || bitmap.PixelFormat == PixelFormat.Format32bppPArgb)
			{
				alpha = new byte[bitmap.Width * bitmap.Height];
			}
			this.samples = PdfImageEncoder.Encode(ref bitmap, this.colorSpace, -1, ref alpha);
			if (this.samples == null)
			{
				// Formats without an encoder of their own go through a 24-bit copy.
				Bitmap copy = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format24bppRgb);
				using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(copy))
				{
					g.Clear(Color.White);
					g.DrawImage(bitmap, 0, 0, bitmap.Width, bitmap.Height);
				}
				alpha = null;
				this.samples = PdfImageEncoder.Encode(ref copy, this.colorSpace, -1, ref alpha);
			}
			this.bitsPerComponent = PdfImageEncoder.BitsPerComponent(bitmap.PixelFormat);
			if (bitmap.PixelFormat == PixelFormat.Format1bppIndexed)
			{
				// Bilevel samples (BitmapBuilder): 0 black, 1 white, as the usual 1 bpp palette.
				this.colorSpaceName = "/DeviceGray";
			}
			if (alpha != null)
			{
				this.softMask = MaskFromAlpha(bitmap.Width, bitmap.Height, alpha, this.document);
			}
		}

		public override void Write(ref PdfStreamWriter writer)
		{
			if (this.closed)
			{
				return;
			}
			if (!this.IsNew && this.loadedObject != null)
			{
				this.loadedObject.Write(ref writer);
				this.closed = true;
				return;
			}
			if (this.samples == null)
			{
				return;
			}
			PdfEncryption encryption = this.document.encryption;
			if (encryption != null)
			{
				encryption.SetObjectIds(this.ObjectNumber, 0);
			}
			int length = (int)this.samples.Position;
			this.document.SetObjectOffset(this.ObjectNumber, (int)writer.Position);
			writer.WriteLine(string.Format("{0} 0 obj", this.ObjectNumber));
			writer.WriteLine("<< /Type /XObject /Subtype /Image");
			if (!this._isMask)
			{
				writer.WriteLine(string.Format("/Name /{0}", this.r));
			}
			writer.WriteLine(string.Format("/Width {0} /Height {1} /BitsPerComponent {2}", this._width, this._height, this.bitsPerComponent));
			writer.WriteLine("/ColorSpace " + this.colorSpaceName);
			if (this.jpeg)
			{
				writer.WriteLine("/Filter /DCTDecode");
			}

			else if (this.samples.Compressed)
			{
				writer.WriteLine("/Filter /FlateDecode");
			}
			if (this.softMask != null)
			{
				writer.WriteLine(string.Format("/SMask {0} 0 R", this.softMask.ObjectNumber));
			}
			else if (this._imageMask != null)
			{
				writer.WriteLine(string.Format("/Mask {0} 0 R", this._imageMask.ObjectNumber));
			}
			writer.WriteLine(string.Format("/Length {0} >>", encryption != null ? encryption.GetEncryptedLength(length) : length));
			this.samples.WriteStream(writer, this.ObjectNumber, encryption);
			writer.WriteLine("endobj");
			this.closed = true;
			if (this.softMask != null)
			{
				this.softMask.Write(ref writer);
			}
		}
	}
}
