using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// Finds the file of an installed font. System.Drawing gives a family name and a style but no file, so the
    /// font folders (fontconfig's /usr/share/fonts, /usr/local/share/fonts, ~/.fonts, ~/.local/share/fonts, and
    /// the Windows font folder) are scanned once and each TrueType/OpenType file is indexed by the family and
    /// subfamily names of its name table.
    /// </summary>
    internal static class FontFileLocator
    {
        /// <summary>A font in a file: the path and the offset of its table directory (non-zero in a .ttc).</summary>
        internal class FontFile
        {
            internal string Path;
            internal uint Offset;
            internal string Family;
            internal string SubFamily;
            internal bool IsCollection;
        }

        private static List<FontFile> files;
        private static readonly object sync = new object();

        internal static string[] GetFontFolders()
        {
            string home = Environment.GetEnvironmentVariable("HOME");
            return new string[]
            {
                "/usr/share/fonts",
                "/usr/local/share/fonts",
                string.IsNullOrEmpty(home) ? null : System.IO.Path.Combine(home, ".fonts"),
                string.IsNullOrEmpty(home) ? null : System.IO.Path.Combine(home, ".local/share/fonts"),
                Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
            };
        }

        /// <summary>The file of a family in a style; a file of the family in another style when that one is missing; else null.</summary>
        internal static FontFile Find(string family, FontStyle style)
        {
            bool bold = (style & FontStyle.Bold) != 0;
            bool italic = (style & FontStyle.Italic) != 0;
            FontFile best = null;
            int bestScore = -1;
            foreach (FontFile file in GetFiles())
            {
                if (string.Compare(file.Family, family, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    continue;
                }
                string sub = (file.SubFamily ?? string.Empty).ToLowerInvariant();
                bool fileBold = sub.Contains("bold");
                bool fileItalic = sub.Contains("italic") || sub.Contains("oblique");
                // Bold counts before italic; a plain subfamily name (Regular, Bold Italic ...) before a weight or
                // width variant of the same style (ExtraLight, Condensed Bold ...).
                string plain = (bold ? "bold " : string.Empty) + (italic ? "italic" : string.Empty);
                plain = plain.Trim();
                bool isPlain = sub == plain || sub == plain.Replace("italic", "oblique")
                    || (plain.Length == 0 && (sub == "regular" || sub == "book" || sub == "normal" || sub == "roman"));
                int score = (fileBold == bold ? 4 : 0) + (fileItalic == italic ? 2 : 0) + (isPlain ? 1 : 0);
                if (score > bestScore)
                {
                    best = file;
                    bestScore = score;
                }
            }
            return best;
        }

        private static List<FontFile> GetFiles()
        {
            lock (sync)
            {
                if (files == null)
                {
                    files = new List<FontFile>();
                    foreach (string folder in GetFontFolders())
                    {
                        if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                        {
                            continue;
                        }
                        foreach (string path in Directory.GetFiles(folder, "*.*", SearchOption.AllDirectories))
                        {
                            string ext = System.IO.Path.GetExtension(path).ToLowerInvariant();
                            if (ext == ".ttf" || ext == ".otf" || ext == ".ttc")
                            {
                                Index(path, ext == ".ttc");
                            }
                        }
                    }
                }
                return files;
            }
        }

        private static void Index(string path, bool collection)
        {
            try
            {
                using (FileStream stream = File.OpenRead(path))
                {
                    FontReader reader = new StreamFontSource(stream);
                    uint[] offsets = new uint[] { 0 };
                    if (collection)
                    {
                        TableDirectory directory = TableDirectory.ReadDirectory(reader);
                        directory.ReadHeader(reader);
                        offsets = directory.GetTableOffsets();
                    }
                    foreach (uint offset in offsets)
                    {
                        Font2 font = new Font2(offset);
                        font.ReadGlyphTables(reader);
                        NameTable names = font.GetNameTable();
                        files.Add(new FontFile { Path = path, Offset = offset, Family = names.GetFamilyName(), SubFamily = names.GetNameById(2), IsCollection = collection });
                        font.Release();
                    }
                }
            }
            catch (Exception)
            {
                // A file that is no readable font (or has no Windows names) is left out of the index.
            }
        }
    }
}
