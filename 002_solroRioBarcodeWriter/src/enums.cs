#region Using directives

using System;

#endregion

namespace solroRio.BarcodeWriter
{
    /// <summary>
    /// Specifies the type of barcode.
    /// </summary>
    public enum BarCodeType
    {
        /// <summary>
        /// BAR Code Symbology
        /// </summary>
        Codabar, 
        /// <summary>
        /// BAR Code Symbology
        /// </summary>
        Code11, 
        /// <summary>
        /// BAR Code Symbology
        /// </summary>
        Code128, 
        /// <summary>
        /// BAR Code Symbology
        /// </summary>
        Code39,
        /// <summary>
        /// BAR Code Symbology
        /// </summary>
        Code39Extended,
        /// <summary>
        /// BAR Code Symbology
        /// </summary>
        Code93,
        /// <summary>
        /// BAR Code Symbology
        /// </summary>
        Code93Extended,
        /// <summary>
        /// BAR Code Symbology
        /// </summary>
        EAN128,
        /// <summary>
        /// BAR Code Symbology
        /// </summary>
        EAN13,
        /// <summary>
        /// BAR Code Symbology
        /// </summary>
        EAN8,
        /// <summary>
        /// BAR Code Symbology
        /// </summary>
        Industrial2of5,
        /// <summary>
        /// BAR Code Symbology
        /// </summary>
        Interleaved2of5,
        /// <summary>
        /// BAR Code Symbology
        /// </summary>
        Matrix2of5,
        /// <summary>
        /// BAR Code Symbology
        /// </summary>
        MSI,
        /// <summary>
        /// BAR Code Symbology
        /// </summary>
        PostNet,
        /// <summary>
        /// BAR Code Symbology
        /// </summary>
        UPCA,
        /// <summary>
        /// BAR Code Symbology
        /// </summary>
        UPCE

    }

    /// <summary>
    /// Specifies text alignment for barcode.
    /// </summary>
    public enum TextAlignment
    {
        /// <summary>
        /// Specifies left alignment
        /// </summary>
        Left,       
        /// <summary>
        /// Specifies center alignment
        /// </summary>
        Center,
        /// <summary>
        /// Specifies right alignment
        /// </summary>
        Right
    }

    /// <summary>
    /// Specifies quality of image object.
    /// </summary>
    public enum ImageQuality
    {
        /// <summary>
        /// Default method
        /// </summary>
        Default, 
        /// <summary>
        /// Anti alias
        /// </summary>
        AntiAlias 
    }



    /// <summary>
    /// Determine where the caption text is showing
    /// </summary>
    public enum CaptionType
    {
        /// <summary>
        /// No caption text
        /// </summary>
        None,
        /// <summary>
        /// Only output the top string
        /// </summary>
        Top,
        /// <summary>
        /// Only output the bottom string
        /// </summary>
        Bottom,
        /// <summary>
        /// Output the top  and the bottom text
        /// </summary>
        TopAndBottom
    }

    /// <summary>
    /// Determine the border style
    /// </summary>
    public enum BorderStyle
    {
        /// <summary>
        /// No border is specified.
        /// </summary>
        None,
        /// <summary>
        /// Solid line
        /// </summary>
        Solid,
        /// <summary>
        /// Dash
        /// </summary>
        Dash,
        /// <summary>
        /// Dot
        /// </summary>
        Dot,
        /// <summary>
        /// Repeating pattern of dash followed by a dot.
        /// </summary>
        DashDot,
        /// <summary>
        /// Repeating pattern of dash followed by two dots.
        /// </summary>
        DashDotDot
    }

    /// <summary>
    /// Specifies the orientation of a barcode.
    /// </summary>
    public enum Orientation
    {
        /// <summary>
        /// Specifies the orientation of a barcode at 0 degree.
        /// </summary>
        Angle0,
        /// <summary>
        /// Specifies the orientation of a barcode at 90 degree.
        /// </summary>
        Angle90,
        /// <summary>
        /// Specifies the orientation of a barcode at 180 degree.
        /// </summary>
        Angle180,
        /// <summary>
        /// Specifies the orientation of a barcode at 270 degree.
        /// </summary>
        Angle270
    }

    /// <summary>
    /// Start and stop character pair for Codabar
    /// </summary>
    public enum CodaBarStartStopPair
    {
        /// <summary>
        /// No bar
        /// </summary>
        None,       
        /// <summary>
        /// Start with AA and Stop with AA
        /// </summary>
        AA,       
        /// <summary>
        /// Start with BB and Stop with BB
        /// </summary>
        BB,         
        /// <summary>
        /// Start with CC and Stop with CC
        /// </summary>
        CC,         
        /// <summary>
        /// Start with DD and Stop with DD
        /// </summary>
        DD
    }

    /// <summary>
    /// Type of checksum for Code 11.
    /// </summary>
    public enum Code11CheckSum
    {
        /// <summary>
        /// No checksum.
        /// </summary>
        None,
        /// <summary>
        /// Standard checksum.
        /// </summary>
        UseOnly_C,
        /// <summary>
        /// Use double checksum.
        /// </summary>
        UseBoth_CandK
    }

    /// <summary>
    /// checksum algorithm for MSI
    /// </summary>
    public enum MSICheckSum
    {
        /// <summary>
        /// No checksum.
        /// </summary>
        None,       
        /// <summary>
        /// Standard checksum.
        /// </summary>
        Modulo10, 
        /// <summary>
        /// Use double checksum.
        /// </summary>
        DoubleModulo10 
    }


    /// <summary>
    /// Specified whether suppliment symbol exist for UPCA, UPCE, EAN13 or EAN8
    /// </summary>
    public enum UPCSupplement
    {
        /// <summary>
        /// No supplement
        /// </summary>
        None,   
        /// <summary>
        /// 2-Digit Supplement
        /// </summary>
        Supplement_2_Digit,     
        /// <summary>
        /// 5 - Digit Supplement
        /// </summary>
        Supplement_5_Digit    
    }

}
