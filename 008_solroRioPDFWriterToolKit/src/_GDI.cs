/*
 * Holds GDI numeric constants and small parsers for structures embedded in metafile records. Most
 * parser types have an empty constructor and one taking an EmfReader that reads fields strictly in
 * stream order, leaving the reader just past the bytes consumed. GradientFillRecord builds the
 * gradient vertex and element types, and ExtSelectClipRgnRecord builds ClipRegion. The text and
 * pen types fill fields inherited from TextRun, PenObject and BrushObject. Padding and unused
 * values are read and dropped so later reads stay aligned.
 */
using System.Text;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Drawing2D;


using solroRio.PDFWriter;

namespace solroRio.PDFWriter.ToolKit {
    class GdiConstants {
        public const int UNITS_PER_PIXEL = 1;
        public const int TWIPS = 20;

        /// <summary>
        /// The three gradient modes; GradientFillRecord tests only for 2, the triangle mode, and
        /// parses every other mode as rectangles.
        /// </summary>
        public const int GRADIENT_FILL_RECT_H = 0x00000000;
        public const int GRADIENT_FILL_RECT_V = 0x00000001;
        public const int GRADIENT_FILL_TRIANGLE = 0x00000002;
        public const int SRCCOPY = 0x00CC0020;          /* dest = source                   */

        public const int ICM_OFF = 1;
        public const int ICM_ON = 2;
        public const int ICM_QUERY = 3;
        public const int ICM_DONE_OUTSIDEDC = 4;
        public const int FW_DONTCARE = 0;
        public const int FW_THIN = 100;
        public const int FW_EXTRALIGHT = 200;
        public const int FW_LIGHT = 300;
        public const int FW_NORMAL = 400;
        public const int FW_MEDIUM = 500;
        public const int FW_SEMIBOLD = 600;
        public const int FW_BOLD = 700;
        public const int FW_EXTRABOLD = 800;
        public const int FW_HEAVY = 900;
        public const int PAN_ANY = 0;
        public const int PAN_NO_FIT = 1;
        public const int ETO_OPAQUE = 0x0002;
        public const int ETO_CLIPPED = 0x0004;
        public const int ETO_GLYPH_INDEX = 0x0010;
        public const int ETO_RTLREADING = 0x0080;
        public const int ETO_NUMERICSLOCAL = 0x0400;
        public const int ETO_NUMERICSLATIN = 0x0800;
        public const int ETO_IGNORELANGUAGE = 0x1000;
        public const int ETO_PDY = 0x2000;
        public const int GM_COMPATIBLE = 1;
        public const int GM_ADVANCED = 2;
        public const int FLOODFILLBORDER = 0;
        public const int FLOODFILLSURFACE = 1;
        public const int BLACKONWHITE = 1;
        public const int WHITEONBLACK = 2;
        public const int COLORONCOLOR = 3;
        public const int HALFTONE = 4;
        public const int STRETCH_ANDSCANS = 1;
        public const int STRETCH_ORSCANS = 2;
        public const int STRETCH_DELETESCANS = 3;
        public const int STRETCH_HALFTONE = 4;
        public const int R2_BLACK = 1;
        public const int R2_NOTMERGEPEN = 2;
        public const int R2_MASKNOTPEN = 3;
        public const int R2_NOTCOPYPEN = 4;
        public const int R2_MASKPENNOT = 5;
        public const int R2_NOT = 6;
        public const int R2_XORPEN = 7;
        public const int R2_NOTMASKPEN = 8;
        public const int R2_MASKPEN = 9;
        public const int R2_NOTXORPEN = 10;
        public const int R2_NOP = 11;
        public const int R2_MERGENOTPEN = 12;
        public const int R2_COPYPEN = 13;
        public const int R2_MERGEPENNOT = 14;
        public const int R2_MERGEPEN = 15;
        public const int R2_WHITE = 16;
        public const int ALTERNATE = 1;
        public const int WINDING = 2;
        public const int TA_BASELINE = 24;
        public const int TA_BOTTOM = 8;
        public const int TA_TOP = 0;
        public const int TA_CENTER = 6;
        public const int TA_LEFT = 0;
        public const int TA_RIGHT = 2;
        public const int TA_NOUPDATECP = 0;
        public const int TA_RTLREADING = 256;
        public const int TA_UPDATECP = 1;
        public const int MM_TEXT = 1;
        public const int MM_LOMETRIC = 2;
        public const int MM_HIMETRIC = 3;
        public const int MM_LOENGLISH = 4;
        public const int MM_HIENGLISH = 5;
        public const int MM_TWIPS = 6;
        public const int MM_ISOTROPIC = 7;
        public const int MM_ANISOTROPIC = 8;
        public const int AD_COUNTERCLOCKWISE = 1;
        public const int AD_CLOCKWISE = 2;
        public const int RGN_AND = 1;
        public const int RGN_OR = 2;
        public const int RGN_XOR = 3;
        public const int RGN_DIFF = 4;
        public const int RGN_COPY = 5;
        /// <summary>
        /// RGN_MIN and RGN_MAX alias the first and last combine modes, so a range check over 1 to 5
        /// can use names.
        /// </summary>
        public const int RGN_MIN = RGN_AND;
        public const int RGN_MAX = RGN_COPY;

