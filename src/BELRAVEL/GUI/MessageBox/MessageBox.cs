using System;
using System.Windows.Forms;
using BELRAVEL.GUI;
using Lannevia.Version;

namespace BELRAVEL.GUI.MessageBox
{
	/// <summary>
	/// The library's message boxes, titled with the product name.
	/// </summary>
	public static class MessageBox
	{
		public static DialogResult ShowException(Exception exception)
		{
			return System.Windows.Forms.MessageBox.Show(Win32Window.TopLevelWindow, exception.Message, Product.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
