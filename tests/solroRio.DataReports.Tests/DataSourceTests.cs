/*
 * Feeds a report from a custom list source, an XML source, an external source filled in DataFetch,
 * and a data reader. At each DataFetch it records the named field values. The tests then check how
 * each source yields rows, converts types and reports missing values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using solroRio.DataReports;
using Xunit;

public class DataSourceTests
{
	class Person
	{
		public string Name { get; set; }
		public Person Boss { get; set; }
	}

	/// <summary>
	/// The schema names Boss.Name as a dotted path, read through each item's Boss property.
	/// </summary>
	class People : IListDataSource
	{
		public IList List { get; set; }
		public DataFieldSchemaList DataFieldSchemaList { get; } = new DataFieldSchemaList
		{
			new DataFieldSchema("Name", TypeCode.String), new DataFieldSchema("Boss.Name", TypeCode.String)
		};
	}

	// Generates a one-section report over the source and returns the named values seen in each DataFetch.
	static List<object[]> Fetched(object source, params string[] names)
	{
		var report = new jaldeRel();
		report.Sections.Add(new Detail("Detail"));
		report.DataSource = source;
		var rows = new List<object[]>();
		// Array.ConvertAll reads every requested field while the fetched row is current.
		report.DataFetch += (s, e) => rows.Add(Array.ConvertAll(names, report.GetCurrentDBValue));
		report.Generate();
		return rows;
	}

	[Fact]
	public void ListRowsReadPropertiesAndPaths()
	{
		var people = new People { List = new ArrayList { new Person { Name = "Ann", Boss = new Person { Name = "Bea" } }, new Person() } };

		var rows = Fetched(people, "Name", "Boss.Name");

		// A Person with neither Name nor Boss yields plain null for both, even for the path
		// through the null Boss. An empty list fetches no rows.
		Assert.Equal(new[] { new object[] { "Ann", "Bea" }, new object[] { null, null } }, rows);
		Assert.Empty(Fetched(new People { List = new ArrayList() }, "Name"));
	}

	[Fact]
	public void XmlRowsAreConvertedToTheSchemaTypesAndMissingValuesAreDBNull()
	{
		// The //o pattern selects the two o elements and skips x. The id comes from the attribute
		// and v from the child element, converted to int and double. The second o has no v and
		// gives DBNull.
		var xml = new XmlDataSource { XML = "<r><o id='1'><v>2.5</v></o><x/><o id='2'/></r>", RecordsetPattern = "//o" };
		xml.DataFieldSchemaList.Add(new DataFieldSchema("id", TypeCode.Int32));
		xml.DataFieldSchemaList.Add(new DataFieldSchema("v", TypeCode.Double));

		var rows = Fetched(xml, "id", "v");

		Assert.Equal(new[] { new object[] { 1, 2.5 }, new object[] { 2, DBNull.Value } }, rows);
	}

	[Fact]
	public void XmlSchemaIsTakenFromTheFirstRow()
	{
		// With no pattern or schema, field names come from the first row, attribute before child,
		// and values stay strings.
		var xml = new XmlDataSource { XML = "<r><o id='1'><v>a</v></o></r>" };

		Assert.Equal(new[] { new object[] { "1", "a" } }, Fetched(xml, "id", "v"));
		Assert.Equal(new[] { "id", "v" }, xml.DataFieldSchemaList.ConvertAll(s => s.DataFieldName));
	}

	[Fact]
	public void ExternalRowsEndWhenDataFetchSetsEOF()
	{
		var external = new ExternalDataSource();
		external.DataFieldSchemaList.Add(new DataFieldSchema("N", TypeCode.Int32));
		var report = new jaldeRel();
		report.Sections.Add(new Detail("Detail"));
		report.DataSource = external;
		int calls = 0;
		report.DataFetch += (s, e) =>
		{
			// The third call sets EOF instead of a value, so the report stops after two rows, with
			// DataFetch called exactly three times.
			if (++calls == 3)
				report.EOF = true;
			else
				report.Fields["N"].Value = calls;
		};

		report.Generate();

		Assert.Equal(3, calls);
	}

	[Fact]
	public void DataReaderNullsStayDBNull()
	{
		var table = new DataTable();
		table.Columns.Add("A", typeof(int));
		table.Rows.Add(1);
		table.Rows.Add(DBNull.Value);

		// Unlike the list source, a reader's null comes back as DBNull.
		Assert.Equal(new[] { new object[] { 1 }, new object[] { DBNull.Value } }, Fetched(table.CreateDataReader(), "A"));
	}
}