        public const int BKG_TRANSPARENT = 1;
        public const int BKG_OPAQUE = 2;


        /// <summary>
        /// Point-type values for the PolyDraw type bytes. PT_MOVETO is 6, which sets both the
        /// LINETO and BEZIERTO bits, so a type has to be compared as a whole after masking off
        /// PT_CLOSEFIGURE rather than tested bit by bit.
        /// </summary>
        public const int PT_CLOSEFIGURE = 0x01;
        public const int PT_LINETO = 0x02;
        public const int PT_BEZIERTO = 0x04;
        public const int PT_MOVETO = 0x06;

        public const int MWT_IDENTITY = 0x01;        // M11 = M22 = 1, M12 = M21 = 0
        public const int MWT_LEFTMULTIPLY = 0x02;        // M' = M(xform), Pout = M'Pin
        public const int MWT_RIGHTMULTIPLY = 0x03;        // M' = (xform)M, Pout = MPin

        public const int BI_RGB = 0;
        public const int BI_RLE8 = 1;
        public const int BI_RLE4 = 2;
        public const int BI_BITFIELDS = 3;
        public const int BI_JPEG = 4;
        public const int BI_PNG = 5;

        public const int BS_SOLID = 0;
        public const int BS_NULL = 1;
        public const int BS_HATCHED = 2;
        public const int BS_PATTERN = 3;
        public const int BS_INDEXED = 4;
        public const int BS_DIBPATTERN = 5;
        public const int BS_DIBPATTERNPT = 6;
        public const int BS_PATTERN8X8 = 7;
        public const int BS_DIBPATTERN8X8 = 8;
        public const int BS_MONOPATTERN = 9;
        /// <summary>
        /// Alias, so both names map to 1.
        /// </summary>
        public const int BS_HOLLOW = BS_NULL;

        public const int DIB_RGB_COLORS = 0;
        public const int DIB_PAL_COLORS = 1;

        public const int HS_HORIZONTAL = 0;
        public const int HS_VERTICAL = 1;
        public const int HS_FDIAGONAL = 2;
        public const int HS_BDIAGONAL = 3;
        public const int HS_CROSS = 4;
        public const int HS_DIAGCROSS = 5;

        /// <summary>
        /// Pen type, end cap and join use separate bit ranges, and the style uses the low values 0
        /// to 7, so a full pen style is these combined with OR. For example, PS_GEOMETRIC |
        /// PS_ENDCAP_FLAT | PS_JOIN_MITER | PS_DASH is 0x12201.
        /// </summary>
        public const int PS_GEOMETRIC = 0x00010000;
        public const int PS_COSMETIC = 0x00000000;

        public const int PS_SOLID = 0;
        public const int PS_DASH = 1;       /* -------  */
        public const int PS_DOT = 2;        /* .......  */
        public const int PS_DASHDOT = 3;    /* _._._._  */
        public const int PS_DASHDOTDOT = 4; /* _.._.._  */
        public const int PS_NULL = 5;
        public const int PS_INSIDEFRAME = 6;

        public const int PS_USERSTYLE = 7;


        public const int PS_ENDCAP_ROUND = 0x00000000;
        public const int PS_ENDCAP_SQUARE = 0x00000100;
        public const int PS_ENDCAP_FLAT = 0x00000200;

        public const int PS_JOIN_ROUND = 0x00000000;
        public const int PS_JOIN_BEVEL = 0x00001000;
        public const int PS_JOIN_MITER = 0x00002000;

        public const int AC_SRC_OVER = 0;
        public const int AC_SRC_ALPHA = 1;

        public const int GDICOMMENT_BEGINGROUP = 0x00000002;
        public const int GDICOMMENT_ENDGROUP = 0x00000003;
        public const int GDICOMMENT_UNICODE_STRING = 0x00000040;
        public const int GDICOMMENT_UNICODE_END = 0x00000080;
        public const int GDICOMMENT_MULTIFORMATS = 0x40000004;
        public const int GDICOMMENT_IDENTIFIER = 0x43494447;
        public const uint GDICOMMENT_WINDOWS_METAFILE = 0x80000001;
    }

    /// <summary>
    /// Two ints followed by a color read through ReadColorShorts; GradientFillRecord charges 8
    /// bytes per vertex in its length check.
    /// </summary>
    class GradientVertex {
        internal int Vertex1;
        internal int Vertex2;
        internal System.Drawing.Color Tint;

