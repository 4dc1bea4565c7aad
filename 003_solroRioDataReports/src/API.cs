/*
 * Draws report elements with System.Drawing and measures and renders rich text through a Win32
 * rich edit window handle. Text, shapes, lines and placeholder icons are drawn straight onto the
 * caller's Graphics. The Graphics' PageUnit is switched between inches, points and pixels as each
 * step needs and restored afterwards. Rich text takes two steps: CalculateRTFChars or
 * CalcRTFPageChars measure with EM_FORMATRANGE in twips to split text across pages, then RenderRTF
 * draws a character range into an off-screen image that is scaled into the target rectangle. One
 * lazily created Graphics supplies the reference DPI for measuring and for AdjustDpi, and each
 * rich text measuring or drawing pass ends with FinishPrintRTF.
 */
using solroRio.Data;
using System;
using System.Runtime.InteropServices;
using System.Data.OracleClient;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Text;

namespace solroRio.DataReports
{
    public class API
    {
        private const int WM_USER = 1024;
        /// <summary>
        /// Rich edit message equal to WM_USER + 57: with wParam 0 it only measures, otherwise it
        /// draws, and it returns the index of the first character that did not fit.
        /// </summary>
        private const int EM_FORMATRANGE = 1081;

        /// <summary>
        /// Placeholder icon built once by InitInvalidBitmap on the first read of InValid and kept
        /// afterwards.
        /// </summary>
        private static Bitmap m_Invalid;
        /// <summary>
        /// Shared Graphics from CreateGrahphics; its DPI is the reference for rich text measuring
        /// and for GetScaleDpi.
        /// </summary>
        private static Graphics m_Graphics;
        /// <summary>
        /// Cached DpiX/96 ratio; zero means it has not been computed yet.
        /// </summary>
        private static float m_ScaleDpi;

        /// <summary>
        /// Raw Win32 SendMessage, used here only to send EM_FORMATRANGE with a pointer to a
        /// marshaled FormatRange.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        internal static extern int SendMessage(System.IntPtr hWnd, int Msg, int wParam, System.IntPtr lParam);

        /// <summary>
        /// Lazily built 12x12 placeholder bitmap drawn by RenderInvalidImage; the same instance is
        /// returned on every read.
        /// </summary>
        public static Bitmap InValid
        {
            get
            {
                if (m_Invalid == null)
                {
                    InitInvalidBitmap(ref m_Invalid);
                }
                return m_Invalid;
            }
        }

