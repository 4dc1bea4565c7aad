/*
 * Collects a column's values row by row and computes summary statistics over an inclusive range of
 * row positions. Aggregator.Create picks a storage class from the column's TypeCode. Each class
 * keeps a typed array plus the shared count: Add converts a value and appends it, ReplaceLast
 * overwrites the latest one, and Aggregate dispatches on AggregateType to Sum, Max, Min or StdDev.
 * Conversion never throws, because null, DBNull and values that fail to parse or convert are
 * stored as 0. UInt32 and UInt64 values are kept in SingleAggregator's float array, so their
 * statistics are computed in single precision.
 */
using System;

namespace solroRio.DataReports
{
    internal abstract class Aggregator
    {
        /// <summary>
        /// Number of rows added, which is also the slot where the next Add writes. The array's
        /// length is the capacity and is usually larger.
        /// </summary>
        protected int count;

        internal Aggregator()
        {
            count = 0;
        }

        internal int GetCount()
        {
            return count;
        }

        /// <summary>
        /// Float, double and decimal columns keep their own precision. UInt32 and UInt64 columns
        /// reuse SingleAggregator with a different conversion, and any type code not matched here
        /// falls through to ObjectColumn.
        /// </summary>
        internal static Aggregator Create(TypeCode typeCode)
        {
            if (typeCode == TypeCode.Int32)
                return new IntColumn();
            if (typeCode == TypeCode.Single)
                return new SingleAggregator();
            if (typeCode == TypeCode.Double)
                return new DoubleAggregator();
            if (typeCode == TypeCode.Decimal)
                return new DecimalAggregator();
            if (typeCode == TypeCode.Int16)
                return new ShortColumn();
            if (typeCode == TypeCode.UInt16)
                return new UShortColumn();
            if (typeCode == TypeCode.UInt32)
                return new UInt32Aggregator();
            if (typeCode == TypeCode.Int64)
                return new LongColumn();
            if (typeCode == TypeCode.UInt64)
                return new UInt64Aggregator();
            return new ObjectColumn();
        }



        internal abstract void Reset();
        internal abstract void Add(object value);
        internal abstract void ReplaceLast(object value);
        /// <summary>
        /// start and end are inclusive positions into the stored values.
        /// </summary>
        internal abstract object Aggregate(int start, int end, AggregateType aggregateType);
        internal abstract void EnsureCapacity();
    }

    internal class DecimalAggregator : Aggregator
    {
        private decimal[] _values;

        internal DecimalAggregator()
        {
            // Starts with 500 slots; EnsureCapacity adds 1000 at a time.
            _values = new decimal[500];
            count = 0;
        }
        /// <summary>
        /// start sets the initial slot count. It may be 0, in which case the first Add grows the
        /// array to 1000.
        /// </summary>
        internal DecimalAggregator(int start)
        {
            _values = new decimal[start];
            count = 0;
        }

        internal override void Add(object value)
        {
            // Growing before writing keeps the slot at count inside the array.
            EnsureCapacity();
            SetValues(count, value);
            count++;
        }

        internal override void ReplaceLast(object value)
        {
            int pos = 0;
            // With no rows yet, this writes slot 0 without raising count, so the next Add
            // overwrites it.
            if (count > 0)
                pos = count - 1;
            else
                pos = 0;

            SetValues(pos, value);
        }

        /// <summary>
        /// Conversion goes in this order: null or DBNull becomes 0, a boxed decimal is stored as
        /// is, a string is parsed by Decimal.Parse under the current culture, and anything else
        /// goes through Convert.ToDecimal. A failure stores 0 rather than throwing, so a bad value
        /// counts as a zero row in sums and averages.
        /// </summary>
        private void SetValues(int pos, object value)
        {
            if (value == null || value == System.DBNull.Value)
            {
                _values[pos] = 0;
                return;
            }
            if (value is decimal)
            {
                _values.SetValue(value, pos);
                return;
            }
            decimal result;
            if (value is string)
            {
                try
                {
                    result = Decimal.Parse((string)value);
                    _values[pos] = result;
                }
                catch
                {
                    _values[pos] = 0;
                }
                return;
            }
            try
            {
                result = Convert.ToDecimal(value);
                _values[pos] = result;
            }
            catch
            {
                _values[pos] = 0;
            }
        }

        internal override void EnsureCapacity()
        {
            if (count < _values.Length)
                return;

            // Grows by a fixed 1000 slots and copies only the filled part: 500, then 1500, then
            // 2500.
            decimal[] _newValues = new decimal[_values.Length + 1000];
            Array.Copy(_values, _newValues, count);
            _values = _newValues;
        }

