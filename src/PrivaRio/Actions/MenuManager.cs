using System;
using System.Text;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Icons;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.Views;

namespace AlraVia.Cafe.Actions
{
	/// <summary>
	/// Creates one context menu from the given <see cref="ActionCollection"/>.
	/// To use, create an instance of this class, then call <see cref="CreatePopupMenu"/> for the specific <see cref="ActionCollection"/> desired.
	/// </summary>
	public class MenuManager
	{
		/// <summary>
		/// Controller property.
		/// </summary>
		private IController controller;
		private ActionType actionType;
		public MenuManager(IController controller, ActionType actionType)
		{
			this.controller = controller;
			this.actionType = actionType;
		}

		/// <summary>
		/// With more than one provider, the actions are grouped and merged into composite actions
		/// first, so the menu shows shared commands once.
		/// </summary>
		public ContextMenuStrip CreatePopupMenu(ActionCollection actionCollection, int actionProviderCount)
		{
			ContextMenuStrip contextMenu = null;
			if (actionProviderCount > 1)
			{
				ActionCollection[] groups = ActionManager.GroupActions(actionCollection, actionProviderCount);
				ActionCollection actions = ActionManager.CreateCompositeActions(this.controller, groups, actionProviderCount);
				contextMenu = CreatePopupMenu(actions);
			}
			else
			{
				contextMenu = CreatePopupMenu(actionCollection);
			}
			return contextMenu;
		}

		public ContextMenuStrip CreatePopupMenu(ActionCollection actionCollection)
		{
			ContextMenuStrip contextMenu = new ContextMenuStrip();
			if (actionCollection != null)
			{
				foreach (IAction action in actionCollection)
				{
					// Cut, copy, paste and delete are forced into the same context-menu group
					// whatever the action set, so they always sit together.
					if (action.Id == "EditCutActionId" ||
                        action.Id == "EditCopyActionId" ||
                        action.Id == "EditPasteActionId" ||
                        action.Id == "EditDeleteActionId")
					{
						action.ContextMenuMergeOrder = ActionMergeOrder.Pos60;
					}
				}
				// Passing Unknown as the minimum means no separator is added ahead of the first
				// group.
				ToolStripItem[] commands = this.CreateMenuCommands(actionCollection, new Hashtable(), ActionMergeOrder.Unknown, ActionType.ContextMenu, new MenuStrip());
				for (int i = 0; i < commands.Length; i++)
				{
					contextMenu.Items.Add(commands[i]);
				}
			}
			// Set even when the collection is null, so an empty menu still has the icon list.
			contextMenu.ImageList = IXCafe.IconManager.GetImageList().ImageList;
			return contextMenu;
		}

