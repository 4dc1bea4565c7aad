/*
 * Holds PDFShading objects in insertion order in an array that starts at ten slots and doubles
 * when full. Find tests whether a given instance is already stored.
 */
using System;

namespace solroRio.PDFWriter
{
	internal class ShadingCollection
	{
		internal ShadingCollection()
		{
			this.items = new PDFShading[10];
		}

		internal PDFShading this[int index]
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

		/// <summary>
		/// Only the same reference matches, and the argument itself is returned. A non-null result
		/// only confirms membership, so passing null always returns null.
		/// </summary>
		internal PDFShading Find(PDFShading shading)
		{
			for (int i = 0; i < this.count; i++)
			{
				if ((object)this.items[i] == (object)shading)
				{
					return shading;
				}
			}
			return null;
		}

		internal void Add(PDFShading shading)
		{
			this.EnsureCapacity();
			this.items[this.count] = shading;
			this.count++;
		}

		private void EnsureCapacity()
		{
			// Doubling when count reaches the length keeps Add at amortized constant cost.
			if (this.count >= this.items.Length)
			{
				PDFShading[] array = new PDFShading[2 * this.items.Length];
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

		private PDFShading[] items;

		private int count;
	}
}
