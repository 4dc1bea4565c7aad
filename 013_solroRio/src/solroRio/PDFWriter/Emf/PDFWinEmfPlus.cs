/*
 * Reads the GDI-style font, brush and pen records of EMF playback and applies them to the PDF
 * content stream, and also holds the stock objects and the saved drawing state. LogFont, LogBrush
 * and LogPen each read their fields in fixed order from an EmfReader and later write font, fill or
 * pen operators through GraphicsElement helpers into the EmfRenderContext stream. StockObjects
 * supplies default brushes and pens as static instances shared by every instance, and default
 * fonts built per instance. RenderState groups the current pen, brush, font, transforms and paths
 * so they can be reset, cloned and copied back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter.Emf
{
    internal class LogFont
    {


        internal int Height;
        internal int Width;
        internal int Escapement;
        internal int Orientation;
        internal int Weight;
        internal bool Italic;
        internal bool Underline;
        internal bool StrikeOut;
        internal int CharSet;
        internal int OutPrecision;
        internal int ClipPrecision;
        internal int Quality;
        internal int PitchAndFamily;
        internal string FaceName;
        /// <summary>
        /// The resolved PDF font, set at once by the Font constructor or on the first ApplyFont,
        /// then reused by later calls.
        /// </summary>
        private PDFFont pdfFont;

        internal LogFont()
        { }

        internal LogFont(System.Drawing.Font font)
        {
            this.pdfFont = new PDFFont(font, true);
        }

        internal LogFont(EmfReader reader)
        {
            // The height is read as a signed 16-bit value and its sign dropped: a raw 0xFFF4
            // becomes -12 and then 12.
            this.Height = Math.Abs((int)unchecked((short)reader.ReadUInt16()));
            this.Width = reader.ReadUInt16();
            this.Escapement = reader.ReadUInt16();
            this.Orientation = reader.ReadUInt16();
            this.Weight = reader.ReadUInt16();
            this.Italic = reader.ReadBool();
            this.Underline = reader.ReadBool();
            this.StrikeOut = reader.ReadBool();
            this.CharSet = reader.ReadByte();
            this.OutPrecision = reader.ReadByte();
            this.ClipPrecision = reader.ReadByte();
            this.Quality = reader.ReadByte();
            this.PitchAndFamily = reader.ReadByte();
            // The face name is read last, so the order of the reads above must match the record
            // layout.
            this.FaceName = reader.ReadString(32, true);
        }

        /// <summary>
        /// Weight above 400 sets Bold, so 700 is bold while 400 and below stay regular; the other
        /// three flags map one to one.
        /// </summary>
        internal FontStyle GetFontStyle()
        {
            FontStyle fontstyle = FontStyle.Regular;
            if (this.Italic)
            {
                fontstyle |= FontStyle.Italic;
            }
            if (this.Weight > 400)
            {
                fontstyle |= FontStyle.Bold;
            }
            if (this.Underline)
            {
                fontstyle |= FontStyle.Underline;
            }
            if (this.StrikeOut)
            {
                fontstyle |= FontStyle.Strikeout;
            }
            return fontstyle;
        }

        internal void ApplyFont(ref EmfRenderContext context)
        {
            if (this.pdfFont == null)
            {
                // The lookup uses the face name, the derived style and context.ClipEnabled; the
                // result is kept, so later calls skip it.
                this.pdfFont = context.pageWriter.GetCachePDFFont(this.FaceName, GetFontStyle(), context.ClipEnabled);
            }
            context.Font = this.pdfFont;

            // Height is passed as the size; a LogFont built from a System.Drawing.Font never sets
            // Height, so it passes 0.
            GraphicsElement.SetCurrentFontWithTextScaling(this.pdfFont, this.Height, ref context.pageWriter, ref context.contentStream);
        }
    }

    internal class LogBrush
    {
        internal int Style;
        internal Color Color;
        internal int Hatch;

        internal LogBrush()
        { }

        internal LogBrush(EmfReader reader)
        {
            this.Style = reader.ReadUInt16();
            this.Color = reader.ReadRgbColor();
            this.Hatch = reader.ReadUInt16();
        }

        /// <summary>
        /// Every style except 1 sets the fill color from Color; style 1, used by
        /// StockObjects.NullBrush, leaves the current fill untouched.
        /// </summary>
        internal void ApplyBrush(ref EmfRenderContext context)
        {
            if (this.Style == 0)
            {
                GraphicsElement.SetCurrentFillColor(new RGBColor(this.Color), ref context.pageWriter, ref context.contentStream);
                return;
            }
            if (this.Style != 1)
            {
                GraphicsElement.SetCurrentFillColor(new RGBColor(this.Color), ref context.pageWriter, ref context.contentStream);
            }
        }
    }

    internal class LogPen
    {

        internal int Style;
        internal int Width;
        internal Color Color;
        internal LogPen()
        { }
        internal LogPen(EmfReader reader)
        {
            this.Style = reader.ReadUInt16AsInt();
            this.Width = reader.ReadUInt16AsInt();
            // This 16-bit field is read and discarded so the reader sits at the color.
            reader.ReadUInt16AsInt();
            this.Color = reader.ReadRgbColor();
        }
        /// <summary>
        /// A zero width writes nothing, so the previous pen stays in force. Style picks both the
        /// cap and join operators, and context.StrokeJoin is written as the miter limit with M.
        /// </summary>
        internal virtual void ApplyPen(ref EmfRenderContext context)
        {
            if (this.Width == 0)
            {
                return;
            }
            PdfContent pdfPageStream = context.contentStream;
            GraphicsElement.SetCurrentPen(this.Width, new RGBColor(this.Color), ref context.pageWriter, ref pdfPageStream);
            pdfPageStream.AddLine(GraphicsOperators.GetLineCapOperator(this.Style));
            pdfPageStream.AddLine(GraphicsOperators.GetLineJoinOperator(this.Style));
            pdfPageStream.AddLine(string.Format("{0} M", context.StrokeJoin));
        }
    }

    /// <summary>
    /// Each value is StockObjectFlag (0x80000000) plus an index; e.g. BlackBrush is 0x80000004 and
    /// NullPen 0x80000008.
    /// </summary>
    internal class StockObjectFlags
    {
        internal const uint WhiteBrush = 2147483648u;
        internal const uint LightGrayBrush = 2147483649u;
        internal const uint GrayBrush = 2147483650u;
        internal const uint DarkGrayBrush = 2147483651u;
        internal const uint BlackBrush = 2147483652u;
        internal const uint NullBrush = 2147483653u;
        internal const uint WhitePen = 2147483654u;
        internal const uint BlackPen = 2147483655u;
        internal const uint NullPen = 2147483656u;
        internal const uint OemFixedFont = 2147483658u;
        internal const uint AnsiFixedFont = 2147483659u;
        internal const uint AnsiVarFont = 2147483660u;
        internal const uint SystemFont = 2147483661u;
        internal const uint DeviceDefaultFont = 2147483662u;
        internal const uint DefaultPalette = 2147483663u;
        internal const uint SystemFixedFont = 2147483664u;
        internal const uint DefaultGuiFont = 2147483665u;
        internal const uint DcBrush = 2147483666u;
        internal const uint DcPen = 2147483667u;
    }

    internal class StockObjects
    {
        internal const uint StockObjectFlag = 2147483648u;

        /// <summary>
        /// Static, so one set of stock brushes and pens is shared by every StockObjects instance;
        /// changing one of these objects affects all users.
        /// </summary>
        internal static LogBrush WhiteBrush;
        internal static LogBrush LightGrayBrush;
        internal static LogBrush GrayBrush;
        internal static LogBrush DarkGrayBrush;
        internal static LogBrush BlackBrush;
        internal static LogBrush NullBrush;
        internal static LogPen WhitePen;
        internal static LogPen BlackPen;
        internal static LogPen NullPen;

        internal LogFont MonospacedFont;
        internal LogFont CurrentFixedFont;
        internal LogFont SansSerifFont;
        internal LogFont DialogFont;
        internal LogFont CurrentFont;
        internal LogFont DefaultFixedFont;
        internal LogFont DefaultDialogFont;

        static StockObjects()
        {
            WhiteBrush = new LogBrush();
            WhiteBrush.Color = ColorTranslator.FromHtml("#FFFFFF");
            WhiteBrush.Style = 0;
            LightGrayBrush = new LogBrush();
            LightGrayBrush.Color = ColorTranslator.FromHtml("#C0C0C0");
            LightGrayBrush.Style = 0;
            GrayBrush = new LogBrush();
            GrayBrush.Color = ColorTranslator.FromHtml("#808080");
            GrayBrush.Style = 0;
            DarkGrayBrush = new LogBrush();
            DarkGrayBrush.Color = ColorTranslator.FromHtml("#404040");
            DarkGrayBrush.Style = 0;
            BlackBrush = new LogBrush();
            BlackBrush.Color = ColorTranslator.FromHtml("#000000");
            BlackBrush.Style = 0;
            NullBrush = new LogBrush();
            NullBrush.Color = Color.Transparent;
            // Style 1 makes ApplyBrush skip setting a fill color.
            NullBrush.Style = 1;
            WhitePen = new LogPen();
            WhitePen.Color = ColorTranslator.FromHtml("#FFFFFF");
            WhitePen.Style = 0;
            WhitePen.Width = 1;
            BlackPen = new LogPen();
            BlackPen.Color = ColorTranslator.FromHtml("#000000");
            BlackPen.Style = 0;
            BlackPen.Width = 1;
            NullPen = new LogPen();
            NullPen.Color = Color.Transparent;
            // Width 1 keeps ApplyPen from returning early, so style 5 still reaches the cap and
            // join lookups.
            NullPen.Style = 5;
            NullPen.Width = 1;
        }

        /// <summary>
        /// Fonts are built per instance. CurrentFixedFont and DefaultFixedFont are the same object
        /// as MonospacedFont, DefaultDialogFont the same as DialogFont, and CurrentFont the same as
        /// SansSerifFont, so a change to one shows in its aliases.
        /// </summary>
        internal StockObjects()
        {
            this.MonospacedFont = new LogFont(new System.Drawing.Font("Monospaced", 12f, FontStyle.Regular));
            this.CurrentFixedFont = this.MonospacedFont;
            this.SansSerifFont = new LogFont(new System.Drawing.Font("SansSerif", 12f, FontStyle.Regular));
            this.DialogFont = new LogFont(SystemFonts.DialogFont);
            this.CurrentFont = this.SansSerifFont;
            this.DefaultFixedFont = this.MonospacedFont;
            this.DefaultDialogFont = this.DialogFont;
        }
    }

    internal class RenderState
    {
        internal PenRecord2 Pen;
        internal FillBrush Brush;
        internal TextRecord2 Font;
        internal Matrix WorldTransform;
        internal Matrix PageTransform;
        internal PathElement CurrentPath;
        internal PathElement LastPath;
        internal FontKind PathMode;
        internal Matrix BrushTransform;

        internal RenderState()
        {
            // Starts with null pen, brush, font and paths and two identity matrices.
            this.Reset();
        }

        internal void Reset()
        {
            this.Pen = null;
            this.Brush = null;
            this.Font = null;
            this.WorldTransform = new Matrix();
            this.PageTransform = new Matrix();
            this.CurrentPath = null;
            this.LastPath = null;
            this.PathMode = FontKind.Default;
            this.BrushTransform = null;
        }

        internal RenderState Clone()
        {
            return this.CopyTo(new RenderState());
        }

        /// <summary>
        /// Copies references, so the matrices and paths end up shared and a change made in place
        /// shows in both states. PathMode and BrushTransform are not copied, so Clone leaves them
        /// at their Reset values.
        /// </summary>
        internal RenderState CopyTo(RenderState target)
        {
            target.Pen = this.Pen;
            target.Brush = this.Brush;
            target.Font = this.Font;
            target.WorldTransform = this.WorldTransform;
            target.PageTransform = this.PageTransform;
            target.CurrentPath = this.CurrentPath;
            target.LastPath = this.LastPath;
            return target;
        }
    }
}
