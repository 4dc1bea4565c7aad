/*
 * Defines the content types a table cell can hold: date field, chapter, flat text, numeric text,
 * multiple choice, single choice and yes/no. Each one passes its own CellData_gm kind constant to
 * the CellContent_gm base constructor. Apart from that, each one stores the values given to its
 * constructor behind get/set properties. The three choice cells share one shape: a field name, a
 * string-keyed dictionary of MultipleChoiceAnswer entries, and Value_gm/Text_gm overrides that
 * both report the fixed text "Answer" rather than any chosen answer. No member here checks its
 * input, so null names, dictionaries or lists are stored as given.
 */
using solroRio.PDFEditor.Graphics;
using System.Collections.Generic;
using solroRio.PDFEditor.Graphics.Elements;
using solroRio.PDFEditor.Graphics.Elements.Table;
using solroRio.PDFEditor.Graphics.Elements.Chapters;

namespace solroRio.PDFWriter.Graphics
{
	/// <summary>
	/// Date form field with a name, a starting value and a width, tagged with the FormDateField_gm
	/// kind. The width is a plain int with no range check, so zero or negative values are kept
	/// unchanged.
	/// </summary>
	internal class CellDateField_gm : CellContent_gm
	{

		string _fieldName;
		string _initialValue;
		int _Width;

		public string InitialValue
		{
			get { return _initialValue; }
			set { _initialValue = value; }
		}

		public string FieldName
		{
			get { return _fieldName; }
			set { _fieldName = value; }
		}

		/// <summary>
		/// All three arguments are stored as passed; a null field name or initial value is
		/// accepted.
		/// </summary>
		internal CellDateField_gm(string fieldName,string initialValue,int Width)
			: base(CellData_gm.FormDateField_gm)
		{
			_fieldName = fieldName;
			_initialValue = initialValue;
			_Width = Width;
		}

		#region ICell Members


		public int Width
		{
			get { return _Width; }
			set { _Width = value; }
		}

		#endregion
	}

	/// <summary>
	/// Chapter cell that carries only a field name, tagged with the FormChapter_gm kind.
	/// </summary>
	internal class CellChapter_gm : CellContent_gm
	{

		string _fieldName;
		public string FieldName
		{
			get { return _fieldName; }
			set { _fieldName = value; }
		}
		
		internal CellChapter_gm(string fieldName)
			: base(CellData_gm.FormChapter_gm)
		{
			_fieldName = fieldName;
		}
	}

	/// <summary>
	/// Flat text form field, tagged with the FormFlatText_gm kind, that also records how many lines
	/// it spans.
	/// </summary>
	internal class CellFlatText_gm : CellContent_gm
	{
		/// <summary>
		/// Starts at 1 so a field built with the two-argument constructor is single-line; the
		/// four-argument constructor overwrites it with the caller's value.
		/// </summary>
		int _Lines = 1;
		string _fieldName;
		string _initialValue;
		int _Width; 
		
		
		public string InitialValue
		{
			get { return _initialValue; }
			set { _initialValue = value; }
		}

		public string FieldName
		{
			get { return _fieldName; }
			set { _fieldName = value; }
		}

		public int Lines
		{
			get { return _Lines; }
			set { _Lines = value; }
		}

		/// <summary>
		/// Sets no width, so _Width stays at the int default of 0 for cells built this way.
		/// </summary>
		internal CellFlatText_gm(string fieldName, string initialValue)
			: base(CellData_gm.FormFlatText_gm)
		{
			_fieldName = fieldName;
			_initialValue = initialValue;
			_Lines = 1;
		}

		internal CellFlatText_gm(string fieldName, string initialValue,int Lines,int Width)
			: base(CellData_gm.FormFlatText_gm)
		{
			_fieldName = fieldName;
			_initialValue = initialValue;
			_Lines = Lines;
			_Width = Width;
		}
		#region ICell Members


		public int Width
		{
			get { return _Width; }
			set { _Width = value; }
		}
		#endregion
	}

	/// <summary>
	/// Numeric-text form field; it holds the same data as the date field but is tagged with the
	/// FormFlatTextNumaric_gm kind.
	/// </summary>
	internal class CellFlatTextNumaric_gm : CellContent_gm
	{

		string _fieldName;
		int _Width;
		string _initialValue;


		public string InitialValue
		{
			get { return _initialValue; }
			set { _initialValue = value; }
		}

		public string FieldName
		{
			get { return _fieldName; }
			set { _fieldName = value; }
		}

		internal CellFlatTextNumaric_gm(string fieldName, string initialValue,int Width )
			: base(CellData_gm.FormFlatTextNumaric_gm)
		{
			_fieldName = fieldName;
			_initialValue = initialValue;
			_Width = Width;
		}

		#region ICell Members


		public int Width
		{
			get { return _Width; }
			set { _Width = value; }
		}

		#endregion
	}
	
	/// <summary>
	/// Multiple-choice cell: answers are keyed by string, and an optional list of flags is indexed
	/// by position.
	/// </summary>
	internal class CellMultiChoice_gm : CellContent_gm
	{

		string _fieldName;
		 
		 
		 
