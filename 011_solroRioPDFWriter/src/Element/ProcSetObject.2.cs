namespace solroRio.PDFWriter.Element
{
	//http://www.adobe.com/devnet/pdf/pdf_reference_archive.html
	/*12.5.6.2B Process Sets and Resource Categories
	For purposes of optimization—to enable conforming readers to allocate storage for the more
	common cases—several standard procedure set names, such as PDF, are predefined. This
	definition allows readers to begin parsing basic data from within a content stream without reading
	global structures, such as the Encoding entry in the font dictionary.
	The procedure sets that define these categories are as follows:
	 PDF. Required in all PDF files (may not be omitted). The operators l, v, y, and h with path
	construction, as well as all color-setting operators including cs/CS and sc/scn/SC/SCN.
	 Text. Required when any of the text-showing operators Tj, TJ, ', or " appear in the file. The
	text operators BT and ET; the font state operators Tc, Tw, Tz, TL, Tf, Tr, and Ts; the text
	position operators Td, TD, Tm, and T*; and all font operators.
	 ImageB. Required whenever monochrome image operators BI, ID, or EI appear in the file.
	 ImageC. Required whenever image operators BI, ID, or EI and colored images appear in the
	file.
	 ImageI. Required whenever the ImageB or ImageC procedure sets are specified and when
	images that use the Indexed color space appear in the file.
	If a PDF file uses none of the unusual features conditionally requested by the Text, ImageB,
	ImageC, and ImageI procedure sets, the Procset array need not be specified; the default value is all
	procedure sets.
	 
	Note: Specifying the array to be [/PDF /ImageC], for example, tells readers that this file uses no text
	operators and so readers need not examine the Encoding entry of any font dictionaries. It also tells
	readers that this file does not use halftones or color rendering, which are specified by the ImageB
	procedure set.
	Explicitly specifying the contents of the ProcSet array may improve performance for some
	PostScript printers when a page is resent multiple times. Readers, however, need not pay attention
	to this entry.*/
	internal class ProcSetObject:PdfObject
	{
		internal ProcSetObject(Document _doc)
		{
			document=_doc;
			isNew = true;
		}
		/**
		 * Do the main writing of data
		 */
		public override void Write(ref PdfStreamWriter _stream)
		{
			// The offset is taken before the header is written, so the cross-reference entry
			// points at "N 0 obj". The generation is always 0. The number is taken on the first
			// write, so the object never overwrites entry 0, the head of the free list.
			if (ObjectNumber == 0)
			{
				Register(document);
			}
			document.SetObjectOffset(ObjectNumber,(int)_stream.Position);
			_stream.WriteLine(string.Format("{0} 0 obj",ObjectNumber));
			// This set is fixed whatever the content uses, and ImageB and ImageI are never listed.
			_stream.WriteLine("[/PDF /Text /ImageC]");
			_stream.WriteLine("endobj");
		}
		public override bool IsModified
		{
			get
			{
				// IsModified only stores the flag; Emit and WriteBody never read it.
				return base.IsModified;
			}
			set
			{
				base.IsModified = value;
			}
		}
		
		public override void Close(ref PdfStreamWriter _stream)
		{
			// A closed object is left untouched, including its written flag.
			if (IsClosed)
			{
				return ;
			}
			// The body is written only for objects created new, as the constructor sets. Otherwise
			// Emit writes nothing but still marks the object written.
			if (isNew)
			{
				Write(ref _stream);
			}
			closed = true;
		}
	}
}
