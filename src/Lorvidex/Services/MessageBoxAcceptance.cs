/*
 * Stands in for a message box service without ever showing a dialog. Every Show overload ignores
 * the text, caption, owner, icon, default result and options, and returns the accepting answer for
 * the buttons it was given. Overloads that take no button argument behave as if OK were passed.
 * Swapping this in lets code that asks for confirmation run straight through.
 */
using System.Windows;

namespace Lorvidex.Services
{
	public class MessageBoxAcceptance : IMessageBoxService
	{
		/// <summary>
		/// Reports true even though no dialog is ever shown.
		/// </summary>
		public bool IsInteractive {
			get { return true; } // indicates that user can interact with the services
		}

		public MessageBoxResult Show(string messageBoxText)
		{
			return GetResultFromButtons(MessageBoxButton.OK);
		}

		public MessageBoxResult Show(string messageBoxText, string caption)
		{
			return GetResultFromButtons(MessageBoxButton.OK);
		}

		public MessageBoxResult Show(Window owner, string messageBoxText)
		{
			return GetResultFromButtons(MessageBoxButton.OK);
		}

		public MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
		{
			return GetResultFromButtons(button);
		}

		public MessageBoxResult Show(Window owner, string messageBoxText, string caption)
		{
			return GetResultFromButtons(MessageBoxButton.OK);
		}

		public MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
		{
			return GetResultFromButtons(button);
		}

		public MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button)
		{
			return GetResultFromButtons(button);
		}

		public MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
		{
			return GetResultFromButtons(button);
		}

		public MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
		{
			return GetResultFromButtons(button);
		}

		public MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
		{
			return GetResultFromButtons(button);
		}

		public MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
		{
			return GetResultFromButtons(button);
		}

		public MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
		{
			return GetResultFromButtons(button);
		}

		/// <summary>
		/// Maps each button set to its accepting result: OK and OKCancel give OK, while YesNo and
		/// YesNoCancel give Yes. Any other enum value falls through to the final return and also
		/// yields OK. Cancel and No are therefore never returned.
		/// </summary>
		private MessageBoxResult GetResultFromButtons(MessageBoxButton button)
		{
			switch (button)
			{
				case MessageBoxButton.OK:        return MessageBoxResult.OK;
				case MessageBoxButton.OKCancel:  return MessageBoxResult.OK;      // user accepts per default
				case MessageBoxButton.YesNo:	 return MessageBoxResult.Yes;     // user accepts per default
				case MessageBoxButton.YesNoCancel: return MessageBoxResult.Yes;   // user accepts per default
			}

			return MessageBoxResult.OK;
		}

	}
}