		/// <summary>
		/// Holds the reference passed to the constructor, so later changes to the caller's
		/// dictionary show up here too.
		/// </summary>
		Dictionary<string, MultipleChoiceAnswer> _answers;
		List < bool> _showCheckBox;
		string _text_pm;



		public List<bool> ShowCheckBox
		{
			get { return _showCheckBox; }
			set { _showCheckBox = value; }
		}

		/// <summary>
		/// Returns the flag at position pID, or false when the list is null or pID is out of range,
		/// because the try/catch turns either exception into false. For example, with a list of two
		/// flags, pID 5 gives false.
		/// </summary>
		bool GetShowCheckBox(int pID)
		{
			try
			{
				return _showCheckBox[pID];
			}
			catch
			{
				return false;
			}
		}


		public Dictionary<string, MultipleChoiceAnswer> Answers
		{
			get { return _answers; }
			set { _answers = value; }
		}

		public string FieldName
		{
			get { return _fieldName; }
			set { _fieldName = value; }
		}
		internal CellMultiChoice_gm(string fieldName, Dictionary<string, MultipleChoiceAnswer> answers)
			: base(CellData_gm.FormMultiChoice_gm)
		{
			_fieldName = fieldName;
			_answers = answers;
			_text_pm = "Answer";
			// The two-argument constructor explicitly leaves the checkbox list null, so
			// GetShowCheckBox gives false for every index.
			_showCheckBox = null;
		}
		internal CellMultiChoice_gm(string fieldName, Dictionary<string, MultipleChoiceAnswer> answers, List<bool> pShowCheckBox)
			: base(CellData_gm.FormMultiChoice_gm)
		{
			_fieldName = fieldName;
			_answers = answers;
			_text_pm = "Answer";
			_showCheckBox = pShowCheckBox;
		}
		#region ICell Members

		/// <summary>
		/// Value_gm and Text_gm both return _text_pm, which every constructor sets to "Answer" and
		/// nothing else changes.
		/// </summary>
		internal override object Value_gm
		{
			get { return _text_pm; }
		}

		internal override string Text_gm
		{
			get { return _text_pm; }
		}
		#endregion
	}




	/// <summary>
	/// Single-choice cell with the same fields and lookup rules as CellMultiChoice_gm, tagged with
	/// the FormSingleChoice_gm kind.
	/// </summary>
	internal class CellSingleChoice_gm : CellContent_gm
	{

		string _fieldName;

		Dictionary<string, MultipleChoiceAnswer> _answers;
		List < bool> _showCheckBox;
		string _text_pm;



		public List<bool> ShowCheckBox
		{
			get { return _showCheckBox; }
			set { _showCheckBox = value; }
		}

		bool GetShowCheckBox(int pID)
		{
			try
			{
				return _showCheckBox[pID];
			}
			catch
			{
				return false;
			}
		}


		public Dictionary<string, MultipleChoiceAnswer> Answers
		{
			get { return _answers; }
			set { _answers = value; }
		}

		public string FieldName
		{
			get { return _fieldName; }
			set { _fieldName = value; }
		}
		/// <summary>
		/// Does not assign _showCheckBox, so it keeps the field default of null.
		/// </summary>
		internal CellSingleChoice_gm(string fieldName, Dictionary<string, MultipleChoiceAnswer> answers)
			: base(CellData_gm.FormSingleChoice_gm)
		{
			_fieldName = fieldName;
			_answers = answers;
			_text_pm = "Answer";
		}
		internal CellSingleChoice_gm(string fieldName, Dictionary<string, MultipleChoiceAnswer> answers, List<bool> pShowCheckBox)
			: base(CellData_gm.FormSingleChoice_gm)
		{
			_fieldName = fieldName;
			_answers = answers;
			_text_pm = "Answer";
			_showCheckBox = pShowCheckBox;
		}
		#region ICell Members

		internal override object Value_gm
		{
			get { return _text_pm; }
		}

		internal override string Text_gm
		{
			get { return _text_pm; }
		}
		#endregion
	}

	
	/// <summary>
	/// Yes/no cell holding only a field name and an answer dictionary, with no checkbox list; like
	/// the other choice cells, its value and text are the constant "Answer".
	/// </summary>
	internal class CellYesNo_gm : CellContent_gm
	{

		string _fieldName;


		Dictionary<string, MultipleChoiceAnswer> _answers;
		string _text_pm;
		 
		

		public Dictionary<string, MultipleChoiceAnswer> Answers
		{
			get { return _answers; }
			set { _answers = value; }
		}

		public string FieldName
		{
			get { return _fieldName; }
			set { _fieldName = value; }
		}
		internal CellYesNo_gm(string fieldName , Dictionary<string, MultipleChoiceAnswer> answers)
			: base(CellData_gm.FormYesNo_gm)
		{
			_fieldName = fieldName;
			_answers = answers;
			_text_pm = "Answer";
		}
		#region ICell Members

		internal override object Value_gm
		{
			get { return _text_pm; }
		}

		internal override string Text_gm
		{
			get { return _text_pm; }
		}
		#endregion
	}


}
