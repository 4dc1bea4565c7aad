/*
 * Node interface with a box, units, a count and a scale, and charnum-indexed queries for item,
 * start, length and offset, plus lookup of an index from an ISvgPoint.
 */
using SvgEngine.Dom.Events;

namespace SvgEngine.Dom.Svg {
    public interface IViewportNode : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode, ISvgTests, IAttributeSet, IStyleAttribute, ISvgStylable, IEventTarget {
        // Methods
        IUnitPair GetViewportBox();
        IShortValue GetViewportUnits();
        long GetViewportCount();
        float GetViewportScale();
        /// <summary>
        /// ComputeViewport and SetViewport both take a long start charnum and a long count nchars.
        /// </summary>
        float ComputeViewport(long charnum, long nchars);
        ISvgPoint GetViewportItem(long charnum);
        ISvgPoint GetViewportStart(long charnum);
        ISvgRect GetViewportLength(long charnum);
        float GetViewportOffset(long charnum);
        long IndexOfViewport(ISvgPoint point);
        void SetViewport(long charnum, long nchars);
    } // IViewportNode
} // Namespace
