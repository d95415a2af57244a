using System;
using System.ComponentModel;
using Microsoft.Practices.Composite.Presentation.Commands;

namespace Lorvidex.Services
{
    /// <summary>
    /// One of the ImageControlServices commands.
    /// </summary>
    public class ImageControlServiceCommand
    {
        /// <summary>
        /// Occurs, if the Command was raised.
        /// </summary>
        public event EventHandler<EventArgs> CommandRaised;
        /// <summary>
        /// Occurs, if a command should check whether it's allowed to raise.
        /// </summary>
        public event EventHandler<CancelEventArgs> CanCommandRaise;

        /// <summary>
        /// Initializes the Command.
        /// </summary>
        public ImageControlServiceCommand()
        {
            // The parameter is ignored; execution and the can-execute state depend only on
            // subscribers.
            Command = new DelegateCommand<object>(d => DoCommand(), d => CanDoCommand());
        }

        /// <summary>
        /// The Command itself.
        /// </summary>
        public DelegateCommand<object> Command { get; private set; }

        /// <summary>
        /// If the Command was raised by the user, then this function should be called.
        /// The event CommandRaised will be called, if subscribed.
        /// </summary>
        public void DoCommand()
        {
            if (CommandRaised != null)
                CommandRaised(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called to determine, whether the command may raise.
        /// </summary>
        /// <returns>True, if the command is handled by the subscriber.</returns>
        public bool CanDoCommand()
        {
            // With no subscriber the command counts as executable, so it stays enabled.
            if (CanCommandRaise != null)
            {
                var ce = new CancelEventArgs(false);
                CanCommandRaise(this, ce);
                // Any subscriber that sets Cancel disables the command.
                if (ce.Cancel)
                    return false;
            }
            return true;
        }
    }
}
