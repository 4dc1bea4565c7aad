namespace solroRio.DataReports
{
    /// <summary>Kind of a report control.</summary>
    public enum ControlType
    {
        TextBox,
        Label,
        Line,
        Picture,
        CheckBox,
        Shape,
        RichTextField,
        Memo,
        SubReport,
        PageBreak,
        Barcode,
        Chart,
        CrossSectionBox,
        CrossSectionLine
    }

    /// <summary>Kind of a report section, in the order the sections print.</summary>
    public enum SectionType
    {
        ReportHeader,
        PageHeader,
        GroupHeader,
        Detail,
        GroupFooter,
        PageFooter,
        ReportFooter
    }

    /// <summary>Summary a text box computes over its field.</summary>
    public enum AggregateType
    {
        None,
        Sum,
        Avg,
        Count,
        Min,
        Max,
        StdDev,
        StdDevP,
        Var,
        VarP
    }

    /// <summary>Range a running summary keeps accumulating over.</summary>
    public enum SummaryRunning
    {
        None,
        Group,
        All
    }

    public enum LineStyle
    {
        Solid,
        Dash,
        Dot,
        DashDot,
        DashDotDot
    }

    /// <summary>
    /// Line style of one border side. The "Thick" members draw 2 points wide, "ExtraThick" 3.
    /// </summary>
    public enum BorderLineStyle
    {
        None,
        NoBorder,
        Solid,
        Dash,
        Dot,
        DashDot,
        DashDotDot,
        Double,
        ThickSolid,
        ExtraThickSolid,
        ThickDouble,
        ThickDash,
        ThickDot,
        ThickDashDot,
        ThickDashDotDot
    }

    /// <summary>Sides of a cross-section control drawn on one page.</summary>
    public enum BorderSide
    {
        None,
        Top,
        Bottom,
        Both
    }

    /// <summary>Rotation of text; Angle0 is 0.</summary>
    public enum Angle
    {
        Angle0,
        Angle90,
        Angle180,
        Angle270
    }

    public enum PictureAlignment
    {
        TopLeft,
        TopRight,
        Center,
        BottomLeft,
        BottomRight
    }

    public enum SizeMode
    {
        Clip,
        Stretch,
        Zoom,
        AutoSize
    }

    public enum ShapeStyle
    {
        Rectangle,
        Ellipse,
        RoundRectangle
    }

    /// <summary>Whether the layout serializer writes and reads a property.</summary>
    public enum EditMode
    {
        Editable,
        ReadOnly
    }

    public enum ReportUnits
    {
        Inch,
        Centimeter
    }

    public enum ScriptLanguage
    {
        CSharp,
        VB
    }

    public enum PageOrientation
    {
        Portrait,
        Landscape
    }

    public enum PrinterCollate
    {
        Default,
        Collate,
        DontCollate
    }

    public enum PrinterDuplex
    {
        Default,
        Simplex,
        Horizontal,
        Vertical
    }

    /// <summary>Page break a section asks for.</summary>
    public enum NewPage
    {
        None,
        Before,
        After,
        BeforeAfter
    }

    public enum ImageType
    {
        Png,
        Bmp,
        Gif,
        Jpeg,
        Emf,
        Wmf,
        Tiff
    }

    /// <summary>Licence state of a run; PDF15 is licensed.</summary>
    public enum PdfVersion
    {
        PDF14,
        PDF15
    }

    public enum UIStyle
    {
        StyleManagerControlled
    }
}
