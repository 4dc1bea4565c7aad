using System.ComponentModel;

namespace solroRio.DataReports
{
	/// <summary>
	/// Contains the page margins.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Margins
	{
		private float _left;
		private float _top;
		private float _right;
		private float _bottom;

		/// <summary>
		/// Creates a new instance of Margins.
		/// </summary>
		public Margins()
		{
			// All four margins default to 1; the ShouldSerialize methods and ToString treat 1 as
			// the unset value, so changing this default means changing them as well.
			_top = 1f;
			_bottom = 1f;
			_right = 1f;
			_left = 1f;
		}

		/// <summary>
		/// Creates a new instance of Margins.
		/// </summary>
		public Margins(float left, float top, float right, float bottom)
		{
			_left = left;
			_top = top;
			_right = right;
			_bottom = bottom;
		}

		/// <summary>
		/// Gets or sets the bottom margin.
		/// </summary>
		[TypeConverter(typeof(UnitConverter))]
		public float Bottom
		{
			get { return _bottom; }
			set { _bottom = value; }
		}

		/// <summary>
		/// Determines whether the Bottom property should be serialized.
		/// </summary>
		public bool ShouldSerializeBottom()
		{
			// A margin equal to the default 1 is not serialized. The float comparison is exact, so
			// a value such as 1.0001 is still written.
			return Bottom != 1f;
		}

		/// <summary>
		/// Gets or sets the left margin.
		/// </summary>
		[TypeConverter(typeof(UnitConverter))]
		public float Left
		{
			get { return _left; }
			set { _left = value; }
		}

		/// <summary>
		/// Determines whether the Left property should be serialized.
		/// </summary>
		public bool ShouldSerializeLeft()
		{
			return Left != 1f;
		}

		/// <summary>
		/// Gets or sets the right margin.
		/// </summary>
		[TypeConverter(typeof(UnitConverter))]
		public float Right
		{
			get { return _right; }
			set { _right = value; }
		}

		/// <summary>
		/// Determines whether the Right property should be serialized.
		/// </summary>
		public bool ShouldSerializeRight()
		{
			return Right != 1f;
		}

		/// <summary>
		/// Gets or sets the top margin.
		/// </summary>
		[TypeConverter(typeof(UnitConverter))]
		public float Top
		{
			get { return _top; }
			set { _top = value; }
		}

		/// <summary>
		/// Determines whether the Top property should be serialized.
		/// </summary>
		public bool ShouldSerializeTop()
		{
			return Top != 1f;
		}

		/// <summary>
		/// Converts the Margins to the string.
		/// </summary>
		public override string ToString()
		{
			// Shows "(none)" only while every margin still equals the default 1.
			if(_top == 1 && _right == 1 && _bottom == 1 && _left == 1)
				return "(none)";
			return "(Margins)";
		}
	}
}
