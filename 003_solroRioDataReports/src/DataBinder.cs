/*
 * Holds the cursor state every data binder shares: the report's fields, a row index starting at
 * -1, and a flag that replays the previous row. Subclasses fetch rows in Advance and then call the
 * base Advance, which moves each row into the summary fields; Rewind resets the cursor and all
 * fields. BindDataSource chooses the subclass for the report's source. GetValueByIndex and
 * GetValueByName return current or previous values according to the replay flag.
 */
using System;
using System.Data;
using System.Data.Common;
using solroRio.DataReports;

namespace solroRio.DataReports
{
	internal class DataBinder
	{
	protected jaldeRel report;
	protected FieldsCollection fields;
	protected ScriptEngine scriptEngine;

	protected int rowIndex;
	protected bool usePrevious;
	private FieldsCollection summaryFields;


	internal obtaDexField this[int index]
	{
		get
		{
			return fields[index];
		}

	}


	internal obtaDexField this[String columnName]
	{
		get
		{
			return fields[columnName];
		}

	}





	internal DataBinder(jaldeRel report, ScriptEngine engine)
	{
	this.rowIndex = -1;
	this.report = report;
	this.fields = report.Fields;
	usePrevious = false;
	this.scriptEngine = engine;
	this.summaryFields = report.SummaryFields;
	}




		internal bool IsEndOfFile()
		{
		return report.EOF;
		}


		internal int GetRowIndex()
		{
		return rowIndex;
		}


		internal FieldsCollection GetFields()
		{
		return fields;
		}


		internal bool GetUsePrevious()
		{
		return usePrevious;
		}


		/// <summary>
		/// Turning the flag on steps rowIndex back one. The subclasses' next Advance then clears
		/// the flag and steps forward again without fetching, so the same row is seen twice.
		/// Turning it off leaves rowIndex as it is.
		/// </summary>
		internal void SetUsePrevious(bool val)
		{
			usePrevious = val;
			if (val == true)
			rowIndex--;
		}








		internal virtual void InitializeFields()
		{ }
		/// <summary>
		/// Uses the first field whose ColIndex matches, taking the current or previous value by the
		/// flag; fields with ColIndex -1 never match, and no match or no fields gives DBNull.
		/// </summary>
		internal object GetValueByIndex(int col_idx)
		{
		object value;
			if (fields != null)
			{
				foreach (obtaDexField field in fields)
				{
					if (field.ColIndex != -1 && field.ColIndex == col_idx)
					{
						if (usePrevious == false)
						value = field.CurrentDBValue;
						else
						value = field.PreviousDBValue;
				
				return value;
					}
				}
			}
		return System.DBNull.Value;
		}


		/// <summary>
		/// Looks the field up by name instead; a null lookup or no fields gives DBNull.
		/// </summary>
		internal object GetValueByName(String name)
		{
		object value;
			if (fields != null)
			{
			obtaDexField field = fields[name];
				if (field != null)
				{
					if (usePrevious == false)
					value = field.CurrentDBValue;
					else
					value = field.PreviousDBValue;
	
				return value;
				}
			}
		return System.DBNull.Value;
		}



		/// <summary>
		/// The base step carries each row's values into the summary fields (the per-control copies
		/// of the data fields); subclasses call it after loading each row.
		/// </summary>
		internal virtual void Advance()
		{
			if (summaryFields != null)
			{
				foreach (obtaDexField f in summaryFields)
				{
				f.CapturePrevious();
				f.CopyFromSource();
				}
			}
		}


		/// <summary>
		/// Clears EOF and the replay flag, sets rowIndex back to -1 so the next Advance reads row
		/// 0, and resets every data and summary field.
		/// </summary>
		internal virtual void Rewind()
		{
		report.EOF = false;
		rowIndex = -1;
		usePrevious = false;
		if (fields != null && fields.Count > 0)
		{
			for (int i=0; i<fields.Count; i++)
			{
			fields[i].Reset();
			}
		}
		if (summaryFields != null && summaryFields.Count > 0)
		{
			for (int i=0; i<summaryFields.Count; i++)
			{
			summaryFields[i].Reset();
			}
		}
		}


