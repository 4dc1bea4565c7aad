/*
 * Stores integer column values in a growable int array and computes aggregates over index ranges.
 * IntColumn holds the array, appends or overwrites values through the virtual SetIntValue, and
 * grows the array in steps of 1000. It answers Sum, Avg, Count, Max, Min and the four variance and
 * deviation kinds. UShortColumn and ShortColumn change only the parsing and conversion, which go
 * through ushort or short, but they still store into the same int array. Null, DBNull and any
 * value that can't be converted are stored as 0.
 */
#region Imports

using System;
using System.Drawing.Printing;

#endregion
namespace solroRio.DataReports
{
    /// <summary>
    /// Values outside 0 to 65535 fail to parse or convert and are stored as 0, e.g. "70000" or -1.
    /// </summary>
    internal class UShortColumn : IntColumn
    {
        internal UShortColumn() : base()
        {

        }
        internal UShortColumn(int capacity) : base(capacity)
        {
        }
        protected override void SetIntValue(int index, object value)
        {
            if ((value == null) | value == System.DBNull.Value) {
                intArr[index] = 0;
            }
            else if (value is ushort) {
                // Array.SetValue accepts the boxed ushort and widens it into the int slot.
                intArr.SetValue(value, index);
            }
            else if (value is string) {
                try {
                    ushort num = ushort.Parse((string)value);
                    this.intArr[index] = num;
                }
                catch {
                    this.intArr[index] = 0;
                }
            }
            else {
                try {
                    ushort num = Convert.ToUInt16(value);
                    this.intArr[index] = num;
                }
                catch {
                    this.intArr[index] = 0;
                }
            }
        }
    }


    internal class IntColumn : v
    {
        /// <summary>
        /// The live storage, returned as is by Values(). Slots past the last one written stay 0.
        /// </summary>
        protected int[] intArr;
        internal IntColumn() : base()
        {

            // The array starts with 500 slots, and EnsureCapacity grows it on demand.
            intArr = new int[500];

        }
        internal IntColumn(int capacity)
        {
            this.intArr = new int[capacity];
        }


        /// <summary>
        /// The array is grown first if needed, the value is written at position rs, and only then
        /// is rs advanced by one.
        /// </summary>
        internal override void AppendValue(object value)
        {
            this.EnsureCapacity();
            SetIntValue(rs, value);
            rs += 1;
        }


        /// <summary>
        /// Overwrites the slot just before rs, or slot 0 when rs is 0. Calling this before any
        /// append therefore writes slot 0 without advancing rs.
        /// </summary>
        internal override void SetLastValue(object value)
        {
            int position;
            if (rs > 0) {
                position = rs - 1;
            }
            else {
                position = 0;
            }
            SetIntValue(position, value);
        }


        protected virtual void SetIntValue(int index, object value)
        {
            // Null and DBNull both store 0, so missing values count as zeros in sums and averages.
            if ((value == null) | value == System.DBNull.Value) {
                intArr[index] = 0;
            }
            else if (value is int) {
                intArr.SetValue(value, index);
            }
            else if (value is string) {
                try {
                    int num = int.Parse((string)value);
                    this.intArr[index] = num;
                }
                catch {
                    this.intArr[index] = 0;
                }
            }
            else {
                // Other types go through Convert.ToInt32, which rounds doubles to even on a tie,
                // e.g. 2.5 becomes 2 and 3.5 becomes 4. Values outside the int range store 0.
                try {
                    int num = Convert.ToInt32(value);
                    this.intArr[index] = num;
                }
                catch {
                    this.intArr[index] = 0;
                }
            }
        }


        /// <summary>
        /// The array grows only when rs has reached its length: 1000 slots are added and the first
        /// rs values are copied, e.g. 500 slots become 1500.
        /// </summary>
        internal override void EnsureCapacity()
        {
            if (rs < intArr.Length) {
                return;
            }
            int[] arr = new int[intArr.Length + 1000];
            System.Array.Copy(intArr, arr, rs);
            this.intArr = arr;

        }


        internal int[] Values()
        {
            return this.intArr;
        }
        /// <summary>
        /// Drops all values and returns to a fresh 500-slot array with rs back at 0.
        /// </summary>
        internal override void Reset()
        {
            this.intArr = new int[500];
            rs = 0;
        }


        /// <summary>
        /// Both ends of the index range are inclusive. Count is just endIndex - startIndex + 1 and
        /// never reads the array, e.g. 3..7 gives 5. An unknown type returns null.
        /// </summary>
        internal override object Aggregate(int startIndex, int endIndex, AggregateType type)
        {
            if (type == AggregateType.Sum) {
                return getSum(this, startIndex, endIndex, false);
            }
            else if (type == AggregateType.Avg) {
                return getSum(this, startIndex, endIndex, true);
            }
            else if (type == AggregateType.Count) {
                return (endIndex - startIndex + 1);
            }
            else if (type == AggregateType.Max) {
                return getMax(this, startIndex, endIndex);
            }
            else if (type == AggregateType.Min) {
                return getMin(this, startIndex, endIndex);
            }
            else if (type == AggregateType.StdDev) {
                return getStat(this, startIndex, endIndex, type);
            }
            else if (type == AggregateType.StdDevP) {
                return getStat(this, startIndex, endIndex, type);
            }
            else if (type == AggregateType.Var) {
                return getStat(this, startIndex, endIndex, type);
            }
            else if (type == AggregateType.VarP) {
                return getStat(this, startIndex, endIndex, type);
            }
            else {
                return null;
            }
        }


