/*
 * Holds the small value holders a report engine uses to lay out and draw controls: bounds and line
 * coordinates, text, picture, shape and color settings, and both fixed-size and growable
 * collections. Bounds and LineBounds follow a copy-on-write rule keyed by IsFixed. An instance
 * whose IsFixed is false is not changed in place by the static setters; instead, the caller's
 * reference is swapped for a new fixed copy. TextField and PictureField build per-index views from
 * a source field held in a bx, reusing the source's objects unless the matching field of its dc
 * equals cl.drDiff. DataViewSection feeds DataView rows into the section's fields.
 */
using System;
using System.Drawing;

namespace solroRio.DataReports
{
	/// <summary>
	/// Float rectangle whose IsFixed flag decides, in the static setters below, whether an edit
	/// mutates this object or replaces the reference.
	/// </summary>
	internal class Bounds
	{
		internal float Left;//left
		internal float Top;//Top
		internal float Width;//Width
		internal float Height;//Height
		internal bool IsFixed;//modified or new.
		internal Bounds(float left , float top , float width , float height , bool shared )
		{
			Left = left;
			Top = top;
			Width = width;
			Height = height;
			IsFixed = shared;
		}

		/// <summary>
		/// Takes the reference by ref so it can be repointed. An equal value changes nothing, and a
		/// fixed instance is edited in place. Otherwise a new fixed copy carrying the new Top
		/// replaces the caller's reference, and the original object stays as it was for anyone else
		/// holding it.
		/// </summary>
		internal static void SetTop(ref Bounds array , float val)
		{
			if (array.Top != val)
			{
				if (array.IsFixed)
				{
					array.Top = val;
				}
				else
				{
					array = new Bounds(array.Left , val , array.Width , array.Height , true);
				}
			}
		}
		/// <summary>
		/// Same copy-on-write rule as SetTop, applied to Height.
		/// </summary>
		internal static void SetHeight(ref Bounds array , float val)
		{
			if (array.Height != val)
			{
				if (array.IsFixed)
				{
					array.Height = val;
				}
				else
				{
					array = new Bounds(array.Left , array.Top , array.Width , val , true);
				}
			}
		}
		/// <summary>
		/// Same copy-on-write rule as SetTop, applied to Width.
		/// </summary>
		internal static void SetWidth(ref Bounds array , float val)
		{
			if (array.Width != val)
			{
				if (array.IsFixed)
				{
					array.Width = val;
				}
				else
				{
					array = new Bounds(array.Left , array.Top , val , array.Height , true);
				}
			}
		}
		/// <summary>
		/// Always returns a fixed copy, so the clone can later be edited in place without touching
		/// obj.
		/// </summary>
		internal static Bounds Clone(ref Bounds obj)
		{
			return new Bounds(obj.Left , obj.Top , obj.Width , obj.Height , true);
		}
		/// <summary>
		/// Shifts only Left; for example, Left 10 with left 5 gives 15. The caller chooses whether
		/// the copy is fixed.
		/// </summary>
		internal static Bounds CloneWithOffset(ref Bounds obj , float left , bool shared )
		{
			return new Bounds(obj.Left  + left , obj.Top , obj.Width , obj.Height , shared);
		}
	}

	internal class TextLayout
	{
		internal Font TextFont;
		internal bool WordWrap;
		internal string OutputFormat;
		internal ContentAlignment TextAlign;
		internal bool RightToLeft;
		internal Angle Angle;

		/// <summary>
		/// One StringFormat, cloned once from GenericTypographic, is shared by every TextLayout
		/// instance.
		/// </summary>
		static TextLayout()
		{
			stringFormat = (StringFormat)StringFormat.GenericTypographic.Clone();
		}
		internal TextLayout(Font font , ContentAlignment align ,bool wrap , string format , bool rtl , Angle angle)
		{
			TextFont = font;
			TextAlign = align;
			WordWrap = wrap;
			OutputFormat = format;
			RightToLeft = rtl;
			Angle = angle;
		}
		/// <summary>
		/// Leaves OutputFormat null, which AreEqual treats as different from any non-null format.
		/// </summary>
		internal TextLayout(Font font , ContentAlignment align ,bool wrap , bool rtl , Angle angle)
		{
			TextFont = font;
			TextAlign = align;
			WordWrap = wrap;
			RightToLeft = rtl;
			Angle = angle;
		}


