/*
 * Bundles an object reference with the current page and the page tree, so the three can be passed
 * around as one value.
 */
namespace solroRio.PDFWriter
{
	internal class PageContext
	{
		internal Pages PageTree;

		internal Page CurrentPage;

		internal PdfObjectReference Reference;

		internal PageContext(PdfObjectReference reference, Page currentPage, Pages pageTree)
		{
			this.Reference = reference;
			this.CurrentPage = currentPage;
			this.PageTree = pageTree;
		}
	}
}
