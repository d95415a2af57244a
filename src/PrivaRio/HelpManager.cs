namespace AlraVia.Cafe
{
	using System.Windows.Forms;

	/// <summary>
	/// Shows context-sensitive help: a view asks for the topic named in its descriptor's help
	/// context, and the topic is opened in the application's help file.
	/// </summary>
	public class HelpManager
	{
		private string helpFile;
		private string lastTopic;

		/// <summary>The help file (or URL) that topics are opened in; null means no help is installed.</summary>
		public string HelpFile
		{
			get { return helpFile; }
			set { helpFile = value; }
		}

		/// <summary>The topic last asked for.</summary>
		public string LastTopic
		{
			get { return lastTopic; }
		}

		/// <summary>Opens the help topic for the control.</summary>
		public void SetHelpTopic(Control control, string helpContext)
		{
			lastTopic = helpContext;
			if (!string.IsNullOrEmpty(helpFile))
				Help.ShowHelp(control, helpFile, HelpNavigator.Topic, helpContext);
		}
	}
}
