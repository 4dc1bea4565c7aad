/*
 * A list of ITransformNode items addressed by uint index: count, get, insert before, replace,
 * remove and append, plus Initialize, Invert and parsing from a string. IPointPair returns two of
 * these.
 */
namespace SvgEngine.Dom.Svg {
    public interface IMatrixOps {
        // Methods
        uint GetMatrixSize();
        void Invert();
        ITransformNode Initialize(ITransformNode newItem);
        ITransformNode GetItem(uint index);
        ITransformNode InsertItemBefore(ITransformNode newItem, uint index);
        ITransformNode ReplaceItem(ITransformNode newItem, uint index);
        ITransformNode RemoveItem(uint index);
        ITransformNode AppendItem(ITransformNode newItem);
        void ParseMatrix(string value);
    } // IMatrixOps
} // Namespace
