/*
 * Document-level node exposing width, height, position, paint, style and children through
 * IUnitPair, IShortValue and ISvgAnimatedAngle getters, plus Initialize and a Load taking an
 * ISvgAngle, with attribute, style and path-source members.
 */
namespace SvgEngine.Dom.Svg {
    public interface IDocumentElement : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode, IAttributeSet, IStyleAttribute, ISvgStylable, IPathSource {
        // Methods
        IUnitPair GetDocWidth();
        IUnitPair GetDocHeight();
        IShortValue GetDocPaint();
        IUnitPair GetDocX();
        IUnitPair GetDocY();
        IShortValue GetDocStyle();
        ISvgAnimatedAngle GetDocChildren();
        void Initialize();
        void Load(ISvgAngle angle);
    } // IDocumentElement
} // Namespace
