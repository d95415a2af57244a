using System.Drawing;

namespace DrabeTix.Runtime.HotFolders.Connectors.Mail.Properties
{
	/// <summary>The texts and icon of the mail connector.</summary>
	internal static class Resources
	{
		internal static string MailDisplayName { get { return "Mail"; } }
		internal static string NoImapFolderSelected { get { return "No IMAP folder is selected."; } }
		internal static string SitemapDoesNotExist { get { return "The selected sitemap does not exist."; } }
		internal static string NoConnection0 { get { return "No connection to the mail server: {0}"; } }
		internal static Icon server_mail { get { return SystemIcons.Application; } }
	}
}
