/*
 * Adds closed state, colour use and owning document to IPageTemplate.
 */
namespace solroRio.PDFWriter
{
    public interface IFormXObject: IPageTemplate
    {
        bool Closed { get; }       
        
        bool UseColors { get; }
        
        DocumentBase Document { get; }        
    }
}
