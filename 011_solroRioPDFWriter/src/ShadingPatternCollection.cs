/*
 * Keeps PDFShadingPattern objects in insertion order in an array that starts with ten slots and
 * doubles whenever every slot is used.
 */
using System;

namespace solroRio.PDFWriter
{
	internal class ShadingPatternCollection
	{
		internal ShadingPatternCollection()
		{
			this.items = new PDFShadingPattern[10];
		}

		/// <summary>
		/// Only array bounds are checked, so indexes at or beyond Count but below capacity return
		/// null.
		/// </summary>
		internal PDFShadingPattern this[int index]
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

		internal void Add(PDFShadingPattern pattern)
		{
			this.EnsureCapacity();
			this.items[this.count] = pattern;
			this.count++;
		}

		private void EnsureCapacity()
		{
			if (this.count >= this.items.Length)
			{
				PDFShadingPattern[] array = new PDFShadingPattern[2 * this.items.Length];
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

		private PDFShadingPattern[] items;

		private int count;
	}
}