		private static StringFormat stringFormat;
		/// <summary>
		/// Reconfigures the single shared StringFormat on every read and returns that same
		/// instance, so the result reflects only the most recent Format read on any TextLayout.
		/// a112.kw gets it by ref first. The assignments below then overwrite FormatFlags entirely,
		/// and DirectionRightToLeft is OR-ed in last.
		/// </summary>
		internal StringFormat Format
		{
			get
			{
				a112.kw(TextAlign , Angle , ref stringFormat);
				if (WordWrap)
				{
					// LineLimit lets wrapped text show only whole lines, while NoWrap keeps the
					// text on a single line.
					stringFormat.FormatFlags = StringFormatFlags.LineLimit;
				}
				else
				{
					stringFormat.FormatFlags = StringFormatFlags.NoWrap;
				}

				if (RightToLeft)
				{
					stringFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft; 
				}
				return stringFormat;
			}
		}

		/// <summary>
		/// Returns true at once for the same reference; otherwise all six fields must match. The
		/// arguments must be non-null unless both are the same reference.
		/// </summary>
		internal static bool AreEqual(TextLayout obj1 , TextLayout obj2)
		{
			if (obj1 == obj2)
			{
				return true;
			}
			if (obj1.TextFont == obj2.TextFont && obj1.WordWrap == obj2.WordWrap && obj1.OutputFormat == obj2.OutputFormat &&
				obj1.TextAlign == obj2.TextAlign && obj1.RightToLeft == obj2.RightToLeft && obj1.Angle == obj2.Angle)
			{
				return true;
			}
			return false;
		}
	}

	internal class TextPlacement
	{
		internal RectangleF OuterBounds;
		internal RectangleF InnerBounds;
		internal string Text;
		internal TextPlacement(RectangleF button , RectangleF text , string sText)
		{
			OuterBounds = button;
			InnerBounds = text;
			Text = sText;
		}
	}
	/// <summary>
	/// Copies color, style and weight out of an obtaDexLine at construction; later assignments to
	/// the line's properties do not reach this copy.
	/// </summary>
	internal class LineStyleSnapshot
	{
		internal Color LineColor;
		internal LineStyle LineStyle;
		internal float LineWeight;
		internal LineStyleSnapshot(ref obtaDexLine obj)
		{
			LineStyle = obj.LineStyle;
			LineColor = obj.LineColor;
			LineWeight = obj.LineWeight;
		}
	}

	/// <summary>
	/// Line endpoints with the same IsFixed copy-on-write rule as Bounds.
	/// </summary>
	internal class LineBounds
	{
		internal float X1;
		internal float Y1;
		internal float X2;
		internal float Y2;
		internal bool IsFixed;
		internal LineBounds(float fromX , float fromY , float toX , float toY , bool shared)
		{
			X1 = fromX;
			Y1 = fromY;
			X2 = toX;
			Y2 = toY;
			IsFixed = shared;
		}
		/// <summary>
		/// Copies src with both Y values moved by yOffset, leaving X unchanged.
		/// </summary>
		internal LineBounds(ref LineBounds src , float yOffset , bool shared)
		{
			X1 = src.X1;
			Y1 = src.Y1 + yOffset;
			X2 = src.X2;
			Y2 = src.Y2 + yOffset;
			IsFixed = shared;
		}
		internal LineBounds(ref obtaDexLine src , bool shared)
		{
			X1 = src.X1;
			Y1 = src.Y1;
			X2 = src.X2;
			Y2 = src.Y2;
			IsFixed = shared;
		}