        /// <summary>
        /// Returns the live array, including unused slots past count.
        /// </summary>
        internal decimal[] Values()
        {
            return _values;
        }

        internal override void Reset()
        {
            // Also drops any larger capacity set through the constructor and goes back to 500
            // slots.
            _values = new decimal[500];
            count = 0;
        }

        internal override object Aggregate(int start, int end, AggregateType aggregateType)
        {
            if (aggregateType == AggregateType.Sum)
                return Sum(this, start, end, false);
            if (aggregateType == AggregateType.Avg)
                return Sum(this, start, end, true);
            // Count comes from the range alone and never reads values: start 4 and end 6 give 3.
            if (aggregateType == AggregateType.Count)
                return end - start + 1;
            if (aggregateType == AggregateType.Max)
                return Max(this, start, end);
            if (aggregateType == AggregateType.Min)
                return Min(this, start, end);
            if (aggregateType == AggregateType.StdDev)
                return StdDev(this, start, end, aggregateType);
            if (aggregateType == AggregateType.StdDevP)
                return StdDev(this, start, end, aggregateType);
            if (aggregateType == AggregateType.Var)
                return StdDev(this, start, end, aggregateType);
            if (aggregateType == AggregateType.VarP)
                return StdDev(this, start, end, aggregateType);
            // Any other AggregateType gives null.
            return null;
        }

        /// <summary>
        /// When nvButAvg is true, the sum becomes the mean. Example: values 2, 4 and 9 at positions
        /// 0 to 2 give a sum of 15 and an average of 5. An empty range (end below start) skips the
        /// loop and returns 0 for both. An index past the array or a decimal overflow is caught,
        /// and the result is null.
        /// </summary>
        private static object Sum(DecimalAggregator absv, int start, int end, bool nvButAvg)
        {
            try
            {
                decimal sum = 0;
                decimal[] values = absv.Values();
                for (int i = start; i <= end; i++)
                    sum += values[i];
                if (nvButAvg)
                {
                    decimal multiplier = (decimal)(end - start + 1);
                    if (multiplier > 0)
                        sum /= multiplier;
                }
                return sum;
            }
            catch
            { }
            return null;
        }

        private static object Max(DecimalAggregator absv, int start, int end)
        {
            try
            {
                decimal[] values = absv.Values();
                // Only start is checked against the array; an end past it throws inside the loop,
                // and the catch returns null. Positions at or past count read whatever the array
                // holds there, which is 0 unless something was written.
                if (values != null && values.Length != 0 && start < values.Length)
                {
                    // An empty range returns null here, while Sum returns 0 for it.
                    if (start <= end)
                    {
                        decimal result = values[start];
                        for (int i = start + 1; i <= end; i++)
                        {
                            result = Math.Max(result, values[i]);
                        }
                        return result;
                    }
                }
            }
            catch
            { }
            return null;
        }

        /// <summary>
        /// Mirrors Max but uses Math.Min, with the same range checks and null results.
        /// </summary>
        private static object Min(DecimalAggregator absv, int start, int end)
        {
            try
            {
                decimal[] values = absv.Values();
                if (values != null && values.Length != 0 && start < values.Length)
                {
                    if (start <= end)
                    {
                        decimal result = values[start];
                        for (int i = start + 1; i <= end; i++)
                        {
                            result = Math.Min(result, values[i]);
                        }
                        return result;
                    }
                }
            }
            catch
            { }
            return null;
        }

        /// <summary>
        /// Uses a one-pass formula from the running sum S and the sum of squares Q over n values:
        /// sample variance is (nQ − S²)/(n(n−1)), population variance is (nQ − S²)/n², and the
        /// deviations are their square roots. Example: 2, 4 and 9 give n = 3, S = 15, Q = 101 and
        /// nQ − S² = 78, so Var is 13, VarP ≈ 8.667 and StdDev ≈ 3.606. A range of fewer than two
        /// values returns null.
        /// </summary>
        private static object StdDev(DecimalAggregator absv, int start, int end, AggregateType aggregateType)
        {
            decimal size = (decimal)(end - start + 1);

