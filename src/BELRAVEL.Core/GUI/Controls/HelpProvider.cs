/*
 * Resolves a localized HTML help file in a manual directory and stores its path as the help
 * namespace, so forms registered through SetShowHelp open that file when help is requested. The
 * constructor, every read of HelpFile and every non-null write to it rerun the same lookup, so the
 * stored path follows the thread's current culture at the time of that call.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security.Permissions;
using System.Windows.Forms;

#endregion

namespace BELRAVEL.GUI.Controls
{
	[ToolboxBitmap(typeof(System.Windows.Forms.HelpProvider))]
	public class HelpProvider : System.Windows.Forms.HelpProvider
	{
		public HelpProvider()
			: base()
		{
			// Sets HelpNamespace at construction, so a new provider is usable without anyone
			// touching HelpFile.
			UpdateHelpFile();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string HelpFile
		{
			get
			{
				return UpdateHelpFile();
			}
			set
			{
				if (value == null)
					return;
				UpdateHelpFile();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new string HelpNamespace
		{
			get
			{
				return base.HelpNamespace;
			}
			set
			{
				base.HelpNamespace = value;
			}
		}

		private string UpdateHelpFile()
		{
			string helpFile = "BELRAVEL_help";
			string suffix = ".html";
			string filename = string.Empty;
			// Only the exact culture "de-DE" gets BELRAVEL_help_de.html; "de-AT", "de-CH" and all
			// others get BELRAVEL_help_en.html.
			if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == "de-DE")
				filename = helpFile + "_de" + suffix;
			else
				filename = helpFile + "_en" + suffix;

			// Example: under culture en-US the candidate is BELRAVEL_help_en.html in the directory
			// named by Environment.ExpandNameManualDirectory, with environment variables expanded.
			string url = Path.Combine(Environment.ExpandEnvironmentVariables(Environment.ExpandNameManualDirectory), filename);

			// The fallback BELRAVEL_help.html is used without checking that it exists.
			if (!File.Exists(url))
				url = Path.Combine(Environment.ExpandEnvironmentVariables(Environment.ExpandNameManualDirectory), helpFile + suffix);

			// Goes through this class's HelpNamespace, which passes the value to the base
			// provider.
			HelpNamespace = url;

			return url;
		}
	}
}
