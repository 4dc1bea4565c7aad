/*
 * Wraps one report Section for layout work. The constructor records the section's Type and casts
 * the section into the matching typed field, so at most one of the seven typed fields is set.
 * KeepTogether and TypedSection read back through that field. LoadItems builds Items from a group
 * list, and ProcessItems then calls bfn on each entry.
 */
using System;
using System.Collections;

namespace solroRio.DataReports
{
	internal class SectionWrapper
	{
		internal ReportHeader ReportHeaderItem;
		internal ReportFooter ReportFooterItem;
		internal PageHeader PageHeaderItem;
		internal PageFooter PageFooterItem;
		internal Detail DetailItem;
		internal GroupHeader GroupHeaderItem;
		internal GroupFooter GroupFooterItem;
		internal Section Section;
		internal SectionType SectionKind;
		internal int Offset;
		internal int Level;
		internal float Zoom;
		internal SectionLayout Layout;
		internal SectionWrapper ParentSection;
		internal GroupItem[] Items;
		internal ArrayList Entries;

		internal SectionWrapper(ref Section s)
		{
			Entries = new ArrayList();
			SectionKind = s.Type;
			Section = s;

			// The cast relies on s.Type matching the runtime class, and a mismatch throws
			// InvalidCastException. A kind outside these seven leaves every typed field null.
			if (SectionKind == SectionType.Detail)
				DetailItem = (Detail)s;
			else if (SectionKind == SectionType.GroupHeader)
				GroupHeaderItem = (GroupHeader)s;
			else if (SectionKind == SectionType.GroupFooter)
				GroupFooterItem = (GroupFooter)s;
			else if (SectionKind == SectionType.PageHeader)
				PageHeaderItem = (PageHeader)s;
			else if (SectionKind == SectionType.PageFooter)
				PageFooterItem = (PageFooter)s;
			else if (SectionKind == SectionType.ReportHeader)
				ReportHeaderItem = (ReportHeader)s;
			else if (SectionKind == SectionType.ReportFooter)
				ReportFooterItem = (ReportFooter)s;
		}

		/// <summary>
		/// Copies the list in reverse. Example with three items and index 1: Items[0] is items[2]
		/// as given, while Items[1] and Items[2] are the bfo() results of items[1] and items[0]. A
		/// null or empty list leaves Items as it was.
		/// </summary>
		internal void LoadItems(ArrayList items, int index)
		{
			if (items != null && items.Count > 0)
			{
				Items = new GroupItem[items.Count];
				int i = 0;

				for (int j = items.Count - 1; j > -1; j--)
				{
					if (j > index)
						Items[i] = (GroupItem)items[j];
					else
						Items[i] = ((GroupItem)items[j]).bfo();

					i++;
				}
			}
		}

		internal void ProcessItems()
		{
			// Items stays null until LoadItems receives a non-empty list, so before that this does
			// nothing.
			if (Items != null)
			{
				for (int i = 0; i < this.Items.Length; i++)
					this.Items[i].bfn();
			}
		}

		#region Internal Properties

		internal bool KeepTogether
		{
			get
			{
				// Page headers, page footers and report headers fall through to false.
				if (SectionKind == SectionType.Detail)
					return DetailItem.KeepTogether;

				if (SectionKind == SectionType.GroupHeader)
					return GroupHeaderItem.KeepTogether;

				if (SectionKind == SectionType.GroupFooter)
					return GroupFooterItem.KeepTogether;

				if (SectionKind == SectionType.ReportFooter)
					return ReportFooterItem.KeepTogether;

				return false;
			}
		}

		internal string SectionName
		{
			get
			{
				return Section.Name;
			}
		}

		internal object TypedSection
		{
			get
			{
				// Page header and report header kinds are not listed here and return null.
				if (SectionKind == SectionType.Detail)
					return DetailItem;
				else if (SectionKind == SectionType.GroupHeader)
					return GroupHeaderItem;
				else if (SectionKind == SectionType.GroupFooter)
					return GroupFooterItem;
				else if (SectionKind == SectionType.PageFooter)
					return PageFooterItem;
				else if (SectionKind == SectionType.ReportFooter)
					return ReportFooterItem;
				else
					return null;
			}
		}

		#endregion
	}
}
