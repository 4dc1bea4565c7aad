namespace solroRio.PDFWriter
{
	using solroRio.PDFWriter.Graphics;

	/// <summary>
	/// Something that content is drawn on: a page, a form XObject, a metafile canvas. The page
	/// resource context (à88) reads its size, its document and whether it takes colours.
	/// </summary>
	public interface IPageTemplate
	{
		float Width { get; }

		float Height { get; }

		DocumentBase Document { get; }

		bool UseColors { get; }
	}

	/// <summary>
	/// Signs the byte ranges of a PDF for a digital signature (PdfDigitalSigner is the
	/// certificate-based one).
	/// </summary>
	public interface IDigitalSigner
	{
		/// <summary>True when the signature is written later (PDFEditor.FinalizeDelaySign).</summary>
		bool IsDelaySign { get; set; }

		/// <summary>The signer's name.</summary>
		string GetName();

		/// <summary>The encoded signature of the content.</summary>
		byte[] Sign(byte[] content);

		/// <summary>The encoded signature of the content, detached or not, with the certificate chain
		/// when the root is trusted.</summary>
		byte[] Sign(byte[] content, bool detachedSignature, bool rootTrusted);

		/// <summary>Graphics that draw the signature's appearance, or null for the default one.</summary>
		PDFGraphics GetAppreanceGraphic(float signWidth, float signHeight);

		/// <summary>Signs later: the signature goes at signInsertIndex, at most maxSignLength bytes.</summary>
		void DelaySign(byte[] content, bool detachedSignature, bool rootTrusted, int signInsertIndex, int maxSignLength);
	}
}
