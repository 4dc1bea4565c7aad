/*
 * Abstract base for aggregators that take values through Add and Remove, answer Compute for an
 * index range and an AggregateType, and keep a protected count that starts at zero. Create picks
 * the concrete subclass from a TypeCode.
 */
using System;

namespace solroRio.DataReports 
{
	internal abstract class Aggregator
	{
		protected int count;
		internal Aggregator()
		{
			count = 0;
		}
		internal int Count
		{
			get{return count;}
		}
		internal abstract void Reset();
		internal abstract void Add(object obj);
		internal abstract void Remove(object obj);
		internal abstract object Compute(int index , int count , AggregateType type);
		internal abstract void Flush();

		internal static Aggregator Create(TypeCode type )
		{
			switch (type)
			{
				case TypeCode.Int32:
					return new IntColumn();
				case TypeCode.Single:
					return new FloatColumn();
				case TypeCode.Double:
					return new DoubleColumn();
				case TypeCode.Decimal:
					return new cv();
				case TypeCode.Int16:
					return new ShortColumn();
				case TypeCode.UInt16:
					return new UShortColumn();
				case TypeCode.UInt32:
					return new UIntColumn();
				case TypeCode.Int64:
					return new cz();
				case TypeCode.UInt64:
					return new da();
				// Any TypeCode not listed above, such as String, DateTime or Object, lands in this
				// default branch.
				default:
					return new db();
			}
		}
	}
}
