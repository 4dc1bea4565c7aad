/*
 * Exposes a ulong mask with a clear operation, plus item and nextItem lookups overloaded by object
 * key, ulong index or both, all returning object.
 */
namespace SvgEngine.Dom.Svg {
    public interface IBitMaskOps {
        // Methods
        ulong GetBitMask();
        void ClearBits();
        object item(object key);
        object item(ulong index);
        object item(object key, ulong index);
        object nextItem(object key, ulong index);
        object nextItem(ulong index);
        object nextItem(object key);
    } // IBitMaskOps
} // Namespace
