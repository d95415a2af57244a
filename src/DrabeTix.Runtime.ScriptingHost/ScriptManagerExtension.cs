/*
 * Pairs a name with a ScriptInterface; the constructor stores both as given, and public setters
 * let callers replace either later.
 */
namespace DrabeTix.Runtime.ScriptingHost
{
	public class ScriptManagerExtension
	{
		public string Name { get; set; }

		public ScriptInterface ScriptInterface { get; set; }

		public ScriptManagerExtension(string name, ScriptInterface scriptInterface)
		{
			Name = name;
			ScriptInterface = scriptInterface;
		}

	}
}