        // Rendering engine start here
        internal static void DrawText(ref Graphics g, RectangleF CanvasBounds, Color backColor, string p,
            MyLine[] lines, Color foreColor, ref Font font, StringFormat a, ref Border border)
        {
            // Fills the back color, draws the text inset by a padding, then renders the border on
            // top. changeToPixel records that the Graphics was in inch mode, in which case text is
            // laid out in points.
            bool changeToPixel = false;
            // Padding is in points for inch mode, or in screen units scaled by AdjustDpi
            // otherwise.
            float refPadding = 2;

            // Saved so the unit switch below can be undone before the border, which is rendered in
            // the caller's unit.
            Region OldClip = g.Clip;
            GraphicsUnit OldGraphicsUnit = g.PageUnit;

            RectangleF newRect = CanvasBounds;

            using (SolidBrush br = new SolidBrush(backColor))
            {
                // The background covers the full CanvasBounds, before the padding is applied.
                g.FillRectangle(br, CanvasBounds);
            }

            // convert inch to point
            if (g.PageUnit == GraphicsUnit.Inch)
            {
                // Example: CanvasBounds X=1 and Width=2 inches become X=74 and Width=140 points
                // (72 + 2 padding, 144 - 4); the height is scaled but not reduced.
                changeToPixel = true;
                g.PageUnit = GraphicsUnit.Point;
                newRect.X = CanvasBounds.X * 72 + refPadding;
                newRect.Y = CanvasBounds.Y * 72 + refPadding;
                newRect.Width = CanvasBounds.Width * 72 - 2 * refPadding;
                newRect.Height = CanvasBounds.Height * 72;
            }
            else
            {
                // At 120 DPI GetScaleDpi is 1.25, so the 2-unit padding becomes 2.5 on each side.
                refPadding = AdjustDpi(refPadding);
                newRect.X = CanvasBounds.X + refPadding;
                newRect.Y = CanvasBounds.Y + refPadding;
                newRect.Width = CanvasBounds.Width - 2 * refPadding;
                newRect.Height = CanvasBounds.Height;
            }

            using (SolidBrush textbrush = new SolidBrush(foreColor))
            {
                // Without precomputed lines, GDI+ wraps and aligns the whole string p inside the
                // padded rectangle.
                if (lines == null)
                {
                    g.DrawString(
                    p,
                    font,
                    textbrush,
                    newRect,
                    a);
                }
                else
                {
                    // Precomputed lines are drawn one by one from a point, so x is the anchor that
                    // the horizontal alignment is measured from.
                    float x = newRect.X;
                    float y = newRect.Y;
                    StringAlignment temp = a.LineAlignment;
                    // Forced to Near so each line's top sits at y; the caller's LineAlignment is
                    // put back after the loop, leaving the StringFormat as it came in.
                    a.LineAlignment = StringAlignment.Near;
                    if (a.Alignment != StringAlignment.Near)
                    {
                        if (a.Alignment == StringAlignment.Center)
                        {
                            // With Center alignment DrawString centers each line on this midpoint;
                            // with Far the lines end at the right edge.
                            x = newRect.X + newRect.Width / 2;
                        }
                        else if (a.Alignment == StringAlignment.Far)
                        {
                            x = newRect.Right;
                        }
                    }
                    foreach (MyLine line in lines)
                    {
                        // Lines that are null or a lone newline draw nothing but still advance y
                        // below, which leaves a blank line.
                        if (line.Text != null && line.Text != "\n")
                            g.DrawString(line.Text.Substring(line.StartIndex, line.TextLength),
                            font, textbrush, x, y, a);
                        // Line heights are in inches. In point mode the value is x72; in
                        // screen mode it is x96 and then scaled by DPI.
                        y += changeToPixel ? line.Height * 72 : AdjustDpi(line.Height * 96);
                    }
                    a.LineAlignment = temp;
                }
            }

            // Restored before the border so Border.Render works in the caller's unit with the
            // original CanvasBounds.
            g.PageUnit = OldGraphicsUnit;
            g.Clip = OldClip;

            border.Render(g, CanvasBounds);
        }

        /// <summary>
        /// Draws img stretched over CanvasBounds in pixels; inch bounds are first multiplied by the
        /// device DPI, so 1 x 0.5 inches at 96 DPI becomes 96 x 48 pixels. RenderRTF uses it to
        /// place its off-screen image.
        /// </summary>
        private static void DrawInvalidImage(Graphics g, Image img, RectangleF CanvasBounds)
        {
            if (g.PageUnit == GraphicsUnit.Inch)
                ConvertInchToPixel(ref CanvasBounds, g.DpiX, g.DpiY);

            Region OldClip = g.Clip;
            GraphicsUnit OldGraphicsUnit = g.PageUnit;
            g.PageUnit = GraphicsUnit.Pixel;
            g.DrawImage(img, CanvasBounds.X, CanvasBounds.Y, CanvasBounds.Width, CanvasBounds.Height);
            g.PageUnit = OldGraphicsUnit;
            g.Clip = OldClip;
        }

        /// <summary>
        /// Scales the rectangle in place: X and Width by dpiX, Y and Height by dpiY.
        /// </summary>
        internal static void ConvertInchToPixel(ref RectangleF bounds,float dpiX, float dpiY)
        {
            bounds.X = bounds.X * dpiX;
            bounds.Y = bounds.Y * dpiY;
            bounds.Width = bounds.Width * dpiX;
            bounds.Height = bounds.Height * dpiY;
        }

        /// <summary>
        /// Scales a pen thickness to the current unit: a thickness of 2 becomes 0.0276 in inch mode
        /// and 2.07 otherwise.
        /// </summary>
        private static float ScalePix(ref Graphics g, float value)
        {
            if (g.PageUnit == GraphicsUnit.Inch)
            {
                return value * (0.0138f);
            }
            return value * (1.035f);
        }

        /// <summary>
        /// Coordinates are taken in the Graphics' current unit; only the thickness is scaled.
        /// </summary>
        public static void DrawLine(ref Graphics g, float x1, float y1, float x2, float y2, Color color, LineStyle penStyle, float thickness)
        {
            using (Pen p = new Pen(color, ScalePix(ref g, thickness)))
            {
                p.DashStyle = GetDashStyle(penStyle);
                g.DrawLine(p, x1, y1, x2, y2);
            }
        }

