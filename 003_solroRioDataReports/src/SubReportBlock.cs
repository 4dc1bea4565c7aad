/*
 * Lays out a sub-report as a stack of section bands, then splits that stack across page breaks or
 * joins it back together. SubReportBlock keeps its laid-out bands in Items and shares one
 * ReportSession with every block built from it, so a continuation block sees the same data
 * position and script state as its source. ReportRenderer.RenderSection runs the session and
 * stacks bands from the top down: report header, page header, then the cached group header, detail
 * and group footer sections repeated until session.HasRows() returns true, then report footer and
 * page footer. Last, it resizes the block. SplitSection moves the bands below a split point into a
 * new block linked back through Previous, and AppendToPrevious moves them back onto that earlier
 * block.
 */
using System;

namespace solroRio.DataReports
{
    internal class SubReportBlock : ReportItem
    {
        /// <summary>
        /// The session that drives data and scripts. CreateFromContext and CloneForContinuation
        /// pass this same reference on, so every block derived from one sub-report shares it.
        /// </summary>
        internal ReportSession State2;
        /// <summary>
        /// SplitSection sets this to true on each continuation block it creates.
        /// </summary>
        internal bool IsLaidOut;
        /// <summary>
        /// The block this one continues. SplitSection sets it, and AppendToPrevious uses it to move
        /// this block's bands back.
        /// </summary>
        internal SubReportBlock Previous;
        /// <summary>
        /// Bands in top-to-bottom order. Each band's Top is measured from the top of this block.
        /// </summary>
        internal ChildSectionList Items;

        /// <summary>
        /// Leaves State2 null. The factory methods below assign it after calling this constructor.
        /// </summary>
        internal SubReportBlock()
        {
            Items = new ChildSectionList();
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException when the control is not an
        /// obtaDexSubReport. Each block built this way gets its own new session.
        /// </summary>
        internal SubReportBlock(ref obtaDexControl control)
            : base(ref control)
        {
            obtaDexSubReport report = (obtaDexSubReport)control;

            Items = new ChildSectionList();

            State2 = new ReportSession(ref report);
        }

        /// <summary>
        /// Builds a fresh block for another placement of an existing sub-report. It shares that
        /// block's control and session, but takes Visible and Border from the sub-report definition
        /// rather than from the source block. Items starts empty.
        /// </summary>
        internal static SubReportBlock CreateFromContext(ref ReportItem2 context, int index)
        {
            SubReportBlock lInst = context.SubReport;
            DefaultStyles lInfo = context.Changes;
            obtaDexSubReport report = lInst.State2.SubReport;

            SubReportBlock ret = new SubReportBlock();
            ret.Control = lInst.Control;
            ret.Visible = report.Visible;
            ret.Border = report.Border;
            ret.State2 = lInst.State2;

            // When the geometry changed since the run started, the bounds come from the sub-report's
            // design rectangle. Otherwise a positive index takes the matching element's bounds when
            // there are any, and otherwise the source block's bounds are used.
            if (lInfo.FillDefault != GeometryFlags.a)
                ret.Bounds = new Bounds2(report.Left, report.Top, report.Width, report.Height, true);
            else
                ret.Bounds = index > 0 && context.Elements != null ? context.Elements[index] : lInst.Bounds;
            return ret;
        }

        /// <summary>
        /// Makes an empty continuation block at the source's current position and size.
        /// SplitSection then fills its Items and resets its height and top.
        /// </summary>
        internal static SubReportBlock CloneForContinuation(ref SubReportBlock source)
        {
            obtaDexSubReport report = source.State2.SubReport;

            SubReportBlock ret = new SubReportBlock();
            ret.Control = source.Control;
            ret.Visible = report.Visible;
            ret.Border = report.Border;
            ret.State2 = source.State2;
            ret.Bounds = new Bounds2(source.Left(), source.Top(), source.Width(), source.Height(), true);
            return ret;
        }

        /// <summary>
        /// Linear scan that returns the first band of the given kind. It returns null when Items is
        /// empty or nothing matches.
        /// </summary>
        internal SectionLayout FindItem(SectionType kind)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                SectionLayout s = Items.GetAt(i);
                if (kind == s.Kind)
                    return s;
            }

