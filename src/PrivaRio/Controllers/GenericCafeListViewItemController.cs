/*
 * Stands in for one row of a generic list view, taking its visibility and icon from the controller
 * elsewhere in the tree that holds the same model item. OriginalController finds that controller
 * by climbing to the grandparent, one level further past an edit context, and scanning its
 * children. Visibility and IconName both read through it and fall back when no match exists.
 */
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Model.Xml;

namespace AlraVia.Cafe.Controllers
{
    public class GenericCafeListViewItemController : AbstractController
    {
        #region Construction

        public GenericCafeListViewItemController(IModel model, IModelItem modelItem, AppState appState, ControllerDescriptor descriptor, IController parent)
            : base(model, modelItem, appState, descriptor, parent)
        {
        }

        #endregion

        #region Proeprties

        /// <summary>
        /// Visibility is re-resolved on every read, so it follows the matched controller's current
        /// state; with no match the base visibility applies.
        /// </summary>
        public override ControllerVisibility Visibility
        {
            get
            {
                IController original = this.OriginalController;
                return original != null ? original.Visibility : base.Visibility;
            }
        }

        public override string IconName
        {
            get 
            {
                GenericCafeListViewController parent = Parent as GenericCafeListViewController;
                // The parent's GetModelItemIcon delegate takes priority whenever it is set;
                // otherwise the matched controller's icon is used, and null when there is no
                // match.
                return parent.GetModelItemIcon != null ? parent.GetModelItemIcon(this.ModelItem) : OriginalController != null ? OriginalController.IconName : null;
            }
        }

        public IController OriginalController
        {
            get
            {
                IController parent = Parent;
                // Starts from the grandparent because the matching controller sits beside this
                // row's list view, not inside it.
                parent = parent.Parent;
                // See if it is an edit context sub node
                if (parent is AlraVia.Cafe.Forms.EditContextController)
                {
                    parent = parent.Parent;
                }
                // The match is by reference, since == on the IModelItem interface cannot be
                // overloaded; the first child holding the same item wins.
                foreach (IController original in parent.Children)
                {
                    if (original.ModelItem == this.ModelItem)
                    {
                        return original;
                    }
                }
                return null;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Consistency always passes: errors are cleared and the checked flag is set without
        /// looking at the item, and propagate is ignored.
        /// </summary>
        public override void CheckConsistency(bool propagate)
        {
            ValidateErrorType = ValidateErrorType.None;
            this.hasConsistencyChecked = true;

 	    }

        #endregion

    }
}
