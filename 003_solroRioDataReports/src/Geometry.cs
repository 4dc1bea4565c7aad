/*
 * Finds where a line segment crosses the edges of a rectangle, and defines small holder classes
 * for page numbers, painting, report parameter bindings and parameter items. LineSegment stores
 * two endpoints. FindRectangleIntersections passes each rectangle edge as a second segment to
 * LineIntersect. LineIntersect first checks, using implicit line equations, that each segment's
 * endpoints are not strictly on one side of the other's line, and only then solves for the
 * crossing point. The parameter classes pair get/set properties with ShouldSerialize methods, so
 * values left at their constructor defaults are not persisted.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Design;

namespace solroRio.DataReports
{
	/// <summary>
	/// Segment from (X1, Y1) to (X2, Y2). The default constructor leaves all four coordinates at
	/// zero until the fields are set directly.
	/// </summary>
	class LineSegment
	{
		internal float X1;
		internal float Y1;
		internal float X2;
		internal float Y2;

		internal LineSegment()
		{

		}

		internal LineSegment(float x1, float y1, float x2, float y2)
		{
			X1 = x1;
			Y1 = y1;
			X2 = x2;
			Y2 = y2;
		}

		internal LineSegment(PointF p1, PointF p2) : this(p1.X, p1.Y, p2.X, p2.Y)
		{}			

		/// <summary>
		/// Returns the point where this segment meets the segment (x1, y1)-(x2, y2), or
		/// PointF.Empty when they do not meet or when their lines are parallel or collinear. An
		/// endpoint lying exactly on the other segment still counts as meeting.
		/// </summary>
		private PointF LineIntersect(float x1, float y1, float x2, float y2)
		{
			// Writes this segment's line as fa*x + fb*y + fc = 0. The sign of that expression at a
			// point tells which side of the line the point is on, and zero means the point lies on
			// the line.
			float fa = Y2 - Y1;
			float fb = X1 - X2;
			float fc = X2 * Y1 - X1 * Y2;
			
			float Side1 = fa * x1 + fb * y1 + fc;
			float Side2 = fa * x2 + fb * y2 + fc;

			// Both endpoints strictly on the same side means the other segment cannot reach this
			// line. A zero side puts an endpoint on the line, so that case passes on.
			if(Side1 != 0 && Side2 != 0 && Math.Sign(Side1)== Math.Sign(Side2))
			{
				return PointF.Empty;
			}

			// Repeats the side test the other way round. Without it, a segment that only meets the
			// extension of this one would be accepted.
			float fd = y2 - y1;
			float fe = x1 - x2;
			float ff = x2 * y1 - x1 * y2;

			float Side3 = fd * X1 + fe * Y1 + ff;
			float Side4 = fd * X2 + fe * Y2 + ff;
			
			if(Side3 != 0 && Side4 != 0 && Math.Sign(Side3)== Math.Sign(Side4))
			{
				return PointF.Empty;
			}

			// Zero means the lines are parallel or collinear, so even overlapping collinear
			// segments return Empty.
			float denom = fa * fe - fd * fb;
			if (denom == 0)
				return PointF.Empty;

			// Each coordinate is the numerator divided by the denominator, with no rounding.
			float num = fb * ff - fe * fc;
			// Worked example: this segment (0,2)-(4,2) and the other (2,0)-(2,4) give fa=0, fb=-4,
			// fc=8, fd=4, fe=0, ff=-8, so denom=16 and x = 32/16 = 2, y = 32/16 = 2.
			float intersectPointX = num / denom;
			num = fd * fc - fa * ff;
			float intersectPointY = num / denom;

			return new PointF(intersectPointX, intersectPointY);
		}

		/// <summary>
		/// Tests the edges in the order right, bottom, left, top, and stops once two points are
		/// found, so the result holds 0, 1 or 2 points. A crossing exactly at a corner is found by
		/// both edges that meet there.
		/// </summary>
		internal static List<PointF> FindRectangleIntersections(ref LineSegment l, RectangleF rect)
		{
			List<PointF> alpPoints = new List<PointF>();

// Right
			if (alpPoints.Count < 2)
			{
				PointF pointF = l.LineIntersect(rect.X + rect.Width, rect.Y, rect.X + rect.Width, rect.Y + rect.Height);
				// PointF.Empty is the "no crossing" value returned by LineIntersect.
				if (pointF != PointF.Empty)
				{
					alpPoints.Add(pointF);
				}
			}
// Bottom
			if (alpPoints.Count < 2)
			{
				PointF pointF = l.LineIntersect(rect.X + rect.Width, rect.Y + rect.Height, rect.X, rect.Y + rect.Height);
				if (pointF != PointF.Empty)
				{
					alpPoints.Add(pointF);
				}
			}
// Left
			if (alpPoints.Count < 2)
			{
				PointF pointF = l.LineIntersect(rect.X, rect.Y + rect.Height, rect.X, rect.Y);
				if (pointF != PointF.Empty)
				{
					alpPoints.Add(pointF);
				}
			}
// Top
			if (alpPoints.Count < 2)
			{
				PointF pointF = l.LineIntersect(rect.X, rect.Y, rect.X + rect.Width, rect.Y);
				if (pointF != PointF.Empty)
				{
					alpPoints.Add(pointF);
				}
			}

			return alpPoints;
		}
	}//LineSegment

	#region PageInitializeArgs
	/// <summary>
	/// Event data carrying a page number, which is 0 until the sender sets it.
	/// </summary>
	public class PageInitializeArgs:EventArgs
	{
		public int PageNumber;

        public PageInitializeArgs() {
            PageNumber = 0;
        }
	}
	#endregion PageInitializeArgs

	#region PaintEventArgs
	/// <summary>
	/// Provides the graphics and the clip rectangle used for painting.
	/// </summary>
	public class PaintEventArgs
	{
		private Graphics graphics;
		private readonly Rectangle clipRect;
		
		/// <summary>
		/// Gets the rectangle in which to paint.
		/// </summary>
		public Rectangle ClipRectangle {
			get {
				return	this.clipRect;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref='PaintEventArgs'/> class.
		/// </summary>
		public PaintEventArgs(Graphics graphics, Rectangle clipRect): base() {
			// A Graphics object is required. The clip rectangle is a value type and needs no
			// check.
			if (graphics == null) {
				throw new ArgumentNullException("graphics");
			}

			this.graphics = graphics;
			this.clipRect = clipRect;
		}				

		/// <summary>
		/// Gets the graphics used to paint.
		/// </summary>
		public Graphics Graphics{
			get { 					
				return this.graphics;
			}
		}

	}
	#endregion
    
    #region ParameterBinding
    /// <summary>
    /// Pairs a parameter name with a binding string. Both start as empty strings, not null.
    /// </summary>
    [Serializable]
    public class ParameterBinding {
        private string _binding;
        private string _paraName;

        public ParameterBinding() {
            _binding = string.Empty;
            _paraName = string.Empty;
        }
        public string Binding { 
            get { return _binding;}
            set { _binding = value;}
        }

        /// <summary>
        /// These follow the ShouldSerialize{Property} pattern, which the component model checks
        /// before persisting a property. A null or empty value is skipped.
        /// </summary>
        public bool ShouldSerializeBinding() {
            return !string.IsNullOrEmpty(_binding);
        }

        public string ParameterName { 
            get { return _paraName;}
            set { _paraName = value;} 
        }
        public bool ShouldSerializeParameterName() {
            return !string.IsNullOrEmpty(_paraName);
        }
    }
    #endregion ParameterBinding

    #region ParameterItem
    /// <summary>
    /// Defaults are name "Item1", type String, hidden, and no value. The Name property has no
    /// ShouldSerialize method, so the name is always persisted.
    /// </summary>
    [Serializable]
    public class ParameterItem {
        private string _name;
        private DataType _dateType;
        private bool _visible;
        private string _value;

        public ParameterItem() {
            _name = "Item1";
            _dateType = DataType.String;
            _visible = false;
            _value = null;
        }

        public string Name {
            get { return _name; }
            set { _name = value;}
        }

        public DataType DataType {
            get { return _dateType;}
            set { _dateType = value;}
        }

        /// <summary>
        /// Each ShouldSerialize method returns true only when the value differs from the
        /// constructor default: a type other than String, Visible set to true, or a non-empty
        /// Value.
        /// </summary>
        public bool ShouldSerializeDataType() {
            return (_dateType != DataType.String);
        }

        public bool Visible {
            get { return _visible;}
            set { _visible = value;}
        }
        public bool ShouldSerializeVisible() {
            return _visible;
        }

        public string Value {
            get { return _value;}
            set { _value = value;}
        }
        public bool ShouldSerializeValue() {
            return !string.IsNullOrEmpty(_value);
        }
    }
    #endregion ParameterItem
}//solroRio.DataReports
