using System.Collections.Generic;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// The cross-reference table of a document: one entry per object number, index = number.
	/// Entry 0 is the head of the free list. A loaded table may hold null slots for numbers the
	/// file does not list.
	/// </summary>
	internal class XRefTable
	{
		private List<XrefEntry> entries = new List<XrefEntry>();

		internal int Count
		{
			get { return this.entries.Count; }
		}

		/// <summary>
		/// The entry of an object number, or null when the number is outside the table.
		/// </summary>
		internal XrefEntry GetEntry(int objectNumber)
		{
			if (objectNumber < 0 || objectNumber >= this.entries.Count)
			{
				return null;
			}
			return this.entries[objectNumber];
		}

		internal void AddEntry(XrefEntry entry)
		{
			this.entries.Add(entry);
		}

		/// <summary>
		/// Sets the entry of an object number, growing the table with null slots when needed.
		/// </summary>
		internal void SetEntry(int objectNumber, XrefEntry entry)
		{
			while (this.entries.Count <= objectNumber)
			{
				this.entries.Add(null);
			}
			this.entries[objectNumber] = entry;
		}

		internal void Clear()
		{
			this.entries.Clear();
		}
	}
}
