using System;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// The result of comparing one graphic with the other page. None means no partner was found:
    /// the comparer reports it as Deleted on the left page and Added on the right one.
    /// </summary>
    public enum CompareState
    {
        None,
        Equal,
        Modified,
        Added,
        Deleted,
        SkipSpace
    }

    /// <summary>
    /// What differs in a Modified graphic: Format when only the text format or path style differs.
    /// </summary>
    public enum CompareDetail
    {
        None,
        Format
    }

    /// <summary>
    /// Which graphics the comparer recolours in the output: flags that combine, All for every kind.
    /// </summary>
    [Flags]
    public enum CompareColorCode
    {
        None = 0,
        Text = 1,
        PathStroke = 2,
        PathFill = 4,
        All = Text | PathStroke | PathFill
    }

    /// <summary>
    /// The kind of a graphic found in a page's content; Unknown is an image XObject.
    /// </summary>
    public enum GraphicsKind
    {
        Unknown,
        Path,
        Text2,
        InlineImage,
        XObject
    }

    /// <summary>
    /// The shape of one path construction operation (m, l, c, v, y, re, h).
    /// </summary>
    internal enum SegmentShape
    {
        None2,
        Move,
        Line2,
        Curve,
        CurveV,
        CurveY,
        Rectangle2,
        Context
    }

    /// <summary>
    /// The kind of a content source of the text layout: a text run, a line break or a paragraph start.
    /// </summary>
    internal enum SegmentKind
    {
        Text,
        LineBreak,
        Paragraph
    }

    /// <summary>
    /// The clipping operator of a path: b for W (non-zero winding), c for W* (even-odd).
    /// </summary>
    internal enum ClipRule
    {
        None2,
        b,
        c
    }

    /// <summary>
    /// The path painting operators: S, s, f, F, f*, B, B*, b, b* and n.
    /// </summary>
    internal enum PaintOperator
    {
        None2,
        Stroke2,
        CloseStroke,
        Fill2,
        FillLegacy,
        EvenOddFill,
        FillStroke,
        EvenOddFillStroke,
        CloseFillStroke,
        CloseEvenOddFillStroke,
        EndPath
    }
}