        /// <summary>
        /// Adds up the inclusive range as int. Avg uses integer division, e.g. 1, 2 and 4 sum to 7
        /// and average to 2. An index outside the array lands in the catch and returns null.
        /// </summary>
        private static object getSum(IntColumn column, int startIndex, int endIndex, bool average)
        {
            try {
                int num = 0;
                int[] arr = column.Values();
                int num3 = endIndex;
                for (int i = startIndex; i <= num3; i++) {
                    num += arr[i];
                }
                if (average) {
                    int num4 = endIndex - startIndex + 1;
                    if (num4 > 0) {
                        num /= num4;
                    }
                }
                return num;
            }
            catch {
            }
            return null;
        }


        private static object getMax(IntColumn column, int startIndex, int endIndex)
        {
            try {
                int[] ints = column.Values();
                // The guard returns null for an empty array or a reversed range. An endIndex past
                // the end throws inside the loop and also returns null.
                if ((ints != null) && (ints.Length > 0) && (startIndex < ints.Length) && (startIndex <= endIndex)) {
                    int num = ints[startIndex];
                    int num3 = endIndex;
                    for (int i = startIndex + 1; i <= num3; i++) {
                        num = System.Math.Max(num, ints[i]);
                    }
                    return num;
                }
            }
            catch {
            }
            return null;
        }

        private static object getMin(IntColumn column, int startIndex, int endIndex)
        {
            try {
                int[] ints = column.Values();
                if ((ints != null) && (ints.Length > 0) && (startIndex < ints.Length) && (startIndex <= endIndex)) {
                    int num = ints[startIndex];
                    int num3 = endIndex;
                    for (int i = startIndex + 1; i <= num3; i++) {
                        num = System.Math.Min(num, ints[i]);
                    }
                    return num;
                }
            }
            catch {
            }
            return null;
        }

        /// <summary>
        /// At least two values are needed, otherwise the result is null. Squares and values are
        /// summed as long, and then (n*sumSq - sum*sum) is divided by n(n-1) for the sample forms
        /// or by n*n for the population forms, all in integer arithmetic. Example: 2, 4 and 6 give
        /// n=3, sumSq=56 and sum=12, so the numerator is 168-144=24. Var is 24/6=4, StdDev is
        /// sqrt(4)=2, VarP is 24/9=2, and StdDevP is sqrt(2) truncated to 1.
        /// </summary>
        private static object getStat(IntColumn column, int startIndex, int endIndex, AggregateType type)
        {
            int num = endIndex - startIndex + 1;
            if (num > 1) {
                try {
                    int num2 = 0;
                    long num3 = 0;
                    long num4 = 0;
                    int num5 = 0;
                    int[] ints = column.Values();
                    int num6 = endIndex;
                    for (int i = startIndex; i <= num6; i++) {
                        num2 = ints[i];
                        num3 += (long)num2 * num2;
                        num4 += num2;
                    }
                    if (type == AggregateType.StdDev) {
                        num5 = (int)System.Math.Sqrt(((num * num3) - (num4 * num4)) / ((long)num * (num - 1)));
                    }
                    else if (type == AggregateType.StdDevP) {
                        num5 = (int)System.Math.Sqrt(((num * num3) - (num4 * num4)) / ((long)num * num));
                    }
                    else if (type == AggregateType.Var) {
                        num5 = (int)(((num * num3) - (num4 * num4)) / ((long)num * (num - 1)));
                    }
                    else {
                        num5 = (int)(((num * num3) - (num4 * num4)) / ((long)num * num));
                    }

                    return num5;
                }
                catch {
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Works like IntColumn but parses and converts through short, so anything outside -32768 to
    /// 32767, e.g. "40000", is stored as 0.
    /// </summary>
    internal class ShortColumn : IntColumn
    {
        internal ShortColumn() : base()
        {
        }
        internal ShortColumn(int capacity) : base(capacity)
        {
        }
        protected override void SetIntValue(int index, object value)
        {
            if (value == null | value == System.DBNull.Value) {
                intArr[index] = 0;
            }
            else if (value is short) {
                intArr.SetValue(value, index);
            }
            else if (value is string) {
                try {
                    short num = short.Parse((string)value);
                    this.intArr[index] = num;
                }
                catch {
                    this.intArr[index] = 0;
                }
            }
            else {
                try {
                    short num = Convert.ToInt16(value);
                    this.intArr[index] = num;
                }
                catch {
                    this.intArr[index] = 0;
                }
            }
        }
    }
}