            if (size > 1)
            {
                try
                {
                    decimal xi = 0;
                    decimal sqi = 0;
                    decimal sq = 0;
                    decimal retVal = 0;
                    decimal[] values = absv.Values();
                    for (int i = start; i <= end; i++)
                    {
                        xi = values[i];
                        sqi = sqi + xi * xi;
                        sq = sq + xi;
                    }
                    // Square roots go through double. Casting NaN or an out-of-range double back
                    // to decimal throws, and the catch turns that into null, as it does a decimal
                    // overflow in the sums. Aggregate sends only the four variance kinds here, so
                    // the final else means VarP.
                    if (aggregateType == AggregateType.StdDev)
                        retVal = (decimal)(Math.Sqrt((double)(decimal)((size * sqi - sq * sq) / (size * (size - 1)))));
                    else if (aggregateType == AggregateType.StdDevP)
                        retVal = (decimal)(Math.Sqrt((double)(decimal)((size * sqi - sq * sq) / (size * size))));
                    else if (aggregateType == AggregateType.Var)
                        retVal = (size * sqi - sq * sq) / (size * (size - 1));
                    else //(aggregateType == AggregateType.VarP)
                        retVal = (size * sqi - sq * sq) / (size * size);
                    return retVal;

                }
                catch { }
            }
            return null;
        }
    }
    internal class DoubleAggregator : Aggregator
    {
        private double[] _values;

        internal DoubleAggregator()
        {
            _values = new double[500];
            count = 0;
        }
        internal DoubleAggregator(int start)
        {
            _values = new double[start];
            count = 0;
        }

        internal override void Add(object value)
        {
            EnsureCapacity();
            SetValues(count, value);
            count++;
        }

        internal override void ReplaceLast(object value)
        {
            int pos = 0;
            if (count > 0)
                pos = count - 1;
            else
                pos = 0;

            SetValues(pos, value);
        }

        private void SetValues(int pos, object value)
        {
            if (value == null || value == System.DBNull.Value)
            {
                _values[pos] = 0;
                return;
            }
            if (value is double)
            {
                _values.SetValue(value, pos);
                return;
            }
            double result;
            if (value is string)
            {
                try
                {
                    result = double.Parse((string)value);
                    _values[pos] = result;
                }
                catch
                {
                    _values[pos] = 0;
                }
                return;
            }
            try
            {
                result = Convert.ToDouble(value);
                _values[pos] = result;
            }
            catch
            {
                _values[pos] = 0;
            }
        }

        internal override void EnsureCapacity()
        {
            if (count < _values.Length)
                return;

            double[] _newValues = new double[_values.Length + 1000];
            Array.Copy(_values, _newValues, count);
            _values = _newValues;
        }

        internal double[] Values()
        {
            return _values;
        }
        internal override void Reset()
        {
            _values = new double[500];
            count = 0;
        }

        internal override object Aggregate(int start, int end, AggregateType aggregateType)
        {
            if (aggregateType == AggregateType.Sum)
                return Sum(this, start, end, false);
            if (aggregateType == AggregateType.Avg)
                return Sum(this, start, end, true);
            if (aggregateType == AggregateType.Count)
                return end - start + 1;
            if (aggregateType == AggregateType.Max)
                return Max(this, start, end);
            if (aggregateType == AggregateType.Min)
                return Min(this, start, end);
            if (aggregateType == AggregateType.StdDev)
                return StdDev(this, start, end, aggregateType);
            if (aggregateType == AggregateType.StdDevP)
                return StdDev(this, start, end, aggregateType);
            if (aggregateType == AggregateType.Var)
                return StdDev(this, start, end, aggregateType);
            if (aggregateType == AggregateType.VarP)
                return StdDev(this, start, end, aggregateType);
            return null;
        }

        /// <summary>
        /// Double overflow gives infinity instead of an exception, so a huge sum comes back as
        /// ±Infinity rather than null.
        /// </summary>
        private static object Sum(DoubleAggregator absv, int start, int end, bool nvButAvg)
        {
            try
            {
                double sum = 0;
                double[] values = absv.Values();
                for (int i = start; i <= end; i++)
                    sum += values[i];
                if (nvButAvg)
                {
                    double multiplier = (double)(end - start + 1);
                    if (multiplier > 0)
                        sum /= multiplier;
                }
                return sum;
            }
            catch
            { }
            return null;
        }

        private static object Max(DoubleAggregator absv, int start, int end)
        {
            try
            {
                double[] values = absv.Values();
                if (values != null && values.Length != 0 && start < values.Length)
                {
                    if (start <= end)
                    {
                        double result = values[start];
                        for (int i = start + 1; i <= end; i++)
                        {
                            result = Math.Max(result, values[i]);
                        }
                        return result;
                    }
                }
            }
            catch
            { }
            return null;
        }

        private static object Min(DoubleAggregator absv, int start, int end)
        {
            try
            {
                double[] values = absv.Values();
                if (values != null && values.Length != 0 && start < values.Length)
                {
                    if (start <= end)
                    {
                        double result = values[start];
                        for (int i = start + 1; i <= end; i++)
                        {
                            result = Math.Min(result, values[i]);
                        }
                        return result;
                    }
                }
            }
            catch
            { }
            return null;
        }

