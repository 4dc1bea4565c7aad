using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using Microsoft.CSharp;
using Microsoft.VisualBasic;

namespace solroRio.DataReports
{
	/// <summary>
	/// Compiles a report's script with CodeDom and calls its event handlers.
	/// The script is the body of a generated public class ReportScript (C# or VB), which sees the
	/// usings System, System.Data, System.Drawing, solroRio.DataReports and ScriptRefNameSpaces,
	/// and has a field rpt: the report of the latest report event (Start, DataInitialize, ...).
	/// A handler is a public method named objectName_Event, objectName being "Report" or a
	/// section's Name and Event a Methods member, taking (object sender, EventArgs e) or nothing:
	///   public void Report_DataFetch(object sender, EventArgs e) { ... }
	///   public void Detail_Initialize() { ... }
	/// Events without a handler are skipped.
	/// </summary>
	public class ScriptEngine
	{
		private const string ClassName = "ReportScript";
		private ScriptLanguage language = ScriptLanguage.CSharp;
		private string source;
		private string[] scriptRefAssemblies;
		private string[] scriptRefNameSpaces;
		private CompilerErrorCollection errors = new CompilerErrorCollection();
		private int codeStartIdx;
		private object instance;

		public ScriptLanguage Language
		{
			get { return language; }
			set { language = value; }
		}

		public string Source
		{
			get { return source; }
			set { source = value; }
		}

		/// <summary>File names are looked up in Document.ApplicationBinDirectory first, then left to the compiler.</summary>
		public string[] ScriptRefAssemblies
		{
			get { return scriptRefAssemblies; }
			set { scriptRefAssemblies = value; }
		}

		public string[] ScriptRefNameSpaces
		{
			get { return scriptRefNameSpaces; }
			set { scriptRefNameSpaces = value; }
		}

		/// <summary>Errors and warnings of the last Compile.</summary>
		public CompilerErrorCollection Errors
		{
			get { return errors; }
		}

		/// <summary>Lines of the generated class before the script: an error's Line minus this is its script line.</summary>
		public int CodeStartIdx
		{
			get { return codeStartIdx; }
		}

		/// <summary>True when the script was compiled to be run (Compile(true) without errors).</summary>
		public bool Enabled
		{
			get { return instance != null; }
		}

		internal bool can_invoke
		{
			get { return instance != null; }
		}

		internal bool vf
		{
			get { return instance != null; }
		}

		/// <summary>Whether there is a script to compile.</summary>
		public bool IsValid()
		{
			return !Helper.IsNullString(source);
		}

		/// <summary>
		/// Compiles the script; with run set, an instance is created so Invoke can call it.
		/// Returns false when Errors holds an error.
		/// </summary>
		public bool Compile(bool run)
		{
			instance = null;
			errors = new CompilerErrorCollection();
			bool vb = language == ScriptLanguage.VB;
			StringBuilder code = new StringBuilder();
			string[] usings = { "System", "System.Data", "System.Drawing", "solroRio.DataReports" };
			foreach (string[] list in new string[][] { usings, scriptRefNameSpaces })
				if (list != null)
					foreach (string name in list)
						if (!Helper.IsNullString(name))
							code.Append(vb ? "Imports " + name + "\n" : "using " + name + ";\n");
			code.Append(vb ? "Public Class " + ClassName + "\nPublic rpt As jaldeRel\n" : "public class " + ClassName + "\n{\npublic jaldeRel rpt;\n");
			codeStartIdx = code.ToString().Split('\n').Length - 1;
			code.Append(source).Append(vb ? "\nEnd Class\n" : "\n}\n");

			CompilerParameters parameters = new CompilerParameters();
			parameters.GenerateInMemory = true;
			parameters.ReferencedAssemblies.AddRange(new string[] { "System.dll", "System.Data.dll", "System.Drawing.dll", "System.Xml.dll", typeof(ScriptEngine).Assembly.Location });
			if (scriptRefAssemblies != null)
				foreach (string name in scriptRefAssemblies)
				{
					if (Helper.IsNullString(name))
						continue;
					string binDirectory = Document.ApplicationBinDirectory;
					if (!Path.IsPathRooted(name) && !Helper.IsNullString(binDirectory) && File.Exists(Path.Combine(binDirectory, name)))
						parameters.ReferencedAssemblies.Add(Path.Combine(binDirectory, name));
					else
						parameters.ReferencedAssemblies.Add(name);
				}
			try
			{
				CodeDomProvider provider = vb ? (CodeDomProvider)new VBCodeProvider() : new CSharpCodeProvider();
				CompilerResults results = provider.CompileAssemblyFromSource(parameters, code.ToString());
				errors = results.Errors;
				if (run && !errors.HasErrors)
					instance = results.CompiledAssembly.CreateInstance(ClassName);
			}
			catch (SystemException ex)
			{
				// A compiler that cannot be started (Mono has no VB compiler unless vbnc is
				// installed) is reported as an error of the script.
				errors.Add(new CompilerError(string.Empty, 0, 0, string.Empty, ex.Message));
			}
			return !errors.HasErrors;
		}

		/// <summary>
		/// Calls the handler objectName_method with args (sender, EventArgs); a report sender
		/// becomes rpt. An exception of the handler is thrown as it is.
		/// </summary>
		public void Invoke(string objectName, Methods method, object[] args)
		{
			if (instance == null)
				return;
			Type type = instance.GetType();
			if (args != null && args.Length > 0 && args[0] is jaldeRel)
				type.GetField("rpt").SetValue(instance, args[0]);
			MethodInfo handler = type.GetMethod(objectName + "_" + method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			if (handler == null)
				return;
			try
			{
				handler.Invoke(instance, handler.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException ex)
			{
				ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
			}
		}
	}
}
