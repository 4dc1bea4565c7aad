/*
 * Renders each page of the range to its own white bitmap, then writes them in the chosen format:
 * as frames of a TIFF, alone, or stacked into one tall picture. DrawPage sizes each bitmap from
 * the document's page size in inches times the screen scale. SaveTiff lays the TIFF out by hand,
 * computing each page's offsets before writing them. All bitmaps are drawn before anything is
 * written, and the finally block disposes them whether saving succeeds or throws.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace solroRio.DataReports.ImageExport
{
    /// <summary>
    /// Exports report pages as a picture, each page drawn by Document.PrintPage onto a white bitmap at the screen's
    /// resolution (96 pixels per inch at 100%). TIFF holds one frame per page; any other format holds one picture
    /// with the pages one under the other.
    /// </summary>
    public class ImageDocument
    {
        public void Export(Stream stream, ImageFormat format, Document document, int fromPage, int toPage)
        {
            List<Bitmap> pages = new List<Bitmap>();
            try
            {
                for (int page = Math.Max(fromPage, 1); page <= Math.Min(toPage, (int)document.MaxPages); page++)
                    pages.Add(DrawPage(document, page - 1));
                // An empty or out-of-range page span writes nothing to the stream.
                if (pages.Count == 0)
                    return;
                if (format.Guid == ImageFormat.Tiff.Guid)
                    SaveTiff(stream, pages);
                else if (pages.Count == 1)
                    pages[0].Save(stream, format);
                else
                {
                    // Every page bitmap takes the document's one page size, so the first page's
                    // width and height stand for all; page i is drawn at y = i × page height.
                    using (Bitmap all = new Bitmap(pages[0].Width, pages[0].Height * pages.Count))
                    {
                        all.SetResolution(pages[0].HorizontalResolution, pages[0].VerticalResolution);
                        using (Graphics g = Graphics.FromImage(all))
                        {
                            for (int i = 0; i < pages.Count; i++)
                                g.DrawImageUnscaled(pages[i], 0, i * pages[0].Height);
                        }
                        all.Save(stream, format);
                    }
                }
            }
            finally
            {
                foreach (Bitmap page in pages)
                    page.Dispose();
            }
        }

        private static Bitmap DrawPage(Document document, int pageIndex)
        {
            // PrintPage draws a pixel graphics at 96 times the screen's scale per inch.
            float scale = 96f * ReportDrawing.GetScaleDpi();
            // At a scale of 96, an 8.5 × 11 inch page becomes 816 × 1056 pixels.
            Bitmap bitmap = new Bitmap((int)Math.Round(document.PageWidth * scale), (int)Math.Round(document.PageHeight * scale));
            // The resolution is stored so that saved files, and SaveTiff's dpi fields, report the
            // drawing scale.
            bitmap.SetResolution(scale, scale);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                document.PrintPage(g, pageIndex, 0f);
            }
            return bitmap;
        }

        /// <summary>
        /// Writes a baseline TIFF with one uncompressed RGB frame (IFD) per page. Written here rather than through
        /// Image.SaveAdd, which Mono's GDI+ (libgdiplus) does not implement.
        /// </summary>
        private static void SaveTiff(Stream stream, List<Bitmap> pages)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // Offsets inside the TIFF count from here, so the file can start partway into the
            // stream.
            long start = stream.Position;
            // The TIFF header: the byte-order mark, the number 42, and the offset (8) of the first
            // IFD, which follows at once.
            writer.Write((ushort)0x4949);
            writer.Write((ushort)42);
            writer.Write((uint)8);
            for (int i = 0; i < pages.Count; i++)
            {
                Bitmap page = pages[i];
                int width = page.Width, height = page.Height, row = width * 3;
                const int entries = 13;
                // Each IFD is followed by its out-of-line values, then the pixels. For the first
                // page: ifd 8, bits 8+2+156+4 = 170, resolution 176 (after six bytes of shorts),
                // pixels 192 (after two 8-byte rationals).
                uint ifd = (uint)(stream.Position - start);
                uint bits = ifd + 2 + entries * 12 + 4;
                uint resolution = bits + 6;
                uint pixels = resolution + 16;
                writer.Write((ushort)entries);
                Entry(writer, 254, 4, 1, 2);              // NewSubfileType: a page of a document
                Entry(writer, 256, 4, 1, (uint)width);
                Entry(writer, 257, 4, 1, (uint)height);
                Entry(writer, 258, 3, 3, bits);           // BitsPerSample 8,8,8
                Entry(writer, 259, 3, 1, 1);              // no compression
                Entry(writer, 262, 3, 1, 2);              // RGB
                Entry(writer, 273, 4, 1, pixels);         // one strip
                Entry(writer, 277, 3, 1, 3);
                Entry(writer, 278, 4, 1, (uint)height);
                Entry(writer, 279, 4, 1, (uint)(row * height));
                Entry(writer, 282, 5, 1, resolution);
                Entry(writer, 283, 5, 1, resolution + 8);
                Entry(writer, 296, 3, 1, 2);              // inches
                // The next IFD begins right after this page's pixels; 0 ends the chain on the last
                // page.
                uint next = i + 1 < pages.Count ? (uint)(pixels + row * height) : 0u;
                writer.Write(next);
                // These writes must match the offsets above: three shorts at bits, then the two
                // dpi/1 rationals at resolution and resolution + 8.
                writer.Write((ushort)8); writer.Write((ushort)8); writer.Write((ushort)8);
                uint dpi = (uint)Math.Round(page.HorizontalResolution);
                writer.Write(dpi); writer.Write(1u); writer.Write(dpi); writer.Write(1u);
                BitmapData data = page.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                try
                {
                    // The stride can be wider than the row's pixel bytes because of padding, so
                    // the whole stride is copied and only row bytes are written.
                    byte[] line = new byte[Math.Abs(data.Stride)];
                    for (int y = 0; y < height; y++)
                    {
                        // Adding y times the signed stride reaches row y whether the bitmap is
                        // stored top-down or bottom-up.
                        System.Runtime.InteropServices.Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), line, 0, line.Length);
                        // GDI+ keeps blue, green, red.
                        for (int x = 0; x < row; x += 3)
                        {
                            byte blue = line[x];
                            line[x] = line[x + 2];
                            line[x + 2] = blue;
                        }
                        writer.Write(line, 0, row);
                    }
                }
                finally
                {
                    page.UnlockBits(data);
                }
            }
            writer.Flush();
        }

        /// <summary>
        /// Writes one 12-byte IFD entry: tag, type, count, and a 4-byte value or offset.
        /// </summary>
        private static void Entry(BinaryWriter writer, ushort tag, ushort type, uint count, uint value)
        {
            writer.Write(tag);
            writer.Write(type);
            writer.Write(count);
            // A SHORT that fits is kept in the field's first two bytes.
            if (type == 3 && count == 1)
            {
                writer.Write((ushort)value);
                writer.Write((ushort)0);
            }
            else
                writer.Write(value);
        }
    }
}