		/// <summary>
		/// Moves the line vertically; for example, Y1 20 and Y2 40 with yOffset 5 become 25 and 45.
		/// A non-fixed line is not changed; the ref is repointed to a shifted fixed copy instead.
		/// </summary>
		internal static void Offset(ref LineBounds obj , float yOffset)
		{
			if (!obj.IsFixed)
			{
				obj = new LineBounds(ref obj , yOffset , true);
			}
			else
			{
				obj.Y1 = obj.Y1 + yOffset;
				obj.Y2 = obj.Y2 + yOffset;
			}
		}
		internal static LineBounds Clone(ref LineBounds obj)
		{
			return new LineBounds(obj.X1 , obj.Y1 , obj.X2 , obj.Y2 , true);
		}
		/// <summary>
		/// Shifts both X values by x, for a horizontal move, with the caller choosing IsFixed for
		/// the copy.
		/// </summary>
		internal static LineBounds CloneWithOffset(ref LineBounds obj , float x , bool shared)
		{
			return new LineBounds(obj.X1 + x , obj.Y1 , obj.X2 + x , obj.Y2 , shared);
		}
	}

	internal class PictureStyle
	{
		internal PictureAlignment Alignment;
		internal SizeMode Mode;
		internal Color FillColor;
		internal PictureStyle(PictureAlignment align , SizeMode mode , Color color)
		{
			Alignment = align;			
			Mode = mode;
			FillColor = color;
		}

		/// <summary>
		/// Same rule as TextLayout.AreEqual: the same reference, or all three fields equal.
		/// </summary>
		internal static bool AreEqual(PictureStyle obj1 , PictureStyle obj2)
		{
			if (obj1 == obj2)
			{
				return true;
			}
			if (obj1.Alignment == obj2.Alignment && obj1.Mode == obj2.Mode && 
				obj1.FillColor == obj2.FillColor)
			{
				return true;
			}
			return false;
		}
	}

	internal class ShapeState
	{
		internal Color BackColor;
		internal Color LineColor;
		internal LineStyle LineStyle;
		internal float LineWeight;
		internal ShapeStyle Style;
		internal ShapeState(ref obtaDexShape src)
		{
			BackColor = src.BackColor;
			LineColor = src.LineColor;
			LineStyle = src.LineStyle;
			LineWeight = src.LineWeight;
			Style = src.Style;
		}

		/// <summary>
		/// Same reference, or all five copied shape fields equal; both arguments must be non-null
		/// otherwise.
		/// </summary>
		internal static bool AreEqual(ShapeState obj1 , ShapeState obj2)
		{
			if (obj1 == obj2)
			{
				return true;
			}
			if (obj1.BackColor == obj2.BackColor && obj1.LineColor == obj2.LineColor && obj1.LineStyle == obj2.LineStyle &&
				obj1.LineWeight == obj2.LineWeight && obj1.Style == obj2.Style)
			{
				return true;
			}
			return false;
		}
	}

	internal class ColorPair
	{
		internal Color BackColor;
		internal Color ForeColor;
		/// <summary>
		/// Takes the fore color first, then the back color.
		/// </summary>
		internal ColorPair(Color foreColor , Color backColor)
		{
			BackColor = backColor;
			ForeColor = foreColor;
		}
		internal static bool AreEqual(ColorPair obj1 , ColorPair obj2)
		{
			if (obj1 == obj2)
			{
				return true;
			}
			if (obj1.BackColor == obj2.BackColor && obj1.ForeColor == obj2.ForeColor)
			{
				return true;
			}
			return false;
		}
	}

	internal class CrossSectionState
	{
		internal Color BackColor;
		internal Color LineColor;
		internal LineStyle LineStyle;
		internal float LineWeight;
		internal CrossSectionState(ref CrossSectionControl obj)
		{
			BackColor = obj.BackColor;
			LineColor = obj.LineColor;
			LineStyle = obj.LineStyle;
			LineWeight = obj.LineWeight;
		}