        /// <summary>
        /// Fills before outlining so the fill does not cover the outline; a ShapeStyle other than
        /// Rectangle or Ellipse draws nothing.
        /// </summary>
        public static void DrawShape(ref Graphics g, RectangleF CanvasBounds, ShapeStyle shapeStyle,
            Color backColor, Color lineColor, LineStyle lineStyle, float thickness)
        {
            using (Pen p = new Pen(lineColor, ScalePix(ref g, thickness)))
            {
                p.DashStyle = GetDashStyle(lineStyle);
                if (shapeStyle == ShapeStyle.Rectangle)
                {
                    using (Brush backBrush = new SolidBrush(backColor))
                    {
                        g.FillRectangle(backBrush, CanvasBounds);
                    }
                    g.DrawRectangle(p, CanvasBounds.X, CanvasBounds.Y, CanvasBounds.Width, CanvasBounds.Height);
                }
                else if (shapeStyle == ShapeStyle.Ellipse)
                {
                    using (Brush backBrush = new SolidBrush(backColor))
                    {
                        g.FillEllipse(backBrush, CanvasBounds);
                    }
                    g.DrawEllipse(p, CanvasBounds);
                }
            }
        }

        /// <summary>
        /// Draws the placeholder for a control whose content cannot be shown: background, optional
        /// icon with a frame, message text, then border. iconLoc and textLoc are offsets from
        /// CanvasBounds, read as inches in inch mode and on screen for non-shapes, and as screen
        /// units for shapes.
        /// </summary>
        public static void RenderInvalidImage(ref Graphics g,
                                             RectangleF CanvasBounds,
                                             ref Font fontCopy,
                                             StringFormat stringFormat,
                                             Color backColor, Color foreColor,
                                             string invalidString,
                                             bool DrawIcon,
                                             RectangleF textLoc, RectangleF iconLoc,
                                             ref Border border, bool isShape)
        {
            RectangleF bmpBounds, textBounds;
            // In inch mode the icon box is a 1/8 inch square in inches, while the text box is
            // converted to points because the text is drawn in point mode below.
            if (g.PageUnit == GraphicsUnit.Inch)
            {
                bmpBounds = new RectangleF(iconLoc.X + CanvasBounds.X, iconLoc.Y + CanvasBounds.Y, 1.0f / 8, 1.0f / 8);
                textBounds = new RectangleF((textLoc.X + CanvasBounds.X) * 72, (textLoc.Y + CanvasBounds.Y) * 72, textLoc.Width * 72, textLoc.Height * 72);
            }
            else if (!isShape) // In screen ,so DPI = 96
            {
                // On screen the inch offsets are scaled by the DPI factor and then by 96; at 120
                // DPI an offset of 0.1 becomes 0.125, then 12 units from the canvas edge.
                iconLoc = AdjustDpi(iconLoc, true);
                textLoc = AdjustDpi(textLoc, true);

                // 12 x 12 matches the size of the InValid bitmap.
                bmpBounds = new RectangleF(iconLoc.X * 96 + CanvasBounds.X, iconLoc.Y * 96 + CanvasBounds.Y, 12, 12);
                textBounds = new RectangleF(textLoc.X * 96 + CanvasBounds.X, textLoc.Y * 96 + CanvasBounds.Y, textLoc.Width * 96, textLoc.Height * 96);
            }
            else
            {
                bmpBounds = new RectangleF(iconLoc.X + CanvasBounds.X, iconLoc.Y + CanvasBounds.Y, 12, 12);
                textBounds = new RectangleF(textLoc.X + CanvasBounds.X, textLoc.Y + CanvasBounds.Y, textLoc.Width, textLoc.Height);
            }

            using (SolidBrush br = new SolidBrush(backColor))
            {
                g.FillRectangle(br, CanvasBounds);
            }

            if (DrawIcon)
            {
                // The bitmap is drawn in pixel mode at its natural size, so its inch position is
                // multiplied by DpiX for both axes.
                if (g.PageUnit == GraphicsUnit.Inch)
                {
                    Region OldClip = g.Clip;
                    g.PageUnit = GraphicsUnit.Pixel;
                    g.DrawImage(InValid, bmpBounds.X * g.DpiX, bmpBounds.Y * g.DpiX);
                    g.PageUnit = GraphicsUnit.Inch;
                    g.Clip = OldClip;
                }
                else
                    g.DrawImage(InValid, bmpBounds.X, bmpBounds.Y);
            }

            // A pen width of 1/DpiX gives a thin frame around the icon box in the current unit,
            // one pixel wide when that unit is inches.
            using (Pen p = new Pen(System.Drawing.Color.Black, 1 / g.DpiX))
            {
                g.DrawRectangle(p, bmpBounds.X, bmpBounds.Y, bmpBounds.Width, bmpBounds.Height);
            }

            using (SolidBrush textbrush = new SolidBrush(foreColor))
            {
                // textBounds holds points in inch mode, so the unit is switched to Point for the
                // draw and back to Inch afterwards.
                if (g.PageUnit == GraphicsUnit.Inch)
                {
                    Region OldClip = g.Clip;
                    g.PageUnit = GraphicsUnit.Point;
                    g.DrawString(
                    invalidString,
                    fontCopy,
                    textbrush,
                    textBounds,
                    stringFormat);
                    g.PageUnit = GraphicsUnit.Inch;
                    g.Clip = OldClip;
                }
                else
                {
                    g.DrawString(
                    invalidString,
                    fontCopy,
                    textbrush,
                    textBounds,
                    stringFormat);
                }
            }
            // The border is drawn last so it sits above the background, icon and text.
            border.Render(g, CanvasBounds);
        }

