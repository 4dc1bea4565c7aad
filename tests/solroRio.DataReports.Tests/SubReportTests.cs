using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;
using solroRio.DataReports;
using Xunit;

public class SubReportTests
{
	[Fact]
	public void SubReportRowsComeFromTheParentRowsParameter()
	{
		string database = Path.GetTempFileName();
		using (var connection = new SqliteConnection("Data Source=" + database))
		{
			connection.Open();
			new SqliteCommand("CREATE TABLE Orders (City TEXT, Product TEXT)", connection).ExecuteNonQuery();
			foreach (string[] order in new[] { new[] { "Oslo", "Skis" }, new[] { "Rome", "Vespa" }, new[] { "Oslo", "Sled" } })
			{
				var insert = new SqliteCommand("INSERT INTO Orders VALUES (@city, @product)", connection);
				insert.Parameters.AddWithValue("@city", order[0]);
				insert.Parameters.AddWithValue("@product", order[1]);
				insert.ExecuteNonQuery();
			}
		}
		// A layout names only the OleDb, SqlClient, OracleClient and Odbc adapters; the child's script sets its
		// SQLite adapter at Report Start, before the run binds the parent's value to the command's parameter. Its
		// connection is opened here: Mono's SQLite reader disposes its command when it closes the connection.
		string script = "public void Report_Start()\n{\n  if (rpt.DataAdapter != null) return;\n" +
			"  var connection = new SqliteConnection(\"Data Source=" + database + "\");\n  connection.Open();\n" +
			"  rpt.DataAdapter = new SqliteDataAdapter(\"SELECT Product FROM Orders WHERE City = @city ORDER BY Product\", connection);\n}";
		string folder = ConfigurationManager.AppSettings["drReportFolder"];
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "child.xml"),
			"<DataReports xmlns=\"www.solroRio.com\" Version=\"7.5.0.0\">\n" +
			"  <Section Type=\"Detail\" Name=\"Detail\">\n" +
			"    <Control Type=\"TextBox\" Name=\"Product\" DataField=\"Product\" />\n" +
			"  </Section>\n" +
			"  <Scripting Lang=\"CSharp\" Script=\"" + Helper.EncodeBase64Unicode(script) + "\" RefAssemblies=\"" +
			Helper.EncodeBase64Unicode("Mono.Data.Sqlite.dll") + "\" RefNameSpaces=\"" + Helper.EncodeBase64Unicode("Mono.Data.Sqlite") + "\" />\n" +
			"  <ParameterItems><Item Name=\"@city\" /></ParameterItems>\n" +
			"</DataReports>");
		var cities = new DataTable();
		cities.Columns.Add("City", typeof(string));
		cities.Rows.Add("Oslo");
		cities.Rows.Add("Rome");
		var report = new jaldeRel { DataSource = cities };
		var detail = new Detail("Detail");
		detail.Controls.Add(new obtaDexTextBox("City") { DataField = "City" });
		var orders = new obtaDexSubReport("Orders") { ReportUrl = "~/child.xml", Left = 96f, Width = 288f };
		orders.ParameterBinding.Add(new ParameterBinding { Binding = "City", ParameterName = "@city" });
		detail.Controls.Add(orders);
		report.Sections.Add(detail);

		report.Generate();
		((SqliteDataAdapter)orders.Report.DataAdapter).SelectCommand.Connection.Close();
		File.Delete(database);

		// The child's rows sit in the sub-report control (its own text is null) below each city.
		Assert.Equal(new[] { new List<string> { "Oslo", null, "Skis", "Sled", "Rome", null, "Vespa" } }, LayoutJobTests.PageTexts(report.Document));
	}
}
