/*
 * Opens the report's row source and gives a common row cursor over it. OpenReader resets the
 * report, then picks a reader subclass from the runtime type of the report's DataSource, or runs
 * the DataAdapter's select command, and stores it in the report's mPageEnumerator. If nothing
 * matches, the report gets NoData instead. Each reader shares the report's Fields and vFields
 * collections and moves RowIndex from -1. Reset, MoveNext and the Reversed flag control whether
 * values come from the current fetch or from the prefetched copy.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.OracleClient;
using System.Data.Odbc;

namespace solroRio.DataReports
{
	#region DataSourceEnumerator

	/// <summary>
	/// Base cursor for every report data source; subclasses override LoadSchema, MoveNext and
	/// CanReuse.
	/// </summary>
	internal class DataReaderBase
	{
		protected jaldeRel Report;
		protected FieldsCollection Fields;
		protected ReportContext Context;
		protected int RowIndex;
		protected bool Reversed;
		/// <summary>
		/// Taken from the report's vFields; these are cleared on every MoveNext and reset on Reset.
		/// </summary>
		private FieldsCollection SummaryFields;


		internal DataReaderBase(jaldeRel rpt, ReportContext listener)
		{
			// -1 means positioned before the first row, so the first forward MoveNext lands on row
			// 0.
			RowIndex = -1;
			Report = rpt;
			Fields = rpt.Fields;
			Reversed = false;
			Context = listener;
			this.SummaryFields = rpt.vFields;
		}
		internal obtaDexField this[int index]
		{
			get{ return Fields[index]; }
		}
		internal obtaDexField this[string key]
		{
			get{ return Fields[key]; }
		}
		internal bool AtEnd
		{
			get{ return Report.EOF; }
		}
		internal int CurrentRow
		{
			get{ return this.RowIndex; }
		}
		internal FieldsCollection FieldList
		{
			get{ return this.Fields; }
		}
		internal bool IsReversed
		{
			get{ return this.Reversed; }
			// Setting true steps RowIndex back one, so the next forward MoveNext in a subclass can
			// undo it without fetching again.
			set
			{
				this.Reversed = value;
				if(value == true)
					this.RowIndex--;
			}
		}
		internal virtual void LoadSchema()
		{
		}

		/// <summary>
		/// Scans the fields linearly for a matching ColIndex; fields whose ColIndex is -1 can only
		/// be reached by name.
		/// </summary>
		internal object GetValue(int index)
		{
			if(this.Fields != null)
			{
				foreach(obtaDexField field in this.Fields)
				{ // enumerate through Fields collection to locate column object
					if(field.ColIndex != -1 && field.ColIndex == index)
					{ // column located, check for value to be returned
						// While reversed, the previously prefetched value is returned instead of
						// the current one.
						return (this.Reversed == false) ? field.FieldValue : field.PreFetchedFieldValue;
					}
				}
			}
			// return a nothing because the column is not found
			return System.DBNull.Value;
		}
		internal object GetValue(string fieldName)
		{
			if(this.Fields != null)
			{
				obtaDexField field = this.Fields[fieldName];
				if(field != null)
					return (this.Reversed == false) ? field.FieldValue : field.PreFetchedFieldValue;
			}

			// return a nothing because the column is not found
			return System.DBNull.Value;
		}
		/// <summary>
		/// Subclasses call this after loading a row so per-row summary values start fresh for that
		/// row.
		/// </summary>
		internal virtual void MoveNext()
		{
			if(this.SummaryFields != null)
			{
				foreach(obtaDexField field in this.SummaryFields)
				{
					field.ReInitializeObject();
					field.ClearValue();
				}
			}
		}
		/// <summary>
		/// Puts the cursor back to its constructed state: not at EOF, before the first row, not
		/// reversed, with every field and summary field value reset.
		/// </summary>
		internal virtual void Reset()
		{
			Report.EOF = false;
			RowIndex = -1;
			Reversed = false;
			if(this.Fields != null)
			{
				if(this.Fields.Count > 0)
				{ // if reset is called, we will need to reset some things
					for(int i = 0 ; i < this.Fields.Count ; i++)
					{
						Fields[i].ResetValue();
					}
				}
			}
			if(this.SummaryFields != null)
			{
				if(this.SummaryFields.Count > 0)
				{ // if reset is called, we will need to reset some things
					for(int i = 0 ; i < this.SummaryFields.Count ; i++)
					{
						this.SummaryFields[i].ResetValue();
					}
				}
			}
		}
		/// <summary>
		/// Returning false here makes OpenReader build a new reader for sources that check reuse;
		/// subclasses may return true to keep their state.
		/// </summary>
		internal virtual bool CanReuse(Object obj)
		{
			return false;
		}

		internal static void OpenReader(jaldeRel rpt, ReportContext listener)
		{
			bool hasData;
			object[] args;
			object[] msgargs;

			hasData = false;
			// Any existing enumerator is reset before the report is reinitialised, even if a
			// different reader replaces it below.
			if(rpt.mPageEnumerator != null)
			{
				rpt.mPageEnumerator.Reset();
			}
			rpt.ReInit();

			if(listener.NoisyMode == true)
			{
				args = new object[2]{ rpt , new EventArgs() };
				listener.OnMessageEvent("Report", Methods.DataInitialize, args);
			}
			// The type checks run in order and the first match wins, so the DataAdapter branch is
			// reached only when DataSource is none of DataSet, DataTable, DataView,
			// IListDataSource, XmlDataSource or IDataReader.
			if(rpt.DataAdapter != null || rpt.DataSource != null)
			{
				if(rpt.DataSource is DataSet)
				{ // DataSet
					rpt.mPageEnumerator = new DataSetReader(rpt, listener, (DataSet)rpt.DataSource);
					hasData = true;
				}
				else if(rpt.DataSource is DataTable)
				{ // DataTable
					rpt.mPageEnumerator = new DataSetReader(rpt, listener, (DataTable)rpt.DataSource);
					hasData = true;
				}
				else if(rpt.DataSource is DataView)
				{ // DataView
					rpt.mPageEnumerator = new DataViewReader(rpt, listener, (DataView)rpt.DataSource);
					hasData = true;
				}
				else if(rpt.DataSource is IListDataSource)
				{ // IListSource
					// List, XML and external sources keep the current enumerator when it reports
					// it can reuse this source; the other source types always get a new reader.
					if(rpt.mPageEnumerator == null || rpt.mPageEnumerator.CanReuse(rpt.DataSource) ==  false)
					{
						rpt.mPageEnumerator = new ListDataReader(rpt, listener, (IListDataSource)rpt.DataSource);
					}
					hasData = true;
				}
				else if(rpt.DataSource is XmlDataSource)
				{ // XmlDataSource
					if(rpt.mPageEnumerator == null || rpt.mPageEnumerator.CanReuse(rpt.DataSource) ==  false)
					{
						rpt.mPageEnumerator = new XmlDataReader(rpt, listener, (XmlDataSource)rpt.DataSource);
					}
					hasData = true;
				}
				else if(rpt.DataSource is IDataReader)
				{ // IDataReader
					rpt.mPageEnumerator = new DataReaderWrapper(rpt, listener, (IDataReader)rpt.DataSource);
					hasData = true;
				}
				else if(rpt.DataAdapter is DbDataAdapter)
				{
					DbDataAdapter dataAdapter = (DbDataAdapter)rpt.DataAdapter;
					DbCommand objCmd = dataAdapter.SelectCommand;
					IDataReader reader;

					if(objCmd != null && objCmd.Connection != null)
					{
						// A connection this code opens is tied to the reader through
						// CloseConnection, so closing the reader closes it; an already open
						// connection is left for its owner.
						if(objCmd.Connection.State == ConnectionState.Closed)
						{
							objCmd.Connection.Open();
							reader = objCmd.ExecuteReader(CommandBehavior.CloseConnection);
						}
						else
						{
							reader = objCmd.ExecuteReader();
						}
						if(reader != null)
						{
							rpt.mPageEnumerator = new DataReaderWrapper(rpt, listener, reader);
							hasData = true;
						}
					}
				}
				else if(rpt.DataSource is ExternalDataSource)
				{
					if(rpt.mPageEnumerator == null || rpt.mPageEnumerator.CanReuse(rpt.DataSource) ==  false)
					{
						rpt.mPageEnumerator = new ExternalDataReader(rpt, listener, (ExternalDataSource)rpt.DataSource);
					}
					hasData = true;
				}
			}
			// Also reached when the adapter has no select command or connection, leaving the
			// report with no enumerator.
			if(hasData == false)
			{
				rpt.mPageEnumerator = null;
				rpt.NoData();
				if(listener.NoisyMode == true)
				{
					msgargs = new object[2]{ rpt , new EventArgs() };
					listener.OnMessageEvent("Report", Methods.NoData, msgargs);
				}
			}
		}

		/// <summary>
		/// Maps a provider code string to an adapter: "1" OleDb, "2" SqlClient, "3" OracleClient,
		/// "4" Odbc; any other code returns null.
		/// </summary>
		public static DataAdapter CreateAdapter(string type,string cmdText,string cnnText)
		{
			if(type == "1")
			{
				return (DataAdapter)new OleDbDataAdapter(cmdText, cnnText);
			}
			else if(type == "2")
			{
				return (DataAdapter)new SqlDataAdapter(cmdText, cnnText);
			}
			else if(type == "3")
			{
				return (DataAdapter)new OracleDataAdapter(cmdText, cnnText);
			}
			else if(type == "4")
			{
				return (DataAdapter)new OdbcDataAdapter(cmdText, cnnText);
			}
			return null;
		}
	}

	#endregion
}
