/*
 * Growable array of records whose backing array can be larger than the used count.
 */
namespace solroRio.PDFWriter.Emf
{
	internal class RecordCollection
	{
		private ObjectElement[] items;
		private int count;
		internal RecordCollection()
		{
			this.items = new ObjectElement[10];
		}
		internal ObjectElement this[int index]
		{
			get
			{
				return this.items[index];
			}
		}
		internal int GetCount()
		{
			return this.count;
		}
		internal ObjectElement[] GetRecords()
		{
			// Returns the backing array itself, including unused slots past GetCount.
			return this.items;
		}
		internal void Add(ObjectElement record)
		{
			this.EnsureCapacity(0);
			this.items[this.count] = record;
			this.count++;
		}
		internal void AddRange(ObjectElement[] records, int length)
		{
			this.EnsureCapacity(length);
			System.Array.Copy(records, 0, this.items, this.count, length);
			this.count += length;
		}
		private void EnsureCapacity(int extra)
		{
			int required = this.count + extra;
			// The array grows only once the required count reaches its length, so Add with 10 of
			// 10 slots in use grows it.
			if (required < this.items.Length)
			{
				return;
			}
			// Growth takes the larger of double and required: adding 25 at count 0 with length 10
			// allocates 25, not 20.
			int doubled = 2 * this.items.Length;
			ObjectElement[] array = new ObjectElement[(required > doubled) ? required : doubled];
			System.Array.Copy(this.items, array, this.count);
			this.items = array;
		}
		internal void Clear()
		{
			for (int i = 0; i < this.count; i++)
			{
				// Used slots are set to null so the collection holds no references to cleared
				// records.
				this.items[i] = null;
			}
			this.count = 0;
		}
	}
}
