/*
 * Builds a ToolStrip's buttons from an action collection and reads the actions back from those
 * buttons. CreateToolbarButtons asks the controller's app state whether to cancel or replace each
 * action, adds a separator whenever the merge order changes, and stores the shown action in each
 * button's Tag. GetStaticActions collects the actions from those Tags.
 */
using System.Windows.Forms;

namespace AlraVia.Cafe.Actions
{
    public class ToolbarManager
    {
        #region Fields (1) 

        /// <summary>
        /// Used only to reach AppState, which fires the before-display event for each action.
        /// </summary>
        private AlraVia.Cafe.Controllers.IController controller;

        #endregion Fields 

        #region Constructors (1) 

        public ToolbarManager(AlraVia.Cafe.Controllers.IController controller)
        {
            this.controller = controller;
        }

        #endregion Constructors 

        #region Methods (2) 

        // Public Methods (2) 

        public void CreateToolbarButtons(ToolStrip toolbar,
            ActionCollection actionCollection, AlraVia.Cafe.Icons.CafeImageList cafeImageList)
        {

            // Starting at Bottom means a first group with the Bottom merge order gets no leading
            // separator, while any other first group gets one.
            ActionMergeOrder prevMergeOrder = ActionMergeOrder.Bottom;

            foreach (IAction currentAction in actionCollection)
            {
                IAction adjustedAction = currentAction;
                AlraVia.Cafe.Events.BeforeActionDisplayEventArgs updated =
                    controller.AppState.FireBeforeActionDisplay(adjustedAction, ActionType.Toolbar);

                // A null result is treated like an uncancelled one, and the original action is
                // shown.
                if (updated == null || !updated.Cancel)
                {
                    adjustedAction = updated == null ? adjustedAction : updated.Action;

                    // Add a separator when mergeOrder changes.
                    if (prevMergeOrder != currentAction.ToolbarMergeOrder)
                    {
                        toolbar.Items.Add(new ToolStripSeparator());
                        prevMergeOrder = currentAction.ToolbarMergeOrder;
                    }

                    ToolStripButton button = new ToolStripButton();
                    // The Tag is what GetStaticActions reads back later.
                    button.Tag = adjustedAction;

                    int imageIndex = cafeImageList.GetIconIndex(adjustedAction.IconName);

                    // GetIconIndex actually returns -1 if this is not a valid bitmap.
                    if (imageIndex == -1)
                        imageIndex = cafeImageList.GetDefaultIconIndex();

                    // Use image from cafeImageList.BitmapList unless no icon is associated with this action.
                    if (-1 != imageIndex)
                        button.Image = cafeImageList.BitmapList[imageIndex];

                    button.ToolTipText = AlraVia.Cafe.Actions.AbstractAction.StripText(adjustedAction.Text);

                    // Adding to ToolBarItem collection triggers a size recalc and paint of the Toolbar.
                    toolbar.Items.Add(button);
                }
            }
        }

        public AlraVia.Cafe.Actions.ActionCollection GetStaticActions(ToolStrip toolbar)
        {
            AlraVia.Cafe.Actions.ActionCollection nameActions = new ActionCollection();

            foreach (ToolStripItem item in toolbar.Items)
            {
                // Separators carry no Tag, so they are skipped here.
                if (item.Tag != null)
                {
                    // Through "as", a non-null Tag that is not an IAction is added as null.
                    AlraVia.Cafe.Actions.IAction action = item.Tag as AlraVia.Cafe.Actions.IAction;
                    nameActions.Add(action);
                }
            }

            return nameActions;
        }

        #endregion Methods 
    }
}