        // Formats the character range into the given width and height and returns the measured height in pixels
        private static int CalcNoOfChars(IntPtr hwnd, IntPtr hdc,
            float dpi, int width, int height, bool measureOnly,
            int nCharRangeBegin, int nCharRangeEnd, out int out_charsfit)
        {
            // Stays 0 when drawing; only a measuring call reports a height.
            int heightFit = 0;

            // A cpMax of -1 asks the control to format up to the end of its text.
            CharRange cr;
            cr.cpMin = nCharRangeBegin;
            cr.cpMax = nCharRangeEnd;

            // Area that will be formatted on a page
            Rect rc;
            // rc and rcPage are in twips (1440 per inch), the unit EM_FORMATRANGE expects; callers
            // convert inches with *1440.
            rc.top = 0;
            rc.bottom = height;
            rc.left = 0;
            rc.right = width;

            Rect rcPage;
            rcPage.top = 0;
            rcPage.bottom = rc.bottom;
            rcPage.left = 0;
            rcPage.right = rc.right;

            FormatRange fr;
            fr.chrg = cr;
            // The same handle is both the formatting and the target device, so the layout matches
            // the device being measured or drawn on.
            fr.hdc = hdc; // device context to format with
            fr.hdcTarget = hdc; // target device context
            fr.rc = rc;
            fr.rcPage = rcPage;

            // wParam 0 measures only; 1 draws into hdc.
            int wParam = measureOnly ? 0 : 1;

            // The struct is copied to unmanaged memory because SendMessage takes it as a pointer;
            // the block is freed after the read-back below.
            IntPtr frAddr = Marshal.AllocCoTaskMem(Marshal.SizeOf(fr));
            Marshal.StructureToPtr(fr, frAddr, false);

            // The index of the first character that did not fit, which callers use as the next
            // start.
            out_charsfit = SendMessage(hwnd, EM_FORMATRANGE, wParam, frAddr);

            if (measureOnly)
            {
                // Read back because the control updates rc to the area it actually used. Example:
                // rc.bottom 2880 twips at 96 DPI gives 2880*96/1440 + 1 = 193 pixels.
                fr = (FormatRange)Marshal.PtrToStructure(frAddr, typeof(FormatRange));
                heightFit = Convert.ToInt32(fr.rc.bottom * dpi / 1440f) + 1;
            }

            Marshal.FreeCoTaskMem(frAddr);

            return heightFit;
        }

        /// <summary>
        /// Same FormatRange setup as the overload above, but it returns the SendMessage result
        /// directly and reads nothing back; RenderRTF calls it with measureOnly false to draw.
        /// </summary>
        private static int CalcNoOfChars(IntPtr hwnd, IntPtr hdc,
            int width, int height, bool measureOnly,
            int nCharRangeBegin, int nCharRangeEnd)
        {
            CharRange cr;
            cr.cpMin = nCharRangeBegin;
            cr.cpMax = nCharRangeEnd;

            // Area that will be formatted on a page
            Rect rc;
            rc.top = 0;
            rc.bottom = height;
            rc.left = 0;
            rc.right = width;

            Rect rcPage;
            rcPage.top = 0;
            rcPage.bottom = rc.bottom;
            rcPage.left = 0;
            rcPage.right = rc.right;

            FormatRange fr;
            fr.chrg = cr;
            fr.hdc = hdc; // device context to format with
            fr.hdcTarget = hdc; // target device context
            fr.rc = rc;
            fr.rcPage = rcPage;

            int wParam = measureOnly ? 0 : 1;

            IntPtr frAddr = Marshal.AllocCoTaskMem(Marshal.SizeOf(fr));
            Marshal.StructureToPtr(fr, frAddr, false);

            int result = SendMessage(hwnd, EM_FORMATRANGE, wParam, frAddr);

            Marshal.FreeCoTaskMem(frAddr);

            return result;
        }

