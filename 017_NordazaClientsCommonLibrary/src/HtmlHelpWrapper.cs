using System.IO;
using System.Windows.Forms;

namespace Nordaza.Clients.CommonLibrary
{
	/// <summary>
	/// Opens a topic of the client's HTML help, the .chm file beside the program.
	/// </summary>
	public static class HtmlHelpWrapper
	{
		public static void Help(IWin32Window owner, uint helpId)
		{
			string helpFile = Path.ChangeExtension(Application.ExecutablePath, ".chm");
			System.Windows.Forms.Help.ShowHelp(owner as Control, helpFile, HelpNavigator.TopicId, helpId.ToString());
		}
	}
}
