/*
 * Stores PDFImage objects in insertion order in an array that begins with ten slots and doubles
 * whenever all slots are used.
 */
using System;

namespace solroRio.PDFWriter
{
	internal class PdfImageCollection
	{
		internal PdfImageCollection()
		{
			this.items = new PDFImage[10];
		}

		internal PDFImage this[int index]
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

		internal void Add(PDFImage image)
		{
			this.EnsureCapacity();
			this.items[this.count] = image;
			this.count++;
		}

		private void EnsureCapacity()
		{
			if (this.count >= this.items.Length)
			{
				PDFImage[] array = new PDFImage[2 * this.items.Length];
				System.Array.Copy(this.items, array, this.count);
				this.items = array;
			}
		}

		/// <summary>
		/// Nulls the used slots and resets the count to zero; the grown array stays allocated for
		/// later Adds.
		/// </summary>
		internal void Clear()
		{
			for (int i = 0; i < this.count; i++)
			{
				this.items[i] = null;
			}
			this.count = 0;
		}

		private PDFImage[] items;

		private int count;
	}
}
