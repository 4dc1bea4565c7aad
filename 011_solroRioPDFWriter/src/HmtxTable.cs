/*
 * Holds the horizontal metrics table of a font: it is read using counts from the hhea and maxp
 * tables, copied into a subset unchanged, and written back in the same layout. Lookups fill in the
 * shared advance width and the separate bearing for glyphs past the full metric records.
 */
namespace solroRio.PDFWriter
{
    /// <summary>
    /// Horizontal metrics: an advance width and left side bearing for each of the first numberOfHMetrics glyphs
    /// (hhea), then left side bearings alone; those glyphs take the last advance width.
    /// </summary>
    internal class HmtxTable : FontTable
    {
        private HorizontalMetric[] metrics;
        private short[] leftSideBearings;

        internal HmtxTable(Font2 font)
            : base(font)
        {
        }

        internal override int ComputeSize()
        {
            // Each full record takes HorizontalMetric.Size() bytes and each lone bearing takes 2;
            // for example, 3 records and 2 bearings give 3 × Size() + 4.
            return metrics.Length * HorizontalMetric.Size() + leftSideBearings.Length * 2;
        }

        protected internal override string TableTag()
        {
            return "hmtx";
        }

        /// <summary>The metrics of a glyph.</summary>
        internal HorizontalMetric a(ushort glyphId)
        {
            if (glyphId < metrics.Length)
            {
                return metrics[glyphId];
            }
            // For example, with 3 records, glyph 5 takes the advance of record 2 and
            // leftSideBearings[2]. A glyph past both arrays gets a zero bearing, and gets a zero
            // advance as well when there are no records.
            HorizontalMetric metric = new HorizontalMetric();
            if (metrics.Length > 0)
            {
                metric.AdvanceWidth = metrics[metrics.Length - 1].AdvanceWidth;
            }
            int index = glyphId - metrics.Length;
            if (index < leftSideBearings.Length)
            {
                metric.LeftSideBearing = leftSideBearings[index];
            }
            return metric;
        }

        protected override void CopyFrom(FontTable source, SubsetOptions options)
        {
            HmtxTable src = (source as HmtxTable);
            this.metrics = (HorizontalMetric[])src.metrics.Clone();
            this.leftSideBearings = (short[])src.leftSideBearings.Clone();
        }

        protected override void ReadFrom(FontReader reader)
        {
            // The hhea metric count and the maxp glyph count must be readable before this table is
            // read.
            int count = base.a().GetHheaTable().HMetricCount;
            int glyphs = base.a().GetMaxpTable().GetNumGlyphs();
            this.metrics = new HorizontalMetric[count];
            for (int i = 0; i < count; i++)
            {
                metrics[i].AdvanceWidth = reader.ReadUInt16();
                metrics[i].LeftSideBearing = reader.ReadInt16();
            }
            // This is clamped at zero, so a glyph count no larger than the metric count leaves no
            // lone bearings instead of a negative length.
            this.leftSideBearings = new short[glyphs > count ? glyphs - count : 0];
            for (int i = 0; i < leftSideBearings.Length; i++)
            {
                leftSideBearings[i] = reader.ReadInt16();
            }
        }

        /// <summary>
        /// The layout is the same as the one ReadFrom reads, so a copied table is written back
        /// unchanged.
        /// </summary>
        protected override void WriteTo(TableWriter writer)
        {
            foreach (HorizontalMetric metric in metrics)
            {
                writer.WriteUInt16(metric.AdvanceWidth);
                writer.WriteInt16(metric.LeftSideBearing);
            }
            foreach (short bearing in leftSideBearings)
            {
                writer.WriteInt16(bearing);
            }
        }

        internal override void Release()
        {
            base.Release();
            this.metrics = null;
            this.leftSideBearings = null;
        }
    }
}
