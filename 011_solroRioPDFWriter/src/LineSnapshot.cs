/*
 * Frozen copy of a finished LineBuilder's geometry and chunks, taken so the builder can be Reset
 * for the next line without changing what was captured. The chunk list is copied into its own
 * array while the chunk objects are shared. TrailingWidth is zero here and overridden by
 * JustifiedLine.
 */
namespace solroRio.PDFWriter
{
    using System;
    using System.Reflection;

    [DefaultMember("Item")]
    internal class LineSnapshot
    {
		private float indent;
		private float spacing;
		private float ascent;
		private float lineHeight;
		private bool hasUnderline;
		private float availableWidth;
		private ChunkList chunks;

        internal LineSnapshot(LineBuilder builder)
        {
            ascent = builder.LineAscent();
            spacing = builder.Spacing();
            hasUnderline = builder.HasUnderline();
            lineHeight = builder.LineHeight();
            availableWidth = builder.AvailableWidth();
            indent = builder.Indent();
            chunks = new ChunkList(builder.Chunks());
        }

        internal TextChunk ChunkAt(int index) => chunks.Item(index);

        internal float Indent() => indent;

        internal float AvailableWidth() => availableWidth;

        internal virtual float TrailingWidth() => 0.0f;

        internal float Spacing() => spacing;

        internal float Ascent() => ascent;

        internal float LineHeight() => lineHeight;

        internal bool HasUnderline() => hasUnderline;

        internal int ChunkCount() => chunks.Count();
    }
}
