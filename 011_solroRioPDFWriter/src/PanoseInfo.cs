namespace solroRio.PDFWriter
{
    /// <summary>
    /// The ten PANOSE classification bytes of an OS/2 table, in their file order FamilyType .. XHeight. (The
    /// ToolKit's Panose reads the same ten values from an EMF record and stays there.)
    /// </summary>
    internal class PanoseInfo
    {
        internal byte FamilyType;
        internal byte SerifStyle;
        internal byte Weight;
        internal byte Proportion;
        internal byte Contrast;
        internal byte StrokeVariation;
        internal byte ArmStyle;
        internal byte Letterform;
        internal byte Midline;
        internal byte XHeight;
    }
}
