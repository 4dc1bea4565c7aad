/*
 * Turns a sub-report's data into a vertical list of laid-out parts, then lets that list be split
 * across pages and joined back. BuildSubReport lays out the page-header entry, the report-detail
 * entry, then loops over the records through the group header, detail and group footer entries in
 * their stored order, then the report footer and finally the page footer. Each part goes into
 * f.Parts, and its height is added to a running offset. SplitSubReport moves the parts at or below
 * a position into a continuation form, cutting a straddling part through the paginator.
 * MergeWithParent appends a continuation's parts back after its parent's last part.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace solroRio.DataReports
{
    /// <summary>
    /// Holds no state; every method works only on the forms and paginator passed to it.
    /// </summary>
    internal class SubReportBuilder
    {
        #region Constructor

        internal SubReportBuilder()
        {
        }
        #endregion

        #region internal Method

        /// <summary>
        /// Fills f.Parts and may resize f.à281 to the summed part height; the report-end event is
        /// raised at the end even when à463 is false and nothing was laid out.
        /// </summary>
        internal void BuildSubReport(ref SubReportForm f)
        {
            // One à399 per build; every à474 and à485 call below goes through it.
            à399 subPagi1 = new à399();
            à456 Data;
            à306 ch;
            à471 pr;
            à355 partSource;
            // LastDetail keeps the à462 value of the last record consumed, so a group footer knows
            // where its range ends.
            Int32 LastDetail = 0;
            // Set when a group header has already advanced to a record with à314, so the detail
            // loop uses that record instead of reading past it.
            bool NotFirstDetail = false;
            // CurPosV and GHeadSumHeight grow by the same amounts here; only GHeadSumHeight is
            // passed to à474 as the vertical offset.
            float CurPosV = 0;
            // Running count of parts laid out, passed to à474 as the part index.
            Int32 LCHead = 0;
            float GHeadSumHeight = 0;
            à449 dataReport = f.ReportData;
            dataReport.à464();
            if (dataReport.à463)
            {
                if (dataReport.à461)
                { subPagi1.à461(null, f, true); }
                à372[] SourceRows = dataReport.à451;
                Data = dataReport.à459;
                if (Data != null)
                {
                    pr = Data.à472.à296;
                    // Each section gets the Initialize message through à254, and only when that
                    // returns false and à317.à318 is set is the named Initialize event raised
                    // through à132.
                    if (!pr.à473.à254(Msg.Initialize, null) && dataReport.à317.à318)
                    { dataReport.à317.à132(pr.à473.Name, Methods.Initialize, new Object[] { pr.à473, EventArgs.Empty }); }
                    // Unlike the other sections, the page-header entry is laid out without a
                    // Visible check.
                    partSource = null;
                    // partSource is passed by ref, so it is reset before every à474 call so that
                    // no value carries over from a previous section.
                    ch = subPagi1.à474(LCHead, ref Data, ref partSource, GHeadSumHeight, false);
                    f.Parts.à2(ch);
                    CurPosV += ch.à23;
                    GHeadSumHeight += ch.à23;
                    LCHead++;
                }

                Data = dataReport.à457;
                if (Data != null)
                {
                    pr = Data.à472.à296;
                    if (!pr.à475.à254(Msg.Initialize, null) && dataReport.à317.à318)
                    { dataReport.à317.à132(pr.à475.Name, Methods.Initialize, new Object[] { pr.à475, EventArgs.Empty }); }
                    if (pr.à475.Visible)
                    {
                        partSource = null;
                        ch = subPagi1.à474(LCHead, ref Data, ref partSource, GHeadSumHeight, false);
                        f.Parts.à2(ch);
                        CurPosV += ch.à23;
                        GHeadSumHeight += ch.à23;
                        LCHead++;
                    }
                }

                // Each pass of the while walks all GCFoot entries of à455 in order; the loop ends
                // once à330 reports that the data is exhausted.
                Int32 GCFoot = dataReport.à455.à309;
                while (!dataReport.à330) //Start loop ReportDatasource
                {
                    for (Int32 nDI = 0; nDI < GCFoot; nDI++)
                    {
                        Data = dataReport.à455[nDI];
                        ch = Data.à472;
                        if (ch.à127 == SectionType.GroupHeader)
                        {
                            // The first group header reads the first record itself; with no data
                            // at all it breaks out before laying anything out.
                            if (!NotFirstDetail)
                            {
                                dataReport.à314();
                                if (dataReport.à330) { break; }
                                NotFirstDetail = true;
                            }

                            LastDetail = dataReport.à462;
                            pr = ch.à296;
                            // When à476 returns false, the header is laid out and pr.à479 records
                            // the starting à462, which the matching footer later passes to à485.
                            if (!à399.à476(ref pr))
                            {
                                pr.à477();
                                if (!pr.à478.à254(Msg.Initialize, null) && dataReport.à317.à318)
                                { dataReport.à317.à132(pr.à478.Name, Methods.Initialize, new Object[] { pr.à478, EventArgs.Empty }); }
                                if (pr.à478.Visible)
                                {
                                    partSource = null;
                                    ch = subPagi1.à474(LCHead, ref Data, ref partSource, GHeadSumHeight, false);
                                    LCHead++;
                                    f.Parts.à2(ch);
                                    CurPosV += ch.à23;
                                    GHeadSumHeight += ch.à23;
                                }
                                pr.à479 = dataReport.à462;
                            }
                        }
                        else if (ch.à127 == SectionType.Detail)
                        {
                            // With a non-empty SourceRows, each record must pass à481 or the
                            // detail run stops.
                            bool ConditionExist = false;
                            Data.à480 = true;
                            if (SourceRows != null && SourceRows.Length > 0)
                                ConditionExist = true;
                            while (!dataReport.à330) //Start loop Datasource
                            {
                                // A record already loaded by a group header is used once without
                                // calling à314.
                                if (NotFirstDetail)
                                {
                                    NotFirstDetail = false;
                                }
                                else
                                {
                                    dataReport.à314();
                                    // On reaching the end, continue re-tests à330 and so leaves
                                    // the loop, with LastDetail set to the final position.
                                    if (dataReport.à330) { NotFirstDetail = true; LastDetail = dataReport.à462; continue; }
                                }

                                LastDetail = dataReport.à462;
                                if (ConditionExist && !à399.à481(ref SourceRows))
                                {
                                    // On a failed condition, LastDetail steps back one and à333 is
                                    // called; clearing NotFirstDetail makes the next detail pass
                                    // call à314 again.
                                    NotFirstDetail = false;
                                    LastDetail = dataReport.à462 - 1;
                                    dataReport.à333();
                                    break;
                                }
                                à399.à482(ref Data, false);
                                pr = ch.à296;
                                if (!pr.à483.à254(Msg.Initialize, null) && dataReport.à317.à318)
                                { dataReport.à317.à132(pr.à483.Name, Methods.Initialize, new Object[] { pr.à483, EventArgs.Empty }); }
                                if (pr.à483.Visible)
                                {
                                    partSource = null;
                                    // Only detail parts pass true as the last argument of à474.
                                    ch = subPagi1.à474(LCHead, ref Data, ref partSource, GHeadSumHeight, true);
                                    LCHead++;
                                    f.Parts.à2(ch);
                                    CurPosV += ch.à23;
                                    GHeadSumHeight += ch.à23;
                                }
                                Data.à480 = false;
                            }
                        }
                        else if (ch.à127 == SectionType.GroupFooter)
                        {
                            pr = ch.à296;
                            à471 gData = pr.à484;
                            if (gData != null)
                            {
                                // The non-short-circuit | means à476 runs on the group data even
                                // after the data has ended; the footer is laid out at the end of
                                // the data or when à476 returns false.
                                if (dataReport.à330 | !à399.à476(ref gData))
                                {
                                    // Feeds à485 the group's range, from the header's saved à479
                                    // to LastDetail.
                                    subPagi1.à485(ref Data.à486, gData.à479, LastDetail);
                                    if (!pr.à487.à254(Msg.Initialize, null) && dataReport.à317.à318)
                                    { dataReport.à317.à132(pr.à487.Name, Methods.Initialize, new Object[] { pr.à487, EventArgs.Empty }); }
                                    if (pr.à487.Visible)
                                    {
                                        partSource = null;
                                        ch = subPagi1.à474(LCHead, ref Data, ref partSource, GHeadSumHeight, false);
                                        LCHead++;
                                        f.Parts.à2(ch);
                                        CurPosV += ch.à23;
                                        GHeadSumHeight += ch.à23;
                                    }
                                }
                            }
                        }
                    }
                }

                Data = dataReport.à458;
                if (Data != null)
                {
                    ch = Data.à472;
                    pr = ch.à296;
                    // The report footer's à485 range runs from 0 to the current à462, covering the
                    // whole data.
                    subPagi1.à485(ref Data.à486, 0, dataReport.à462);

                    if (!pr.à488.à254(Msg.Initialize, null) && dataReport.à317.à318)
                    { dataReport.à317.à132(pr.à488.Name, Methods.Initialize, new Object[] { pr.à488, EventArgs.Empty }); }
                    if (pr.à488.Visible)
                    {
                        partSource = null;
                        ch = subPagi1.à474(LCHead, ref Data, ref partSource, GHeadSumHeight, false);
                        LCHead++;
                        f.Parts.à2(ch);
                        CurPosV += ch.à23;
                        GHeadSumHeight += ch.à23;
                    }
                }

                Data = dataReport.à460;
                if (Data != null)
                {
                    à489[] sParts = Data.à490;
                    if (sParts != null)
                    {
                        // Before the page footer is laid out, each text box in à490 gets its Value
                        // from à345.à248 using its own SummaryFunc.
                        for (int nDI = 0; nDI < sParts.Length; nDI++)
                        {
                            à489 cCtr = sParts[nDI];
                            à294 cPI = cCtr.à491.à296;
                            obtaDexTextBox dp = cPI.à395;
                            dp.Value = cPI.à345.à248(dp.SummaryFunc);
                        }
                    }

                    pr = Data.à472.à296;
                    if (!pr.à340.à254(Msg.Initialize, null) && dataReport.à317.à318)
                    { dataReport.à317.à132(pr.à340.Name, Methods.Initialize, new Object[] { pr.à340, EventArgs.Empty }); }
                    partSource = null;
                    ch = subPagi1.à474(LCHead, ref Data, ref partSource, GHeadSumHeight, false);
                    LCHead++;
                    f.Parts.à2(ch);
                    CurPosV += ch.à23;
                    GHeadSumHeight += ch.à23;
                }

                // Resizes only in the allowed direction: for example, if the parts sum to 140
                // against an à23 of 100, à390 is called only when CanGrow is set; if they sum to
                // 60, only when CanShrink is set.
                if (CurPosV > f.à281.à23 && dataReport.à453.CanGrow)
                    à255.à390(ref f.à281, CurPosV);
                else if (CurPosV < f.à281.à23 && dataReport.à453.CanShrink)
                    à255.à390(ref f.à281, CurPosV);
            }

            if (!dataReport.à452.à254(Msg.ReportEnd) && dataReport.à317.à318)
            { dataReport.à317.à132("Report", Methods.End, new Object[] { dataReport.à452, EventArgs.Empty }); }
        }

        /// <summary>
        /// Returns null when no part reaches down to splitPos; otherwise SRF keeps the parts above
        /// the cut, and the returned form gets the rest restacked from 0 and linked back through
        /// ParentForm.
        /// </summary>
        internal SubReportForm SplitSubReport(ref SubReportForm SRF, float splitPos, à399 paginator, float maxHeight)
        {
            Int32 i, LCount;
            Int32 CurPos = -1;
            bool splitPart = false;
            float s1 = 0;
            à306 ch = null;
            float curHeight = 0;
            SubReportForm newSRF = SubReportForm.CreateFrom(ref SRF);
            à264 PartCol = SRF.Parts;
            for (LCount = PartCol.Count, i = 0; i < LCount; i++)
            {
                ch = PartCol.à280(i);
                // With parts at 0 (height 50) and 50 (height 40) and a splitPos of 70, the second
                // part straddles the cut, since 50 < 70 < 90. If its à249 is set and 40 ≤
                // maxHeight, it moves whole; otherwise it is cut, and the parts after it move.
                if (splitPos > ch.à42 && splitPos < ch.à42 + ch.à23)
                {
                    if (ch.à296.à249 && ch.à23 <= maxHeight)
                    {
                        CurPos = i;
                        s1 = 0;
                        break;
                    }
                    CurPos = i + 1;
                    splitPart = true;
                    break;
                }
                // If no part straddles the cut, the first part starting at or below splitPos
                // begins the moved range.
                if (splitPos <= ch.à42)
                {
                    CurPos = i;
                    s1 = 0;
                    break;
                }
            }
            if (CurPos == -1)
            {
                return null;
            }

            if (splitPart)
            {
                à306 cNewPI;
                à456 ndf = FindSectionData(ref SRF.ReportData, ch.à127);
                // à493 produces the lower piece of the straddling part as cNewPI, and the piece's
                // bottom becomes the offset for the parts that follow it.
                paginator.à493(ref ndf, ref ch, out cNewPI, 0, splitPos);
                s1 = cNewPI.à42 + cNewPI.à23;
                newSRF.Parts.à2(cNewPI);
                curHeight += cNewPI.à23;
            }

            à264 newPCol = newSRF.Parts;
            // The loop always reads index CurPos because à363 removes that part and shifts the
            // rest down; the count is captured first, so it runs Count − CurPos times.
            for (int CCount = SRF.Parts.Count, j = CurPos; j < CCount; j++)
            {
                ch = PartCol.à280(CurPos);
                // Restacks the moved parts: with s1 at 30 and heights 20 and 10, the parts land at
                // 30 and 50.
                ch.à42 = s1;
                s1 += ch.à23;
                newPCol.à2(ch);
                PartCol.à363(ch);
                curHeight += ch.à23;
            }

            newSRF.IsContinuation = true;
            newSRF.ParentForm = SRF;
            // The parent is cut to splitPos, and the continuation's height is the total height of
            // everything moved into it.
            SRF.à23 = splitPos;
            newSRF.à23 = curHeight;
            newSRF.à266 = 0;
            return newSRF;
        }

        /// <summary>
        /// Four fixed section types map straight to their entries; other types return the first
        /// à455 entry whose part type matches, or null.
        /// </summary>
        static à456 FindSectionData(ref à449 a, SectionType s)
        {
            if (s == SectionType.PageHeader)
            { return a.à459; }
            if (s == SectionType.PageFooter)
            { return a.à460; }
            if (s == SectionType.ReportDetail)
            { return a.à457; }
            if (s == SectionType.ReportFooter)
            { return a.à458; }
            à456 Data;
            à454 DataS = a.à455;
            for (int i = 0; i < DataS.à309; i++)
            {
                Data = DataS[i];
                if (Data.à472.à127 == s)
                {
                    return Data;
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing without a ParentForm; otherwise it moves all of f's parts into the parent,
        /// leaves f.Parts empty and sets the parent's height to the new bottom.
        /// </summary>
        internal void MergeWithParent(ref SubReportForm f, ref à399 d)
        {
            if (f.ParentForm == null) return;
            SubReportForm parent = f.ParentForm;
            à264 parentParts = parent.Parts;
            à264 childParts = f.Parts;
            float Pos = 0f;
            int sta = 0;
            if (parentParts.Count > 0)
            {
                à306 aE = parentParts.à280(parentParts.Count - 1);
                // When the parent's last part has à308 set, à495 combines it with the child's
                // first part, which is then skipped in the loop below.
                if (aE.à308 && childParts.Count > 0)
                {
                    à306 cp = childParts.à280(0);
                    d.à495(ref aE, ref cp);
                    sta = 1;
                }
                // Pos is read after à495, so it uses the last part's position and height as à495
                // left them; an empty parent starts the stacking at 0.
                Pos = aE.à42 + aE.à23;
            }
            for (int i = childParts.Count, j = sta; j < i; j++)
            {
                à306 aE = childParts.à280(j);
                aE.à42 = Pos;
                Pos += aE.à23;
                parentParts.à2(aE);
            }
            childParts.Clear();
            parent.à23 = Pos;
        }
        #endregion
    }
    /// <summary>
    /// Định nghĩa báo biểu phụ
    /// </summary>
    internal class SubReportForm: à263
    {
        #region Members

        /// <summary>
        /// Forms made through CreateFrom are given this same ReportData reference.
        /// </summary>
        internal à449 ReportData; // datasource
        /// <summary>
        /// SplitSubReport sets IsContinuation and ParentForm on the form it creates;
        /// MergeWithParent uses ParentForm to find where the parts go back.
        /// </summary>
        internal bool IsContinuation;
        internal SubReportForm ParentForm;
        internal à264 Parts; // part Layout
        #endregion
        #region Constructor

        internal SubReportForm ()
        { Parts = new à264(); }

        /// <summary>
        /// The cast throws InvalidCastException when c is not an obtaDexSubReport.
        /// </summary>
        internal SubReportForm ( ref obtaDexControl c)
            : base ( ref c)
        {
            obtaDexSubReport rCore = (obtaDexSubReport)c;
            Parts = new à264();
            ReportData = new à449(ref rCore);
        }
        #endregion

        #region Static and operations creator

        /// <summary>
        /// The bounds come from the sub-report control's Left, Top, Width and Height unless cXL.à97
        /// is PrintMode.Normal, in which case a's à281 is assigned.
        /// </summary>
        internal static SubReportForm CreateFrom (ref SubReportForm a, à413 cXL)
        {
            obtaDexSubReport SRD = a.ReportData.à453;
            SubReportForm s = new SubReportForm();
            s.à358 = a.à358;
            s.à267 = SRD.Visible;
            s.à268 = SRD.Border;
            s.ReportData = a.ReportData;
            if (cXL.à97 != PrintMode.Normal)
            {
                s.à281 = new à255(SRD.Left, SRD.Top, SRD.Width, SRD.Height, true);
            }
            else
            {
                s.à281 = a.à281;
            }
            return s;
        }

        /// <summary>
        /// The bounds come from a's own à265, à266, à43 and à23; SplitSubReport then overrides à23
        /// and à266.
        /// </summary>
        internal static SubReportForm CreateFrom (ref SubReportForm a)
        {
            obtaDexSubReport c = a.ReportData.à453;
            SubReportForm p = new SubReportForm();
            p.à358 = a.à358;
            p.à267 = c.Visible;
            p.à268 = c.Border;
            p.ReportData = a.ReportData;
            p.à281 = new à255(a.à265, a.à266, a.à43, a.à23, true);
            return p;
        }
        #endregion

        #region internal methods

        /// <summary>
        /// Returns the first part whose type matches, or null when none does.
        /// </summary>
        internal à306 FindPart(SectionType c)
        {
            à306 ch;
            for (int i = 0; i < Parts.Count; i++)
            {
                ch = Parts.à280(i);
                if (c == ch.à127)
                {
                    return ch;
                }
            }
            return null;
        }
        #endregion
    }
}
