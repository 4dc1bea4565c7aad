using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter.Graphics
{
	/// <summary>
	/// How the tiles of a pattern may be spaced (PDF /TilingType).
	/// </summary>
	public enum TilingType
	{
		ConstantSpacing = 1,
		NoDistortion = 2
	}

	/// <summary>
	/// A tiling pattern (PatternType 1): a cell of width × height drawn with Graphics and repeated
	/// every XStep / YStep. A coloured pattern (PaintType 1) gives its own colours; an uncoloured
	/// one (PaintType 2) is painted in the colour of the PatternColor that uses it.
	/// </summary>
	public class PDFTilingPattern : PdfObject, IPageTemplate
	{
		private float width;
		private float height;
		private float xStep;
		private float yStep;
		private TilingType tilingType;
		private bool colored;
		private PDFGraphics graphics;

		public PDFTilingPattern(float width, float height, float xStep, float yStep, TilingType tilingType, bool colored)
		{
			this.width = width;
			this.height = height;
			this.xStep = xStep;
			this.yStep = yStep;
			this.tilingType = tilingType;
			this.colored = colored;
			this.graphics = new PDFGraphics(null);
			this.IsNew = true;
		}

		public PDFTilingPattern(float width, float height, float xStep, float yStep, TilingType tilingType)
			: this(width, height, xStep, yStep, tilingType, true)
		{
		}

		/// <summary>
		/// What one cell shows; coordinates from the top left of the cell.
		/// </summary>
		public PDFGraphics Graphics
		{
			get { return this.graphics; }
		}

		public float Width
		{
			get { return this.width; }
		}

		public float Height
		{
			get { return this.height; }
		}

		public float XStep
		{
			get { return this.xStep; }
		}

		public float YStep
		{
			get { return this.yStep; }
		}

		public DocumentBase Document
		{
			get { return this.document; }
		}

		/// <summary>
		/// Only a coloured pattern sets colours of its own.
		/// </summary>
		public bool UseColors
		{
			get { return this.colored; }
		}

		/// <summary>
		/// Names the pattern by its index among the document's patterns.
		/// </summary>
		internal void e(int index)
		{
			this.ObjectName = "P" + (this.document != null ? this.document.fileId : string.Empty) + index.ToString();
		}

		public override void Write(ref PdfStreamWriter writer)
		{
			if (this.closed)
			{
				return;
			}
			à88 resources = new à88(this);
			à14 content = new à14();
			this.graphics.à55(ref resources, ref content);
			if (this.document.Compress)
			{
				content.Compress();
			}
			PdfEncryption encryption = this.document.encryption;
			if (encryption != null)
			{
				encryption.SetObjectIds(this.ObjectNumber, 0);
			}
			this.document.SetObjectOffset(this.ObjectNumber, (int)writer.Position);
			writer.WriteLine(string.Format("{0} 0 obj", this.ObjectNumber));
			writer.WriteLine(string.Format("<< /Type /Pattern /PatternType 1 /PaintType {0} /TilingType {1}", this.colored ? 1 : 2, (int)this.tilingType));
			writer.WriteLine(string.Format("/BBox [0 0 {0} {1}] /XStep {2} /YStep {3}",
				PdfNumberFormat.Format(this.width, false), PdfNumberFormat.Format(this.height, false),
				PdfNumberFormat.Format(this.xStep, false), PdfNumberFormat.Format(this.yStep, false)));
			PDFGraphics.WriteResources(writer, resources);
			int length = encryption != null ? encryption.GetEncryptedLength((int)content.Position) : (int)content.Position;
			writer.WriteLine(string.Format("/Length {0}{1} >>", length, content.Compressed ? " /Filter /FlateDecode" : string.Empty));
			content.WriteStream(writer, this.ObjectNumber, encryption);
			writer.WriteLine("endobj");
			this.closed = true;
		}
	}
}