        internal GradientVertex() {
        }

        internal GradientVertex(EmfReader emf) {
            Vertex1 = emf.ReadInt();
            Vertex2 = emf.ReadInt();
            Tint = emf.ReadColorShorts();
        }
    }

    /// <summary>
    /// Three vertex indices, built when the gradient mode is 2.
    /// </summary>
    class GradientTriangle : GradientElement {
        internal int Vertex1;
        internal int Vertex2;
        internal int Vertex3;

        internal GradientTriangle() {
        }

        internal GradientTriangle(EmfReader emf) {
            Vertex1 = emf.ReadLongAsInt();
            Vertex2 = emf.ReadLongAsInt();
            Vertex3 = emf.ReadLongAsInt();
        }
    }

    abstract class GradientElement {
        internal GradientElement() {
        }
    }

    /// <summary>
    /// Two vertex indices, built for every gradient mode other than 2.
    /// </summary>
    class GradientRect : GradientElement {
        internal int Vertex1;
        internal int Vertex2;

        internal GradientRect() {
        }

        internal GradientRect(EmfReader emf) {
            Vertex1 = emf.ReadLongAsInt();
            Vertex2 = emf.ReadLongAsInt();
        }
    }

    class UnicodeTextRecord : TextRun {
        internal UnicodeTextRecord() {
        }

        /// <summary>
        /// Reads origin, character count, options and clip rectangle, then the text and one advance
        /// per character. Both offset values are read and dropped, so text and advances are taken
        /// to follow contiguously in this order.
        /// </summary>
        internal UnicodeTextRecord(EmfReader emf) {
            Origin = emf.ReadPoint();
            int nChars = emf.ReadUIntAsInt();
            emf.ReadUIntAsInt(); // offString

            Options2 = emf.ReadUIntAsInt();
            ClipBounds = emf.ReadRectangle();
            emf.ReadUIntAsInt(); // offDx
            // The text occupies 2 * nChars bytes, decoded as UTF-16.
            Text = System.Text.Encoding.Unicode.GetString(emf.ReadBytes(2 * nChars));
            // Skips padding up to the next 4-byte boundary before the advances. For example,
            // nChars 3 gives 6 bytes and 6 % 4 = 2, so 2 pad bytes are read; an even nChars needs
            // no padding.
            if ((2 * nChars) % 4 != 0) {
                for (int i = 0; i < (4 - ((2 * nChars) % 4)); i++) {
                    emf.ReadByte();
                }
            }

            // An nChars of 0 gives an empty text and an empty advance array.
            Advances = new int[nChars];
            for (int i = 0; i < nChars; i++) {
                Advances[i] = emf.ReadUIntAsInt();
            }
        }
    }

    class AnsiTextRecord : TextRun {
        internal AnsiTextRecord() {
        }

        internal AnsiTextRecord(EmfReader emf) {
            Origin = emf.ReadPoint();
            int nChars = emf.ReadUIntAsInt();
            emf.ReadUIntAsInt(); // offString

            Options2 = emf.ReadUIntAsInt();
            ClipBounds = emf.ReadRectangle();
            emf.ReadUIntAsInt(); // offDx
            // One byte per character, converted to a string through Helper.à134.
            Text = solroRio.PDFWriter.Helper.à134(emf.ReadBytes(nChars));
            // Same alignment rule as the Unicode form with one byte per character: nChars 5 leaves
            // 5 % 4 = 1, so 3 pad bytes are skipped.
            if (nChars % 4 != 0) {
                for (int i = 0; i < (4 - (nChars % 4)); i++) {
                    emf.ReadByte();
                }
            }

            Advances = new int[nChars];
            for (int i = 0; i < nChars; i++) {
                Advances[i] = emf.ReadUIntAsInt();
            }
        }
    }

    class ClipRegion {
        internal Rectangle Bounds;
        internal Rectangle ExtraBounds;

        internal ClipRegion() {
        }

        /// <summary>
        /// Skips three header values, reads the region byte size, keeps the first two rectangles
        /// and discards the rest.
        /// </summary>
        internal ClipRegion(EmfReader emf) {
            emf.ReadUIntAsInt();
            emf.ReadUIntAsInt();
            emf.ReadUIntAsInt();

            int dwSize = emf.ReadUIntAsInt();

            Bounds = emf.ReadRectangle();
            ExtraBounds = emf.ReadRectangle();

            // The loop starts at 16 and reads one rectangle per further 16 of dwSize. For example,
            // dwSize 48 runs at i = 16 and i = 32, discarding two rectangles; a dwSize of 16 or
            // less discards none.
            for (int i = 16; i < dwSize; i += 16) {
                emf.ReadRectangle();
            }
        }
    }

    class PolyTextRecord : PositionedRecordBase {
        internal int Attributes;
        internal int Options;
        internal int[] ItemCodes;

