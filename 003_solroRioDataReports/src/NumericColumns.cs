using System;
using System.Drawing.Printing;
using System.Drawing.Design;

namespace solroRio.DataReports
{
	/// <summary>
	/// The class for grouping of int values
	/// </summary>
	internal class IntColumn : Aggregator
	{
		#region Protected Fields
		/// <summary>
		/// Only the first count entries hold added values. The array Length is the capacity, not
		/// the count.
		/// </summary>
		protected int[] Data;
		#endregion Protected Fields

		/// <summary>
		/// Initializes a new instance of the <see cref="IntColumn"/> class.
		/// </summary>
		internal IntColumn()
		{
			// Starting capacity is 500. EnsureCapacity grows it 1000 at a time.
			Data = new int[500];
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IntColumn"/> class.
		/// </summary>
		/// <param name="size">The size.</param>
		internal IntColumn(int size)
		{
			Data = new int[size];
		}

		#region Internal Methods
		/// <summary>
		/// Grows first so the write at index count is in range, and only then advances the count.
		/// </summary>
		internal override void Add(object value)
		{
			EnsureCapacity();
			StoreValue(count, value);
			count++;
		}

		/// <summary>
		/// When nothing has been added yet, this writes index 0 without raising count. That value
		/// therefore sits outside the counted range until Add is called.
		/// </summary>
		internal override void ReplaceLast(object value)
		{
			int i;
			if (count > 0)
				i = count - 1;
			else
				i = 0;

			StoreValue(i, value);
		}

		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="value">The value.</param>
		protected virtual void StoreValue(int index, object value)
		{
			// Null, DBNull, unparsable strings and failed conversions all store 0. Such rows still
			// take part in Count, Avg and the other aggregates as zero.
			if (value == null || value is DBNull)
			{
				Data[index] = 0;
			}
			else if (value is int)
			{
				Data.SetValue((int)value, index);
			}
			else if (value is string)
			{
				try
				{
					int trueValue = Int32.Parse((string)value);
					Data[index] = trueValue;
				}
				catch (Exception)
				{
					Data[index] = 0;
				}
			}
			else
			{
				try
				{
					int trueValue = Convert.ToInt32(value);
					Data[index] = trueValue;
				}
				catch (Exception)
				{
					Data[index] = 0;
				}
			}
		}

		/// <summary>
		/// Grows only when the array is full, copying the first count values. Example: length 500
		/// with count 500 becomes length 1500.
		/// </summary>
		internal override void EnsureCapacity()
		{
			if (count < Data.Length)
				return;

			int[] temp = new int[Data.Length + 1000];
			Array.Copy(Data, temp, count);
			Data = temp;
		}

		/// <summary>
		/// Gets the int array
		/// </summary>
		internal int[] Values
		{
			// Returns the live backing array, not a copy. Writes through it change the column, and
			// an array swapped in by EnsureCapacity or Reset is not seen by earlier holders.
			get
			{
				return Data;
			}
		}

		/// <summary>
		/// Drops all values and restores the 500-slot capacity.
		/// </summary>
		internal override void Reset()
		{
			Data = new int[500];
			count = 0;
		}

		/// <summary>
		/// x and y are inclusive indexes into Values. Count is y - x + 1 without reading any data,
		/// so it is zero or negative when y &lt; x. An unhandled type returns null.
		/// </summary>
		internal override object Aggregate(int x, int y, AggregateType type)
		{
			if (type == AggregateType.Sum)
				return getSumResult(this, x, y, false);
			else if (type == AggregateType.Avg)
				return getSumResult(this, x, y, true);
			else if (type == AggregateType.Count)
				return y - x + 1;
			else if (type == AggregateType.Max)
				return getMaxResult(this, x, y);
			else if (type == AggregateType.Min)
				return getMinResult(this, x, y);
			else if (type == AggregateType.StdDev)
				return getStandardDeviationResult(this, x, y, type);
			else if (type == AggregateType.StdDevP)
				return getStandardDeviationResult(this, x, y, type);
			else if (type == AggregateType.Var)
				return getStandardDeviationResult(this, x, y, type);
			else if (type == AggregateType.VarP)
				return getStandardDeviationResult(this, x, y, type);
			else
				return null;
		}

		/// <summary>
		/// The sum is unchecked int arithmetic, so it wraps on overflow. Avg uses integer division
		/// truncating toward zero: for 7 and 8, 15 / 2 = 7. An out-of-range index is caught and
		/// null is returned.
		/// </summary>
		private static object getSumResult(IntColumn s, int x, int y, bool average)
		{
			try
			{
				int sum = 0;
				int[] grpArray = s.Values;
				for (int i = x; i <= y; ++i)
				{
					sum += grpArray[i];
				}

				if (average == true)
				{
					int _dTnum = y - x + 1;
					if (_dTnum > 0)
						sum = (int)(sum / _dTnum);
				}

				return sum;
			}
			catch (Exception)
			{
			}

			return null;
		}

		private static object getMaxResult(IntColumn s, int x, int y)
		{
			try
			{
				int[] grpArray = s.Values;
				// Returns null when the range is empty (x > y) or x is past the array.
				if (grpArray != null && grpArray.Length != 0 && x < grpArray.Length && x <= y)
				{
					int compareResult = grpArray[x];

					for (int i = x + 1; i <= y; ++i)
					{
						compareResult = Math.Max(compareResult, grpArray[i]);
					}

					return compareResult;
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		private static object getMinResult(IntColumn s, int x, int y)
		{
			try
			{
				int[] grpArray = s.Values;
				if (grpArray != null && grpArray.Length != 0 && x < grpArray.Length && x <= y)
				{
					int minValue = grpArray[x];

					for (int i = x + 1; i <= y; ++i)
					{
						minValue = Math.Min(minValue, grpArray[i]);
					}

					return minValue;
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Fewer than two values returns null. Uses n, the sum S1 and the sum of squares S2, all in
		/// long. Example 2, 4, 6: n = 3, S1 = 12, S2 = 56, n*S2 - S1*S1 = 24. Var = 24 / 6 = 4 and
		/// StdDev = 2. VarP = 24 / 9 = 2 by integer division, and StdDevP = (int)Math.Sqrt(2) = 1.
		/// </summary>
		private static object getStandardDeviationResult(IntColumn s, int x, int y, AggregateType aggType)
		{
			int tcnt = y - x + 1;
			if (tcnt > 1)
			{
				try
				{
					long tmp = 0;

					long tmpS1 = 0;
					long tmpS2 = 0;

					int result = 0;

					int[] grpArray = s.Values;
					for (int i = x; i <= y; ++i)
					{
						tmp = grpArray[i];
						tmpS2 += tmp * tmp;
						tmpS1 += tmp;
					}

					if (aggType == AggregateType.StdDev)
						result = (int)Math.Sqrt((tcnt * tmpS2 - tmpS1 * tmpS1) / (tcnt * (tcnt - 1)));
					else if (aggType == AggregateType.StdDevP)
						result = (int)Math.Sqrt((tcnt * tmpS2 - tmpS1 * tmpS1) / (tcnt * tcnt));
					else if (aggType == AggregateType.Var)
						result = (int)((tcnt * tmpS2 - tmpS1 * tmpS1) / (tcnt * (tcnt - 1)));
					else
						result = (int)((tcnt * tmpS2 - tmpS1 * tmpS1) / (tcnt * tcnt));

					return result;
				}
				catch (Exception) { }
			}

			return null;
		}

		#endregion

	}

	/// <summary>
	/// The class for grouping of float values
	/// </summary>
	internal class FloatColumn : Aggregator
	{
		#region Protected Fields
		/// <summary>
		/// Same layout as IntColumn but holds floats; UIntColumn inherits this storage.
		/// </summary>
		protected float[] Data;
		#endregion Protected Fields

		/// <summary>
		/// Initializes a new instance of the <see cref="FloatColumn"/> class.
		/// </summary>
		internal FloatColumn()
		{
			// Starting capacity is 500. EnsureCapacity grows it 1000 at a time.
			Data = new float[500];
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FloatColumn"/> class.
		/// </summary>
		/// <param name="size">The size.</param>
		internal FloatColumn(int size)
		{
			Data = new float[size];
		}

		#region Internal Methods
		internal override void Add(object value)
		{
			EnsureCapacity();
			StoreValue(count, value);
			count++;
		}

		internal override void ReplaceLast(object value)
		{
			int i;
			if (count > 0)
				i = count - 1;
			else
				i = 0;

			StoreValue(i, value);
		}

		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="value">The value.</param>
		protected virtual void StoreValue(int index, object value)
		{
			// Null, DBNull and failed conversions store 0, and those zeros are included in
			// aggregates.
			if (value == null || value is DBNull)
			{
				Data[index] = 0;
			}
			else if (value is float)
			{
				Data.SetValue((float)value, index);
			}
			else if (value is string)
			{
				try
				{
					float trueValue = float.Parse((string)value);
					Data[index] = trueValue;
				}
				catch (Exception)
				{
					Data[index] = 0;
				}
			}
			else
			{
				try
				{
					float trueValue = Convert.ToSingle(value);
					Data[index] = trueValue;
				}
				catch (Exception)
				{
					Data[index] = 0;
				}
			}
		}

		internal override void EnsureCapacity()
		{
			if (count < Data.Length)
				return;

			float[] temp = new float[Data.Length + 1000];
			Array.Copy(Data, temp, count);
			Data = temp;
		}

		/// <summary>
		/// Gets the float array
		/// </summary>
		internal float[] Values
		{
			get
			{
				return Data;
			}
		}

		internal override void Reset()
		{
			Data = new float[500];
			count = 0;
		}

		internal override object Aggregate(int x, int y, AggregateType type)
		{
			if (type == AggregateType.Sum)
				return getSumResult(this, x, y, false);
			else if (type == AggregateType.Avg)
				return getSumResult(this, x, y, true);
			else if (type == AggregateType.Count)
				return y - x + 1;
			else if (type == AggregateType.Max)
				return getMaxResult(this, x, y);
			else if (type == AggregateType.Min)
				return getMinResult(this, x, y);
			else if (type == AggregateType.StdDev)
				return getStandardDeviationResult(this, x, y, type);
			else if (type == AggregateType.StdDevP)
				return getStandardDeviationResult(this, x, y, type);
			else if (type == AggregateType.Var)
				return getStandardDeviationResult(this, x, y, type);
			else if (type == AggregateType.VarP)
				return getStandardDeviationResult(this, x, y, type);
			else
				return null;
		}

		/// <summary>
		/// Avg divides in float, so 7 and 8 give 7.5.
		/// </summary>
		private static object getSumResult(FloatColumn s, int x, int y, bool average)
		{
			try
			{
				float sum = 0;
				float[] grpArray = s.Values;
				for (int i = x; i <= y; ++i)
				{
					sum += grpArray[i];
				}

				if (average == true)
				{
					float _dTnum = y - x + 1;
					if (_dTnum > 0)
						sum = (float)(sum / _dTnum);
				}

				return sum;
			}
			catch (Exception)
			{
			}

			return null;
		}

		private static object getMaxResult(FloatColumn s, int x, int y)
		{
			try
			{
				float[] grpArray = s.Values;
				// Returns null for an empty range or a start past the array.
				if (grpArray != null && grpArray.Length != 0 && x < grpArray.Length && x <= y)
				{
					float compareResult = grpArray[x];

					for (int i = x + 1; i <= y; ++i)
					{
						compareResult = Math.Max(compareResult, grpArray[i]);
					}

					return compareResult;
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		private static object getMinResult(FloatColumn s, int x, int y)
		{
			try
			{
				float[] grpArray = s.Values;
				if (grpArray != null && grpArray.Length != 0 && x < grpArray.Length && x <= y)
				{
					float minValue = grpArray[x];

					for (int i = x + 1; i <= y; ++i)
					{
						minValue = Math.Min(minValue, grpArray[i]);
					}

					return minValue;
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Same sum and sum-of-squares formula as IntColumn, summed in double. For 2, 4, 6: Var = 4,
		/// StdDev = 2, VarP ≈ 2.6666667, StdDevP ≈ 1.632993. Fewer than two values returns null.
		/// </summary>
		private static object getStandardDeviationResult(FloatColumn s, int x, int y, AggregateType aggType)
		{
			float tcnt = (y - x + 1);
			if (tcnt > 1)
			{
				try
				{
					double tmp = 0;
					double tmpS1 = 0;
					double tmpS2 = 0;

					float result = 0;

					float[] grpArray = s.Values;
					for (int i = x; i <= y; ++i)
					{
						tmp = grpArray[i];
						tmpS2 += tmp * tmp;
						tmpS1 += tmp;
					}

					if (aggType == AggregateType.StdDev)
						result = (float)Math.Sqrt((tcnt * tmpS2 - tmpS1 * tmpS1) / (tcnt * (tcnt - 1)));
					else if (aggType == AggregateType.StdDevP)
						result = (float)Math.Sqrt((tcnt * tmpS2 - tmpS1 * tmpS1) / (tcnt * tcnt));
					else if (aggType == AggregateType.Var)
						result = (float)((tcnt * tmpS2 - tmpS1 * tmpS1) / (tcnt * (tcnt - 1)));
					else
						result = (float)((tcnt * tmpS2 - tmpS1 * tmpS1) / (tcnt * tcnt));

					return result;
				}
				catch (Exception) { }
			}

			return null;
		}

		#endregion

	}

	/// <summary>
	/// The class for grouping of double values
	/// </summary>
	internal class DoubleColumn : Aggregator
	{
		#region Protected Fields
		/// <summary>
		/// Double storage with the same grow, reset and aggregate rules as the other columns.
		/// </summary>
		double[] _dTarray;
		#endregion Protected Fields

		/// <summary>
		/// Initializes a new instance of the <see cref="DoubleColumn"/> class.
		/// </summary>
		internal DoubleColumn()
		{
			this._dTarray = new double[500];
			this.count = 0;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DoubleColumn"/> class.
		/// </summary>
		/// <param name="size">The size.</param>
		internal DoubleColumn(int size)
		{
			this._dTarray = new double[size];
			this.count = 0;
		}

		#region Internal Methods
		/// <summary>
		/// Grows first so the write at index count is in range, and only then advances the count.
		/// </summary>
		internal override void Add(object value)
		{
			this.EnsureCapacity();
			this.setValue(count, value);
			count++;
		}

		internal override void ReplaceLast(object value)
		{
			int i;
			if (count > 0)
				i = count - 1;
			else
				i = 0;

			this.setValue(i, value);
		}

		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="_dTindex">The index.</param>
		/// <param name="value">The value.</param>
		void setValue(int _dTindex, object value)
		{
			// Null, DBNull and failed conversions store 0, and those zeros are included in
			// aggregates.
			if (value == null || value is DBNull)
			{
				_dTarray[_dTindex] = 0;
			}
			else if (value is double)
			{
				_dTarray.SetValue((double)value, _dTindex);
			}
			else if (value is string)
			{
				try
				{
					double trueValue = Double.Parse((string)value);
					_dTarray[_dTindex] = trueValue;
				}
				catch (Exception)
				{
					_dTarray[_dTindex] = 0;
				}
			}
			else
			{
				try
				{
					double trueValue = Convert.ToDouble(value);
					_dTarray[_dTindex] = trueValue;
				}
				catch (Exception)
				{
					_dTarray[_dTindex] = 0;
				}
			}
		}

		internal override void EnsureCapacity()
		{
			if (count < _dTarray.Length)
				return;

			double[] temp = new double[_dTarray.Length + 1000];
			Array.Copy(_dTarray, temp, count);
			_dTarray = temp;
		}

		/// <summary>
		/// Gets the double array
		/// </summary>
		internal double[] Values
		{
			get
			{
				return _dTarray;
			}
		}

		internal override void Reset()
		{
			this._dTarray = new double[500];
			this.count = 0;
		}

		/// <summary>
		/// x and y are inclusive indexes. Count is y - x + 1 without reading data.
		/// </summary>
		internal override object Aggregate(int x, int y, AggregateType type)
		{
			if (type == AggregateType.Sum)
				return getSumResult(this, x, y, false);
			else if (type == AggregateType.Avg)
				return getSumResult(this, x, y, true);
			else if (type == AggregateType.Count)
				return y - x + 1;
			else if (type == AggregateType.Max)
				return getMaxResult(this, x, y);
			else if (type == AggregateType.Min)
				return getMinResult(this, x, y);
			else if (type == AggregateType.StdDev)
				return getStandardDeviationResult(this, x, y, type);
			else if (type == AggregateType.StdDevP)
				return getStandardDeviationResult(this, x, y, type);
			else if (type == AggregateType.Var)
				return getStandardDeviationResult(this, x, y, type);
			else if (type == AggregateType.VarP)
				return getStandardDeviationResult(this, x, y, type);
			else
				return null;
		}

		/// <summary>
		/// Avg divides in double, so 7 and 8 give 7.5. An out-of-range index returns null.
		/// </summary>
		private static object getSumResult(DoubleColumn s, int x, int y, bool average)
		{
			try
			{
				double sum = 0;
				double[] grpArray = s.Values;
				for (int i = x; i <= y; ++i)
				{
					sum += grpArray[i];
				}

				if (average == true)
				{
					double _dTnum = y - x + 1;
					if (_dTnum > 0)
						sum = (double)(sum / _dTnum);
				}

				return sum;
			}
			catch (Exception)
			{
			}

			return null;
		}

		private static object getMaxResult(DoubleColumn s, int x, int y)
		{
			try
			{
				double[] grpArray = s.Values;
				if (grpArray != null && grpArray.Length != 0 && x < grpArray.Length && x <= y)
				{
					double compareResult = grpArray[x];

					for (int i = x + 1; i <= y; ++i)
					{
						compareResult = Math.Max(compareResult, grpArray[i]);
					}

					return compareResult;
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		private static object getMinResult(DoubleColumn s, int x, int y)
		{
			try
			{
				double[] grpArray = s.Values;
				if (grpArray != null && grpArray.Length != 0 && x < grpArray.Length && x <= y)
				{
					double minValue = grpArray[x];

					for (int i = x + 1; i <= y; ++i)
					{
						minValue = Math.Min(minValue, grpArray[i]);
					}

					return minValue;
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Same formula as IntColumn, in double. For 2, 4, 6: VarP ≈ 2.6666666666666665. Fewer than
		/// two values returns null.
		/// </summary>
		private static object getStandardDeviationResult(DoubleColumn s, int x, int y, AggregateType aggType)
		{
			double tcnt = (y - x + 1);
			if (tcnt > 1)
			{
				try
				{
					double tmp = 0;
					double tmpS1 = 0;
					double tmpS2 = 0;

					double result = 0;

					double[] grpArray = s.Values;
					for (int i = x; i <= y; ++i)
					{
						tmp = grpArray[i];
						tmpS2 += tmp * tmp;
						tmpS1 += tmp;
					}

					if (aggType == AggregateType.StdDev)
						result = (double)Math.Sqrt((tcnt * tmpS2 - tmpS1 * tmpS1) / (tcnt * (tcnt - 1)));
					else if (aggType == AggregateType.StdDevP)
						result = (double)Math.Sqrt((tcnt * tmpS2 - tmpS1 * tmpS1) / (tcnt * tcnt));
					else if (aggType == AggregateType.Var)
						result = (tcnt * tmpS2 - tmpS1 * tmpS1) / (tcnt * (tcnt - 1));
					else
						result = (tcnt * tmpS2 - tmpS1 * tmpS1) / (tcnt * tcnt);

					return result;
				}
				catch (Exception) { }
			}

			return null;
		}

		#endregion
	}

	/// <summary>
	/// The class for grouping of short values
	/// </summary>
	internal class ShortColumn : IntColumn
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="ShortColumn"/> class.
		/// </summary>
		internal ShortColumn()
			: base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ShortColumn"/> class.
		/// </summary>
		/// <param name="size">The size.</param>
		internal ShortColumn(int size)
			: base(size)
		{
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="value">The value.</param>
		protected override void StoreValue(int index, object value)
		{
			// Shorts are widened into the int array. A string or value outside the short range
			// fails to parse or convert, so "40000" stores 0.
			if (value == null || value is DBNull)
			{
				Data[index] = 0;
			}
			else if (value is short)
			{
				Data.SetValue((short)value, index);
			}
			else if (value is string)
			{
				try
				{
					short trueValue = Int16.Parse((string)value);
					Data[index] = trueValue;
				}
				catch (Exception)
				{
					Data[index] = 0;
				}
			}
			else
			{
				try
				{
					short trueValue = Convert.ToInt16(value);
					Data[index] = trueValue;
				}
				catch (Exception)
				{
					Data[index] = 0;
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// The class for grouping of unsigned short values
	/// </summary>
	internal class UShortColumn : IntColumn
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="UShortColumn"/> class.
		/// </summary>
		internal UShortColumn()
			: base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UShortColumn"/> class.
		/// </summary>
		/// <param name="size">The size.</param>
		internal UShortColumn(int size)
			: base(size)
		{

		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="value">The value.</param>
		protected override void StoreValue(int index, object value)
		{
			// Values are widened into the int array. Negative values and values above 65535 fail
			// to parse or convert and store 0.
			if (value == null || value is DBNull)
			{
				Data[index] = 0;
			}
			else if (value is ushort)
			{
				Data.SetValue((ushort)value, index);
			}
			else if (value is string)
			{
				try
				{
					int trueValue = UInt16.Parse((string)value);
					Data[index] = trueValue;
				}
				catch (Exception)
				{
					Data[index] = 0;
				}
			}
			else
			{
				try
				{
					int trueValue = Convert.ToUInt16(value);
					Data[index] = trueValue;
				}
				catch (Exception)
				{
					Data[index] = 0;
				}
			}
		}
		#endregion
	}

	/// <summary>
	/// The class for grouping of uint values
	/// </summary>
	internal class UIntColumn : FloatColumn
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="UIntColumn"/> class.
		/// </summary>
		internal UIntColumn()
			: base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UIntColumn"/> class.
		/// </summary>
		/// <param name="size">The size.</param>
		internal UIntColumn(int size)
			: base(size)
		{
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="value">The value.</param>
		protected override void StoreValue(int index, object value)
		{
			// Uint values are stored in a float array. Above 2^24 not every integer is
			// representable, so 16777217 is stored as 16777216. Failed parses and conversions
			// store 0.
			if (value == null || value is DBNull)
			{
				Data[index] = 0;
			}
			else if (value is uint)
			{
				Data.SetValue((uint)value, index);
			}
			else if (value is string)
			{
				try
				{
					uint trueValue = UInt32.Parse((string)value);
					Data[index] = trueValue;
				}
				catch (Exception)
				{
					Data[index] = 0;
				}
			}
			else
			{
				try
				{
					uint trueValue = Convert.ToUInt32(value);
					Data[index] = trueValue;
				}
				catch (Exception)
				{
					Data[index] = 0;
				}
			}
		}
		#endregion
	}
}
