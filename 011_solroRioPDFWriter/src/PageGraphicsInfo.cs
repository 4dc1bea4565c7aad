using System.Drawing;
using solroRio.PDFWriter.Element;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// One graphic found in a page's content stream (path, text, image, inline image or form),
    /// with the hashes the page comparer matches it by and the result of that match.
    /// MatchKey hashes what is drawn (the text, the image parameters), ContentHash hashes where it
    /// is drawn (the vertices), FormatHash the style (font and text state, or the stroke and fill).
    /// A zero hash means "nothing to compare".
    /// </summary>
    public abstract class PageGraphicsInfo
    {
        /// <summary>
        /// The graphics state in force when the graphic was drawn.
        /// </summary>
        internal GraphicsState GraphicsState;

        internal CompareState State;

        internal CompareDetail Detail;

        /// <summary>
        /// The content stream the graphic's bytes are in; -1 when the graphic has no place in the
        /// streams (its bytes are not rewritten).
        /// </summary>
        internal int StreamIndex = -1;

        /// <summary>
        /// The offsets of the first operand and of the end of the operator in that stream.
        /// </summary>
        internal int StartOffset;

        internal int EndOffset;

        internal PageGraphicsInfo(GraphicsState state)
        {
            this.GraphicsState = state;
            this.State = CompareState.None;
            this.Detail = CompareDetail.None;
        }

        internal abstract GraphicsKind Kind { get; }

        /// <summary>
        /// The corners of the graphic on the page, in top-based page coordinates.
        /// </summary>
        internal virtual PointF[] Vertices
        {
            get { return null; }
        }

        internal virtual int ContentHash
        {
            get { return 0; }
            set { }
        }

        internal virtual int MatchKey
        {
            get { return 0; }
            set { }
        }

        internal virtual int FormatHash
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// Mixes the value of a name, number or boolean entry into the hash; an array adds its
        /// items' values. Other entries and missing ones leave the hash as it is.
        /// </summary>
        internal static int HashEntry(int hash, PdfData data)
        {
            if (data == null)
            {
                return hash;
            }
            if (data.DataType == PdfDataType.Array)
            {
                PdfArray array = (PdfArray)data;
                if (array.Items != null)
                {
                    for (int i = 0; i < array.Items.Count; i++)
                    {
                        hash = HashEntry(hash, array.Items[i]);
                    }
                }
                return hash;
            }
            if ((data.DataType == PdfDataType.Name || data.DataType == PdfDataType.Number || data.DataType == PdfDataType.Bool)
                && data.RawData != null)
            {
                hash = hash * 13 + data.RawData.GetHashCode();
            }
            return hash;
        }

        /// <summary>
        /// The vertices hash starts from 27 and mixes in each vertex; null vertices give 0.
        /// </summary>
        internal static int HashVertices(PointF[] vertices)
        {
            if (vertices == null)
            {
                return 0;
            }
            int hash = 27;
            for (int i = 0; i < vertices.Length; i++)
            {
                hash = hash * 13 + vertices[i].GetHashCode();
            }
            return hash;
        }
    }

    /// <summary>
    /// An image XObject painted by Do.
    /// </summary>
    public class PageImageInfo : PageGraphicsInfo
    {
        private int verticesHash;
        private int contentHash;
        private PointF[] vertices;
        internal PdfObject Image;

        internal PageImageInfo(PdfObject image, GraphicsState gstate, PointF[] vertex)
            : base(gstate)
        {
            this.Image = image;
            this.vertices = vertex;
        }

        internal override GraphicsKind Kind
        {
            get { return GraphicsKind.Unknown; }
        }

        internal override PointF[] Vertices
        {
            get { return this.vertices; }
        }

        internal override int ContentHash
        {
            get { return this.verticesHash; }
            set { this.verticesHash = value; }
        }

        internal override int MatchKey
        {
            get { return this.contentHash; }
            set { this.contentHash = value; }
        }

        /// <summary>
        /// The content hash covers the image parameters and the stream length; an image without
        /// Width or Height keeps a zero hash and is left out by the caller.
        /// </summary>
        internal static void ComputeHash(PageImageInfo info)
        {
            PdfObject image = info.Image;
            if (image == null)
            {
                return;
            }
            PdfData width = image.GetDictionaryItem("Width");
            PdfData height = image.GetDictionaryItem("Height");
            if (width == null || width.RawData == null || height == null || height.RawData == null)
            {
                return;
            }
            int hash = 27;
            hash = hash * 13 + width.RawData.GetHashCode();
            hash = hash * 13 + height.RawData.GetHashCode();
            hash = HashEntry(hash, image.GetDictionaryItem("ColorSpace"));
            hash = HashEntry(hash, image.GetDictionaryItem("BitsPerComponent"));
            hash = HashEntry(hash, image.GetDictionaryItem("Intent"));
            hash = HashEntry(hash, image.GetDictionaryItem("ImageMask"));
            hash = HashEntry(hash, image.GetDictionaryItem("Decode"));
            hash = HashEntry(hash, image.GetDictionaryItem("Filter"));
            hash = HashEntry(hash, image.GetDictionaryItem("Length"));
            info.MatchKey = hash;
            if (info.Vertices != null)
            {
                info.ContentHash = HashVertices(info.Vertices);
            }
        }
    }

    /// <summary>
    /// A form XObject painted by Do.
    /// </summary>
    public class PageXObjectInfo : PageGraphicsInfo
    {
        private int verticesHash;
        private int contentHash;
        private PointF[] vertices;
        internal PdfObject Form;

        internal PageXObjectInfo(PdfObject form, GraphicsState gstate, PointF[] vertex)
            : base(gstate)
        {
            this.Form = form;
            this.vertices = vertex;
        }

        internal override GraphicsKind Kind
        {
            get { return GraphicsKind.XObject; }
        }

        internal override PointF[] Vertices
        {
            get { return this.vertices; }
        }

        internal override int ContentHash
        {
            get { return this.verticesHash; }
            set { this.verticesHash = value; }
        }

        internal override int MatchKey
        {
            get { return this.contentHash; }
            set { this.contentHash = value; }
        }

        /// <summary>
        /// The content hash covers the form's box, matrix, stream filter and length; a form
        /// without a BBox keeps a zero hash.
        /// </summary>
        internal static void ComputeHash(PageXObjectInfo info)
        {
            PdfObject form = info.Form;
            if (form == null)
            {
                return;
            }
            PdfData box = form.GetDictionaryItem("BBox");
            if (box == null)
            {
                return;
            }
            int hash = HashEntry(27, box);
            hash = HashEntry(hash, form.GetDictionaryItem("Matrix"));
            hash = HashEntry(hash, form.GetDictionaryItem("Filter"));
            hash = HashEntry(hash, form.GetDictionaryItem("Length"));
            info.MatchKey = hash;
            if (info.Vertices != null)
            {
                info.ContentHash = HashVertices(info.Vertices);
            }
        }
    }
}