        private static object StdDev(DoubleAggregator absv, int start, int end, AggregateType aggregateType)
        {
            double size = (double)(end - start + 1);

            if ((double)size > 1)
            {
                try
                {
                    double xi = 0;
                    double sqi = 0;
                    double sq = 0;
                    double retVal = 0;
                    double[] values = absv.Values();
                    for (int i = start; i <= end; i++)
                    {
                        xi = values[i];
                        sqi = sqi + xi * xi;
                        sq = sq + xi;
                    }
                    // None of these double expressions throws, so NaN or infinity is returned as
                    // computed, and the catch only covers index errors.
                    if (aggregateType == AggregateType.StdDev)
                        retVal = (double)(Math.Sqrt((size * sqi - sq * sq) / (size * (size - 1))));
                    else if (aggregateType == AggregateType.StdDevP)
                        retVal = (double)(Math.Sqrt((size * sqi - sq * sq) / (size * size)));
                    else if (aggregateType == AggregateType.Var)
                        retVal = (size * sqi - sq * sq) / (size * (size - 1));
                    else //(aggregateType == AggregateType.VarP)
                        retVal = (size * sqi - sq * sq) / (size * size);
                    return retVal;

                }
                catch { }
            }
            return null;
        }
    }
    /// <summary>
    /// Inherits storage, growth and statistics from SingleAggregator and replaces only the
    /// conversion step. Each ulong ends up in the float array, so values above 2^24 are rounded to
    /// the nearest float.
    /// </summary>
    internal class UInt64Aggregator : SingleAggregator
    {
        internal UInt64Aggregator()
        {
        }
        internal UInt64Aggregator(int start) : base(start)
        {
        }

        protected override void SetValueAt(int pos, object value)
        {
            if (value == null || value == System.DBNull.Value)
            {
                values[pos] = 0;
                return;
            }
            if (value is ulong)
            {
                values.SetValue(value, pos);
                return;
            }
            ulong result;
            if (value is string)
            {
                try
                {
                    // ulong.Parse rejects negative or fractional strings, and such rows store 0.
                    result = ulong.Parse((string)value);
                    values[pos] = result;
                }
                catch
                {
                    values[pos] = 0;
                }
                return;
            }
            try
            {
                // Convert.ToUInt64 throws for negative numbers, and such rows store 0; fractional
                // numbers are rounded by Convert.
                result = Convert.ToUInt64(value);
                values[pos] = result;
            }
            catch
            {
                values[pos] = 0;
            }
        }
    }
    internal class SingleAggregator : Aggregator
    {
        /// <summary>
        /// Protected so that the unsigned subclasses write their converted values into this same
        /// array.
        /// </summary>
        protected float[] values;

        internal SingleAggregator()
        {
            values = new float[500];
        }
        internal SingleAggregator(int start)
        {
            values = new float[start];
        }

        internal override void Add(object value)
        {
            EnsureCapacity();
            SetValueAt(count, value);
            count++;
        }

        internal override void ReplaceLast(object value)
        {
            int pos = 0;
            if (count > 0)
                pos = count - 1;
            else
                pos = 0;

            SetValueAt(pos, value);
        }

        /// <summary>
        /// Virtual because the UInt32 and UInt64 subclasses override only this step; Add and
        /// ReplaceLast both route every write through it.
        /// </summary>
        protected virtual void SetValueAt(int pos, object value)
        {
            if (value == null || value == System.DBNull.Value)
            {
                values[pos] = 0;
                return;
            }
            if (value is float)
            {
                values.SetValue(value, pos);
                return;
            }
            float result;
            if (value is string)
            {
                try
                {
                    result = float.Parse((string)value);
                    values[pos] = result;
                }
                catch
                {
                    values[pos] = 0;
                }
                return;
            }
            try
            {
                result = Convert.ToSingle(value);
                values[pos] = result;
            }
            catch
            {
                values[pos] = 0;
            }
        }

        /// <summary>
        /// Grows by a fixed 1000 slots and copies only the filled part.
        /// </summary>
        internal override void EnsureCapacity()
        {
            if (count < values.Length)
                return;

            float[] _newValues = new float[values.Length + 1000];
            Array.Copy(values, _newValues, count);
            values = _newValues;
        }

        internal float[] Values()
        {
            return values;
        }

        internal override void Reset()
        {
            values = new float[500];
            count = 0;
        }

