using System.Windows.Forms;

namespace AlraVia.Cafe.Util
{
    public class WinForms
    {
        public WinForms() {}

        /// <summary>
        /// Test whether the KeyEventArgs (represents a key that was pressed) matches a specified shortcut key.
        /// </summary>
        /// <param name="e">KeyEventArgs</param>
        /// <param name="shortcut">Keys</param>
        /// <returns>true if key press matches shortcut, otherwise false</returns>
        public static bool KeyEventArgsMatchShortcut(KeyEventArgs e, Keys shortcut)
        {
            // Builds a KeyEventArgs from the shortcut so modifiers and key code compare the same
            // way as the pressed key.
            KeyEventArgs shortcutArgs = new KeyEventArgs(shortcut);
            bool matches = e.Control == shortcutArgs.Control
                        && e.Alt == shortcutArgs.Alt
                        && e.Shift == shortcutArgs.Shift
                        && e.KeyCode == shortcutArgs.KeyCode;
            return matches;
        }
    }
}
