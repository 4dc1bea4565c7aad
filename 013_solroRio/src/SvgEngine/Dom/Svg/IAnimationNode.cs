/*
 * Node interface adding four IUnitPair getters for from, to, by and values on top of the shared
 * node, test, style, transform, document-node and event interfaces.
 */
using SvgEngine.Dom.Events;

namespace SvgEngine.Dom.Svg {
    public interface IAnimationNode : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode, ISvgTests, IAttributeSet, IStyleAttribute, ISvgStylable, ISvgTransformable, IDocumentNodes, IEventTarget {
        // Methods
        IUnitPair GetAnimFrom();
        IUnitPair GetAnimTo();
        IUnitPair GetAnimBy();
        IUnitPair GetAnimValues();
    } // IAnimationNode
} // Namespace