		/// <summary>
		/// Compares the four fields copied from the CrossSectionControl, with the same reference
		/// shortcut as the other AreEqual methods.
		/// </summary>
		internal static bool AreEqual(CrossSectionState obj1 , CrossSectionState obj2)
		{
			if (obj1 == obj2)
			{
				return true;
			}
			if (obj1.BackColor == obj2.BackColor && obj1.LineColor == obj2.LineColor && obj1.LineColor == obj2.LineColor &&
				obj1.LineStyle == obj2.LineStyle && obj1.LineWeight == obj2.LineWeight)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Typed wrapper over CollectionBase for SectionLayout items. The new RemoveAt hides the base
	/// method but performs the same removal through List.
	/// </summary>
	internal class ItemCollection : System.Collections.CollectionBase 
	{

		internal SectionLayout GetAt(int index)
		{
			return (SectionLayout)List[index];
		}
		//Methods
		internal void Add(SectionLayout item)
		{
			List.Add(item);
		}

		internal int IndexOf(SectionLayout item)
		{
			return List.IndexOf(item);
		}
		internal void InsertAt(int index , SectionLayout item)
		{
			List.Insert(index , item);
		}
		internal new void RemoveAt(int index)
		{
			List.RemoveAt(index);
		}
		internal void Remove(SectionLayout item)
		{
			List.Remove(item);
		}

	}
	// classes used to hold GPO info

	internal class PictureField : ControlElement
	{
		/// <summary>
		/// The second constructor creates this object and sets its bgv back to this field; views
		/// and clones reuse the same instance.
		/// </summary>
		internal cg Data;
		internal PictureStyle Style;
		internal Image Image;
		internal string ImageFile;

		// for pictures
		internal PictureField()
			: base()
		{

		}

		// for pictures maintain sharing
		internal PictureField(ref obtaDexControl src )
			: base(ref src)
		{
			// src must be an obtaDexPicture, or the cast throws InvalidCastException.
			obtaDexPicture picSrc = (obtaDexPicture)src;
			Style = new PictureStyle(picSrc.PictureAlignment , picSrc.SizeMode , picSrc.BackColor );
			Image = picSrc.Image;
			ImageFile = picSrc.ImageFile;
			Data = new cg(ref picSrc);
			Data.bgv = this;
		}

		/// <summary>
		/// Builds the view for one index from the source field in mPField.bcj. Control, Data, Image
		/// and visibility always come from the source picture. Bounds and Style are freshly built
		/// from the picture control when the matching dc field equals cl.drDiff, and are reused
		/// otherwise.
		/// </summary>
		internal static PictureField CreateView(ref bx mPField , int index)
		{
			PictureField src = mPField.bcj;
			dc cm = mPField.bcr;
			obtaDexPicture srcPic = src.Data.bgu;
			PictureField ret = new PictureField();
			ret.Index = index;
			ret.Control = src.Control;
			ret.WasVisible = srcPic.Visible;
			ret.Border = srcPic.Border;
			ret.Image = srcPic.Image;
			ret.ImageFile = srcPic.ImageFile;
			ret.Data = src.Data;

			if(cm.bks == cl.drDiff)
			{
				// The new bounds are fixed, so later Bounds setters edit them in place.
				ret.Bounds = new Bounds(srcPic.Left , srcPic.Top , srcPic.Width , srcPic.Height , true);
			}
			else
			{
				// For example, index 2 takes mPField.bcs[2] when bcs is set, while index 0 or a
				// null bcs falls back to the source's own Bounds object.
				ret.Bounds = (index > 0 && mPField.bcs != null) ? mPField.bcs[index] : src.Bounds;
			}
            
			if(cm.bkx == cl.drDiff)
			{
				ret.Style= new PictureStyle(srcPic.PictureAlignment , srcPic.SizeMode , srcPic.BackColor  );
			}
			else
			{
				ret.Style= src.Style;
			}
			return ret;
		}

		/// <summary>
		/// Bounds is copied as a fixed instance, while Style, Data, Image and Snapshot are shared
		/// references; IsDetached marks the result.
		/// </summary>
		internal static PictureField Clone(ref PictureField src )
		{
			PictureField ret = new PictureField();
			ret.Index = src.Index;
			ret.Control = src.Control;
			ret.Bounds = Bounds.Clone(ref src.Bounds);
			ret.Style= src.Style;
			ret.WasVisible = src.WasVisible;
			ret.Border = src.Border;
			ret.IsDetached = true;
			ret.Data = src.Data;
			ret.Image = src.Image;
			ret.ImageFile = src.ImageFile;
			ret.Snapshot = src.Snapshot;
			return ret;
		}

		internal static void Draw(Graphics g , PictureField src , RectangleF rect)
		{
			PictureStyle srcGPO = src.Style;
			// Image is passed by ref, so the drawing call can replace the Image stored in this
			// field.
			src.Data.bgu.a126(g , rect , ref src.Image , src.ImageFile , srcGPO.Alignment , srcGPO.Mode , srcGPO.FillColor );
		}

	}

	// classes used to hold GPO info
	internal class TextField : ControlElement
	{
		internal TextLayout Layout;
		internal ColorPair Colors;
		/// <summary>
		/// The second constructor creates this object and sets its ayg back to this field.
		/// </summary>
		internal bj Binding;
		private object tag;
		private Segment[] points;

		// for text...

		internal TextField()
			: base()
		{

		}
		internal TextField(ref obtaDexControl src)
			: base(ref src)
		{
			// src must be an obtaDexTextBox, or the cast throws InvalidCastException.
			obtaDexTextBox src2 = (obtaDexTextBox)src;
			Layout = new TextLayout(src2.TextFont , src2.TextAlign , src2.WordWrap , src2.OutputFormat , src2.RightToLeft ,src2.Angle);
			Colors = new ColorPair(src2.ForeColor , src2.BackColor);
			Binding = new bj(ref src2);
			Binding.ayg = this;
		}


		/// <summary>
		/// Plain backing store; Draw uses a non-empty array in place of the formatted Tag.
		/// </summary>
		internal override Segment[] Points
		{
			get
			{
				return points;
			}
			set
			{
				points = value;
			}
		}

		internal override object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}


		//used for overlaps
		internal static TextField CreateTextView(ref bx mPField , int index)
		{
			//Get a diff
			TextField src = mPField.bcf;
			// Follows the same pattern as PictureField.CreateView, with three independent dc
			// checks: bks for Bounds, bkt for Layout and bku for Colors. Each check that does not
			// equal cl.drDiff reuses the source's object.
			dc cm = mPField.bcr;
			obtaDexTextBox srcTxt = src.Binding.ayf;

			TextField ret = new TextField();
			//set the index
			ret.Index = index;
			ret.Control = src.Control;
			ret.WasVisible = srcTxt.Visible;
			ret.Border = srcTxt.Border;
			ret.Binding = src.Binding;  // for overlapping this is the same instance as the source. this means that when an overlapping fails its contents will be the same.
			// Tag captures the text box's Value at the moment the view is built, so later
			// assignments to Value do not reach this view.
			ret.Tag = srcTxt.Value;

			if(cm.bks == cl.drDiff)
			{
				ret.Bounds = new Bounds(srcTxt.Left , srcTxt.Top , srcTxt.Width , srcTxt.Height  , true);
			}
			else
			{
				ret.Bounds = (index > 0 && mPField.bcs != null) ? mPField.bcs[index] : src.Bounds;
			}

			if(cm.bkt == cl.drDiff)
			{
				ret.Layout = new TextLayout(srcTxt.TextFont , srcTxt.TextAlign  ,srcTxt.WordWrap ,
					srcTxt.OutputFormat , srcTxt.RightToLeft , srcTxt.Angle );
			}
			else
			{
				ret.Layout  = src.Layout;
			}
			if(cm.bku == cl.drDiff)
			{
				ret.Colors = new ColorPair(srcTxt.ForeColor , srcTxt.BackColor );
			}
			else
			{
				ret.Colors  = src.Colors;
			}
			return ret;
		}

		/// <summary>
		/// Bounds becomes a fixed copy, while Layout, Colors, Binding, Tag and Snapshot are shared.
		/// Points is not copied, so the clone's Draw formats Tag.
		/// </summary>
		internal static TextField Clone(ref TextField src )
		{
			//just create a clone of the source here.
			TextField ret = new TextField();
			ret.Index = src.Index;
			ret.Control = src.Control;
			ret.Bounds = Bounds.Clone(ref src.Bounds);
			ret.Layout = src.Layout;
			ret.Colors = src.Colors;
			ret.WasVisible = src.WasVisible;
			ret.Border = src.Border;
			ret.IsDetached = true;
			ret.Binding = src.Binding;
			ret.Tag = src.Tag;
			ret.Snapshot = src.Snapshot;
			return ret;
		}

		internal static void Draw(Graphics g , TextField src , RectangleF rect)
		{
			TextLayout srcGPO = src.Layout;
			string val = string.Empty;
			Segment[] strIns = src.Points;
			// A non-empty Points array is drawn with a null string. Otherwise Tag is formatted by
			// bj.ayn using OutputFormat, and no segments are passed. Reading srcGPO.Format below
			// reconfigures the shared StringFormat just before the call.
			if( strIns != null && strIns.Length != 0)
			{
				val = null;
			}
			else
			{
				val = bj.ayn(src.Tag , srcGPO.OutputFormat);
				strIns = null;
			}
			a112.kv(ref g , rect , src.Colors.BackColor , val , strIns, src.Colors.ForeColor , ref srcGPO.TextFont , srcGPO.Format ,srcGPO.Angle ,ref src.Border );
		}
	}

