/*
 * Base form for application views. It keeps the parent view, the descriptor and the title, raises
 * TitleChanged and DisplayChanged from the property setters, and supplies defaults for the view
 * interfaces that subclasses override. F1 becomes a help request for the descriptor's help
 * context, and GetParentOfType searches up the parent chain.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using AlraVia.Cafe.Actions;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Options;

namespace AlraVia.Cafe.Views
{
    public class AbstractView : Form, IViewInternal, IView
    {
        /// <summary>
        /// Raised by each constructor and lowered only in the finalizer, so it counts views not yet
        /// finalized rather than views still open.
        /// </summary>
        public static int InstanceCount = 0;

        // Events
        public event EventHandler DisplayChanged;
        public event EventHandler TitleChanged;

        protected bool displayed;
        private bool active = false;
        private bool valid = false;
        protected string title = null;
        protected ViewDescriptor descriptor = null;
        protected IView parent;

        public AbstractView()
        {
            InstanceCount++;
        }

        /// <summary>
        /// New views start out displayed and take their title from the descriptor.
        /// </summary>
        public AbstractView(IView parent, ViewDescriptor descriptor)
        {
            InstanceCount++;
            this.parent = parent;

            this.displayed = true;
            this.title = descriptor.ViewTitle;
            this.descriptor = descriptor;
        }

        ~AbstractView()
        {
            InstanceCount--;
        }

        public virtual void OnInitView(InitViewMode initViewMode) { }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                // The event fires on every set, even when the value does not change.
                title = value;
                if (TitleChanged != null)
                    TitleChanged(this, new EventArgs());
            }
        }

        public ViewDescriptor Descriptor
        {
            get { return descriptor; }
        }

        /// <summary>
        /// Hidden from the designer's property grid. The base holds no controller: the getter
        /// returns null and the setter discards the value, so a subclass has to override both to
        /// keep one.
        /// </summary>
        [Browsable(false)]
        public virtual IController Controller
        {
            get { return null; }
            set {}
        }

        public IView ParentView
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }

        public virtual bool Displayed
        {
            get
            {
                return displayed;
            }
            set
            {
                // As with Title, DisplayChanged fires on each set.
                displayed = value;
                if (DisplayChanged != null)
                    DisplayChanged(this, new EventArgs());
            }
        }

        public virtual bool Available
        {
            get { return true; }
        }

        public virtual bool Active
        {
            get
            {
                return active;
            }
            set
            {
                active = value;
            }
        }

        public virtual bool Valid
        {
            get
            {
                return valid;
            }
            set
            {
                valid = value;
            }
       }

        public virtual bool ReadOnly
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public virtual bool SupportsMultipleControllers
        {
            get { return false; }
        }

        public virtual void UpdateView(ViewUpdateMode updateMode)
        {
            // The base does no refresh work and only marks the view valid.
            this.Valid = true;
        }

        /// <summary>
        /// The base offers no actions, so callers receive null rather than an empty collection.
        /// </summary>
        public virtual ActionCollection GetActions(ActionType actionType, ActionContext actionContext, object arg)
        {
            return null;
        }

        public virtual OptionCollection GetOptions()
        {
            return null;
        }

        /// <summary>
        /// Clears the parent link and passes null to Controller, which has no effect unless a
        /// subclass overrides it.
        /// </summary>
        public virtual void CleanUp()
        {
            this.ParentView = null;
            this.Controller = null;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F1 is always consumed here, so it never reaches base handling; a help topic is set
            // only when the descriptor has a non-empty help context.
            if (keyData == Keys.F1)
            {
                if (Descriptor.HelpContext != "")
                {
                    IXCafe.HelpManager.SetHelpTopic(this, Descriptor.HelpContext);
                }
                return true;
            }

            return base.ProcessCmdKey (ref msg, keyData);
        }

        /// <summary>
        /// The search starts at the view itself, so a view of the requested type returns itself;
        /// otherwise it returns the first ancestor of that type, or null. Example: for V whose
        /// parent P is of type T, GetParentOfType(V, typeof(T)) returns P.
        /// </summary>
        public static IView GetParentOfType(IView view, Type type)
        {
            IView parentView = view;
            while (parentView != null)
            {
                if (type.IsInstanceOfType(parentView))
                    break;
                parentView = parentView.ParentView;
            }
            return parentView;
        }
    }
}
