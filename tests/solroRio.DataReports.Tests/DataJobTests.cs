/*
 * Binds one three-person table to a report through a DataSet, a DataView and a SQLite data
 * adapter. Each test checks that the values read in DataFetch and the names on the first page
 * match the rows that source yields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;
using solroRio.DataReports;
using Xunit;

public class DataJobTests
{
	/// <summary>
	/// Three rows: Ann 31, Bob 17, Cid 45. The filters below keep only those over 20.
	/// </summary>
	static DataTable People(string name)
	{
		var table = new DataTable(name);
		table.Columns.Add("Name", typeof(string));
		table.Columns.Add("Age", typeof(long));
		table.Rows.Add("Ann", 31L);
		table.Rows.Add("Bob", 17L);
		table.Rows.Add("Cid", 45L);
		return table;
	}

	// Generates a report with a bound detail text box; returns the names seen in DataFetch and the page texts.
	static List<object> Fetched(jaldeRel report, out List<string> texts)
	{
		var detail = new Detail("Detail");
		detail.Controls.Add(new obtaDexTextBox("Name") { DataField = "Name" });
		report.Sections.Add(detail);
		var names = new List<object>();
		// GetCurrentDBValue is read inside DataFetch while the fetched row is current, so names
		// gets one entry per row in fetch order.
		report.DataFetch += (s, e) => names.Add(report.GetCurrentDBValue("Name"));
		report.Generate();
		texts = LayoutJobTests.PageTexts(report.Document)[0];
		return names;
	}

	[Fact]
	public void DataSetBindsItsFirstTable()
	{
		var set = new DataSet();
		set.Tables.Add(People("People"));
		// The second table is empty and has no columns, and none of its rows may appear; only the
		// first table's rows are expected.
		set.Tables.Add(new DataTable("Other"));

		var names = Fetched(new jaldeRel { DataSource = set }, out List<string> texts);

		Assert.Equal(new object[] { "Ann", "Bob", "Cid" }, names);
		Assert.Equal(new[] { "Ann", "Bob", "Cid" }, texts);
	}

	[Fact]
	public void DataViewBindsItsFilteredSortedRows()
	{
		// Age > 20 keeps Ann and Cid, and Name DESC puts Cid first.
		var view = new DataView(People("People"), "Age > 20", "Name DESC", DataViewRowState.CurrentRows);

		var names = Fetched(new jaldeRel { DataSource = view }, out List<string> texts);

		Assert.Equal(new object[] { "Cid", "Ann" }, names);
		Assert.Equal(new[] { "Cid", "Ann" }, texts);
	}

	[Fact]
	public void DataAdapterRunsItsSelectCommandWithItsParameters()
	{
		// A temporary file holds the SQLite database, so the adapter's separate connection can
		// reach the rows written here.
		string file = Path.GetTempFileName();
		try
		{
			string connectionString = "Data Source=" + file;
			using (var connection = new SqliteConnection(connectionString))
			{
				connection.Open();
				new SqliteCommand("CREATE TABLE People (Name TEXT, Age INTEGER)", connection).ExecuteNonQuery();
				foreach (DataRow row in People("People").Rows)
				{
					var insert = new SqliteCommand("INSERT INTO People VALUES (@name, @age)", connection);
					insert.Parameters.AddWithValue("@name", row["Name"]);
					insert.Parameters.AddWithValue("@age", row["Age"]);
					insert.ExecuteNonQuery();
				}
			}
			// The binder opens the closed connection itself and reads the command's rows.
			var adapter = new SqliteDataAdapter("SELECT Name, Age FROM People WHERE Age > @age ORDER BY Name", new SqliteConnection(connectionString));
			// With @age 20 the query selects Ann and Cid, ordered by name.
			adapter.SelectCommand.Parameters.AddWithValue("@age", 20);

			var names = Fetched(new jaldeRel { DataAdapter = adapter }, out List<string> texts);
			// The adapter's connection was opened during generation and is closed here before the
			// finally block deletes the file.
			adapter.SelectCommand.Connection.Close();

			Assert.Equal(new object[] { "Ann", "Cid" }, names);
			Assert.Equal(new[] { "Ann", "Cid" }, texts);
		}
		finally
		{
			File.Delete(file);
		}
	}
}
