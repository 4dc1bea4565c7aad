/*
 * Wraps one report Section with its type and a typed reference. It also carries per-section layout
 * data (order, level, running height, layout and parent) and the field snapshots used to track
 * values. The constructor fills only the typed field that matches the section's type;
 * KeepTogether, PrintAtBottom and TypedSection read that field, so they depend on SectionType
 * staying as set. BuildFields turns a shared snapshot list into this section's array, and
 * ResetFields then recaptures current values into it.
 */
using System;
using System.Collections;
namespace solroRio.DataReports
{
    internal class SectionInfo
    {
        internal ReportHeader ReportHeaderSection;
        internal ReportFooter ReportFooterSection;
        internal PageHeader PageHeaderSection;
        internal PageFooter PageFooterSection;
        internal Detail DetailSection;
        internal GroupHeader GroupHeaderSection;
        internal GroupFooter GroupFooterSection;
        internal Section SourceSection;
        internal SectionType SectionType;
        internal int Order;
        internal int Level;
        internal float RunningHeight;
        internal SectionLayout Layout;
        internal SectionInfo Parent;
        internal FieldSnapshot[] Fields;
        internal ArrayList FieldSnapshots;
        /// <summary>
        /// A section type outside the seven checked leaves every typed field null.
        /// </summary>
        internal SectionInfo(ref Section section)
        {
            FieldSnapshots = new ArrayList();
            SectionType = section.Type;
            SourceSection = section;
            if (SectionType == SectionType.Detail)
            {
                DetailSection = (Detail)section;
                return;
            }
            if (SectionType == SectionType.GroupHeader)
            {
                GroupHeaderSection = (GroupHeader)section;
                return;
            }
            if (SectionType == SectionType.GroupFooter)
            {
                GroupFooterSection = (GroupFooter)section;
                return;
            }
            if (SectionType == SectionType.PageHeader)
            {
                PageHeaderSection = (PageHeader)section;
                return;
            }
            if (SectionType == SectionType.PageFooter)
            {
                PageFooterSection = (PageFooter)section;
                return;
            }
            if (SectionType == SectionType.ReportHeader)
            {
                ReportHeaderSection = (ReportHeader)section;
                return;
            }
            if (SectionType == SectionType.ReportFooter)
            {
                ReportFooterSection = (ReportFooter)section;
            }
        }
        /// <summary>
        /// Does nothing for a null or empty list, which leaves Fields as it was.
        /// </summary>
        internal void BuildFields(ArrayList snapshots, int depth)
        {
            if (snapshots != null && snapshots.Count > 0)
            {
                Fields = new FieldSnapshot[snapshots.Count];
                int index = 0;
                // Walks the list backwards, so Fields holds the snapshots in reverse order.
                for (int i = snapshots.Count - 1; i > -1; i--)
                {
                    // Snapshots above depth are shared with the list, and those at or below depth
                    // are replaced by clones with no captured value. Example: four snapshots with
                    // depth 1 give Fields[0] and Fields[1] as shared items 3 and 2, and Fields[2]
                    // and Fields[3] as clones of items 1 and 0.
                    if (i > depth)
                    {
                        Fields[index] = (FieldSnapshot)snapshots[i];
                    }
                    else
                    {
                        Fields[index] = ((FieldSnapshot)snapshots[i]).Clone();
                    }
                    index++;
                }
            }
        }
        /// <summary>
        /// Captures each field's current value. A null Fields array is skipped.
        /// </summary>
        internal void ResetFields()
        {
            if (Fields != null)
            {
                for (int i = 0; i < Fields.Length; i++)
                {
                    Fields[i].Capture();
                }
            }
        }
        /// <summary>
        /// Only detail, group header, group footer and report footer sections can keep together;
        /// every other type returns false.
        /// </summary>
        internal bool KeepTogether()
        {
            if (SectionType == SectionType.Detail)
            {
                return DetailSection.KeepTogether;
            }
            if (SectionType == SectionType.GroupHeader)
            {
                return GroupHeaderSection.KeepTogether;
            }
            if (SectionType == SectionType.GroupFooter)
            {
                return GroupFooterSection.KeepTogether;
            }
            return SectionType == SectionType.ReportFooter && ReportFooterSection.KeepTogether;
        }
        /// <summary>
        /// True only for group footers and report footers that have PrintAtBottom set.
        /// </summary>
        internal bool PrintAtBottom()
        {
            return (SectionType == SectionType.GroupFooter && GroupFooterSection.PrintAtBottom) || (SectionType == SectionType.ReportFooter && ReportFooterSection.PrintAtBottom);
        }
        internal string SectionName
        {
            get
            {
                return SourceSection.Name;
            }
        }
        /// <summary>
        /// Returns the typed section for detail, group header, group footer, page footer and report
        /// footer sections. Page and report headers yield null.
        /// </summary>
        internal object TypedSection()
        {
            if (SectionType == SectionType.Detail)
            {
                return DetailSection;
            }
            if (SectionType == SectionType.GroupHeader)
            {
                return GroupHeaderSection;
            }
            if (SectionType == SectionType.GroupFooter)
            {
                return GroupFooterSection;
            }
            if (SectionType == SectionType.PageFooter)
            {
                return PageFooterSection;
            }
            if (SectionType == SectionType.ReportFooter)
            {
                return ReportFooterSection;
            }
            return null;
        }
    }
}