		/// <summary>
		/// Create menu commands from the given <code>actions</code> under
		/// the appropriate menus.
		/// </summary>
		/// <param name="mainMenu"></param>
		/// <param name="actions"></param>
		public void CreateMenuCommands(MenuStrip mainMenu, ActionCollection actions)
		{
			ActionCollection fileActionCollection = new ActionCollection();
			ActionCollection editActionCollection = new ActionCollection();
			ActionCollection viewActionCollection = new ActionCollection();
			ActionCollection toolsActionCollection = new ActionCollection();
			ActionCollection helpActionCollection = new ActionCollection();
			ActionCollection dataDictionaryActionCollection = null;
			ActionCollection projectActionCollection = null;

			Hashtable customActionCollections = new Hashtable();
			Hashtable customMenus = new Hashtable();

			// add collections for the custom menus (set by ids)
			foreach (ToolStripMenuItem item in mainMenu.Items)
			{
				if (item.Tag != null)
				{
					// A tag that is not a MainMenuDescriptor gives null here and throws on the id
					// check.
					MainMenuDescriptor descriptor = item.Tag as MainMenuDescriptor;
					if (descriptor.Id != null && descriptor.Id != "")
					{ 
						// do not add well-known menus
						if (descriptor.Id == "DataDictionary")
						{
							dataDictionaryActionCollection = new ActionCollection();
						}
						else if (descriptor.Id == "Project")
						{
							projectActionCollection = new ActionCollection();
						}
						else
						{
							customActionCollections.Add( descriptor.Id,  new ActionCollection() );
						}
						customMenus.Add( descriptor.Id, descriptor);
					}
				}
			}

			// Old action commands are removed before the rebuild, so repeated calls do not pile up
			// duplicates.
			RemoveOldMenuItems(mainMenu.Items);

			// sort actions according to main menu order
			if (actions != null)
			{
				foreach (IAction action in actions)
				{
					switch (action.MainMenuOrder)
					{
						case ActionMainMenuOrder.File:
							fileActionCollection.Add(action);
							break;
						case ActionMainMenuOrder.Edit:
							editActionCollection.Add(action);
							break;
						case ActionMainMenuOrder.View:
							viewActionCollection.Add(action);
							break;
						case ActionMainMenuOrder.DataDictionary:
							// Data-dictionary and project actions are dropped when no matching
							// tagged menu exists.
							if (dataDictionaryActionCollection != null)
							{ 
								// otherwise DD menu has not been opened yet
								dataDictionaryActionCollection.Add(action);
							}
							break;
						case ActionMainMenuOrder.Project:
							if (projectActionCollection != null)
							{ 
								// otherwise project menu has not been opened yet
								projectActionCollection.Add(action);
							}
							break;
						case ActionMainMenuOrder.Tools:
							toolsActionCollection.Add(action);
							break;
						case ActionMainMenuOrder.Help:
							helpActionCollection.Add(action);
							break;
						// A custom action whose menu id is unknown goes to the File menu rather
						// than being lost.
						case ActionMainMenuOrder.Custom:
							// add to custom menu (if specified)
							ActionCollection appropriateCollection = action.CustomMainMenuOrderId == null ? null : customActionCollections[action.CustomMainMenuOrderId] as ActionCollection;
							if (appropriateCollection != null)
							{
								appropriateCollection.Add(action);
							}
							else
							{
								// if menu not found, add action to File menu
								fileActionCollection.Add(action);
							}
							break;
						default:
							// fall back to default behavior
							fileActionCollection.Add(action);
							break;
					}
				}
			}

			// create generic menus
			AddMenuCommands(IXCafe.GetString("MenuManager.FileMenu"), fileActionCollection, mainMenu);
			AddMenuCommands(IXCafe.GetString("MenuManager.EditMenu"), editActionCollection, mainMenu);
			AddMenuCommands(IXCafe.GetString("MenuManager.ViewMenu"), viewActionCollection, mainMenu);

			// create custom menus
			if (dataDictionaryActionCollection != null)
			{
				MainMenuDescriptor descriptor = customMenus["DataDictionary"] as MainMenuDescriptor;
				if (descriptor != null)
				{
					AddMenuCommands(descriptor.Name, dataDictionaryActionCollection, mainMenu);
				}
			}
			if (projectActionCollection != null)
			{
				MainMenuDescriptor descriptor = customMenus["Project"] as MainMenuDescriptor;
				if (descriptor != null)
				{
					AddMenuCommands(descriptor.Name, projectActionCollection, mainMenu);
				}
			}

			AddMenuCommands(IXCafe.GetString("MenuManager.ToolsMenu"), toolsActionCollection, mainMenu);
			AddMenuCommands(IXCafe.GetString("MenuManager.HelpMenu"), helpActionCollection, mainMenu);

			foreach (DictionaryEntry entry in customActionCollections)
			{
				string id = entry.Key as string;
				ActionCollection collection = entry.Value as ActionCollection;
				MainMenuDescriptor descriptor = customMenus[id] as MainMenuDescriptor;
				if (descriptor != null)
				{
					AddMenuCommands(descriptor.Name, collection, mainMenu);
				}
			}
		}

		/// <summary>
		/// The new items are built before the dropdown is cleared, because the last existing
		/// command decides where separators go.
		/// </summary>
		private void AddMenuCommands(string menuName, ActionCollection actionsToAdd, MenuStrip mainMenu)
		{
			// order of appearance of menu comamnds in Cafe GUI
			ToolStripItem[] menuItems = GetMenuCommands(((ToolStripMenuItem)mainMenu.Items[menuName]).DropDownItems, actionsToAdd, mainMenu);
			((ToolStripMenuItem)mainMenu.Items[menuName]).DropDownItems.Clear();
			((ToolStripMenuItem)mainMenu.Items[menuName]).DropDownItems.AddRange(menuItems);
			foreach (ToolStripItem item in ((ToolStripMenuItem)mainMenu.Items[menuName]).DropDownItems)
			{
				item.Owner.ImageList = IXCafe.IconManager.GetImageList().ImageList;
			}
		}

