/*
 * Walks a composite glyph record from the given offset, collecting each component's glyph id in
 * order; a() and a(int) then give the count and the ids.
 */
using System.Collections.Generic;

namespace solroRio.PDFWriter
{
    /// <summary>A glyph built from other glyphs: the ids of its components, in order.</summary>
    internal class CompositeGlyph : GlyphDescription
    {
        private const int ArgsAreWords = 0x0001;
        private const int HaveScale = 0x0008;
        private const int MoreComponents = 0x0020;
        private const int HaveXYScale = 0x0040;
        private const int HaveTwoByTwo = 0x0080;

        private List<ushort> components = new List<ushort>();

        internal CompositeGlyph(byte[] data, int offset)
            : base(data, offset)
        {
            int pos = offset;
            int flags;
            do
            {
                // Each component starts with big-endian 16-bit flags, then a big-endian 16-bit
                // glyph id.
                flags = (data[pos] << 8) | data[pos + 1];
                components.Add((ushort)((data[pos + 2] << 8) | data[pos + 3]));
                pos += 4;
                // Skips the two arguments, two words when ArgsAreWords is set and two bytes
                // otherwise; for example, flags 0x0021 with no scale move pos by 8 to the next
                // component.
                pos += (flags & ArgsAreWords) != 0 ? 4 : 2;
                // Only the first scale flag that is set counts: 2 bytes for one scale, 4 for x and
                // y, or 8 for a 2x2 matrix.
                if ((flags & HaveScale) != 0)
                {
                    pos += 2;
                }
                else if ((flags & HaveXYScale) != 0)
                {
                    pos += 4;
                }
                else if ((flags & HaveTwoByTwo) != 0)
                {
                    pos += 8;
                }
            }
            while ((flags & MoreComponents) != 0 && pos + 4 <= data.Length);
        }

        /// <summary>Number of components.</summary>
        internal int a()
        {
            return components.Count;
        }

        /// <summary>Glyph id of a component.</summary>
        internal ushort a(int index)
        {
            return components[index];
        }
    }
}
