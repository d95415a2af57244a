/*
 * Copies one or more model items by collecting the runtime id of each grouped copy action's
 * controller and passing the whole list to a single Copy call on this action's controller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Icons;
using AlraVia.Cafe.Util;


namespace AlraVia.Cafe.Actions
{
	public abstract class GenericCopyAction : AbstractAction
	{
		protected AbstractController controller;

		public GenericCopyAction(AbstractController controller)
		{
			this.controller = controller;
			multiMode = ActionMultiMode.Full;

			this.SubMenuMergeOrder = ActionMergeOrder.Unknown;
			this.MainMenuOrder = ActionMainMenuOrder.Edit;

			this.id = "EditCopyActionId";
			this.menuShortcut = Keys.C | Keys.Control;
		}

		public GenericCopyAction(ActionCollection actions) : base(actions)
		{
			if (0 < actions.Count)
			{
				// Takes the first grouped action's controller so Execute has one to call Copy on;
				// with an empty collection it stays null.
				this.controller = ((GenericCopyAction)actions[0]).controller;
			}
		}

		public override void Execute()
		{
			List<string> runtimeIDs = new List<string>();
			foreach (GenericCopyAction action in ActionsIterator)
			{
				runtimeIDs.Add(GetRuntimeId(action.controller));
			}
			controller.Copy(runtimeIDs);
		}

		protected virtual string GetRuntimeId(IController controller)
		{
			return controller.ModelItem.RuntimeId;
		}
	}
}
