/*
 * Document base node: root and body as IShortValue, view box, aspect, clip and mask boxes as
 * IUnitPair, title and description as ILongValue, and SetCanvasSize taking unsigned width and
 * height.
 */
namespace SvgEngine.Dom.Svg {
    public interface ISvgDocumentBase : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode, ISvgURIReference, IAttributeSet, IStyleAttribute, ISvgStylable {
        // Methods
        IShortValue GetRootElement();
        IShortValue GetBodyElement();
        IUnitPair GetViewBox();
        IUnitPair GetPreserveAspect();
        IUnitPair GetClipBox();
        IUnitPair GetMaskBox();
        ILongValue GetTitle();
        ILongValue GetDescription();
        void SetCanvasSize(ulong width, ulong height);
    } // ISvgDocumentBase
} // Namespace
