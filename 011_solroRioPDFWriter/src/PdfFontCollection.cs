/*
 * Holds PDFFont objects in insertion order in an array that starts with ten slots and doubles when
 * it fills up.
 */
using System;

namespace solroRio.PDFWriter
{
	internal class PdfFontCollection
	{
		internal PdfFontCollection()
		{
			this.items = new PDFFont[10];
		}

		internal PDFFont this[int index]
		{
			get
			{
				return this.items[index];
			}
		}

		internal int Count
		{
			get
			{
				return this.count;
			}
		}

		internal void Add(PDFFont font)
		{
			this.EnsureCapacity();
			this.items[this.count] = font;
			this.count++;
		}

		private void EnsureCapacity()
		{
			// When count equals the length, the array doubles, so a twenty-first font grows twenty
			// slots to forty, copying only the used entries.
			if (this.count >= this.items.Length)
			{
				PDFFont[] array = new PDFFont[2 * this.items.Length];
				System.Array.Copy(this.items, array, this.count);
				this.items = array;
			}
		}

		internal void Clear()
		{
			for (int i = 0; i < this.count; i++)
			{
				this.items[i] = null;
			}
			this.count = 0;
		}

		private PDFFont[] items;

		private int count;
	}
}
