/*
 * AbstractViewContainer gives a WinForms view container its default behavior. It holds the
 * controller, parent, descriptor, title and display flags, and raises TitleChanged and
 * DisplayChanged whenever those setters run. Child insertion and removal, actions, options, status
 * text and the active view all return empty, null or false results. The constructor subscribes to
 * the controller's AfterApplicationStart so the displayed flag is resynchronised from Visible once
 * the application starts. Subclasses override the virtual members to provide real child handling.
 */
using System;
using System.Windows.Forms;
using AlraVia.Cafe.Actions;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Options;

namespace AlraVia.Cafe.Views {
    public class AbstractViewContainer : UserControl, IViewContainer, IView {
        private IController controller;
        private EventHandler displayChanged;
        private EventHandler titleChanged;
        protected bool displayed;
        protected bool active;
        protected bool valid;
        protected string title;
        protected ViewDescriptor descriptor;
        protected IView parent;
        protected ViewCollection children;

        public event EventHandler DisplayChanged {
            add { displayChanged += value; }
            remove { displayChanged -= value; }
        }
        public event EventHandler TitleChanged {
            add { titleChanged += value; }
            remove { titleChanged -= value; }
        }

        /// <summary>
        /// Here the fields keep their defaults: controller, descriptor and children stay null,
        /// displayed is false, and no AfterApplicationStart handler is attached.
        /// </summary>
        public AbstractViewContainer() {
        }

        /// <summary>
        /// The controller must be non-null because its AppState is dereferenced below. Displayed
        /// starts as true until the start event syncs it. The title defaults to the runtime type
        /// name, so a subclass named X gets the title "X".
        /// </summary>
        public AbstractViewContainer(IController controller, IView parent, ViewDescriptor descriptor) {
            this.controller = controller;
            this.parent = parent;
            this.displayed = true;
            this.title = this.GetType().Name;
            this.descriptor = descriptor;
            this.children = new ViewCollection();
            this.controller.AppState.AfterApplicationStart += new AlraVia.Cafe.Events.AfterApplicationStartEventHandler(appState_AfterApplicationStart);
        }

        #region ViewContainer Properties
        public string Title {
            get { return title; }
            // TitleChanged fires on every assignment, even when the value is unchanged.
            set {
                this.title = value;
                if (titleChanged != null)
                    titleChanged(this, new EventArgs());
            }
        }

        public ViewDescriptor Descriptor {
            get { return descriptor; }
        }

        public virtual IController Controller {
            get { return controller; }
            set { controller = value; }
        }

        public CafeMainForm MainForm {
            get {
                // The result is null when the lookup returns nothing or returns an object that is
                // not a CafeMainForm.
                return AbstractView.GetParentOfType(this, typeof(CafeMainForm)) as CafeMainForm;
            }
        }

        public IView ParentView {
            get { return parent; }
            set { parent = value; }
        }
        #endregion

        #region View interface implementation
        #region View properties

        public virtual bool Displayed {
            get { return displayed; }
            // Handlers are notified before the children are deactivated. Hiding deactivates every
            // child, but showing does not reactivate them.
            set {
                displayed = value;
                if (displayChanged != null)
                    displayChanged(this, new EventArgs());
                if (value == false) {
                    foreach (IView item in Children)
                        item.Active = false;
                }
            }
        }
        public virtual bool Available {
            get { return true; }
        }
        public virtual bool Active {
            get { return active; }
            set { active = value; }
        }
        public virtual bool Valid {
            get { return this.valid; }
            set { valid = value; }
        }
        public virtual bool ReadOnly {
            get { return false; }
            set { }
        }
        public virtual bool SupportsMultipleControllers {
            get { return false; }
        }
        #endregion

        #region Actions and Options
        public virtual ActionCollection GetActions(ActionType actionType, ActionContext actionContext, object arg) {
            // return an empty list by default
            return new ActionCollection();
        }

        public virtual OptionCollection GetOptions() {
            return null;
        }

        /// <summary>
        /// Both fields are cleared through the properties, so any subclass override of the
        /// Controller setter also runs here.
        /// </summary>
        public virtual void CleanUp() {
            ParentView = null;
            Controller = null;
        }
        #endregion

        #region Child View support
        public ViewCollection Children {
            get { return children; }
        }

        public virtual IView Insert(IController controller, InsertOrder insertOrder, int index) {
            return null;
        }

        public virtual IView Remove(IController controller) {
            return null;
        }

        /// <summary>
        /// The default ignores updateMode and only marks the view valid.
        /// </summary>
        public virtual void UpdateView(ViewUpdateMode updateMode) {
            this.Valid = true;
        }

        public virtual IView ActiveView {
            get {
                return null;
            }
            set {
            }
        }
        #endregion
        #endregion
        #region IStatusPanel Members

        public virtual bool SetStatusInfo(string infoText, int panel, IView view, MessageBoxIcon msgBoxIcon) {
            return false;
        }

        #endregion

        /// <summary>
        /// This writes the field directly, bypassing the Displayed setter, so DisplayChanged is not
        /// raised and the children's Active flags are left untouched.
        /// </summary>
        void appState_AfterApplicationStart(object sender, EventArgs e) {
            displayed = Visible;
        }
    }
}