            return null;
        }
    }

    internal class ReportRenderer
    {
        private TextWrapper wrapper;

        internal ReportRenderer(TextWrapper wrapper)
        {
            this.wrapper = wrapper;
        }

        internal void RenderSection(ref SubReportBlock block, ref jaldeRel report)
        {
            // A new layouter is made on every call, so no layouter state carries over from one
            // render to the next.
            ReportLayouter layouter = new ReportLayouter(wrapper);
            ReportSection section;
            SectionLayout layout = null;
            SectionInfo info;
            int rowIndex = 0;
            bool end = false;
            // totalHeight and offset both start at zero and grow by the same band heights, so
            // offset is always the Top of the next band.
            float totalHeight = 0f;
            int count = 0;
            int groupCount = 0;
            float offset = 0f;
            ReportSession session = block.State2;

            // The Run call comes first. The report End script at the bottom is invoked even when
            // the session is not bound.
            session.Run(report);

            if (session.IsBound())
            {
                if (session.IsLoaded())
                {
                    layouter.BuildBands(null, block, true);
                }

                FieldSnapshot[] group = session.FieldSnapshots;

                if ((section = session.PendingLayout) != null)
                {
                    info = section.Context.Info;

                    // The Initialize script runs before Visible is read, so a script can hide the
                    // section. Every band below follows the same order.
                    if (!info.ReportHeaderSection.ScriptSuppressed() && session.Script.Enabled)
                    {
                        object[] args = { info.ReportHeaderSection, System.EventArgs.Empty };
                        session.Script.Invoke(info.ReportHeaderSection.Name, Methods.Initialize, args);
                    }
                    if (info.ReportHeaderSection.Visible)
                    {
                        LayoutCursor cursor = null;
                        layout = layouter.LayoutBand(groupCount, 0, ref session.Report, ref layout, ref section, ref cursor, offset, false);
                        block.Items.Add(layout);
                        totalHeight += layout.Height;
                        offset += layout.Height;
                        groupCount++;
                    }
                }

                section = session.SavedLayout;
                if (section != null)
                {
                    info = section.Context.Info;

                    if (!info.PageHeaderSection.ScriptSuppressed() && session.Script.Enabled)
                    {
                        object[] args = { info.PageHeaderSection, System.EventArgs.Empty };
                        session.Script.Invoke(info.PageHeaderSection.Name, Methods.Initialize, args);
                    }
                    if (info.PageHeaderSection.Visible)
                    {
                        LayoutCursor cursor = null;
                        // The page header passes 0 as the first argument instead of groupCount,
                        // but it still increments groupCount.
                        layout = layouter.LayoutBand(0, 0, ref session.Report, ref layout, ref section, ref cursor, offset, false);
                        block.Items.Add(layout);
                        totalHeight += layout.Height;
                        offset += layout.Height;
                        groupCount++;
                    }
                }

                // The section count is read once, before the loop starts.
                count = session.LayoutCache.Count;

                // Each pass walks every cached section in order. HasRows is only tested again
                // after the pass ends, or after the break in the group header ends it early.
                while (!session.HasRows())
                {
                    for (int i = 0; i < count; i++)
                    {
                        section = session.LayoutCache[i];
                        layout = section.Context;

                        if (layout.Kind == SectionType.GroupHeader)
                        {
                            // end records that the current row has already been refreshed, so the
                            // header refreshes only when that has not happened.
                            if (!end)
                            {
                                session.Refresh();
                                if (session.HasRows())
                                    break;
                                end = true;
                            }

                            // Saved for the group footer, which uses it as the end of its summary
                            // range.
                            rowIndex = session.RowCount();
                            info = layout.Info;

                            if (!ReportLayouter.HasGroupsEvaluated(ref info))
                            {
                                // The group header is laid out only when HasGroupsEvaluated is
                                // false for its info.
                                info.ResetFields();

                                if (!info.GroupHeaderSection.ScriptSuppressed() && session.Script.Enabled)
                                {
                                    object[] args = { info.GroupHeaderSection, System.EventArgs.Empty };
                                    session.Script.Invoke(info.GroupHeaderSection.Name, Methods.Initialize, args);
                                }
                                if (info.GroupHeaderSection.Visible)
                                {
                                    LayoutCursor cursor = null;
                                    layout = layouter.LayoutBand(groupCount, 0, ref session.Report, ref layout, ref section, ref cursor, offset, false);
                                    ++groupCount;
                                    block.Items.Add(layout);
                                    totalHeight += layout.Height;
                                    offset += layout.Height;
                                }

                                // Level records the row count after the header. The matching
                                // footer later summarises from this value up to rowIndex.
                                info.Level = session.RowCount();
                            }
                        }
                        else if (layout.Kind == SectionType.Detail)
                        {
                            bool allFalse = false;

                            // Set while this detail section's rows are laid out, and reset after
                            // each completed row.
                            section.IsLaidOut = true;

                            // Group-change checks happen only when field snapshots exist.
                            if (group != null && group.Length > 0)
                                allFalse = true;

                            // Trace: a group header refreshes row 1 and sets end to true. The
                            // first pass here sees end as true, clears it and lays out row 1
                            // without refreshing. The second pass refreshes row 2. When a refresh
                            // makes HasRows true, end is set and the loop stops.
                            while (!session.HasRows())
                            {
                                if (!end)
                                {
                                    session.Refresh();

                                    if (session.HasRows())
                                    {
                                        end = true;
                                        rowIndex = session.RowCount();
                                        break;
                                    }
                                }
                                else
                                    end = false;

                                rowIndex = session.RowCount();

                                // On a group change, rowIndex steps back one row and Fetch is
                                // called. The break then lets the group footer and the next header
                                // run before more detail rows.
                                if (allFalse && !ReportLayouter.AllGroupsEvaluated(ref group))
                                {
                                    end = false;
                                    rowIndex = session.RowCount() - 1;
                                    session.Fetch();
                                    break;
                                }

                                // Summaries are computed for every row, even when the detail band
                                // turns out to be hidden.
                                ReportLayouter.ComputeSummaries(ref section, false);

                                info = layout.Info;

                                if (!info.DetailSection.ScriptSuppressed() && session.Script.Enabled)
                                {
                                    object[] args = { info.DetailSection, System.EventArgs.Empty };
                                    session.Script.Invoke(info.DetailSection.Name, Methods.Initialize, args);
                                }
                                if (info.DetailSection.Visible)
                                {
                                    LayoutCursor cursor = null;
                                    // Only the detail band passes true as the last argument.
                                    layout = layouter.LayoutBand(groupCount, 0, ref session.Report, ref layout, ref section, ref cursor, offset, true);
                                    ++groupCount;
                                    block.Items.Add(layout);
                                    totalHeight += layout.Height;
                                    offset += layout.Height;
                                }

                                section.IsLaidOut = false;
                            }
                        }
                        else if (layout.Kind == SectionType.GroupFooter)
                        {
                            info = layout.Info;
                            SectionInfo parent = info.Parent;

                            if (parent != null)
                            {
                                // The non-short-circuit | evaluates both operands, so
                                // HasGroupsEvaluated is called even when HasRows is already true.
                                // A footer whose info has no parent is never laid out.
                                if (session.HasRows() | !ReportLayouter.HasGroupsEvaluated(ref parent))
                                {
                                    // Summarises rows from the group start to the current row. For
                                    // example, with parent.Level 3 and rowIndex 7, the range is 3
                                    // to 7.
                                    layouter.UpdateSummaryValues(ref section.TextBoxes, parent.Level, rowIndex);

                                    if (!info.GroupFooterSection.ScriptSuppressed() && session.Script.Enabled)
                                    {
                                        object[] args = { info.GroupFooterSection, System.EventArgs.Empty };
                                        session.Script.Invoke(info.GroupFooterSection.Name, Methods.Initialize, args);
                                    }
                                    if (info.GroupFooterSection.Visible)
                                    {
                                        LayoutCursor cursor = null;

                                        layout = layouter.LayoutBand(groupCount, 0, ref session.Report, ref layout, ref section, ref cursor, offset, false);
                                        ++groupCount;
                                        block.Items.Add(layout);
                                        totalHeight += layout.Height;
                                        offset += layout.Height;
                                    }
                                }
                            }
                        }
                    }
                }

                section = session.CachedLayout;

                if (section != null)
                {
                    layout = section.Context;
                    info = layout.Info;

                    // The report footer summarises from row 0 up to the session's current row
                    // count.
                    layouter.UpdateSummaryValues(ref section.TextBoxes, 0, session.RowCount());

                    if (!info.ReportFooterSection.ScriptSuppressed() && session.Script.Enabled)
                    {
                        object[] args = { info.ReportFooterSection, System.EventArgs.Empty };
                        session.Script.Invoke(info.ReportFooterSection.Name, Methods.Initialize, args);
                    }
                    if (info.ReportFooterSection.Visible)
                    {
                        LayoutCursor cursor = null;
                        layout = layouter.LayoutBand(groupCount, 0, ref session.Report, ref layout, ref section, ref cursor, offset, false);
                        ++groupCount;
                        block.Items.Add(layout);
                        totalHeight += layout.Height;
                        offset += layout.Height;
                    }
                }

                section = session.BaseLayout;

                if (section != null)
                {
                    ControlState[] states = section.Items;

                    if (states != null)
                    {
                        TextBoxLayout textLayout;

                        // Page footer text boxes get their summary values before the Initialize
                        // script runs, so the script sees them.
                        for (int i = 0; i < states.Length; i++)
                        {
                            textLayout = states[i].Layout.Renderer;
                            textLayout.TextBox.Value = textLayout.Field.Summarize(textLayout.TextBox.SummaryFunc);
                        }
                    }

                    info = section.Context.Info;

                    if (!info.PageFooterSection.ScriptSuppressed() && session.Script.Enabled)
                    {
                        object[] args = { info.PageFooterSection, System.EventArgs.Empty };
                        session.Script.Invoke(info.PageFooterSection.Name, Methods.Initialize, args);
                    }

                    LayoutCursor cursor = null;

                    if (info.PageFooterSection.Visible)
                    {
                        layout = layouter.LayoutBand(groupCount, 0, ref session.Report, ref layout, ref section, ref cursor, offset, false);
                        ++groupCount;
                        block.Items.Add(layout);
                        totalHeight += layout.Height;
                        offset += layout.Height;
                    }
                }

                // Compares against Bounds.Bottom. With Bottom 100 and total 140, CanGrow sets
                // Bottom to 140; with total 60, CanShrink sets it to 60. An equal height leaves it
                // unchanged.
                if (totalHeight > block.Bounds.Bottom && session.SubReport.CanGrow)
                    Bounds2.SetBottom(ref block.Bounds, totalHeight);
                else if (totalHeight < block.Bounds.Bottom && session.SubReport.CanShrink)
                    Bounds2.SetBottom(ref block.Bounds, totalHeight);
            }

            if (!session.Report.ScriptSuppressed() && session.Script.Enabled)
            {
                object[] args = { session.Report, System.EventArgs.Empty };
                session.Script.Invoke("Report", Methods.End, args);
            }
        }

        /// <summary>
        /// Moves every band at or below splitAt into a new continuation block and returns it, or
        /// returns null when nothing lies below that point. available is the room used to decide
        /// whether a keep-together band can be moved whole.
        /// </summary>
        internal SubReportBlock SplitSection(ref SubReportBlock block, float splitAt, ReportLayouter layouter, float available)
        {
            int index = -1;
            float top = 0f;
            bool split = false;
            SectionLayout layout = null;
            float en = 0f;

            SubReportBlock ret = SubReportBlock.CloneForContinuation(ref block);
            ChildSectionList items = block.Items;

            int count = items.Count;
            for (int i = 0; i < count; i++)
            {
                layout = items.GetAt(i);

                // The comparisons are strict, so a split exactly on a band's edge does not fall
                // inside it. Example: bands at tops 0, 30 and 80 with heights 30, 50 and 40, and
                // splitAt 50, match the second band.
                if (splitAt > layout.Top && splitAt < layout.Top + layout.Height)
                {
                    // A keep-together band that fits in available is moved whole: index stays at i
                    // and nothing is split. Otherwise the band is cut with SplitBand, and the
                    // bands after it move.
                    if (layout.Info.KeepTogether() && layout.Height <= available)
                    {
                        index = i;
                        break;
                    }

                    index = i + 1;
                    split = true;
                    break;
                }
                else if (splitAt <= layout.Top)
                {
                    index = i;
                    break;
                }
            }

            // This happens when Items is empty, or when splitAt is at or below the bottom of every
            // band.
            if (index == -1)
                return null;

            if (split)
            {
                // SplitBand gets the session section that matches the band's kind. The resulting
                // part becomes the first band of the continuation, and the bands moved after it
                // stack below it.
                ReportSection section = FindSection(ref block.State2, layout.Kind);
                SectionLayout part;
                layouter.SplitBand(ref section, ref layout, out part, 0f, splitAt);
                top = part.Top + part.Height;
                ret.Items.Add(part);
                en += part.Height;
            }

            ChildSectionList retItems = ret.Items;

            count = block.Items.Count;
            // GetAt(index) is used on every pass because Remove shifts the next band into that
            // position. count was read before the loop, so it runs count minus index times.
            for (int i = index; i < count; i++)
            {
                layout = items.GetAt(index);
                // Moved bands are restacked from top. In the keep-together example above, the
                // second and third bands get tops 0 and 50, and en ends at 90.
                layout.Top = top;
                top += layout.Height;
                retItems.Add(layout);
                items.Remove(layout);
                en += layout.Height;
            }

            ret.IsLaidOut = true;
            ret.Previous = block;
            // The source ends at the split point. The continuation's height is the sum of the
            // moved heights, and its top is reset to 0.
            block.SetHeight(splitAt);
            ret.SetHeight(en);
            ret.SetTop(0f);

            return ret;
        }

        /// <summary>
        /// Page header, page footer, report header and report footer each map to a fixed session slot. Any
        /// other kind is searched for in the layout cache, and null is returned when it is not
        /// found.
        /// </summary>
        static private ReportSection FindSection(ref ReportSession session, SectionType kind)
        {
            if (kind == SectionType.PageHeader)
                return session.SavedLayout;
            else if (kind == SectionType.PageFooter)
                return session.BaseLayout;
            else if (session.PendingLayout != null && kind == session.PendingLayout.Context.Kind)
                return session.PendingLayout;
            else if (kind == SectionType.ReportFooter)
                return session.CachedLayout;
            else
            {
                // Returns the first cached section of that kind, so when several share a kind only
                // the earliest in the cache is found.
                ReportSection s;
                ReportSectionCollection sc = session.LayoutCache;
                for (int i = 0; i < sc.Count; i++)
                {
                    s = sc[i];
                    if (s.Context.Kind == kind)
                        return s;
                }
            }

            return null;
        }

        /// <summary>
        /// Reverses a split. It moves this block's bands onto the end of Previous, restacks them
        /// there and leaves this block empty. It returns at once when Previous is null.
        /// </summary>
        internal void AppendToPrevious(ref SubReportBlock block, ref ReportLayouter layouter)
        {
            if (block.Previous == null)
                return;

            SubReportBlock src = block.Previous;
            ChildSectionList sC = src.Items;
            ChildSectionList dC = block.Items;

            float en = 0f;
            int start = 0;
            SectionLayout s;

            if (sC.Count > 0)
            {
                s = sC.GetAt(sC.Count - 1);

                // When the last earlier band has layout state, this block's first band is merged
                // into it rather than appended, and copying starts at the second band.
                if (s.HasLayoutState() && dC.Count > 0)
                {
                    SectionLayout first = dC.GetAt(0);
                    layouter.MergeBand(ref s, ref first);
                    start = 1;
                }

                // Read after the merge, so the merged band's height counts. When the earlier block
                // has no bands, appending starts at 0.
                en = s.Top + s.Height;
            }

            int count = dC.Count;
            for (int j = start; j < count; j++)
            {
                s = dC.GetAt(j);
                s.Top = en;
                en += s.Height;
                sC.Add(s);
            }

            // This block is left empty, and the earlier block's height becomes the bottom of its
            // last band.
            dC.Clear();
            src.SetHeight(en);
        }
    }
}
