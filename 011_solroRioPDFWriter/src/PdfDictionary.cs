/*
 * Holds a PDF dictionary as a string-keyed map of PdfData values, read through the indexer, filled
 * through Add or AddOrUpdate, and written as one /key value pair per line between << and >>.
 */
namespace solroRio.PDFWriter
{
	using System.Collections.Generic;

	public class PdfDictionary : PdfData
	{
		/// <summary>
		/// When set, Write emits only the key-value lines, without &lt;&lt; and &gt;&gt; around
		/// them.
		/// </summary>
		internal bool OmitDelimiters;

		private Dictionary<string, PdfData> items;

		public PdfDictionary() : base(PdfDataType.Dictionary)
		{
			this.OmitDelimiters = false;
			this.items = new Dictionary<string, PdfData>();
		}

		public PdfData this[string key]
		{
			get
			{
				PdfData result = null;
				// Null, empty and missing keys all yield null instead of throwing.
				if (Helper.IsNullOrEmpty(key) || !this.items.TryGetValue(key, out result))
				{
					return null;
				}
				return result;
			}
		}

		public void Remove(string key)
		{
			if (Helper.IsNullOrEmpty(key))
			{
				return;
			}
			this.items.Remove(key);
		}

		public void AddOrUpdate(string key, PdfData pdfData)
		{
			if (this.items.ContainsKey(key))
			{
				this.items[key] = pdfData;
				return;
			}
			this.items.Add(key, pdfData);
		}

		/// <summary>
		/// Adding a key that exists replaces its value, so the last of duplicate keys read by
		/// ObjectParser wins.
		/// </summary>
		public void Add(string key, PdfData pdfData)
		{
			this.AddOrUpdate(key, pdfData);
		}

		public void Clear()
		{
			this.items.Clear();
		}

		public Dictionary<string, PdfData> Items
		{
			get
			{
				return this.items;
			}
		}

		internal override void Write(ref PdfStreamWriter writer, ref PdfEncryption encryption)
		{
			if (!this.OmitDelimiters)
			{
				writer.WriteLine("<<");
			}
			if (this.items.Count > 0)
			{
				foreach (string current in this.items.Keys)
				{
					// Keys are written as stored after a slash; each value then writes itself.
					writer.Write(string.Format("/{0} ", current));
					this.items[current].Write(ref writer, ref encryption);
					writer.WriteLine();
				}
			}
			if (!this.OmitDelimiters)
			{
				writer.WriteLine(">>");
			}
		}

		internal override PdfData Clone()
		{
			PdfDictionary pdfDictionary = new PdfDictionary();
			foreach (string current in this.items.Keys)
			{
				PdfData pdfData = this.items[current];
				// A deep copy: each value is cloned, and null values stay null.
				pdfDictionary.Add(current, (pdfData != null) ? pdfData.Clone() : pdfData);
			}
			return pdfDictionary;
		}
	}
}
