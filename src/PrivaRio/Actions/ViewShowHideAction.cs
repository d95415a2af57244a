/*
 * Toggles a view between shown and hidden by sending a ShowHideEvent to the controller, and
 * reports a check state from whether that view is displayed. An instance wraps either a live view
 * or a view descriptor, leaving the other null, and CheckMode chooses its lookup by which one is
 * set.
 */
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Views;

namespace AlraVia.Cafe.Actions
{
	/// <summary>
	/// An action to show/hide views.
	/// </summary>
	public class ViewShowHideAction : AbstractAction
	{
		protected IController controller;
		protected ViewDescriptor viewDescriptor;
		protected IView view;

		/// <summary>
		/// Create a ViewShowHideAction based on a view rather than a view descriptor
		/// </summary>
		/// <param name="controller"></param>
		/// <param name="view"></param>
		public ViewShowHideAction(IController controller, IView view)
		{
			this.controller = controller;
			viewDescriptor = null;
			this.view = view;
			text = view.Title;
			this.MainMenuOrder = ActionMainMenuOrder.View;
			multiMode = ActionMultiMode.None;
			iconName = null;
		}

		/// <summary>
		/// Create a ViewShowHideAction based on a view descriptor
		/// </summary>
		/// <param name="controller"></param>
		/// <param name="viewDescriptor"></param>
		public ViewShowHideAction(IController controller, ViewDescriptor viewDescriptor)
		{
			this.controller = controller;
			this.viewDescriptor = viewDescriptor;
			view = null;
			text = viewDescriptor.ViewTitle;
			this.MainMenuOrder = ActionMainMenuOrder.View;
			this.SubMenuMergeOrder = ActionMergeOrder.Pos40;
			this.ContextMenuMergeOrder = ActionMergeOrder.Pos80;
			multiMode = ActionMultiMode.None;
			iconName = null;
		}

		public override void Execute()
		{
			// Both view and descriptor go into the event, one of them null, and Toggle mode leaves
			// the show-or-hide choice to the current state.
			ShowHideEvent showHideEvent = new ShowHideEvent(this, controller, view, viewDescriptor, ShowHideMode.Toggle);
			controller.ProcessAppEvent(showHideEvent);
		}

		public override ActionCheckMode CheckMode
		{
			get
			{
				if (view != null)
				{
					return view.Displayed ? ActionCheckMode.Checked : ActionCheckMode.Unchecked;
				}
				else
				{
					foreach (IView existingView in controller.Views)
					{
						// A view counts only if its descriptor is this descriptor and its runtime
						// type's full name equals the descriptor's ClassName; the first such view
						// decides.
						if (existingView.Descriptor == viewDescriptor && existingView.Descriptor.ClassName == existingView.GetType().FullName)
						{
							return existingView.Displayed ? ActionCheckMode.Checked : ActionCheckMode.Unchecked;
						}
					}
				}
				// Reached when no view in controller.Views matches the descriptor.
				return ActionCheckMode.Unchecked;
			}
		}
	}
}