		/// <summary>
		/// Add <paramref name="actionsToAdd"/> to the end of a menu denoted by the <paramref name="menuCommands"/>.
		/// Have separation if the new items add and new <see cref="MergeOrderValue"/>.
		/// </summary>
		/// <param name="menuCommands"><see cref="UToolTabItem"/> collection to add the new ones to if the</param>
		/// <param name="actionsToAdd"></param>
		private ToolStripItem[] GetMenuCommands(ToolStripItemCollection menuCommands, ActionCollection actionsToAdd, MenuStrip mainMenu)
		{
			ActionMergeOrder minMergeOrder = ActionMergeOrder.Unknown;
			if ((menuCommands != null) && (menuCommands.Count > 0))
			{
				// get merge order of last command to provide separation correctly
				ToolStripMenuItem lastCommand = menuCommands[menuCommands.Count - 1] as ToolStripMenuItem;
				if (lastCommand is ActionMenuCommand)
				{
					ActionMenuCommand actionMenuCommand = lastCommand as ActionMenuCommand;
					if (actionMenuCommand != null)
					{
						minMergeOrder = actionMenuCommand.Action.SubMenuMergeOrder;
					}
				}
			}
			ToolStripItem[] commands = CreateMenuCommands(actionsToAdd, new Hashtable(), minMergeOrder, ActionType.MainMenu, mainMenu);
			return commands;
		}

