/*
 * Enumerations for values read from EMF+ metafile records: brush, pen, font, string-format and
 * path options, pixel formats, region node types and rendering settings. Some are plain ordinals
 * compared by equality. Others give each member its own bit, so that one flags word can be tested
 * member by member with a bitwise AND; these include EmfPlusBrushData, EmfPlusPenData,
 * EmfPlusFontStyle and EmfPlusStringFormat.
 */
namespace solroRio.PDFWriter.ToolKit
{
	internal enum BitmapDataType
	{
		Pixel,
		Compressed
	}
	internal enum BrushType
	{
		SolidColor,
		HatchFill,
		TextureFill,
		PathGradient,
		LinearGradient
	}
	internal enum CombineMode
	{
		Replace,
		Intersect,
		Union,
		XOR,
		Exclude,
		Complement
	}
	internal enum CustomLineCapDataType
	{
		Default,
		AdjustableArrow
	}
	internal enum DashedLineCapType
	{
		Flat,
		/// <summary>
		/// Value 1 has no member, so Triangle follows Round as 3.
		/// </summary>
		Round = 2,
		Triangle
	}
	/// <summary>
	/// Each member is a distinct bit; 0x20 is unassigned, so FocusScales is 0x40.
	/// </summary>
	internal enum EmfPlusBrushData
	{
		Path = 1,
		Transform,
		PresetColors = 4,
		BlendFactorsH = 8,
		BlendFactorsV = 0x10,
		FocusScales = 0x40,
		IsGammaCorrected = 0x80,
		DoNotTransform = 0x100
	}
	internal enum EmfPlusCustomLineCapData
	{
		FillPath = 1,
		LinePath
	}
	internal enum EmfPlusDriverStringOptions
	{
		CmapLookup = 1,
		Vertical,
		RealizedAdvance = 4,
		LimitSubpixel = 8
	}
	/// <summary>
	/// No member is 0, so a style with no bits set has no name here.
	/// </summary>
	internal enum EmfPlusFontStyle
	{
		Bold = 1,
		Italic = 2,
		Underline = 4,
		Strikeout = 8
	}
	internal enum EmfPlusPaletteStyle
	{
		HasAlpha = 1,
		GrayScale,
		Halftone = 4
	}
	/// <summary>
	/// One bit per member, from 1 up to 0x1000, so any combination of them fits in one flags word.
	/// </summary>
	internal enum EmfPlusPenData
	{
		Transform = 1,
		StartCap,
		EndCap = 4,
		Join = 8,
		MiterLimit = 0x10,
		LineStyle = 0x20,
		DashedLineCap = 0x40,
		DashedLineOffset = 0x80,
		DashedLine = 0x100,
		NonCenter = 0x200,
		CompoundLine = 0x400,
		CustomStartCap = 0x800,
		CustomEndCap = 0x1000
	}
	internal enum EmfPlusStringFormat
	{
		DirectionRightToLeft = 1,
		DirectionVertical,
		NoFitBlackBox = 4,
		DisplayFormatControl = 0x20,
		NoFontFallback = 0x400,
		MeasureTrailingSpaces = 0x800,
		NoWrap = 0x1000,
		LineLimit = 0x2000,
		NoClip = 0x4000
	}
	internal enum FilterType
	{
		None,
		Point,
		Linear,
		Triangle,
		Box,
		/// <summary>
		/// The value 5 is unassigned, which is why the last two members are numbered explicitly.
		/// </summary>
		PyramidalQuad = 6,
		GaussianQuad = 7
	}
	internal enum GraphicsVersion
	{
		/// <summary>
		/// Numbering starts at 1, so a zero value matches no version.
		/// </summary>
		GraphicsVersion1 = 1,
		GraphicsVersion1_1
	}
	internal enum ImageDataType
	{
		Unknown,
		Bitmap,
		Metafile = 2
	}
	internal enum LineJoinType
	{
		Miter,
		Bevel,
		Round,
		MiterClipped
	}
	internal enum LineStyle
	{
		Solid,
		Dash,
		Dot,
		DashDot,
		DashDotDot,
		Custom
	}
	internal enum MetafileDataType
	{
		/// <summary>
		/// Numbering starts at 1, so a zeroed field matches no member.
		/// </summary>
		Wmf = 1,
		WmfPlaceable,
		Emf,
		EmfPlusOnly,
		EmfPlusDual
	}
	internal enum PathPointType
	{
		Start,
		Line,
		Bezier = 3
	}
	/// <summary>
	/// These values overlap PathPointType's (DashMode and Line are both 1), so a point's type and
	/// its flags can only be told apart if they are kept in separate fields or bit ranges.
	/// </summary>
	internal enum PathPointTypeFlag
	{
		DashMode = 1,
		PathMarker,
		CloseSubpath = 8
	}
	internal enum PenAlignment
	{
		Center,
		Inset,
		Left,
		Outset,
		Right
	}
	internal enum PixelFormat
	{
		Undefined = 0,
		PF_1bppIndexed = 0x30101,
		PF_4bppIndexed = 0x30402,
		PF_8bppIndexed = 0x30803,
		PF_16bppGrayScale = 0x101004,
		PF_16bppRGB555 = 0x21005,
		PF_16bppRGB565 = 0x21006,
		PF_16bppARGB1555 = 0x61007,
		PF_24bppRGB = 0x21808,
		PF_32bppRGB = 0x22009,
		PF_32bppARGB = 0x26200A,
		PF_32bppPARGB = 0xE200B,
		PF_48bppRGB = 0x10300C,
		PF_64bppARGB = 0x34400D,
		PF_64bppPARGB = 0x1A400E
	}
	/// <summary>
	/// Combining operators take 1 to 5 and leaf node types start at 0x10000000 (268435456), so the
	/// two groups never collide.
	/// </summary>
	internal enum RegionNodeDataType
	{
		And = 1,
		Or,
		Xor,
		Exclude,
		Complement,
		Rect = 268435456,
		Path,
		Empty,
		Infinite
	}
	internal enum SmoothingMode
	{
		Default,
		HighSpeed,
		HighQuality,
		None,
		AntiAlias8x4,
		AntiAlias8x8
	}
	internal enum StringAlignment
	{
		Near,
		Center,
		Far
	}
	internal enum StringTrimming
	{
		None,
		Character,
		Word,
		EllipsisCharacter,
		EllipsisWord,
		EllipsisPath
	}
	internal enum TextRenderingHint
	{
		SystemDefault,
		SingleBitPerPixelGridFit,
		SingleBitPerPixel,
		AntialiasGridFit,
		Antialias,
		ClearTypeGridFit
	}
	internal enum WindingRule
	{
		EvenOdd,
		NonZero
	}
}
