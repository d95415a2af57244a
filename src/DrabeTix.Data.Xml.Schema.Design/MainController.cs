/*
 * Acts as the root of the controller tree and as the hub for its notifications. Controllers call
 * the On methods, which raise the matching event only when a handler is attached. OnRequestRemove
 * also lets handlers veto or warn about a removal, turns their messages into a message box and
 * returns whether the removal may go ahead.
 */
using System.Drawing;
using System.Windows.Forms;
using DrabeTix.Data.Xml.Schema.Design.Properties;
using DrabeTix.Data.Xml.Schema.Design.Resources;

namespace DrabeTix.Data.Xml.Schema.Design
{
    /// <summary>
    /// Controlls all so the controlling member should be the root of 
    /// the component tree.
    /// </summary>
    public class MainController : BaseController, IMainController
    {
        public event ControllerChangedEventHandler Renaming;
        public event ControllerChangedEventHandler ChildRemoved;
        public event ControllerChangedEventHandler ChildInserted;
        public event ControllerRenameEventHandler Renamed;
        public event ControllerSelectedEventHandler Selected;
        public event ControllerRequestRemoveHandler RequestRemove;
        public event System.EventHandler Cleared;

        public MainController()
            : base(null)
        {
            // Passes null to the base, then points mainController at itself, so the root is its
            // own main controller.
            this.mainController = this;
            this.name = "root";
        }

        public override System.Drawing.Icon Icon
        {
            get
            {
                if (this.icon == null)
                {
                    this.icon = Locale.MainIcon;
                }
                return this.icon;
            }
        }

        public virtual void OnRenaming(IController controller)
        {
            // A rename carries no index or child, so 0 and null fill those slots.
            if (Renaming != null)
                Renaming.Invoke(this, new ControllerChangedEventArgs(controller, 0, null));
        }

        public virtual void OnChildRemoved(IController controller, int index, IController childController)
        {
            if (ChildRemoved != null)
                ChildRemoved.Invoke(this, new ControllerChangedEventArgs(controller, index, childController));
        }

        public virtual void OnChildInserted(IController controller, int index, IController childController)
        {
            if (ChildInserted != null)
                ChildInserted.Invoke(this, new ControllerChangedEventArgs(controller, index, childController));
        }

        public virtual void OnNameChanged(IController controller, string oldName, string newName)
        {
            if (Renamed != null)
                Renamed.Invoke(this, new ControllerRenameEventArgs(controller, oldName, newName));
        }

        public virtual void OnCleared()
        {
            if (Cleared != null)
                Cleared.Invoke(this, new System.EventArgs());
        }

        public virtual void OnSelected(IController controller)
        {
            if (Selected != null)
                Selected.Invoke(this, new ControllerEventArgs(controller));
        }

        public virtual bool OnRequestRemove(IController controller, string[] elementsPaths)
        {
            // Handlers fill the deny and warn lists of this argument object during the Invoke
            // below.
            ControllerRequestRemoveHandlerArgs e = new ControllerRequestRemoveHandlerArgs(controller, elementsPaths);

            if (RequestRemove != null)
            {
                RequestRemove.Invoke(this, e);
            }

            // Any deny message wins over warnings. With one deny and two warnings, only the deny
            // text is shown and false is returned, with no chance to confirm.
            if (e.DenyMessages.Count > 0)
            {
                string message = string.Format("Removing item \"{0}\" denied:\r\n\r\n", controller.Name);
                foreach (string s in e.DenyMessages)
                {
                    // Each message goes on its own line below the header and its blank line.
                    message = string.Format("{0}{1}\r\n", message, s);
                }
                MessageBox.Show(message, "Schema Designer",  MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            else if (e.WarnMessages.Count > 0)
            {
                // Warnings lead to a Yes/No question, and any answer but Yes cancels the removal.
                string message = string.Format("{0} \"{1}\" {2}:\r\n\r\n",
                    Properties.Resources.MessageBoxRemovingItem, controller.Name, Properties.Resources.MessageBoxRemovingItemConsequences);
                foreach (string s in e.WarnMessages)
                {
                    message = string.Format("{0}{1}\r\n", message, s);
                }

                message = message + "\r\n " + Properties.Resources.MessageBoxRequestRemoveItem;

                if (MessageBox.Show(message, Properties.Resources.MessageBoxSchemaDesignerTitle, MessageBoxButtons.YesNo,MessageBoxIcon.Exclamation) != DialogResult.Yes)
                    return false;
            }

            // With no handler attached, or handlers that added no messages, the removal is
            // allowed.
            return true;
        }
    }
}
