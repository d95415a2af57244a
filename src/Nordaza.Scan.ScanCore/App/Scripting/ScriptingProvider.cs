using System.Collections;
using System.Collections.Generic;

namespace Nordaza.Scan.App.Scripting
{
	/// <summary>
	/// Hands out the script engine for a script: the JScript engine (ScriptEngineCodeDOM),
	/// compiling against the given references under the given root namespace.
	/// </summary>
	public static class ScriptingProvider
	{
		public static IScripting GetScripting(ArrayList references, string rootNameSpace, ScriptType scriptType)
		{
			return new ScriptEngineCodeDOM(references, rootNameSpace, scriptType);
		}

		public static IScripting GetScripting(List<string> references, string rootNameSpace, ScriptType scriptType)
		{
			return new ScriptEngineCodeDOM(references, rootNameSpace, scriptType);
		}
	}
}
