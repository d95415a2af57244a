using System;
using DrabeTix.Ide.Plugins.Workbench;
using System.Windows.Forms;
using System.Diagnostics;

namespace DrabeTix.Ide.Community
{
	/// <summary>
	/// Workbench Plugin for communties services for DrabeTix. It opens the online sources and FAQ web sites
	/// </summary>
	public class CommunityPlugin : IWorkbenchExtension
	{
		private IWorkbench workbench;

		/// <summary>
		/// Ctor supporting CommandBroker pattern registration of CommunityPlugin
		/// </summary>
		public CommunityPlugin()
		{
			// Registration happens in the constructor, so the handler attributes on this instance
			// are routed as soon as the plugin is created, before InitializeLayout runs.
			CommandBroker.Instance.RegisterHandler(this);
		}

		/// <summary>
		/// IWorkbenchExtension.InitializeLayout method - layout of workbench GUI components
		/// </summary>
		/// <param name="workbench">Workbench IDE instance</param>
		public void InitializeLayout(IWorkbench workbench)
		{
			// This reference is kept, but no other member of the class uses it.
			this.workbench = workbench;

			// The command id must match the CommandHandler and CommandUIHandler attributes
			// exactly, or the menu entry does nothing.
			CommandItem cmdSources = new CommandItem("&Online Sources", "command:openOnlineSources", null, CommandItemType.Button, global::DrabeTix.Ide.Community.Properties.Resources.earth21);
			cmdSources.Tooltip = "Open Online Sources";
			// Both entries go under the same "Help|&Help" path, so they show up in the order they
			// are added here.
			workbench.AddMenuItem("Help|&Help", cmdSources);

			CommandItem cmdFaq = new CommandItem("&Frequently Asked Questions", "command:openFaq", null, CommandItemType.Button, global::DrabeTix.Ide.Community.Properties.Resources.help_earth);
			cmdFaq.Tooltip = "Open Frequently Asked Questions";
			workbench.AddMenuItem("Help|&Help", cmdFaq);
		}

		/// <summary>
		/// IWorkbenchExtension.InitializeLayoutComplete method - completion of layout initialization
		/// </summary>
		public void InitializeLayoutComplete()
		{
		}

		/// <summary>
		/// IWorkbenchExtension.StartUp method - starup of Workbench IDE process
		/// </summary>
		/// <param name="workbench"></param>
		public void StartUp(IWorkbench workbench)
		{
		}

		/// <summary>
		/// IWorkbenchExtension.StartUpComplete method - completion of starup of Workbench IDE
		/// </summary>
		/// <param name="workbench"></param>
		public void StartUpComplete(IWorkbench workbench)
		{
		}

		#region "Event Handler Methods"
		/// <summary>
		/// Event handler for open online sources. This operation starts a system process that browses the corresponding openOnlineSources portal web site
		/// </summary>
		/// <param name="sender">Command sender</param>
		/// <param name="e">Command routed event arguments</param>
		[CommandHandler("command:openOnlineSources", CommandHandlerType.Instance)]
		protected void OnOpenOnlineSources(object sender, CommandRoutedEventArgs e)
		{
			this.OpenWebSite("http://www.docs-portal.example/drabetix-online/");
		}

		/// <summary>
		/// Updating UI protocol for online sources productivity tool
		/// </summary>
		/// <param name="sender">Command sender</param>
		/// <param name="args">Command UI routed event arguments</param>
		[CommandUIHandler("command:openOnlineSources", CommandHandlerType.Instance)]
		protected void OnOpenOnlineSourcesUIHandler(object sender, CommandUIEventArgs args)
		{
			// Handled stops further UI handlers from deciding the state, and Enabled keeps the
			// menu entry clickable at all times. No check is made for network access.
			args.Handled = true;
			args.Enabled = true;
		}

		/// <summary>
		/// Event handler for open FAQ tool. This operation starts a system process that browrses the corresponding FAQ portal web site
		/// </summary>
		/// <param name="sender">Command sender</param>
		/// <param name="e">Command routed event arguments</param>
		[CommandHandler("command:openFaq", CommandHandlerType.Instance)]
		protected void OnOpenFaq(object sender, CommandRoutedEventArgs e)
		{
			this.OpenWebSite("http://www.docs-portal.example/drabetix-online/faq/en/");
		}

		/// <summary>
		/// Updating UI protocol for open FAQ productivity tool
		/// </summary>
		/// <param name="sender">Command sender</param>
		/// <param name="args">Command UI routed event arguments</param>
		[CommandUIHandler("command:openFaq", CommandHandlerType.Instance)]
		protected void OnOpenFaqUIHandler(object sender, CommandUIEventArgs args)
		{
			args.Handled = true;
			args.Enabled = true;
		}
		#endregion

		/// <summary>
		/// Open a web site using default browser
		/// </summary>
		/// <param name="url">Web site url</param>
		private void OpenWebSite(string url)
		{
			//Open web site using external default browser
			try
			{
				// On .NET Framework, Process.Start with a URL goes through the shell, so the URL
				// opens in whatever browser is registered as default. Any failure, such as no
				// handler for http or a browser that won't launch, is caught here and never
				// reaches the command router.
				Process.Start(url);
			}
			catch (Exception ex)
			{
				// The caption is always "Online Sources", even when the FAQ command failed,
				// because both commands share this method.
				MessageBox.Show(ex.Message, "Online Sources", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
