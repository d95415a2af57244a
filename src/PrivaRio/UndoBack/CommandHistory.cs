namespace AlraVia.Cafe.UndoBack {
    /// <summary>
    /// The command hisotry.
    /// </summary>
    public class CommandHistory : History {
        /// <summary>
        /// Creates a new instance of the <c>CommandHistory</c> class.
        /// </summary>
        /// <param name="size">The size(history count).</param>
        public CommandHistory(int size) : base(size, false) {
        }

        /// <summary>
        /// Add a object to this history.
        /// </summary>
        /// <param name="historyObject">A command object.</param>
        public void Add(Cafe.Commands.ICommand command) {
            // This typed overload only narrows what callers can add; a command is stored the same
            // way as any other object.
            base.Add(command);
        }

        /// <summary>
        /// Undo action.
        /// </summary>
        /// <param name="peekOnly">Specifies if you just want to take a peek.</param>
        /// <returns>The command to be undone.</returns>
        public new Cafe.Commands.ICommand Undo(bool peekOnly) {
            // Casts to ICommand, so it throws if a non-command was stored through the base Add;
            // null still passes through when nothing can be undone.
            return ((Cafe.Commands.ICommand)(base.Undo(peekOnly)));
        }

        /// <summary>
        /// Redo action.
        /// </summary>
        /// <param name="peekOnly">Specifies if you just want to take a peek.</param>
        /// <returns>The command to be redone.</returns>
        public new Cafe.Commands.ICommand Redo(bool peekOnly) {
            return ((Cafe.Commands.ICommand)(base.Redo(peekOnly)));
        }
    }    
}
