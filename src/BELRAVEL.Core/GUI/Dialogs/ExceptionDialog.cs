/*
 * Gives the exception dialog the product name as its caption and attaches a help provider, so
 * requesting help in the dialog opens the localized help file. Layout and controls come from
 * InitializeComponent.
 */
#region Using directives

using System.Windows.Forms;
using System.Web;
using BELRAVEL.GUI.Controls;
using Lannevia.Version;

#endregion

namespace BELRAVEL.GUI.Dialogs
{
	public partial class ExceptionDialog : Form
	{
		private readonly BELRAVEL.GUI.Controls.HelpProvider helpProvider;

		public ExceptionDialog()
		{
			InitializeComponent();
			Text = Product.Name;
			helpProvider = new BELRAVEL.GUI.Controls.HelpProvider();
			helpProvider.SetShowHelp(this, true);
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}
	}
}
