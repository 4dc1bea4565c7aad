using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using solroRio.DataReports;
using Xunit;

public class ScriptJobTests
{
	// A layout whose C# script adds a calculated field and fills it from each fetched row.
	static jaldeRel Load(string script)
	{
		string xml = "<DataReports xmlns=\"www.solroRio.com\" Version=\"7.5.0.0\">\n" +
			"  <Section Type=\"Detail\" Name=\"Detail\">\n" +
			"    <Control Type=\"TextBox\" Name=\"Greeting\" DataField=\"Greeting\" Width=\"2 in\" />\n" +
			"  </Section>\n" +
			"  <Scripting Lang=\"CSharp\" Script=\"" + Helper.EncodeBase64Unicode(script) + "\" />\n" +
			"</DataReports>";
		Stream stream = new MemoryStream(Encoding.UTF8.GetBytes(xml));
		var report = new jaldeRel();
		report.LoadLayout(ref stream);
		var table = new DataTable();
		table.Columns.Add("Name", typeof(string));
		table.Rows.Add("Ann");
		table.Rows.Add("Bob");
		report.DataSource = table;
		return report;
	}

	const string Script =
		"public void Report_DataInitialize() { rpt.Fields.Add(\"Greeting\", TypeCode.String); }\n" +
		"public void Report_DataFetch(object sender, EventArgs e)\n" +
		"{\n" +
		"  rpt.Fields[\"Greeting\"].Value = \"Hello \" + rpt.Fields[\"Name\"].Value;\n" +
		"}";

	[Fact]
	public void LayoutScriptFillsAFieldPerRow()
	{
		var report = Load(Script);

		report.Generate();

		Assert.Equal(new[] { new List<string> { "Hello Ann", "Hello Bob" } }, LayoutJobTests.PageTexts(report.Document));
	}

	[Fact]
	public void ScriptWithAnErrorIsSkippedOnGenerateAndListedByCompileScript()
	{
		string script = Script.Replace("\"Hello \" +", "Hello +");
		var report = Load(script);

		// Generate reports nothing: the script does not run, so the field stays unbound and empty.
		report.Generate();
		Assert.Equal(new[] { new List<string> { "", "" } }, LayoutJobTests.PageTexts(report.Document));

		// The script editor's check lists each error with its line in the script.
		var errors = new ListView();
		string[] assemblies = report.ScriptRefAssemblies, namespaces = report.ScriptRefNameSpaces;
		Assert.False(Helper.CompileScript(ref errors, report.ScriptLanguage, ref script, ref assemblies, ref namespaces));
		ListViewItem error = Assert.Single(errors.Items.Cast<ListViewItem>());
		Assert.Contains("Hello", error.Text);
		Assert.Equal("4", error.SubItems[1].Text);
	}
}
