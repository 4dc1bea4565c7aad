/*
 * Root node over IViewportNode and URI references, adding a box as IUnitPair and units and style
 * as IShortValue.
 */
using SvgEngine.Dom.Events;

namespace SvgEngine.Dom.Svg {
    public interface IRootNode : ISvgURIReference, IViewportNode, INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode, ISvgTests, IAttributeSet, IStyleAttribute, ISvgStylable, IEventTarget {
        // Methods
        IUnitPair GetRootBox();
        IShortValue GetRootUnits();
        IShortValue GetRootStyle();
    } // IRootNode
} // Namespace
