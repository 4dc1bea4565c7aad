/*
 * Text node: paint string, font family as IShortValue, and font size and letter spacing as
 * IDoubleValue, with styled-node members.
 */
namespace SvgEngine.Dom.Svg {
    public interface ITextElement : INode, SvgEngine.Dom.INodeBase, SvgEngine.Dom.IElement, SvgEngine.Dom.IElementBase, SvgEngine.Dom.INode, IStyledNode, ISvgStylable {
        // Methods
        IStringValue GetTextPaint();
        IShortValue GetFontFamily();
        IDoubleValue GetFontSize();
        IDoubleValue GetLetterSpacing();
    } // ITextElement
} // Namespace
