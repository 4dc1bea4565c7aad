/*
 * Same list shape as IMatrixOps but holding IScalarValue items: count, reset, initialize, indexed
 * get, insert, replace, remove, append and string parsing. IEndpointPair and IStyleSource return
 * this type.
 */
namespace SvgEngine.Dom.Svg {
    public interface IMatrixTransform {
        // Methods
        uint GetMatrixOrder();
        void ResetMatrix();
        IScalarValue Initialize(IScalarValue newItem);
        IScalarValue GetItem(uint index);
        IScalarValue InsertItemBefore(IScalarValue newItem, uint index);
        IScalarValue ReplaceItem(IScalarValue newItem, uint index);
        IScalarValue RemoveItem(uint index);
        IScalarValue AppendItem(IScalarValue newItem);
        void ParseTransform(string value);
    } // IMatrixTransform
} // Namespace
