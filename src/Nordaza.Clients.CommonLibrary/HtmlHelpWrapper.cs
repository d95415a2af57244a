using System.IO;
using System.Windows.Forms;

namespace Nordaza.Clients.CommonLibrary
{
	/// <summary>
	/// Opens a topic of the client's HTML help, the .chm file beside the program.
	/// </summary>
	public static class HtmlHelpWrapper
	{
		/// <summary>The help beside the program, used until ConfigureOnlineHelp names another.</summary>
		public static string DefaultOnlineHelpUrl
		{
			get { return Path.ChangeExtension(Application.ExecutablePath, ".chm"); }
		}

		private static string s_helpUrl;

		/// <summary>Sets the help server (or file) that Help opens.</summary>
		public static void ConfigureOnlineHelp(string url)
		{
			s_helpUrl = url;
		}

		public static void Help(IWin32Window owner, uint helpId)
		{
			string helpFile = s_helpUrl ?? DefaultOnlineHelpUrl;
			System.Windows.Forms.Help.ShowHelp(owner as Control, helpFile, HelpNavigator.TopicId, helpId.ToString());
		}
	}
}
