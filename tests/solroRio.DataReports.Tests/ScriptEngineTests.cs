/*
 * Compiles script source with ScriptEngine and invokes its handlers, which are found by section
 * name and event, as in Report_DataFetch, and reach the report through rpt. The tests check that a
 * failed compile lists errors and disables the engine, that error lines are counted from the
 * user's code, and that an exception thrown by a handler arrives unchanged.
 */
using System;
using System.CodeDom.Compiler;
using System.Linq;
using solroRio.DataReports;
using Xunit;

public class ScriptEngineTests
{
	[Fact]
	public void CSharpHandlersRunWithTheReportAsRpt()
	{
		var engine = new ScriptEngine { Source =
			"public void Report_DataFetch(object sender, EventArgs e) { rpt.Tag = \"fetched\"; }\n" +
			"public void Detail_Initialize() { rpt.Tag = rpt.Tag + \"+detail\"; }" };
		var report = new jaldeRel();

		Assert.True(engine.Compile(true), string.Join("; ", engine.Errors));
		engine.Invoke("Report", Methods.DataFetch, new object[] { report, EventArgs.Empty });
		engine.Invoke("Detail", Methods.Initialize, new object[] { new Detail("Detail"), EventArgs.Empty });
		// No Report_NoData is defined, so this call leaves Tag as the first two calls set it.
		engine.Invoke("Report", Methods.NoData, new object[] { report, EventArgs.Empty });

		Assert.Equal("fetched+detail", report.Tag);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void CompileErrorLineIsCountedFromTheUserCode(bool withNamespaces)
	{
		var engine = new ScriptEngine { ScriptRefNameSpaces = withNamespaces ? new[] { "System.Text", "System.IO" } : null,
			Source = "public void Report_Start()\n{\n  int x = \"text\";\n}" };

		Assert.False(engine.Compile(true));
		Assert.False(engine.Enabled);
		CompilerError error = Assert.Single(engine.Errors.Cast<CompilerError>(), e => !e.IsWarning);
		Assert.Equal(3, error.Line - engine.CodeStartIdx);
	}

	[Fact]
	public void VisualBasicFailureIsReportedAsAnError()
	{
		// Without vbnc (Mono) the missing compiler is the error; with a VB compiler the syntax error is.
		var engine = new ScriptEngine { Language = ScriptLanguage.VB, Source = "Public Sub Report_Start(\nEnd Sub" };

		Assert.False(engine.Compile(true));
		Assert.True(engine.Errors.HasErrors);
		Assert.False(engine.Enabled);
	}

	[Fact]
	public void HandlerExceptionIsThrownAsItIs()
	{
		var engine = new ScriptEngine { Source = "public void Report_End(object s, EventArgs e) { throw new InvalidOperationException(\"stop\"); }" };
		Assert.True(engine.Compile(true));

		// The handler's exception arrives as itself, not wrapped in another exception.
		var ex = Assert.Throws<InvalidOperationException>(() => engine.Invoke("Report", Methods.End, new object[] { new jaldeRel(), EventArgs.Empty }));
		Assert.Equal("stop", ex.Message);
	}
}
