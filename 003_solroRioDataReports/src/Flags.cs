/*
 * Declares the change-flag sets, one enum per group of control properties, all internal and based
 * on int. Every nonzero member is a distinct power of two within its enum, so several changes
 * combine with | and are tested with &. Because each zero member a is the empty set,
 * Enum.HasFlag(a) is true for any value, so a test for a change must use a nonzero member.
 */
using System;

namespace solroRio.DataReports
{
    // Change flags of a control wrapper (DefaultStyles): a bit is set while the design-time value
    // differs from the value the run started with; member a means nothing changed.

    [Flags]
    internal enum GeometryFlags : int
    {
        /// <summary>
        /// Top, Left, Width and Height each own one bit, so a move plus a resize gives 1|2|4|8 =
        /// 15.
        /// </summary>
        a = 0,
        Top = 1,
        Left = 2,
        Width = 4,
        Height = 8
    }

    [Flags]
    internal enum ColorFlags : int
    {
        a = 0,
        Foreground = 1,
        Background = 2
    }

    [Flags]
    internal enum LineStyleFlags : int
    {
        a = 0,
        Style = 1,
        Color = 2,
        Weight = 4
    }

    [Flags]
    internal enum LineElementFlags : int
    {
        a = 0,
        X1 = 1,
        Y1 = 2,
        X2 = 4,
        Y2 = 8
    }

    [Flags]
    internal enum PictureFlags : int
    {
        a = 0,
        Color = 1,
        Alignment = 2,
        SizeMode = 4
    }

    [Flags]
    internal enum ShapeFlags : int
    {
        a = 0,
        LineStyle = 1,
        LineColor = 2,
        LineWeight = 4,
        Style = 8
    }

    [Flags]
    internal enum BorderFlags : int
    {
        a = 0,
        LineStyle = 1,
        LineColor = 2,
        LineWeight = 4
    }

    [Flags]
    internal enum BoundsFlags : int
    {
        a = 0,
        Box = 1,
        TextBox = 2,
        Text = 4
    }

    [Flags]
    internal enum ImageFlags : int
    {
        a = 0,
        Left = 1,
        Top = 2,
        Right = 4,
        Bottom = 8
    }

    [Flags]
    internal enum BarcodeFlags : int
    {
        a = 0,
        AutoSize = 1,
        BarcodeType = 2,
        Orientation = 4,
        Unit = 8,
        DpiX = 16,
        /// <summary>
        /// DpiY at 32 is this set's highest bit; a new member would take 64.
        /// </summary>
        DpiY = 32
    }

    [Flags]
    internal enum BarcodeTextFlags : int
    {
        a = 0,
        Alignment = 1,
        Font = 2,
        Space = 4,
        Type = 8
    }

    [Flags]
    internal enum CaptionFlags : int
    {
        a = 0,
        Alignment = 1,
        AsSymbol = 2,
        Font = 4,
        Space = 8,
        Visible = 16
    }

    [Flags]
    internal enum ShapeLineDefaultType : int
    {
        a = 0,
        Font = 1,
        Text = 2,
        Alignment = 4,
        WordWrap = 8,
        RightToLeft = 16
    }

    [Flags]
    internal enum ShapeGradientDefaultType : int
    {
        a = 0,
        BarHeight = 1,
        Module = 2,
        EnableCheckSum = 4,
        WideNarrowRatio = 8,
        StartStopPair = 16,
        Fnc1Substitute = 32,
        MsiCheckSum = 64,
        /// <summary>
        /// The highest bit here is 128, so these eight bits fill exactly the low byte of the int.
        /// </summary>
        Code11CheckSum = 128
    }

    [Flags]
    internal enum ShapeAlignDefaultType : int
    {
        a = 0,
        Supplement = 1,
        SupplementText = 2,
        LeftPad = 4
    }

    [Flags]
    internal enum ShapeShadowDefaultType : int
    {
        /// <summary>
        /// Only the empty member exists, so a value of this type cannot record a change.
        /// </summary>
        a = 0
    }
}
