using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace Nordaza.Scan.App.Scripting
{
	/// <summary>A compiled script: its full text, its hash and references, and its assembly.</summary>
	public class CompiledAssembly
	{
		public readonly int hash;
		public readonly string script;
		public readonly string references;
		public readonly Assembly assembly;

		public CompiledAssembly(int hash, string script, string references, Assembly assembly)
		{
			this.hash = hash;
			this.script = script;
			this.references = references;
			this.assembly = assembly;
		}
	}

	/// <summary>The scripts compiled so far, so that the same script is compiled once.</summary>
	public static class CompiledAssemblyCache
	{
		public static readonly List<CompiledAssembly> AssemblyList = new List<CompiledAssembly>();

		public static void ClearCache()
		{
			AssemblyList.Clear();
		}
	}

	/// <summary>The trace a script writes to ("OTlog"), at a severity from 1 (errors) to 7.</summary>
	public class LogSeverity
	{
		public void Write(int severity, string message)
		{
			Trace.WriteLine(message, severity + ".LOGSEV");
		}
	}
}
