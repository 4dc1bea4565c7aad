/*
 * Stores PdfObject references in an array-backed list that holds each reference at most once and
 * ignores null. Add does a linear scan before appending, so the cost of adding grows with the
 * count. The array starts with at least 10 slots and doubles when full. TakeByObjectNumber removes
 * and returns the first entry with a given object number.
 */
using System;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
	public class à593
	{
		private PdfObject[] items;

		private int count;

		/// <summary>
		/// Two distinct objects that compare as equal are both kept, because only the reference is
		/// tested.
		/// </summary>
		internal void Add(PdfObject obj)
		{
			if (obj != null)
			{
				for (int index = 0; index < this.count; index++)
				{
					if (obj == this.items[index])
					{
						return;
					}
				}
				this.EnsureCapacity();
				this.items[this.count] = obj;
				this.count++;
			}
		}

		internal PdfObject TakeByObjectNumber(int objectNumber)
		{
			for (int index = 0; index < this.count; index++)
			{
				PdfObject pdfObject = this.items[index];
				if (objectNumber == pdfObject.ObjectNumber)
				{
					this.RemoveAt(index);
					return pdfObject;
				}
			}
			return null;
		}

		/// <summary>
		/// Moves later entries down one slot and clears the freed slot at the end.
		/// </summary>
		internal void RemoveAt(int index)
		{
			if (index < 0 || index >= this.count)
			{
				throw new ArgumentOutOfRangeException("index", "ArgumentOutOfRange");
			}
			this.count--;
			if (index < this.count)
			{
				Array.Copy(this.items, index + 1, this.items, index, this.count - index);
			}
			this.items[this.count] = null;
		}

		/// <summary>
		/// Doubles the array, so 10 slots grow to 20 and then to 40.
		/// </summary>
		private void EnsureCapacity()
		{
			if (this.count >= this.items.Length)
			{
				PdfObject[] destinationArray = new PdfObject[2 * this.items.Length];
				Array.Copy(this.items, destinationArray, this.count);
				this.items = destinationArray;
			}
		}

		public PdfObject this[int index]
		{
			get
			{
				return this.items[index];
			}
		}

		public int Count
		{
			get
			{
				return this.count;
			}
		}

		internal à593()
		{
			this.items = new PdfObject[10];
		}

		internal à593(int capacity)
		{
			if (capacity < 10)
			{
				capacity = 10;
			}
			this.items = new PdfObject[capacity];
		}

		internal void Clear()
		{
			for (int index = 0; index < this.count; index++)
			{
				this.items[index] = null;
			}
			this.count = 0;
		}
	}
}
