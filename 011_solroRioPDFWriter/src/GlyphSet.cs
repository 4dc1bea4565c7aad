using System.Collections.Generic;

namespace solroRio.PDFWriter
{
    /// <summary>The glyph ids a subset keeps, each once.</summary>
    internal class GlyphSet
    {
        private HashSet<ushort> glyphs = new HashSet<ushort>();

        /// <summary>Adds a glyph id; false when it was there already.</summary>
        internal bool a(ushort glyphId)
        {
            return glyphs.Add(glyphId);
        }

        /// <summary>The glyph ids, ascending.</summary>
        internal ushort[] b()
        {
            List<ushort> list = new List<ushort>(glyphs);
            list.Sort();
            return list.ToArray();
        }
    }
}
