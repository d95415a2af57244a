/*
 * Builds a context menu strip from the given entries and, when register is true, registers it with
 * the shared CommandBroker.
 */
using System.Windows.Forms;
using DrabeTix.Ide;

namespace DrabeTix.ArtClient.Design
{
    /// <summary>
    /// Content menu for webbrowser controls
    /// </summary>
    public class CandidateMenu : ContextMenuStrip
    {
        public CandidateMenu(bool register, ContextMenuEntries menuEntries)
        {
            MenuItemCreator.AppendMenuTo(this, menuEntries);

            if (register)
                CommandBroker.Instance.RegisterContextMenuStrip(this);
        }
    }
}
