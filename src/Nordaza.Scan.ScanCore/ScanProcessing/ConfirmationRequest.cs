/*
 * Asks the user a yes/no question in a message box owned by the given window and returns the
 * answer as a bool. The intro and question are joined with a blank line between them, and the
 * button captions come from the localized string table.
 */
using System;
using System.Windows.Forms;
using Nordaza.SharedCode.CommonLibrary;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// Stellt alle benötigten Mittel um beim Benutzer Entscheidungen zu erfragen zu Verfügung, hier mit einer MessageBox
	/// </summary>
	public class ConfirmationRequest
	{
		public static bool Ask(IWin32Window window, string sIntro, string sQuestion, string sTitle)
		{
			System.Diagnostics.Trace.WriteLine("requesting confirmation by user...");
			
			String sConfirm = sIntro;
			sConfirm += System.Environment.NewLine;
			sConfirm += System.Environment.NewLine;
			sConfirm += sQuestion;
				
			string title = sTitle;
			
			Nordaza.SharedCode.CommonLibrary.MessageBox msgbox = new Nordaza.SharedCode.CommonLibrary.MessageBox(window);
			msgbox.StringMap[DialogResult.Yes] = StringTable.GetString("Yes");
			msgbox.StringMap[DialogResult.No]  = StringTable.GetString("No");
			
			// Only an explicit No gives false; any other dialog result is treated as confirmation.
			if(msgbox.Show(sConfirm, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
			{
				return false;
			}

			return true;
		}
	}
}
