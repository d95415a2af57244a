/*
 * Supplies an invisible controller whose only action is a reload command that appears in the
 * context menu and raises the controller's Reload event. The nested ReloadAction holds a reference
 * back to its controller. It reads the controller's Views to build its label and decide whether it
 * is shown, and its Execute calls ReloadServlet, which calls OnReload. The constructor creates the
 * action list once, and GetActions appends that list to the base actions only for context-menu
 * requests.
 */
using System;
using System.Text;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Actions;
using System.Security.Cryptography;

namespace AlraVia.Cafe.Controllers
{
    /// <summary>
    /// Summary description for ServletController.
    /// </summary>
    public class ServletController : AbstractController
    {

        /// <summary>
        /// Raised by OnReload; it carries no data beyond the sender, which is this controller.
        /// </summary>
        public event EventHandler Reload;

        #region ReloadAction
        /// <summary>
        /// Menu command bound to one controller; its label and visibility both depend on whether
        /// that controller currently has any views.
        /// </summary>
        private class ReloadAction : AbstractAction
        {

            private ServletController controller;

            public ReloadAction( ServletController controller )
            {
                this.controller = controller;

                // Sets the fallback label that the Text getter returns, through base.Text, when
                // there are no views.
                text = IXCafe.GetString( "ServletController.ReloadAction.Text" );
                MainMenuOrder = ActionMainMenuOrder.DataDictionary;
                SubMenuMergeOrder = ActionMergeOrder.Pos20;
                ToolbarMergeOrder = ActionMergeOrder.Pos70;
                ContextMenuMergeOrder = ActionMergeOrder.Bottom;
            }

            public override String Text
            {
                get
                {
                    // With views present the label names the first view, for example the short
                    // text followed by a space and that view's Title.
                    if ( 0 < this.controller.Views.Count )
                    {
                        return IXCafe.GetString( "ServletController.ReloadAction.ShortText" ) + " " + this.controller.Views[0].Title;
                    }
                    else
                    {
                        return base.Text;
                    }
                }
            }

            public override void Execute()
            {
                // Runs the reload through the controller, so every handler subscribed to Reload is
                // notified.
                controller.ReloadServlet();
            }

            public override bool Visible
            {
                get
                {
                    // Hides the command until the controller has at least one view, the same
                    // condition the Text getter uses to pick its label.
                    return 0 < this.controller.Views.Count;
                }
            }     
        }

        #endregion

        /// <summary>
        /// Built once in the constructor and reused, so each GetActions call appends the same
        /// action instance.
        /// </summary>
        private ActionCollection actions;


        public ServletController( IModel model, IModelItem modelItem, AlraVia.Cafe.Events.AppState appState,
            AlraVia.Cafe.Config.ControllerDescriptor descriptor, IController parent )
            : base( model, modelItem, appState, descriptor, parent )
        {
            this.actions = new ActionCollection();
            this.actions.Add( new ReloadAction( this ) );
        }         

        public override IModelItem ModelItemWorkingCopy
        {
            // Returns null, so this controller never exposes a working copy of its model item.
            get { return null; }
        }     

        public override ControllerVisibility Visibility
        {
            // Always reports Invisible.
            get { return ControllerVisibility.Invisible; }
        }

        public override ActionCollection GetActions( ActionType actionType, ActionContext actionContext, object arg )
        {
            // Starts from the base controller's actions and adds this controller's reload action
            // only when both the context is Context and the type is ContextMenu; the Toolbar,
            // Global and all other contexts return the base list unchanged.
            ActionCollection actions = base.GetActions( actionType, actionContext, arg );

            switch ( actionContext )
            {
                case ActionContext.Context:
                    if ( actionType == ActionType.ContextMenu )
                    {
                        actions.Add( this.actions );
                    }
                    break;
                case ActionContext.Toolbar:
                    break;
                case ActionContext.Global:
                    break;
                default:
                    break;
            }

            return actions;
        }

        public void ReloadServlet()
        {
            // Entry point used by ReloadAction.Execute; it only raises the event.
            OnReload();
        }
     

        #region EventHandling

        public void OnReload()
        {
            // Skips raising the event when no handler has subscribed.
            if ( this.Reload != null )
            {
                this.Reload( this, new EventArgs() );
            }
        }  
     
        #endregion             

        /// <summary>
        /// Empty override, so consistency checks do nothing for this controller, whatever the value
        /// of propagate.
        /// </summary>
        public override void CheckConsistency( bool propagate )
        {
        }

     
    }
}
