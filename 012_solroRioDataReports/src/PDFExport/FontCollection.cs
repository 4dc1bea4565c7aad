/*
 * Loads a font collection from one buffer and finds its fonts by PostScript name. LoadCollection
 * must run before the indexer. It reads only each font's name table until it reaches the requested
 * font, then fully loads that one.
 */
using System;
namespace solroRio.DataReports.PDFExport
{
	/// <summary>
	/// Collection of TrueType Fonts
	/// </summary>
	class FontCollection
	{
		internal FontCollection()
		{
		}

		/// <summary>
		/// Returns font object with specified postScriptName
		/// </summary>
		internal TrueTypeFont this[string postScriptName]
		{
			get
			{
				foreach (TrueTypeFont Font in m_FontCollection)
				{
					if (Font != null && Font.NameTable.PostScriptName == postScriptName)
					{
						return Font;
					}
				}
				// No font in the collection has that name.
				return null;
			}
		}

		internal void LoadCollection(byte[] buffer, string postScriptName)
		{
			FontReader reader = new FontReader(buffer);
			CollectionHeader header = CollectionHeader.FromBuffer(reader);
			header.ReadHeader(reader);
			m_FontCollection = new TrueTypeFont[System.Convert.ToInt32(header.FontCount)];
			for (int i = 0; i < System.Convert.ToInt32(header.FontCount); i++)
			{
				m_FontCollection[i] = new TrueTypeFont(header.Offsets[i]);
				m_FontCollection[i].LoadNameTable(buffer);
				// Stops at the first match, so later array slots stay null; the indexer's null
				// check skips them.
				if (m_FontCollection[i].NameTable.PostScriptName == postScriptName)
				{
					m_FontCollection[i].LoadTables(buffer);
					return;
				}
			}
		}

		#region Private members
		private TrueTypeFont[] m_FontCollection;
		#endregion
	}
}
