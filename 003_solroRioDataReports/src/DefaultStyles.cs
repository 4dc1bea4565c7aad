/*
 * Holds sixteen default settings, one per field, and the constructor sets each to the member a of
 * that field's enum type. The type of each field, not its name, decides which enum it holds;
 * FillDefault, for example, is a GeometryFlags and DashDefault is a BarcodeFlags.
 */
namespace solroRio.DataReports
{
    internal class DefaultStyles
    {
        internal GeometryFlags FillDefault;
        internal ShapeLineDefaultType LineDefault;
        internal ColorFlags StrokeDefault;
        internal LineStyleFlags OpacityDefault;
        internal LineElementFlags RadiusDefault;
        internal PictureFlags AngleDefault;
        internal ShapeFlags WidthDefault;
        internal BoundsFlags HeightDefault;
        internal ShapeShadowDefaultType ShadowDefault;
        internal ShapeGradientDefaultType GradientDefault;
        internal BarcodeFlags DashDefault;
        internal BarcodeTextFlags CornerDefault;
        internal CaptionFlags StyleDefault;
        internal ShapeAlignDefaultType AlignDefault;
        internal ImageFlags VisibleDefault;
        internal BorderFlags ExtraDefault;
        /// <summary>
        /// Nothing else is configured here, so every new instance starts from the same sixteen
        /// values. Any change must be made per field, using the enum type that field declares.
        /// </summary>
        internal DefaultStyles()
        {
            FillDefault = GeometryFlags.a;
            LineDefault = ShapeLineDefaultType.a;
            StrokeDefault = ColorFlags.a;
            OpacityDefault = LineStyleFlags.a;
            RadiusDefault = LineElementFlags.a;
            AngleDefault = PictureFlags.a;
            WidthDefault = ShapeFlags.a;
            HeightDefault = BoundsFlags.a;
            ShadowDefault = ShapeShadowDefaultType.a;
            GradientDefault = ShapeGradientDefaultType.a;
            DashDefault = BarcodeFlags.a;
            CornerDefault = BarcodeTextFlags.a;
            StyleDefault = CaptionFlags.a;
            AlignDefault = ShapeAlignDefaultType.a;
            VisibleDefault = ImageFlags.a;
            ExtraDefault = BorderFlags.a;
        }
    }
}
