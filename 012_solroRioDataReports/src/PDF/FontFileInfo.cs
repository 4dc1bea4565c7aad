using System;
using System.Collections.ObjectModel;

namespace solroRio.DataReports.PDFExport
{
    /// <summary>
    /// The TrueType files of one font family, by style: file names under PDFDocument.ResourcePath (the web viewer's
    /// FontInfoLoader fills them from Font/FontInfo.xml). A style without a file takes the Regular one.
    /// </summary>
    public class FontFileInfo
    {
        public FontFileInfo(string name)
        {
            Name = name;
        }

        /// <summary>The family name the report's fonts are matched by (case ignored).</summary>
        public string Name { get; private set; }

        public string Regular { get; set; }
        public string Bold { get; set; }
        public string Italic { get; set; }
        public string BoldItalic { get; set; }

        /// <summary>The file name for a style: the style's own, else Regular; null when neither is given.</summary>
        internal string GetFile(bool bold, bool italic)
        {
            string file = bold && italic ? BoldItalic : bold ? Bold : italic ? Italic : Regular;
            return Helper.IsNullString(file) ? (Helper.IsNullString(Regular) ? null : Regular) : file;
        }
    }

    /// <summary>The font files an export embeds, one entry per family.</summary>
    public class FontFileInfos : Collection<FontFileInfo>
    {
        /// <summary>The entry of a family (case ignored), null when there is none.</summary>
        internal FontFileInfo Find(string name)
        {
            foreach (FontFileInfo info in this)
            {
                if (info != null && string.Equals(info.Name, name, StringComparison.OrdinalIgnoreCase))
                    return info;
            }
            return null;
        }
    }
}
