using System;

namespace solroRio.DataReports
{
	/// <summary>
	/// Stores 64-bit values; null, DBNull and any value that cannot be converted are all stored as
	/// zero instead of raising. Aggregates run in long arithmetic, as IntColumn does in int.
	/// </summary>
	internal class LongColumn : Aggregator
	{
		/// <summary>
		/// Only the first count entries hold added values.
		/// </summary>
		protected long[] rv;

		internal LongColumn()
		{
			rv = new long[500];
		}

		internal LongColumn(int capacity)
		{
			rv = new long[capacity];
		}

		internal override void Add(object value)
		{
			EnsureCapacity();
			SetLongValue(count, value);
			count++;
		}

		/// <summary>
		/// With nothing added yet this writes slot 0 without raising the count.
		/// </summary>
		internal override void ReplaceLast(object value)
		{
			SetLongValue(count > 0 ? count - 1 : 0, value);
		}

		/// <summary>
		/// A boxed long is stored as it is; a string that long.Parse rejects, and a value that
		/// Convert.ToInt64 cannot convert or that overflows, is stored as zero.
		/// </summary>
		protected virtual void SetLongValue(int index, object value)
		{
			if (value == null || value is DBNull)
				rv[index] = 0;
			else if (value is long)
				rv[index] = (long)value;
			else
			{
				try
				{
					rv[index] = value is string ? long.Parse((string)value) : Convert.ToInt64(value);
				}
				catch (Exception)
				{
					rv[index] = 0;
				}
			}
		}

		internal override void EnsureCapacity()
		{
			if (count < rv.Length)
				return;
			long[] temp = new long[rv.Length + 1000];
			Array.Copy(rv, temp, count);
			rv = temp;
		}

		internal override void Reset()
		{
			rv = new long[500];
			count = 0;
		}

		/// <summary>
		/// x and y are inclusive indexes. Count is y - x + 1 without reading any data. Avg divides
		/// in long arithmetic (truncating); Min and Max of an empty range and the deviations of fewer
		/// than two values are null. An unhandled type returns null.
		/// </summary>
		internal override object Aggregate(int x, int y, AggregateType type)
		{
			int n = y - x + 1;
			if (type == AggregateType.Count)
				return n;
			try
			{
				long sum = 0, squares = 0, min = 0, max = 0;
				for (int i = x; i <= y; ++i)
				{
					long value = rv[i];
					sum += value;
					squares += value * value;
					min = i == x ? value : Math.Min(min, value);
					max = i == x ? value : Math.Max(max, value);
				}
				switch (type)
				{
					case AggregateType.Sum:
						return sum;
					case AggregateType.Avg:
						return n > 0 ? sum / n : sum;
					case AggregateType.Min:
						return n > 0 ? (object)min : null;
					case AggregateType.Max:
						return n > 0 ? (object)max : null;
				}
				if (n < 2)
					return null;
				long spread = n * squares - sum * sum;
				if (type == AggregateType.StdDev)
					return (long)Math.Sqrt(spread / (n * (n - 1L)));
				if (type == AggregateType.StdDevP)
					return (long)Math.Sqrt(spread / ((long)n * n));
				if (type == AggregateType.Var)
					return spread / (n * (n - 1L));
				if (type == AggregateType.VarP)
					return spread / ((long)n * n);
			}
			catch (Exception)
			{
			}
			return null;
		}
	}

	/// <summary>
	/// Stores arbitrary values. Count is the only aggregate it supports; every other type returns
	/// null.
	/// </summary>
	internal class ObjectColumn : Aggregator
	{
		private object[] objArr;

		internal ObjectColumn()
		{
			objArr = new object[500];
		}

		internal ObjectColumn(int capacity)
		{
			objArr = new object[capacity];
		}

		internal override void Add(object value)
		{
			EnsureCapacity();
			setValue(count, value);
			count += 1;
		}

		internal override void ReplaceLast(object value)
		{
			setValue(count > 0 ? count - 1 : 0, value);
		}

		private void setValue(int index, object value)
		{
			// DBNull is stored as null.
			objArr[index] = value is DBNull ? null : value;
		}

		internal override void EnsureCapacity()
		{
			if (count < objArr.Length)
				return;
			object[] arr = new object[objArr.Length + 1000];
			Array.Copy(objArr, arr, count);
			objArr = arr;
		}

		internal override void Reset()
		{
			objArr = new object[500];
			count = 0;
		}

		internal override object Aggregate(int startIndex, int endIndex, AggregateType type)
		{
			if (type == AggregateType.Count)
				return getCount(startIndex, endIndex);
			return null;
		}

		/// <summary>
		/// Unlike IntColumn, this counts only non-null entries. If an index throws, the count
		/// gathered so far is returned.
		/// </summary>
		private int getCount(int startIndex, int endIndex)
		{
			int num = 0;
			try
			{
				for (int i = startIndex; i <= endIndex; i++)
				{
					if (objArr[i] != null)
						num++;
				}
			}
			catch (IndexOutOfRangeException)
			{
			}
			return num;
		}
	}
}
