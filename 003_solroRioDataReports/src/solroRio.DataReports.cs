/*
 * Holds internal report-layout records (tree nodes, cells, slots, a cursor and element holders)
 * plus growable integer column stores that take loosely typed values and answer aggregate queries
 * over index ranges. IntColumn keeps the number of appended entries in the inherited counter
 * _a250, grows its array before each append, turns each value into an int, and computes Sum, Avg,
 * Count, Max, Min and variance-family results over inclusive ranges. ShortColumn and UShortColumn
 * reuse that storage and those aggregates, changing only how incoming values are parsed.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace solroRio.DataReports
{

	/// <summary>
	/// A node is itself a cell and links upward through Parent; each node gets its own fresh slot
	/// on construction.
	/// </summary>
	internal class ReportNode : ReportCell
	{
		internal ReportNode(ReportNode parent)
		{
			this.Parent = parent;
			this.Slot = new ReportSlot();
		}

		internal ReportNode Parent;

		internal ReportSlot Slot;

		internal ReportCell Cell;

		internal float width;

		internal float height;
	}

	internal class ReportCell
	{
		internal ReportElementBase Info;

		internal int index;
	}

	internal class ReportSlot
	{
		internal ReportSection Item;

		internal int position;
	}

	/// <summary>
	/// Keeps values in an int array that starts at 500 entries (or the given capacity); positions
	/// at or past _a250 hold zeros or stale data.
	/// </summary>
	internal class IntColumn : aa
	{
		internal IntColumn()
		{
			this.values = new int[500];
		}

		internal IntColumn(int capacity)
		{
			this.values = new int[capacity];
		}

		/// <summary>
		/// Growing first keeps the write at index _a250 inside the array; the counter then moves on
		/// to the next free position.
		/// </summary>
		internal override void aoa(object value)
		{
			this.aod();
			this.SetElement(this._a250, value);
			this._a250++;
		}

		/// <summary>
		/// 往上一笔再更替数值
		/// </summary>
		internal override void aob(object value)
		{
			int num;
			// With nothing appended yet, index 0 is overwritten instead of -1, so this call never
			// indexes below the array.
			if (this._a250 > 0)
			{
				num = this._a250 - 1;
			}
			else
			{
				num = 0;
			}
			this.SetElement(num, value);
		}

		/// <summary>
		/// Discards all stored values and resets the count, so later appends start again at index
		/// 0.
		/// </summary>
		internal override void sk()
		{
			this.values = new int[500];
			this._a250 = 0;
		}

		/// <summary>
		/// Start and end are inclusive. Count comes from the bounds alone, e.g. 3..7 gives 5
		/// without reading values; an unhandled type gives null.
		/// </summary>
		internal override object aoc(int start, int end, AggregateType type)
		{
			if (type == AggregateType.Sum)
			{
				return CalcSum(this, start, end, false);
			}
			if (type == AggregateType.Avg)
			{
				return CalcSum(this, start, end, true);
			}
			if (type == AggregateType.Count)
			{
				return end - start + 1;
			}
			if (type == AggregateType.Max)
			{
				return CalcMax(this, start, end);
			}
			if (type == AggregateType.Min)
			{
				return CalcMin(this, start, end);
			}
			if (type == AggregateType.StdDev)
			{
				return CalcDeviation(this, start, end, type);
			}
			if (type == AggregateType.StdDevP)
			{
				return CalcDeviation(this, start, end, type);
			}
			if (type == AggregateType.Var)
			{
				return CalcDeviation(this, start, end, type);
			}
			if (type == AggregateType.VarP)
			{
				return CalcDeviation(this, start, end, type);
			}
			return null;
		}

		/// <summary>
		/// Grows only once the count reaches the array length, e.g. at 500 entries a 1500-entry
		/// array is made and the first 500 copied over.
		/// </summary>
		internal override void aod()
		{
			if (this._a250 < this.values.Length)
			{
				return;
			}
			int[] array = new int[this.values.Length + 1000];
			Array.Copy(this.values, array, this._a250);
			this.values = array;
		}

		internal int[] Values
		{
			get
			{
				return this.values;
			}
		}

		/// <summary>
		/// Null, DBNull and values that fail to convert are all stored as 0 rather than throwing.
		/// </summary>
		protected virtual void SetElement(int index, object value)
		{
			if (value == null || value == DBNull.Value)
			{
				this.values[index] = 0;
				return;
			}
			if (value is int)
			{
				this.values.SetValue(value, index);
				return;
			}
			if (value is string)
			{
				try
				{
					int num = int.Parse((string)value);
					this.values[index] = num;
				}
				catch
				{
					this.values[index] = 0;
				}
			}
			else
			{
				try
				{
					int num = Convert.ToInt32(value);
					this.values[index] = num;
				}
				catch
				{
					this.values[index] = 0;
				}
			}
		}

		/// <summary>
		/// Avg divides with integer division, so values 1, 2, 2 give 5 / 3 = 1. An index outside
		/// the array throws inside the try and yields null.
		/// </summary>
		private static object CalcSum(IntColumn column, int start, int end, bool average)
		{
			try
			{
				int num = 0;
				int[] values = column.Values;
				for (int i = start; i <= end; i++)
				{
					num += values[i];
				}
				if (average)
				{
					int num2 = end - start + 1;
					if (num2 > 0)
					{
						num /= num2;
					}
				}
				return num;
			}
			catch
			{
			}
			return null;
		}

		private static object CalcMax(IntColumn column, int start, int end)
		{
			try
			{
				int[] values = column.Values;
				// An empty array or an inverted range returns null; an end past the array throws
				// and is caught, also giving null.
				if (values != null && values.Length > 0 && start < values.Length && start <= end)
				{
					int num = values[start];
					for (int i = start + 1; i <= end; i++)
					{
						num = Math.Max(num, values[i]);
					}
					return num;
				}
			}
			catch
			{
			}
			return null;
		}

		private static object CalcMin(IntColumn column, int start, int end)
		{
			try
			{
				int[] values = column.Values;
				if (values != null && values.Length > 0 && start < values.Length && start <= end)
				{
					int num = values[start];
					for (int i = start + 1; i <= end; i++)
					{
						num = Math.Min(num, values[i]);
					}
					return num;
				}
			}
			catch
			{
			}
			return null;
		}

		/// <summary>
		/// Needs at least two entries, else null. Uses (n·Σx² − (Σx)²) divided by n(n−1) for sample
		/// or n² for population, in integer arithmetic. For 2, 4, 6: n=3, Σx²=56, Σx=12, numerator
		/// 24; Var = 24/6 = 4, StdDev = 2, VarP = 24/9 = 2, StdDevP = √2 truncated to 1.
		/// </summary>
		private static object CalcDeviation(IntColumn column, int start, int end, AggregateType type)
		{
			int num = end - start + 1;
			if (num > 1)
			{
				try
				{
					int num2 = 0;
					long num3 = 0;
					long num4 = 0;
					int num5 = 0;
					int[] values = column.Values;
					for (int i = start; i <= end; i++)
					{
						num2 = values[i];
						// Squares and sums are accumulated in long, so large values do not wrap
						// around before the division.
						num3 += (long)num2 * num2;
						num4 += num2;
					}
					if (type == AggregateType.StdDev)
					{
						num5 = (int)Math.Sqrt((double)((num * num3 - num4 * num4) / ((long)num * (num - 1))));
					}
					else
					{
						if (type == AggregateType.StdDevP)
						{
							num5 = (int)Math.Sqrt((double)((num * num3 - num4 * num4) / ((long)num * num)));
						}
						else
						{
							if (type == AggregateType.Var)
							{
								num5 = (int)((num * num3 - num4 * num4) / ((long)num * (num - 1)));
							}
							else
							{
								// Reached for VarP, the only remaining type aoc passes here.
								num5 = (int)((num * num3 - num4 * num4) / ((long)num * num));
							}
						}
					}
					return num5;
				}
				catch
				{
				}
			}
			return null;
		}

		/// <summary>
		/// Shared with the subclasses, which write into it through their SetElement overrides.
		/// </summary>
		protected int[] values;
	}

	/// <summary>
	/// Reuses the int storage and aggregates; only the parsing of incoming values changes, and
	/// input outside the short range becomes 0 through the caught exception.
	/// </summary>
	internal class ShortColumn : IntColumn
	{
		internal ShortColumn()
		{
		}

		internal ShortColumn(int capacity) : base(capacity)
		{
		}

		protected override void SetElement(int index, object value)
		{
			if (value == null || value == DBNull.Value)
			{
				this.values[index] = 0;
				return;
			}
			if (value is short)
			{
				// Array.SetValue widens the boxed short to int, which a direct unboxing cast to
				// int would not allow.
				this.values.SetValue(value, index);
				return;
			}
			if (value is string)
			{
				try
				{
					short num = short.Parse((string)value);
					this.values[index] = num;
				}
				catch
				{
					this.values[index] = 0;
				}
			}
			else
			{
				try
				{
					short num = Convert.ToInt16(value);
					this.values[index] = num;
				}
				catch
				{
					this.values[index] = 0;
				}
			}
		}
	}

	/// <summary>
	/// Same as ShortColumn but for ushort, so negative input or input above 65535 fails to convert
	/// and is stored as 0.
	/// </summary>
	internal class UShortColumn : IntColumn
	{
		internal UShortColumn()
		{
		}

		internal UShortColumn(int capacity) : base(capacity)
		{
		}

		protected override void SetElement(int index, object value)
		{
			if (value == null || value == DBNull.Value)
			{
				this.values[index] = 0;
				return;
			}
			if (value is ushort)
			{
				this.values.SetValue(value, index);
				return;
			}
			if (value is string)
			{
				try
				{
					ushort num = ushort.Parse((string)value);
					this.values[index] = num;
				}
				catch
				{
					this.values[index] = 0;
				}
			}
			else
			{
				try
				{
					ushort num = Convert.ToUInt16(value);
					this.values[index] = num;
				}
				catch
				{
					this.values[index] = 0;
				}
			}
		}
	}

	internal class ReportCursor
	{
		internal ReportCursor()
		{
		}

		/// <summary>
		/// The section is only read, and Offset starts at that section's Height.
		/// </summary>
		internal void SetSource(ref ReportSection section)
		{
			this.Source = section;
			this.Offset = section.Height;
		}

		internal ReportSection Source;

		internal float Offset;
	}

	/// <summary>
	/// The constructor sets only Label; Field stays null until assigned elsewhere.
	/// </summary>
	internal class FieldLabelHolder
	{
		internal FieldLabelHolder(ref obtaDexLabel label)
		{
			this.Label = label;
		}

		internal obtaDexField Field;

		internal obtaDexLabel Label;
	}

	internal class LineHolder
	{
		internal LineHolder(ref obtaDexLine line)
		{
			this.Line = line;
		}

		internal obtaDexLine Line;
	}

	internal class ShapeHolder
	{
		internal ShapeHolder(ref obtaDexShape shape)
		{
			this.Shape = shape;
		}

		internal obtaDexShape Shape;
	}

	/// <param name="sender">sender</param>
	/// <param name="e">event args</param>
	internal delegate void DataEventHandler(object sender, ElementEventArgs e);

	internal enum YesNo
	{
		Off,
		On
	}

	/// <summary>
	/// Option2 takes the implicit value 2, so every member is a distinct power of two and members
	/// can be combined bitwise.
	/// </summary>
	internal enum ReportFlags
	{
		Option1 = 1,
		Option2,
		Option3 = 4,
		Option4 = 8,
		Option5 = 16,
		Option6 = 32,
		Option7 = 64,
		Option8 = 128,
		Option9 = 256,
		Option10 = 512,
		Option11 = 1024,
		Option12 = 2048,
		Option13 = 4096,
		Option14 = 8192,
		Option15 = 16384
	}
}
