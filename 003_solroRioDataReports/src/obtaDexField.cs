namespace solroRio.DataReports
{
  using System;
  
  /// <summary>This class is a wrapper class for the actual class which holds the Data </summary>
  public class obtaDexField
  {
    private string m_Name;                  //Name of the Field
    private object m_Value;                 //Value of the Field.
    private int m_ColIndex = -1;            //The column index in the DataTable
    private TypeCode m_TypeCode;            //Type Represented by the Field
    private bool m_IsStored;                //Whether running values are stored.
    private Aggregator m_FieldValues;       //Class to hold the stored Running values (sum,min,max,simplefields)
    private object m_CurrentDBValue;        //The current value of the field in the data source.
    internal object m_PrevDBValue;          //Temporary pre-evaluation value of the field in the data source.
    private bool m_PreEvaluation;           //To set and reset the pre-evalution variable of obtaDexField.
    private bool m_IsDBValue;               //Weather this Value comes from the database.

    internal obtaDexField sourceField;         //The source field whose value is carried over.

    /// <summary>The data field this per-control field copies its values from (null for a data field).</summary>
    internal obtaDexField k
    {
      get { return this.sourceField; }
    }

    /// <summary>Constructor</summary>
    public obtaDexField(string name, TypeCode typecode)
      :this(name, -1, typecode, false)
    {
      this.sourceField = null;
    }
    
    /// <summary>Constructor. This constructor is mainly used in preEvals</summary>
    internal obtaDexField(string name, obtaDexField field) : 
                       this(name, field.m_ColIndex, field.m_TypeCode, field.m_IsDBValue)
    {
      this.sourceField = field;
    }

    /// <summary>Constructor</summary>
    internal obtaDexField(string name, int colindex, TypeCode typecode, bool isDBValue)
    {
      this.m_Name = name;
      this.m_ColIndex = colindex;
      this.m_TypeCode = typecode;
      this.m_CurrentDBValue = null;
      this.m_PrevDBValue = null;
      this.m_PreEvaluation = false;
      this.m_IsDBValue = isDBValue;
    }

    /// <summary>Name of the Fileld</summary>
    public string Name
    {
      get { return this.m_Name; }
    }

    /// <summary>Index Number/Column Number of the field in the dbRowView.DataView</summary>
    public int ColIndex
    {
      get { return this.m_ColIndex; }
    }

    /// <summary>Value of the Field</summary>
    public object Value
    {
      get { return this.m_Value; }
      // The pre-evaluation flag lasts for one set only. After CapturePrevious, Value = 5 appends
      // 5, and a later Value = 7 overwrites that same entry.
      set 
      { 
        this.m_Value = value; 
        if(this.m_IsStored)
        {
          if(this.m_PreEvaluation)
            this.m_FieldValues.Add(this.m_Value);
          else 
            this.m_FieldValues.ReplaceLast(this.m_Value);
        }

        // For a DB field, the current DB value changes only through CurrentDBValue. For other
        // fields it follows every assignment.
        if (!this.m_IsDBValue)
          this.m_CurrentDBValue = value;

        this.m_PreEvaluation = false;
      }
    }

    /// <summary>Type of the field(Value type)</summary>
    public TypeCode Typecode
    {
      get { return this.m_TypeCode; }
    }

    /// <summary>Set the field storing for Functions like Sum, Min, Max and External Functions etc.,</summary>
    internal bool Stored
    {
      get { return this.m_IsStored; }
      set 
      {
        this.m_IsStored = value;
        // The aggregator is created once, typed by the type code. Turning storing off keeps it,
        // and later sets are not recorded.
        if (this.m_IsStored && this.m_FieldValues == null)
          this.m_FieldValues = Aggregator.Create(this.m_TypeCode);
      }
    }

    /// <summary>Sets or Gets the Current Value of the field in the data source.</summary>
    internal object CurrentDBValue
    {
      get { return this.m_CurrentDBValue; }
      set 
      {
        // The backing field is set first, so the Value setter sees the new DB value whether or not
        // the field is a DB value.
        this.m_CurrentDBValue = value;
        this.Value = value; 
      }
    }

    /// <summary>Gets the PreEvalValue of the field In the Report DataSource</summary>
    internal object PreviousDBValue
    {
      get { return this.m_PrevDBValue; }
    }

    /// <summary>Gets whether the value of the field comes from the Report DataSource</summary>
    internal bool IsDBValue
    {
      get { return this.m_IsDBValue; }
    }

    /// <summary>To Set the obtaDexField Value to PreEval mode</summary>
    internal void CapturePrevious()
    {
      // Marks the next Value set as a new stored entry, and snapshots the current DB value before
      // it is replaced.
      this.m_PreEvaluation = true;
      this.m_PrevDBValue = this.m_CurrentDBValue;  
    }

    /// <summary>To Get the Stored Function Value</summary>
    internal object Summarize(AggregateType aggregation)
    {
      // Returns null when storing is off, as does the overload below.
      if (this.m_IsStored)
        return this.m_FieldValues.Aggregate(0, this.m_FieldValues.GetCount() - 1, aggregation);
      else
        return null;
    }
    /// <summary>The stored function value over the entries start to end (inclusive).</summary>
    internal object a(int start, int end, AggregateType aggregation)
    {
      if (this.m_IsStored)
        return this.m_FieldValues.Aggregate(start, end, aggregation);
      else
        return null;
    }

    /// <summary>Last Value of the source field.</summary>
    /// <remarks>To carry-forward the value to the child field.</remarks>
    internal void CopyFromSource()
    {
      // Goes through the CurrentDBValue setter, so Value and any stored entries are updated as
      // well. With no source, nothing changes.
      if (this.sourceField != null)
        this.CurrentDBValue = this.sourceField.CurrentDBValue;
    }

    /// <summary>To clear all the objects and memory used by this object.</summary>
    internal void Reset()
    {
      // The current and previous DB values are kept; only the value, the flag and any stored
      // entries are cleared.
      this.m_Value = null;
      this.m_PreEvaluation = false;
      if (this.m_IsStored)
        this.m_FieldValues.Reset();
    }
  }//obtaDexField Class

  
}//namespace solroRio.DataReports
