/*
 * Image node: x, y and width as IDoubleValue, source as ILongValue, height and aspect as
 * IShortValue, with styled-node and stylable members.
 */
namespace SvgEngine.Dom.Svg {
    public interface IImageElement : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode, IStyledNode, ISvgStylable {
        // Methods
        IDoubleValue GetImageX();
        IDoubleValue GetImageY();
        ILongValue GetImageSource();
        IDoubleValue GetImageWidth();
        IShortValue GetImageHeight();
        IShortValue GetImageAspect();
    } // IImageElement
} // Namespace