        internal override object Aggregate(int start, int end, AggregateType aggregateType)
        {
            if (aggregateType == AggregateType.Sum)
                return Sum(this, start, end, false);
            if (aggregateType == AggregateType.Avg)
                return Sum(this, start, end, true);
            if (aggregateType == AggregateType.Count)
                return end - start + 1;
            if (aggregateType == AggregateType.Max)
                return Max(this, start, end);
            if (aggregateType == AggregateType.Min)
                return Min(this, start, end);
            if (aggregateType == AggregateType.StdDev)
                return StdDev(this, start, end, aggregateType);
            if (aggregateType == AggregateType.StdDevP)
                return StdDev(this, start, end, aggregateType);
            if (aggregateType == AggregateType.Var)
                return StdDev(this, start, end, aggregateType);
            if (aggregateType == AggregateType.VarP)
                return StdDev(this, start, end, aggregateType);
            return null;
        }

        /// <summary>
        /// Sums and averages in float, so long ranges of large values lose their low digits.
        /// </summary>
        private static object Sum(SingleAggregator absv, int start, int end, bool nvButAvg)
        {
            try
            {
                float sum = 0;
                float[] values = absv.Values();
                for (int i = start; i <= end; i++)
                    sum += values[i];
                if (nvButAvg)
                {
                    float multiplier = (float)(end - start + 1);
                    if (multiplier > 0)
                        sum /= multiplier;
                }
                return sum;
            }
            catch
            { }
            return null;
        }

        private static object Max(SingleAggregator absv, int start, int end)
        {
            try
            {
                float[] values = absv.Values();
                if (values != null && values.Length != 0 && start < values.Length)
                {
                    if (start <= end)
                    {
                        float result = values[start];
                        for (int i = start + 1; i <= end; i++)
                        {
                            result = Math.Max(result, values[i]);
                        }
                        return result;
                    }
                }
            }
            catch
            { }
            return null;
        }

        private static object Min(SingleAggregator absv, int start, int end)
        {
            try
            {
                float[] values = absv.Values();
                if (values != null && values.Length != 0 && start < values.Length)
                {
                    if (start <= end)
                    {
                        float result = values[start];
                        for (int i = start + 1; i <= end; i++)
                        {
                            result = Math.Min(result, values[i]);
                        }
                        return result;
                    }
                }
            }
            catch
            { }
            return null;
        }

        private static object StdDev(SingleAggregator absv, int start, int end, AggregateType aggregateType)
        {
            float size = (float)(end - start + 1);

            if (size > 1)
            {
                try
                {
                    // Values are widened to double for S and Q, and the float size is promoted in
                    // the mixed expressions; only the final result is narrowed back to float.
                    double xi = 0;
                    double sqi = 0;
                    double sq = 0;
                    float retVal = 0;
                    float[] values = absv.Values();
                    for (int i = start; i <= end; i++)
                    {
                        xi = values[i];
                        sqi = sqi + xi * xi;
                        sq = sq + xi;
                    }
                    if (aggregateType == AggregateType.StdDev)
                        retVal = (float)(Math.Sqrt((size * sqi - sq * sq) / (size * (size - 1))));
                    else if (aggregateType == AggregateType.StdDevP)
                        retVal = (float)(Math.Sqrt((size * sqi - sq * sq) / (size * size)));
                    else if (aggregateType == AggregateType.Var)
                        retVal = (float)((size * sqi - sq * sq) / (size * (size - 1)));
                    else //(aggregateType == AggregateType.VarP)
                        retVal = (float)((size * sqi - sq * sq) / (size * size));
                    return retVal;

                }
                catch { }
            }
            return null;
        }
    }
    /// <summary>
    /// Same as UInt64Aggregator but for uint. Values above 2^24 are rounded when stored as float.
    /// </summary>
    internal class UInt32Aggregator : SingleAggregator
    {
        internal UInt32Aggregator()
        {
        }
        internal UInt32Aggregator(int start)
            : base(start)
        {
        }

        protected override void SetValueAt(int pos, object value)
        {
            if (value == null || value == System.DBNull.Value)
            {
                values[pos] = 0;
                return;
            }
            if (value is uint)
            {
                values.SetValue(value, pos);
                return;
            }
            uint result;
            if (value is string)
            {
                try
                {
                    // uint.Parse rejects negative, fractional or too-large strings, and such rows
                    // store 0.
                    result = uint.Parse((string)value);
                    values[pos] = result;
                }
                catch
                {
                    values[pos] = 0;
                }
                return;
            }
            try
            {
                // Convert.ToUInt32 throws for negative or too-large numbers, and such rows store
                // 0.
                result = Convert.ToUInt32(value);
                values[pos] = result;
            }
            catch
            {
                values[pos] = 0;
            }
        }
    }
}