	/// <summary>
	/// Array of ControlElement with a capacity set at construction or by Reset. It never grows;
	/// only count tracks how many adds have happened.
	/// </summary>
	internal class FieldCollection : System.Collections.IEnumerable
	{
		#region member variable

		private ControlElement[] items;
		private int count;
		#endregion

		internal FieldCollection(int len)
		{
			items = new ControlElement[len];
			count = 0;
		}

		#region indexer
		internal ControlElement this[int index]
		{
			get
			{
				return items[index];
			}
		}
		#endregion

		internal ControlElement FindByName(string name)
		{
			// Scans every slot rather than only the first count, because AddAtOffset can leave
			// gaps. Null slots are skipped, and the first case-sensitive name match is returned.
			foreach (ControlElement field in items)
			{
				if (field != null && string.Compare(name , field.UniqueName) == 0)
				{
					return field;
				}
			}
			return null;
		}
		#region Propeties and indexer
		internal int Count
		{
			get
			{
				return count;
			}
		}

		internal int Capacity
		{
			get
			{
				return items.Length;
			}
		}
		#endregion

		/// <summary>
		/// Appends at position count and throws once count reaches the array length, for example on
		/// the fourth Add to a FieldCollection(3).
		/// </summary>
		internal void Add(ControlElement obj)
		{
			if (count < items.Length)
			{
				items.SetValue(obj,count);
				count ++;
			}
			else
			{
				throw new IndexOutOfRangeException("Exceeds Capacity of fixed sized Array");
			}

		}