		/// <summary>
		/// The base never claims a source, so BindDataSource rebuilds a binder without an override
		/// every time.
		/// </summary>
		internal virtual bool CanReuseSource(Object source)
		{
		return false;
		}













			/// <summary>
			/// Rewinds the old manager and resets the report, then raises the script DataInitialize
			/// event before the source is examined. The first matching test in the chain wins, and
			/// a DataSet binds its first table. List, XML and external sources keep the existing
			/// manager when it can reuse them. If nothing binds, the manager and its relations are
			/// cleared and NoData is raised.
			/// </summary>
			internal static void BindDataSource(jaldeRel report, ScriptEngine engine)
			{
			bool success = false;
				if (report.DataManager != null)
				report.DataManager.Rewind();

			report.Reset_();
				if (engine.can_invoke)
				{
				Object[] args = {report, new EventArgs()};
				engine.Invoke("Report", Methods.DataInitialize, args);
				}
				if (report.DataAdapter != null || report.DataSource != null)
				{
					if (report.DataSource is DataSet)
					{
					report.DataManager = new DataTableBinder(report, engine, (DataSet)report.DataSource);
					success = true;
					}
					else if (report.DataSource is DataTable)
					{
					report.DataManager = new DataTableBinder(report, engine, (DataTable)report.DataSource);
					success = true;
					}
					else if (report.DataSource is DataView)
					{
					report.DataManager = new DataViewBinder(report, engine, (DataView)report.DataSource);
					success = true;
					}
					else if (report.DataSource is IListDataSource)
					{
						if (report.DataManager == null || report.DataManager.CanReuseSource(report.DataSource) == false)
						report.DataManager = new ListDataBinder(report, engine, (IListDataSource)report.DataSource);

					success = true;
					}
					else if (report.DataSource is XmlDataSource)
					{
						if (report.DataManager == null || report.DataManager.CanReuseSource(report.DataSource) == false)
						report.DataManager = new XmlDataBinder(report, engine, (XmlDataSource)report.DataSource);

					success = true;
					}
					else if (report.DataSource is IDataReader)
					{
					report.DataManager = new DataReaderBinder(report, engine, (IDataReader)report.DataSource);
					success = true;
					}
					else if (report.DataAdapter is DbDataAdapter)
					{
					DbCommand cmd = ((DbDataAdapter)report.DataAdapter).SelectCommand;
						if (cmd != null && cmd.Connection != null)
						{
						IDataReader reader;
							// A connection opened here uses CloseConnection, so closing the reader
							// also closes it; an already open connection is not closed by the
							// reader.
							if (cmd.Connection.State == ConnectionState.Closed)
							{
							cmd.Connection.Open();
							reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
							}
							else
							reader = cmd.ExecuteReader();
							if (reader != null)
							{
							report.DataManager = new DataReaderBinder(report, engine, reader);
							success = true;
							}
						}
					}
					else if (report.DataSource is ExternalDataSource)
					{
						if (report.DataManager == null || report.DataManager.CanReuseSource(report.DataSource) == false)
						report.DataManager = new ExternalDataBinder(report, engine, (ExternalDataSource)report.DataSource);

					success = true;
					}
				}
				if (success == false)
				{
				report.DataManager = null;
				report.ClearDataManagerRelations_();
					if (engine.can_invoke)
					{
					Object[] args = {report, new EventArgs()};
					engine.Invoke("Report", Methods.NoData, args);
					}
				}
			}

			/// <summary>
			/// Maps a provider code to an adapter: "1" OLE DB, "2" SQL Server, "3" Oracle client,
			/// "4" ODBC; any other code returns null.
			/// </summary>
			public static DataAdapter CreateDataAdapter(String dp_type, String selection, String connection_string)
			 {
				if (dp_type == "1")
				return new System.Data.OleDb.OleDbDataAdapter(selection, connection_string);
				else if (dp_type == "2")
				return new System.Data.SqlClient.SqlDataAdapter(selection, connection_string);
				else if (dp_type == "3")
				return new System.Data.OracleClient.OracleDataAdapter(selection, connection_string);
				else if (dp_type == "4")
				return new System.Data.Odbc.OdbcDataAdapter(selection, connection_string);
			return null;
			}
	}
}
