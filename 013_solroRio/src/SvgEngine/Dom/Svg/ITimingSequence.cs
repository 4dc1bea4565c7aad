/*
 * A list of IElementNamed items addressed by int index: count, reset, initialize, get, insert
 * before, replace, remove and append; IColorStops hands out four of these.
 */
namespace SvgEngine.Dom.Svg {
    public interface ITimingSequence {
        // Methods
        int GetSequenceCount();
        void Reset();
        IElementNamed Initialize(IElementNamed newItem);
        IElementNamed GetItem(int index);
        IElementNamed InsertItemBefore(IElementNamed newItem, int index);
        IElementNamed ReplaceItem(IElementNamed newItem, int index);
        IElementNamed RemoveItem(int index);
        IElementNamed AppendItem(IElementNamed newItem);
    } // ITimingSequence
} // Namespace
