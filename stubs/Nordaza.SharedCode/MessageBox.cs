// Stand-in for Nordaza.SharedCode.CommonLibrary.MessageBox of the shared code library: a message
// box whose buttons carry the texts of StringMap (the scan client's Ignore / Ignore All / Abort,
// Overwrite / Overwrite All). Here the system message box shows the texts in its message.
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace Nordaza.SharedCode.CommonLibrary
{
	public class MessageBox
	{
		private readonly IWin32Window m_owner;

		public MessageBox(IWin32Window owner)
		{
			m_owner = owner;
			StringMap = new Dictionary<DialogResult, string>();
		}

		/// <summary>
		/// The text of each button, by the result it gives.
		/// </summary>
		public Dictionary<DialogResult, string> StringMap { get; private set; }

		public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			StringBuilder message = new StringBuilder(text);
			if (StringMap.Count > 0)
			{
				message.AppendLine().AppendLine();
				foreach (KeyValuePair<DialogResult, string> pair in StringMap)
				{
					message.AppendLine(pair.Key + ": " + pair.Value);
				}
			}
			return System.Windows.Forms.MessageBox.Show(m_owner, message.ToString(), caption, buttons, icon);
		}
	}
}
