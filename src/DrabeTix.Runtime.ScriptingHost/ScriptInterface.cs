/*
 * Holds one settable name, supplied at construction.
 */
using System.Windows.Forms;

namespace DrabeTix.Runtime.ScriptingHost
{
	public class ScriptInterface
	{
		public string Name
		{
			get; set;
		}

		public ScriptInterface(string name)
		{
			Name = name;
		}
	}
}