		/// <summary>
		/// If an action is not visible any more, remove the associated menu command.
		/// </summary>
		/// <param name="menuCommands"></param>
		private void RemoveOldMenuItems(ToolStripItemCollection menuCommands)
		{
			// Removes one command per pass and then starts again, because the collection cannot
			// change during the foreach. This is quadratic in the number of items.
			int index = 0;
			foreach (ToolStripItem baseItem in menuCommands)
			{
				if (baseItem is ToolStripMenuItem)
				{
					ToolStripMenuItem item = baseItem as ToolStripMenuItem;
					if (item.DropDownItems.Count > 0)
					{
						RemoveOldMenuItems(item.DropDownItems);
					}
					else if (item is ActionMenuCommand)
					{
						ActionMenuCommand cmd = item as ActionMenuCommand;
						if (cmd != null)
						{
							index = menuCommands.IndexOf(cmd);
							// When the entry before matches this type name, that entry is removed
							// instead of the command. The next pass then finds the command again
							// and removes it.
							if (index > 0 && menuCommands[index - 1].GetType().ToString() == "AlraVia.Cafe.Milk.Menus.ToolStripMenuItem")
							{
								// if entry before is seperator, remove that as well
								menuCommands.RemoveAt(index - 1);
							}
							else
							{
								menuCommands.RemoveAt(index);
							}
							RemoveOldMenuItems(menuCommands);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Create a new set of <see cref="UMenuCommand"/>s for the given <paramref name="actions"/>.
		/// </summary>
		/// <param name="actions"></param>
		/// <param name="mergeOrderMap">
		/// If one wants to have these items merged with other commands, this map (key=MergeOrderValue, value=object of any reference)
		/// should be initialized with <see cref="Hashtable.Add(object, object)"/> calls with reference objects of own.  Then
		/// new <see cref="MergeOrderValue"/>s will be added (<see cref="Hashtable.Add(object, object)"/>) to the hash by this method.
		/// </param>
		/// <param name="minMergeOrder">
		/// All menu items to add should be 'greater' than this minimum MergeOrder.  <see cref="MergeOrderValue"/>s objects
		/// greater than this value will have a separator added.
		/// </param>
		private ToolStripItem[] CreateMenuCommands(ActionCollection actions, Hashtable mergeOrderMap, ActionMergeOrder minMergeOrder, ActionType actionType, MenuStrip mainMenu)
		{
			Hashtable keyMenuMap = new Hashtable();
			ArrayList menus = new ArrayList();

			// Sorting by merge order is required, because a separator is added the first time each
			// merge order value appears.
			actions.Sort(actionType);
			// the value object is not used
			object dummyLocal = new object();

			for (int i = 0; i < actions.Count; i ++)
			{
				IAction action = actions[i];
				if (action != null && action.Visible)
				// unlike denoted MSDN, action.ToString() shows the fully qualified name, not the Text property
				{
					// Plugins may cancel the display or substitute the action. A null result means
					// there are no listeners.
					BeforeActionDisplayEventArgs e = controller.AppState.FireBeforeActionDisplay(action, this.actionType);
					if (e == null || !e.Cancel)
					{
						//Use altered action if it got altered in Emma As-Plugin
						//action can not be null since its verified before event firing
						action = e == null ? action : e.Action;
						// Items are matched by display text, so a container whose text repeats an
						// earlier command gets its children added to that existing menu.
						ToolStripMenuItem item = keyMenuMap[action.Text] as ToolStripMenuItem;
						if (item != null && (typeof(IActionContainer).IsInstanceOfType(action)))
						{
							// menu already exists
							ToolStripItem[] subcommands = CreateMenuCommands(((IActionContainer)action).Actions, new Hashtable(), action.SubMenuMergeOrder, actionType, mainMenu);
							for (int j = 0; j < subcommands.Length; j ++)
							{
								item.DropDownItems.Add(subcommands[j]);
							}
						}
						else
						{
							// insert separator between main and help menu, as well as anything greater than 100
							long mergeOrder = 110;
							ActionType actionSwitch = actionType;
							switch (actionSwitch)
							{
								case ActionType.MainMenu:  
									mergeOrder = (long)action.SubMenuMergeOrder;
									break;
								case ActionType.ContextMenu:  
									mergeOrder = (long)action.ContextMenuMergeOrder;
									break;
							}
							if (mergeOrderMap[mergeOrder] == null)
							{
								// add omparison MergeOrderValue
								mergeOrderMap.Add(mergeOrder, dummyLocal);
								// A separator is added when a new group starts, except for the
								// first group at or below the minimum. Example: with minimum Pos20
								// and groups Pos20 and Pos60, the only separator goes before
								// Pos60.
								if (mergeOrder > (long)minMergeOrder || 0 < menus.Count)
								{
									menus.Add(new ToolStripSeparator());
								}
							}
							ActionMenuCommand cmd = CreateMenuCommand(action);
							if (cmd != null)
							{
								// Non-container actions with duplicate text replace the earlier
								// entry in the map.
								keyMenuMap[action.Text] = cmd;
								menus.Add(cmd);
							}
						}
					}
				}
			}
			ToolStripItem[] menuCommands = (ToolStripItem[])menus.ToArray(typeof(ToolStripItem));
			return menuCommands;
		}

		public class ActionMenuCommand : ToolStripMenuItem
		{
			private IAction action;
			private IController controller;
			public ActionMenuCommand(IController controller, IAction action)
			{
				this.controller = controller;
				this.action = action;
				ShortcutKeys = action.MenuShortcut;
				string iconName = action.IconName;

				// somehow <shortcut id="Copy" key="C" ctrl="true"/> does not work when this is the frist control on the page
				// so we explicitely map those actions' shortcuts the menu items'
				switch (action.Id)
				{
					case "EditCopyActionId":
						iconName = "AlraVia.Cafe.Icons.copy_16x16_8bit";
						this.ShortcutKeys = Keys.C | Keys.Control;
						break;
					case "EditCutActionId":
						iconName = "AlraVia.Cafe.Icons.cut_16x16_8bit";
						this.ShortcutKeys = Keys.X | Keys.Control;
						break;
					case "EditDeleteActionId":
						iconName = "AlraVia.Cafe.Icons.delete_16x16_8bit";
						this.ShortcutKeys = Keys.Delete;
						break;
					case "EditPasteActionId":
						iconName = "AlraVia.Cafe.Icons.paste_16x16_8bit";
						this.ShortcutKeys = Keys.V | Keys.Control;
						break;
				}

				CafeImageList imageList = IXCafe.IconManager.GetImageList();
				int iconIndex = imageList.GetIconIndex(iconName);
				if (-1 != iconIndex)
				{
					Image = (Image)imageList.BitmapList[iconIndex];
				}
				Text = action.Text;
				// A failing Executable check disables the item and marks its text instead of
				// breaking the whole menu build.
				try
				{
					Enabled = action.Executable;
				}
				catch (Exception e)
				{
					CafeLog.WriteMessage(LogType.Error,e,"Creating action '"+this.Text+ "' failed.",true);
					this.Enabled = false;
					this.Text = this.Text + " " + IXCafe.GetString("MenuManager.ActionMenuCommand.FailedDisabledText");
				}
				Checked = action.CheckMode == ActionCheckMode.Checked;
			}

			/// <summary>
			/// Before/after events bracket execution. The after event fires even on failure and
			/// carries the exception; other exceptions still propagate.
			/// </summary>
			public void Execute()
			{
				CafeException exception = null;
				// fire action
				BeforeActionExecuteEventArgs e = controller.AppState.FireBeforeActionExecute(action);
				if (e == null || !e.Cancel)
				{
					try
					{
						try
						{
							// Grouped actions are wrapped in Begin/End, so their changes form one
							// unit. A CafeException sends Reset in place of End.
							if (action.GroupCommands)
							{
								controller.ProcessAppEvent(new GroupCommandsEvent(controller, GroupCommandsMode.Begin));
								action.Execute();
								controller.ProcessAppEvent(new GroupCommandsEvent(controller, GroupCommandsMode.End));
							}
							else
							{
								action.Execute();
								controller.ProcessAppEvent(new MessageEvent(this, IXCafe.GetString("CafeTreeView.ProgressFeedback.Done"), MessageEventType.StatusInfo));
							}
						}
						catch (CafeException ex)
						{
							String updatedActionFailed = IXCafe.FormatString("MenuManager.ActionFailed", AbstractAction.StripText(action.Text), ex.Message);
							MessageEvent me = new MessageEvent(this, updatedActionFailed, ex, MessageEventType.SystemErrorDetails);
							controller.ProcessAppEvent(me);
							controller.ProcessAppEvent(new GroupCommandsEvent(controller, GroupCommandsMode.Reset));
							exception = ex;
						}
					}
					finally
					{
						this.controller.AppState.FireAfterActionExecute(this.Action, exception);
					}
				}
			}

			public IAction Action
			{
				get
				{
					return action;
				}
			}
		}

		private ActionMenuCommand CreateMenuCommand(IAction action)
		{
			ActionMenuCommand menu = null;
			if (action != null)
			{
				menu = new ActionMenuCommand(controller, action);
				// Children of a container are added recursively as submenu entries.
				if (typeof(IActionContainer).IsInstanceOfType(action))
				{
					IActionContainer container = (IActionContainer)action;
					foreach (IAction a in container.Actions)
					{
						if (a.Visible)
						{
							ActionMenuCommand subMenuCommand = CreateMenuCommand(a);
							menu.DropDownItems.Add(subMenuCommand);
							subMenuCommand.Owner.ImageList = IXCafe.IconManager.GetImageList().ImageList;
						}
					}
				}
				menu.Click += new EventHandler(this.actionMenuCommand_ItemClick);
				menu.DropDownOpening += new EventHandler(this.actionMenuCommand_ItemPopup);
			}
			return menu;
		}

		/// <summary>
		/// Enabled state is checked again each time the submenu opens, because selection may have
		/// changed since the menu was built.
		/// </summary>
		private void actionMenuCommand_ItemPopup(Object sender, EventArgs e)
		{
			if (sender is ActionMenuCommand)
			{
				ActionMenuCommand menu = sender as ActionMenuCommand;
				menu.Enabled = menu.Action.Executable;
			}
		}

		private void actionMenuCommand_ItemClick(Object sender, EventArgs e)
		{
			if (sender is ActionMenuCommand)
			{
				ActionMenuCommand menu = sender as ActionMenuCommand;
				menu.Execute();
			}
		}
	}
}
