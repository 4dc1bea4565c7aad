using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// Stand-in for the native glyph library pdftoolkit32.dll / pdftoolkit64.dll (GetGlyphData, Windows only, not
    /// shipped): the font handles GlyphDataLoader caches are fonts read from their files (FontFileLocator), and
    /// GetGlyphData maps each character through the font's cmap (Font2) to its glyph id, one glyph per UTF-16 unit,
    /// without the shaping (ligatures, reordering) of complex scripts the native library did.
    /// </summary>
    internal class FontHandleTable
    {
        private Dictionary<string, GCHandle> handles = new Dictionary<string, GCHandle>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The handle of a font family's regular face, IntPtr.Zero when it is not installed.</summary>
        internal IntPtr GetFontHandle(string family)
        {
            GCHandle handle;
            if (!handles.TryGetValue(family, out handle))
            {
                Font2 font = null;
                FontFileLocator.FontFile file = FontFileLocator.Find(family, FontStyle.Regular);
                if (file != null)
                {
                    try
                    {
                        using (FileStream stream = File.OpenRead(file.Path))
                        {
                            font = new Font2(file.Offset);
                            font.ReadFrom(new StreamFontSource(stream));
                        }
                    }
                    catch (Exception)
                    {
                        font = null;
                    }
                }
                if (font == null)
                {
                    return IntPtr.Zero;
                }
                handle = GCHandle.Alloc(font);
                handles[family] = handle;
            }
            return GCHandle.ToIntPtr(handle);
        }

        /// <summary>Writes the glyph ids of the first len characters into cid (at most gb) and returns their count.</summary>
        internal static int GetGlyphData(IntPtr font, string text, int len, ushort[] cid, int gb)
        {
            if (font == IntPtr.Zero)
            {
                return 0;
            }
            Font2 file = GCHandle.FromIntPtr(font).Target as Font2;
            int count = Math.Min(Math.Min(len, text.Length), gb);
            for (int i = 0; i < count; i++)
            {
                cid[i] = file.MapCharCode(text[i]);
            }
            return count;
        }

        internal void ReleaseAll()
        {
            foreach (GCHandle handle in handles.Values)
            {
                (handle.Target as Font2).Release();
                handle.Free();
            }
            handles.Clear();
        }
    }
}
