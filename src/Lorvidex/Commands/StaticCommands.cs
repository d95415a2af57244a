/*
 * Lazily creates one shared DelegateCommand whose action does nothing and whose CanExecute always
 * returns false, so bound command sources stay disabled.
 */
using Microsoft.Practices.Composite.Presentation.Commands;

namespace Lorvidex.Commands
{
	public static class StaticCommands
	{  
		private static DelegateCommand<object> disabledCommand;
        public static DelegateCommand<object> DisabledCommand
		{
			get
			{
				if (disabledCommand == null)
                    disabledCommand = new DelegateCommand<object>(delegate { }, delegate { return false; });
				return disabledCommand;
			}
		}
	}
}