		/// <summary>
		/// Stores obj at obj.Control.Index + index instead of at count. As a result, slots can stay
		/// null or be overwritten, count still rises by one per call, and the capacity check looks
		/// at count, not at the target slot. A target past the end throws from SetValue.
		/// </summary>
		internal void AddAtOffset(ControlElement obj , int index)
		{
			if (count < items.Length)
			{
				items.SetValue(obj, obj.Control.Index + index);
				count++;
			}
			else
			{
				throw new IndexOutOfRangeException("Exceeds Capacity of fixed sized Array");
			}
		}

		internal void Sort()
		{
			// Sorts the first count slots in ascending Control.Index order.
			Array.Sort(items , 0 , count , new FieldIndexComparer());
		}

		/// <summary>
		/// Keeps only the first count slots, so elements placed beyond count by AddAtOffset are
		/// dropped.
		/// </summary>
		internal void TrimToSize()
		{
			ControlElement[] arr = items;
			items  = new ControlElement[count];
			Array.Copy(arr , items , count);
		}

		internal ControlElement[] ToArray()
		{
			// When the array is full, the internal array itself is returned, so writes to the
			// result change the collection.
			if (items.Length == count)
			{
				return items;
			}
			ControlElement[] arr = new ControlElement[count];
			Array.Copy(items , arr , count);
			return arr;
		}
		internal void Reset(int len)
		{
			items  = new ControlElement[len];
			count= 0;
		}

		#region IEnuerable
		public System.Collections.IEnumerator GetEnumerator()
		{
			return new ArrayEnumerator(items , count);
		}
		#endregion