        internal PolyTextRecord() {
        }

        /// <summary>
        /// Reads its own fields instead of calling PositionedRecordBase(EmfReader); the third value
        /// is kept as Attributes, and a count-prefixed array of item codes follows.
        /// </summary>
        internal PolyTextRecord(EmfReader emf) {
            PenStyle = emf.ReadUIntAsInt();
            PenWidth = emf.ReadUIntAsInt();
            Attributes = emf.ReadDwordAsInt();
            PenColor = emf.ReadColorRef();
            Options = emf.ReadLongAsInt();
            int count = emf.ReadUIntAsInt();
            // A zero count is followed by one more value, which is consumed here to keep the
            // reader aligned.
            if (count == 0) {
                emf.ReadUIntAsInt();
            }
            ItemCodes = emf.ReadUIntAsIntArray(count);
        }

        /// <summary>
        /// Writes the base pen settings first. When GetDashPattern builds a non-empty pattern from
        /// PenStyle and ItemCodes, that pattern is then written as its own line to the stream
        /// writer.
        /// </summary>
        internal override void ApplyPen(ref EmfRendererBase emf) {
            base.ApplyPen(ref emf);
            string ps = GraphicsHelper.GetDashPattern(PenStyle, ItemCodes);
            if (ps != null && ps.Length > 0) {
                ((PdfStreamWriter)emf.ht).WriteLine(ps);
            }
        }
    }

    class PositionedRecordBase : PenObject {
        internal PositionedRecordBase() {
        }

        /// <summary>
        /// The value between width and color is read and dropped.
        /// </summary>
        internal PositionedRecordBase(EmfReader emf) {
            PenStyle = emf.ReadUIntAsInt();
            PenWidth = emf.ReadUIntAsInt();
            emf.ReadUIntAsInt();
            PenColor = emf.ReadColorRef();
        }
    }

    class Panose {
        internal int FamilyType;
        internal int SerifStyle;
        internal int Weight;
        internal int Proportion;
        internal int Contrast;
        internal int StrokeVariation;
        internal int ArmStyle;
        internal int Letterform;
        internal int Midline;
        internal int XHeight;

        internal Panose() {
        }

        /// <summary>
        /// Ten single bytes read in fixed order, so each field holds 0 to 255.
        /// </summary>
        internal Panose(EmfReader emf) {
            FamilyType = emf.ReadByte();
            SerifStyle = emf.ReadByte();
            Weight = emf.ReadByte();
            Proportion = emf.ReadByte();
            Contrast = emf.ReadByte();
            StrokeVariation = emf.ReadByte();
            ArmStyle = emf.ReadByte();
            Letterform = emf.ReadByte();
            Midline = emf.ReadByte();
            XHeight = emf.ReadByte();
        }
    }

    class LogPen : BrushObject {
        internal LogPen() {
        }

        /// <summary>
        /// Fills the inherited BrushObject fields in stream order: style, COLORREF color, then
        /// hatch.
        /// </summary>
        internal LogPen(EmfReader emf) {
            BrushStyle = emf.ReadDwordAsInt();
            BrushColor = emf.ReadColorRef();
            HatchStyle = emf.ReadLongAsInt();
        }
    }

    class IntRect {
        internal int Left;
        internal int Top;
        internal int Right;
        internal int Bottom;

        internal IntRect() {
        }

        /// <summary>
        /// Each edge is read as one byte, so values range from 0 to 255.
        /// </summary>
        internal IntRect(EmfReader emf) {
            Left = emf.ReadByte();
            Top = emf.ReadByte();
            Right = emf.ReadByte();
            Bottom = emf.ReadByte();
        }
    }

    class BitmapInfoHeader {
        internal int Width;
        internal int Height;
        internal int Planes;
        internal int BitCount;
        internal int Compression;
        internal int ImageSize;
        internal int XPelsPerMeter;
        internal int YPelsPerMeter;
        internal int ClrUsed;
        internal int ClrImportant;

        /// <summary>
        /// The leading value is read and skipped. size holds 40, which is the total of that 4-byte
        /// field, eight 4-byte values and two 2-byte words in the standard header this layout
        /// follows.
        /// </summary>
        internal BitmapInfoHeader(EmfReader emf) {
            emf.ReadUIntAsInt();
            Width = emf.ReadInt();
            Height = emf.ReadInt();
            Planes = emf.ReadWord();
            BitCount = emf.ReadWord();
            Compression = emf.ReadUIntAsInt();
            ImageSize = emf.ReadUIntAsInt();
            XPelsPerMeter = emf.ReadInt();
            YPelsPerMeter = emf.ReadInt();
            ClrUsed = emf.ReadUIntAsInt();
            ClrImportant = emf.ReadUIntAsInt();
        }

        internal static int size = 40;
    }
}
