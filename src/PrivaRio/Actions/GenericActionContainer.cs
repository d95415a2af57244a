using System.Windows.Forms;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Icons;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.Views;

namespace AlraVia.Cafe.Actions
{
	/// <summary>
	/// Used to group actions of like items.
	/// </summary>
	public class GenericActionContainer : IActionContainer, IAction
	{
		protected string id;
		protected string text;
		protected string textPlural; // if any actions work on object *and* children, this field is used to reflect this fact in the updated text
		private string customMainMenuOrderId;
		protected Keys menuShortcut;
		protected string iconName;
		protected object tag;
		protected ActionCollection actions;
		protected ActionMainMenuOrder mainMenuOrder = ActionMainMenuOrder.Unknown;
		protected ActionMergeOrder subMenuMergeOrder = ActionMergeOrder.Unknown, toolbarMergeOrder = ActionMergeOrder.Unknown, contextMenuMergeOrder = ActionMergeOrder.Unknown;
		protected bool groupCommands = true;
		protected bool leavesPropertyView = true; // should the properties view handler take over execution?

		/// <summary>
		/// Create one with an ID based on the type and the hash code.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="actions"></param>
		public GenericActionContainer(string text, ActionCollection actions)
		{
			// The id combines the type name and the hash code, so two containers can end up with
			// the same id.
			this.text = text;
			this.actions = actions;
			id = this.GetType().Name + GetHashCode().ToString();
		}
		/// <summary>
		/// Create an action with an ID
		/// </summary>
		/// <param name="text"></param>
		/// <param name="actions"></param>
		/// <param name="id"></param>
		public GenericActionContainer(string text, ActionCollection actions, string id)
		{
			this.text = text;
			this.actions = actions;
			this.id = id;
		}

		/// <summary>
		/// A container runs nothing itself; the menu runs its child actions through their own
		/// submenu entries.
		/// </summary>
		virtual public void Execute()
		{
			// intentionally stubbed
		}

		virtual public bool Executable
		{
			// Always true, so a container stays enabled even when none of its children can run.
			get
			{
				// always perform actions even if items cannot be executed
				// so we have a chance to display an error message
				return true;
			}
		}

		/// <summary>
		/// Visible when at least one child is visible. An empty collection gives false, which hides
		/// the container.
		/// </summary>
		virtual public bool Visible
		{
			get
			{
				// unlike normal actions, action containers are visible if at least one action is visible
				bool retVal = false;
				for (int i = 0; i < actions.Count; i ++)
				{
					if (actions[i].Visible)
					{
						retVal = true;
						break;
					}
				}
				return retVal;
			}
		}

		public string Id
		{
			get
			{
				return id;
			}
		}

		public string Text
		{
			get
			{
				return text;
			}
		}

		public string TextPlural
		{
			get
			{
				return textPlural;
			}
		}

		/// <summary>
		/// Taken from the first child. The value assigned through the setter is read only when the
		/// container has no children, and then the getter returns Project instead.
		/// </summary>
		public ActionMainMenuOrder MainMenuOrder
		{
			get
			{
				ActionMainMenuOrder retVal = ActionMainMenuOrder.Project;
				// set merge order to that of first child action
				if (this.actions.Count > 0)
				{
					retVal = this.actions[0].MainMenuOrder;
				}
				return retVal;
			}
			set
			{
				this.mainMenuOrder = value;
			}
		}

		/// <summary>
		/// The first child's id replaces the stored one whenever any child exists, so the setter
		/// matters only for an empty container.
		/// </summary>
		public string CustomMainMenuOrderId
		{
			get
			{
				string retVal = customMainMenuOrderId;
				// set merge order to that of first child action
				if (this.actions.Count > 0)
				{
					retVal = this.actions[0].CustomMainMenuOrderId;
				}
				return retVal;
			}
			set
			{
				this.customMainMenuOrderId = value;
			}
		}
		public ActionMergeOrder SubMenuMergeOrder
		{
			get
			{
				return subMenuMergeOrder;
			}
			set
			{
				this.subMenuMergeOrder = value;
			}
		}
		public ActionMergeOrder ToolbarMergeOrder
		{
			get
			{
				return toolbarMergeOrder;
			}
			set
			{
				this.toolbarMergeOrder = value;
			}
		}
		public ActionMergeOrder ContextMenuMergeOrder
		{
			get
			{
				return contextMenuMergeOrder;
			}
			set
			{
				this.contextMenuMergeOrder = value;
			}
		}
		public Keys MenuShortcut
		{
			get
			{
				return menuShortcut;
			}
			set
			{
				menuShortcut = value;
			}
		}

		/// <summary>
		/// Always Sequential, whatever the children declare.
		/// </summary>
		public ActionMultiMode MultiMode
		{
			get
			{
				return ActionMultiMode.Sequential;
			}
		}

		virtual public ActionCheckMode CheckMode
		{
			get
			{
				return ActionCheckMode.None;
			}
		}

		public string IconName
		{
			get
			{
				return iconName;
			}
		}

		public bool GroupCommands
		{
			get
			{
				return groupCommands;
			}
			set
			{
				groupCommands = value;
			}
		}

		public bool LeavesPropertyView
		{
			get
			{
				return leavesPropertyView;
			}
			set
			{
				leavesPropertyView = value;
			}
		}

		public object Tag
		{
			get
			{
				return this.tag;
			}
			set
			{
				this.tag = value;
			}
		}

		public ActionCollection Actions
		{
			get
			{
				return actions;
			}
		}
	}
}