		private class FieldIndexComparer : System.Collections.IComparer
		{
			/// <summary>
			/// Returns -1, 0 or 1 from Control.Index; for example, 3 against 7 gives -1. Equal
			/// indexes give 0, and Array.Sort is not stable, so such elements may end up in either
			/// order.
			/// </summary>
			public int Compare(object x, object y)
			{
				int x1 = ((ControlElement)x).Control.Index;
				int y1 = ((ControlElement)y).Control.Index;
				int iRet = 0;
				if (x1 > y1)
				{
					iRet  =1;
				}
				if (x1 < y1)
				{
					iRet = -1;
				}
				return iRet;
			}

		}
	}

	/// <summary>
	/// Row source over a DataView. BuildColumns registers one field per table column, and
	/// AdvanceRow walks the view by position in _a258.
	/// </summary>
	internal class DataViewSection : am
	{
		internal DataViewSection(jaldeRel  rpt , ak creator , System.Data.DataView view)
			: base(rpt , creator)
		{
			dataView = view;
		}

		#region private members
		private System.Data.DataView dataView;

		/// <summary>
		/// Passes each column's name, ordinal and TypeCode to _a254.uc; a view whose Table is null
		/// registers nothing.
		/// </summary>
		internal override void BuildColumns()
		{
			if (dataView.Table != null)
			{
				System.Data.DataColumnCollection retVal = dataView.Table.Columns;
				//loop thru all the fields and append them to the array field elements
				int index = 0;
				foreach (System.Data.DataColumn col in retVal)
				{
					_a254.uc(col.ColumnName , index , Type.GetTypeCode(col.DataType) , true );
					index ++;
				}
			}
		}

		internal override void AdvanceRow()
		{
			// When _a255 is true, the call only clears it and increments _a258, loading no row.
			if (_a255 == false)
			{
				// Loads the next row only if one exists. For example, with 3 rows and _a258 at 2,
				// the call sets EOF instead.
				if (_a258 + 1 < dataView.Count)
				{
					_a258++;
					System.Data.DataRowView row = dataView[_a258];

					// Each field is reset through uu and, where bzk is true, takes the row value
					// by column name. After that, _a256.tt runs, DataFetch is raised when
					// _a257.afg is set, and the base AdvanceRow follows.
					foreach(obtaDexField fld in _a254)
					{
						fld.uu();
						if (fld.bzk)
						{
							fld.bzi = row[fld.Name];
						}
					}
					_a256.tt();
					if (_a257.afg)
					{
						object[] obj = new object[] {_a256 , new EventArgs() };
						_a257.afw("Report" , Methods.DataFetch , obj);
					}
					base.AdvanceRow();
				}
				else
				{
					_a256.EOF = true;
				}
			}
			else
			{
				_a255 = false;
				_a258++;
			}
		}
		#endregion

	}
	/// <summary>
	/// Growable float list that starts with 10 slots and adds 10 more each time it fills.
	/// </summary>
	internal class FloatList : System.Collections.IEnumerable
	{
		#region member variable

		private float[] items;
		private int count;
		#endregion

		internal FloatList()
		{
			items = new float[10];
			count = 0;
		}

		#region Propeties and indexer
		/// <summary>
		/// Checks only the array bounds, not count, so indexes from count up to the capacity return
		/// 0.
		/// </summary>
		internal float this[int index]
		{
			get
			{
				return items[index];
			}
		}
		internal int Count
		{
			get
			{
				return count;
			}
		}
		#endregion

		internal void Add(float f)
		{
			EnsureCapacity();
			items.SetValue(f,count);
			count++;
		}

		/// <summary>
		/// Runs before every write. For example, the 11th Add grows 10 slots to 20 and copies the
		/// first 10 values across.
		/// </summary>
		private void EnsureCapacity()
		{
			if (count < items.Length)
			{
				return;
			}
			else
			{
				float[] arr  = new float[items.Length + 10];
				Array.Copy(items , arr , count);
				items = arr;
			}
		}

		#region IEnuerable
        public System.Collections.IEnumerator GetEnumerator()
		{
			return new ArrayEnumerator(items , count);
		}
		#endregion
	}
}
