/*
 * Pairs a command with a Windows Forms form, both set at construction and exposed through the
 * read-only properties Commnad and Form.
 */
using System.Windows.Forms;

namespace Nordaza.Scan.ScanCore.Operations
{
    public class InteractiveCommand : IInteractiveCommand
    {
        private ICommand m_command;
        private Form m_form;

        public InteractiveCommand(ICommand command, Form form)
        {
            m_command = command;
            m_form = form;
        }

        public ICommand Commnad
        {
            get
            {
                return m_command;
            }
        }

        public Form Form
        {
            get
            {
                return m_form;
            }
        }

    }
}