        // Finish RTF print operation, for multiple pages mode
        private static void FinishPrintRTF(IntPtr hwnd)
        {
            // A null FormatRange pointer tells the control to release its cached formatting
            // information; any exception here is swallowed.
            try
            {
                IntPtr vNullPointer = new System.IntPtr(0);
                SendMessage(hwnd, EM_FORMATRANGE, 0, vNullPointer);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Splits rich text at a page boundary. nTextRangeBegin comes in as the first character to
        /// place and leaves as the first character that did not fit in availableHeight. nextHeight
        /// returns, in inches, the height the rest of the text needs, and extraHeight how far that
        /// exceeds the declared height left over after availableHeight. All sizes are in inches.
        /// </summary>
        internal static void CalculateRTFChars(IntPtr hwnd, int textLength, float width, float height, float availableHeight, ref int nTextRangeBegin, out float nextHeight, out float extraHeight)
        {
            // Shared Graphics; it is not disposed here because CreateGrahphics keeps returning the
            // same object.
            Graphics g = CreateGrahphics();

            float dpi = g.DpiY;

            // Inches to twips: 2 inches becomes 2880.
            int nWidth = (int)(width * 1440.0f);
            int nHeight = (int)(height * 1440.0f);
            int nPageHeight = (int)(availableHeight * 1440.0f);

            IntPtr hdc = g.GetHdc();

            int pagefit = 0;
            int charsfit = 0;

            nextHeight = 0;

            try
            {
                // Only charsfit matters from this call; its returned height is overwritten before
                // use.
                pagefit = CalcNoOfChars(hwnd, hdc, dpi, nWidth, nPageHeight, true, nTextRangeBegin, -1, out charsfit);
                nTextRangeBegin = charsfit;
                int nMin = charsfit;

                if (charsfit < textLength)
                {
                    // The remaining declared height in twips, used as the first guess for the
                    // leftover text.
                    int newHeight = nHeight - nPageHeight;
                    do
                    {
                        int lastpagefit = 0;

                        // Measures from nMin, then retries with a height of 2*pagefit-1 pixels
                        // converted to twips, until two tries report the same pixel height. That
                        // height is taken for this chunk, and nMin moves to the first character
                        // that still did not fit. Example at 96 DPI: pagefit 100 gives a new
                        // height of 199/96*1440 = 2985 twips.
                        while (charsfit < textLength)
                        {
                            pagefit = CalcNoOfChars(hwnd, hdc, dpi, nWidth, newHeight, true, nMin, -1, out charsfit);
                            if (pagefit == lastpagefit)
                            {
                                nMin = charsfit;
                                break;
                            }
                            lastpagefit = pagefit;
                            newHeight = (int)((pagefit * 2 - 1) / dpi * 1440);
                        }

                        // The pixel heights of successive chunks add up until charsfit reaches
                        // textLength.
                        nextHeight = nextHeight + pagefit;
                    } while (charsfit < textLength);
                }
            }
            finally
            {
                // The HDC is released even if a SendMessage throws, since the shared Graphics
                // cannot be drawn on while its HDC is held.
                g.ReleaseHdc(hdc);
            }

            // Zero means everything fit in availableHeight, so the rest keeps the declared
            // remaining height; otherwise pixels are divided by DPI to get inches.
            if (nextHeight == 0.0f)
            {
                nextHeight = (nHeight - nPageHeight) / 1440f;
            }
            else
                nextHeight = nextHeight / dpi;

            // Example: declared height 3, availableHeight 1 and a measured rest of 2.5 inches give
            // extraHeight 0.5.
            extraHeight = nextHeight - (nHeight - nPageHeight) / 1440f;

            FinishPrintRTF(hwnd);
        }

        /// <summary>
        /// Returns the total height in inches of the whole text from character 0 at the given
        /// width; height serves only as the first guess.
        /// </summary>
        public static float CalcRTFPageChars(Graphics g, System.IntPtr hwnd, int textLength, float width, float height)
        {
            return CalcRTFPageChars(g, hwnd, 0, textLength, width, height);
        }

        /// <summary>
        /// Falls back to the shared Graphics when g is null and runs the same convergence loop as
        /// CalculateRTFChars, summing the pixel height of each chunk. With textLength 0 nothing is
        /// measured and 0 is returned.
        /// </summary>
        private static float CalcRTFPageChars(Graphics g, System.IntPtr hwnd, int nStart, int textLength, float width, float height)
        {
            if (g == null)
                g = CreateGrahphics();

            float font_dpi = g.DpiY;

            int nWidth = (int)(width * 1440.0f);
            int nHeight = (int)(height * 1440.0f);
            IntPtr hdc = g.GetHdc();

            int nMin = nStart;
            int charsfit = 0;
            int pagefit = 0;
            int totalDy = 0;
            try
            {
                do
                {
                    int oldpagefit = 0;
                    while (charsfit < textLength)
                    {
                        pagefit = CalcNoOfChars(hwnd, hdc, font_dpi, nWidth, nHeight, true, nMin, -1, out charsfit);
                        if (pagefit == oldpagefit)
                        {
                            nMin = charsfit;
                            break;
                        }
                        oldpagefit = pagefit;
                        nHeight = (int)((pagefit * 2 - 1) / font_dpi * 1440);
                    }
                    totalDy += pagefit;
                } while (charsfit < textLength);
            }
            finally
            {
                g.ReleaseHdc(hdc);
            }
            FinishPrintRTF(hwnd);
            // Pixels to inches: 288 pixels at 96 DPI is 3 inches.
            return totalDy / font_dpi;
        }

        /// <summary>
        /// Draws the character range nStart..nEnd into an off-screen image and scales it into
        /// CanvasBounds; an nStart of -1 draws only the background and border. When either flag is
        /// true the image is a Bitmap, otherwise a metafile made from g.
        /// </summary>
        internal static void RenderRTF(System.Drawing.Graphics g, IntPtr hwnd, Color interiorColor, Border border,
            RectangleF CanvasBounds, bool fakeFlag, bool fakeFlag2, int nStart, int nEnd)
        {
            // The shared Graphics' DPI is compared with g's to detect a device on which the text
            // may measure differently.
            System.Drawing.Graphics gR = CreateGrahphics();
            float dpix2 = gR.DpiY;

            float dpix = g.DpiY;

            System.Drawing.Image bmp = null;
            if (nStart != -1)
            {
                int wid;
                int hgt;

                float curTop = CanvasBounds.Top;
                float curLeft = CanvasBounds.Left;

                float curWidth = CanvasBounds.Width;

                float curHeight = CanvasBounds.Height;

                // The twip size is taken from CanvasBounds before any unit conversion, so its
                // sizes are treated as inches.
                wid = (int)(curWidth * 1440);
                hgt = (int)(curHeight * 1440);

                // In inch mode the image size and fill origin are converted to pixels; top and
                // left both use DpiX.
                if (g.PageUnit == GraphicsUnit.Inch)
                {
                    curTop *= g.DpiX;
                    curLeft *= g.DpiX;
                    curWidth *= g.DpiX;
                    curHeight *= g.DpiY;
                }

                float pagefitx2;

                // When the DPIs differ, the range is re-measured on g. If it needs more than the
                // canvas height, the image is made taller to hold all of it and is later squeezed
                // into CanvasBounds. Any failure keeps the original height.
                if (dpix2 != dpix)
                {
                    try
                    {
                        pagefitx2 = CalcRTFPageChars(g, hwnd, nStart, nEnd, wid / 1440.0f, hgt / 1440.0f);

                        // Inches back to twips so the result can be compared with hgt.
                        pagefitx2 *= 1440f;
                        if (pagefitx2 > hgt)
                        {
                            hgt = (int)pagefitx2;
                            curHeight = ((hgt) / 1440f) * g.DpiY;
                        }
                    }
                    catch
                    {
                    }
                }

                if (fakeFlag || fakeFlag2)
                {
                    bmp = new Bitmap((int)curWidth, (int)curHeight);
                }
                else
                {
                    bmp = CreateGraphicsFromGraphic(g, curWidth, curHeight);
                }

                Graphics gbmp = Graphics.FromImage(bmp);

                // The image background matches the interior color, so unused areas blend with the
                // canvas fill below.
                using (Brush componentBackColorBrush = new SolidBrush(interiorColor))
                {
                    gbmp.FillRectangle(componentBackColorBrush, curLeft, curTop, curWidth, curHeight);
                }

                // Draws the range into the image's HDC; both the HDC and the image's Graphics are
                // released in finally, and the control's cached format is cleared afterwards.
                IntPtr hDCDraw = gbmp.GetHdc();
                try
                {
                    CalcNoOfChars(hwnd, hDCDraw, wid, hgt, false, nStart, nEnd);
                }
                finally
                {
                    gbmp.ReleaseHdc(hDCDraw);
                    gbmp.Dispose();
                }
                FinishPrintRTF(hwnd);
            }

            // The canvas is filled before the image is drawn, so areas the image leaves
            // transparent still show the interior color.
            using (Brush componentBackColorBrush = new SolidBrush(interiorColor))
            {
                g.FillRectangle(componentBackColorBrush, CanvasBounds);
            }

            if (bmp != null)
            {
                // Stretches the image over CanvasBounds in pixels, then frees it.
                DrawInvalidImage(g, bmp, CanvasBounds);
                bmp.Dispose();
            }
            border.Render(g, CanvasBounds);
        }

        /// <summary>
        /// Splits a ContentAlignment into a horizontal and a vertical StringAlignment, where Near
        /// is left or top and Far is right or bottom. Any value not listed, including BottomRight,
        /// yields Far for both.
        /// </summary>
        public static void GetStringPosition(ContentAlignment r, out StringAlignment horizonal, out StringAlignment vertical)
        {
            if (r == ContentAlignment.TopLeft)
            {
                vertical = StringAlignment.Near;
                horizonal = StringAlignment.Near;
            }
            else if (r == ContentAlignment.TopCenter)
            {
                vertical = StringAlignment.Near;
                horizonal = StringAlignment.Center;
            }
            else if (r == ContentAlignment.TopRight)
            {
                vertical = StringAlignment.Near;
                horizonal = StringAlignment.Far;
            }
            else if (r == ContentAlignment.MiddleLeft)
            {
                vertical = StringAlignment.Center;
                horizonal = StringAlignment.Near;
            }
            else if (r == ContentAlignment.MiddleCenter)
            {
                vertical = StringAlignment.Center;
                horizonal = StringAlignment.Center;
            }
            else if (r == ContentAlignment.MiddleRight)
            {
                vertical = StringAlignment.Center;
                horizonal = StringAlignment.Far;
            }
            else if (r == ContentAlignment.BottomLeft)
            {
                vertical = StringAlignment.Far;
                horizonal = StringAlignment.Near;
            }
            else if (r == ContentAlignment.BottomCenter)
            {
                vertical = StringAlignment.Far;
                horizonal = StringAlignment.Center;
            }
            else
            {
                vertical = StringAlignment.Far;
                horizonal = StringAlignment.Far;
            }
        }

        // LineStyle
        private static System.Drawing.Drawing2D.DashStyle GetDashStyle(LineStyle penStyle)
        {
            // Any LineStyle without its own branch falls back to Solid.
            if (penStyle == LineStyle.Solid)
            {
                return System.Drawing.Drawing2D.DashStyle.Solid;
            }
            else if (penStyle == LineStyle.Dash)
            {
                return System.Drawing.Drawing2D.DashStyle.Dash;
            }
            else if (penStyle == LineStyle.DashDot)
            {
                return System.Drawing.Drawing2D.DashStyle.DashDot;
            }
            else if (penStyle == LineStyle.DashDotDot)
            {
                return System.Drawing.Drawing2D.DashStyle.DashDotDot;
            }
            else if (penStyle == LineStyle.Dot)
            {
                return System.Drawing.Drawing2D.DashStyle.Dot;
            }
            else
            {
                return System.Drawing.Drawing2D.DashStyle.Solid;
            }
        }

        // Invalid

        private static void InitInvalidBitmap(ref Bitmap bmp)
        {
            // Builds the 12x12 placeholder icon; the black pixels are set after MakeTransparent,
            // so that call does not affect them.
            bmp = new Bitmap(12, 12, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            bmp.MakeTransparent();

            bmp.SetPixel(8, 2, Color.Black);
            bmp.SetPixel(9, 2, Color.Black);

            bmp.SetPixel(8, 3, Color.Black);
            bmp.SetPixel(9, 3, Color.Black);

            bmp.SetPixel(7, 4, Color.Black);
            bmp.SetPixel(8, 4, Color.Black);

            bmp.SetPixel(7, 5, Color.Black);
            bmp.SetPixel(8, 5, Color.Black);

            bmp.SetPixel(3, 6, Color.Black);
            bmp.SetPixel(4, 6, Color.Black);
            bmp.SetPixel(6, 6, Color.Black);
            bmp.SetPixel(7, 6, Color.Black);

            bmp.SetPixel(3, 7, Color.Black);
            bmp.SetPixel(4, 7, Color.Black);
            bmp.SetPixel(6, 7, Color.Black);
            bmp.SetPixel(7, 7, Color.Black);

            bmp.SetPixel(4, 8, Color.Black);
            bmp.SetPixel(5, 8, Color.Black);
            bmp.SetPixel(6, 8, Color.Black);

            bmp.SetPixel(4, 9, Color.Black);
            bmp.SetPixel(5, 9, Color.Black);
            bmp.SetPixel(6, 9, Color.Black);

            bmp.SetPixel(5, 10, Color.Black);
        }

        // Picture
        public static Image GetPictureFromByte(byte[] aByte)
        {
            // Null input gives null. Arrays longer than 78 bytes that start with 0x15 0x1C are
            // first decoded from byte 78 on; if that fails or the prefix is absent, the whole
            // array is tried.
            Image picture = null;
            if (aByte == null)
                return null;

            if (aByte.Length > 78 && aByte[0] == 0x15 /*Magic string*/ && aByte[1] == 0x1C)
            {
                picture = GetPictureAsBytes(aByte, 78);
            }

            if (picture == null)
            {
                picture = GetPictureAsBytes(aByte, 0);
            }
            return picture;
        }

        private static Image GetPictureAsBytes(byte[] aByte, int offset)
        {
            // Any decoding error returns null instead of throwing. The stream is not disposed,
            // because Image.FromStream needs it open for the image's lifetime.
            MemoryStream stream = null;
            Image image = null;

            if (aByte == null)
                return null;

            try
            {
                stream = new MemoryStream(aByte, offset, aByte.Length - offset);
                image = Image.FromStream(stream);
            }
            catch
            {
                image = null;
            }
            return image;
        }

        /// <summary>
        /// Makes an empty metafile of the given size in pixels, tied to g's device; the HDC is
        /// released even if construction throws.
        /// </summary>
        public static Metafile CreateGraphicsFromGraphic(Graphics g, float newBmpWidth, float newBmpHeight)
        {
            Metafile newGraphic;

            IntPtr hdc = g.GetHdc();

            try
            {
                newGraphic = new Metafile(hdc, new RectangleF(0, 0, newBmpWidth, newBmpHeight),
                    System.Drawing.Imaging.MetafileFrameUnit.Pixel);
            }
            finally
            {
                g.ReleaseHdc(hdc);
            }

            return newGraphic;
        }

        /// <summary>
        /// Creates the shared Graphics on first use; later calls return the same object, so callers
        /// must not dispose it.
        /// </summary>
        internal static Graphics CreateGrahphics()
        {
            if (m_Graphics == null)
                m_Graphics = Helper.CreateGraphics();
            return m_Graphics;
        }

        internal static float GetScaleDpi()
        {
            // At 120 DPI the scale is 1.25; it is computed once and then cached.
            if (m_ScaleDpi == 0f)
            {
                Graphics g = CreateGrahphics();
                m_ScaleDpi = g.DpiX / 96f;
            }
            return m_ScaleDpi;
        }

        public static float AdjustDpi(float value)
        {
            return GetScaleDpi() * value;
        }

        /// <summary>
        /// Always scales width and height, and scales X and Y only when scaleLocation is true;
        /// RectangleF is a struct, so the caller's value is unchanged.
        /// </summary>
        public static RectangleF AdjustDpi(RectangleF rect, bool scaleLocation)
        {
            float scale = GetScaleDpi();
            if (scaleLocation)
            {
                rect.X *= scale;
                rect.Y *= scale;
            }
            rect.Width *= scale;
            rect.Height *= scale;
            return rect;
        }

        /// <summary>
        /// CharRange, Rect and FormatRange mirror the Win32 CHARRANGE, RECT and FORMATRANGE
        /// layouts; the field order must stay as it is because they are marshaled as sequential
        /// structs.
        /// </summary>
        private struct CharRange
        {
            public int cpMin;
            public int cpMax;
        }

        private struct Rect
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        private struct FormatRange
        {
            public IntPtr hdc;
            public IntPtr hdcTarget;
            public Rect rc;
            public Rect rcPage;
            public CharRange chrg;
        }
    }
}
