/*
 * Keeps the application's shared selection and focus state and raises notification events around
 * startup, option changes, saves, commands, actions and app-event processing. The select methods
 * replace the selected controllers, record the area type, clear the remembered property view and
 * then raise a selection event; Focus records the focused container and remembers the last
 * property or list view it showed. Each "before" Fire method builds its argument object only when
 * a handler is attached and returns it, so callers get null when nobody listened. The "after"
 * methods pass along the exception they are given, and the argument and app-event classes below
 * carry the data.
 */
namespace AlraVia.Cafe.Events
{
	using System;
	using System.Windows.Forms;

	using AlraVia.Cafe.Actions;
	using AlraVia.Cafe.Commands;
	using AlraVia.Cafe.Config;
	using AlraVia.Cafe.Controllers;
	using AlraVia.Cafe.Exceptions;
	using AlraVia.Cafe.Options;
	using AlraVia.Cafe.Views;

	public class AppState
	{
		#region Variables
		/// <summary>
		/// Private delegate fields back the public events through explicit add/remove accessors,
		/// and the Fire methods below invoke them directly after a null check.
		/// </summary>
		event AfterApplicationStartEventHandler appStart;

		event SelectChangeEventHandler selectChange;

		event SelectChangeEventHandler selectOpenChange;

		event AfterOptionChangeEventHandler optionChange;

		event BeforeSaveEventHandler beforeSave;

		event AfterSaveEventHandler afterSave;

		event BeforeCommandExecuteEventHandler beforeCommandExecute;

		event AfterCommandExecuteEventHandler afterCommandExecute;

		event BeforeActionDisplayEventHandler beforeActionDisplay;

		event BeforeActionExecuteEventHandler beforeActionExecute;

		event AfterActionExecuteEventHandler afterActionExecute;

		event BeforeAppEventProcessEventHandler beforeAppEventProcess;

		event AfterAppEventProcessEventHandler afterAppEventProcess;

		/// <summary>
		/// Set by each select method from its areaType argument.
		/// </summary>
		AreaType selectedAreaType;
		ControllerCollection selectedItems;
		IController openItem;
		/// <summary>
		/// Not the previous area type: SelectOpen always writes Navigation here and both Select
		/// overloads always write List, whatever area type they are given.
		/// </summary>
		AreaType lastSelectedAreaType;

		/// <summary>
		/// Written only by Focus; the two "last active" views keep their value when the focus moves
		/// to a container showing some other kind of view.
		/// </summary>
		IViewContainer focusedArea;
		BasePropertyView lastActiveBasePropertyView;
		IView lastActiveCafeListView;
		#endregion

		#region Constructors
		/// <summary>
		/// Creating the collection here means SelectedItems is never null; the select methods clear
		/// and refill this same instance rather than replacing it.
		/// </summary>
		public AppState()
		{
			this.selectedItems = new ControllerCollection();
		}
		#endregion

		#region Public Events
		/// <summary>
		/// Delegate.Combine appends the handler, so adding the same handler twice makes it run
		/// twice; Delegate.Remove takes out only one occurrence.
		/// </summary>
		public event AfterApplicationStartEventHandler AfterApplicationStart
		{
			add { this.appStart = (AfterApplicationStartEventHandler)System.Delegate.Combine(this.appStart, value); }
			remove { this.appStart = (AfterApplicationStartEventHandler)System.Delegate.Remove(this.appStart, value); }
		}

		public event SelectChangeEventHandler SelectChange
		{
			add { this.selectChange = (SelectChangeEventHandler)System.Delegate.Combine(this.selectChange, value); }
			remove { this.selectChange = (SelectChangeEventHandler)System.Delegate.Remove(this.selectChange, value); }
		}

		public event SelectChangeEventHandler SelectOpenChange
		{
			add { this.selectOpenChange = (SelectChangeEventHandler)System.Delegate.Combine(this.selectOpenChange, value); }
			remove { this.selectOpenChange = (SelectChangeEventHandler)System.Delegate.Remove(this.selectOpenChange, value); }
		}

		public event AfterOptionChangeEventHandler AfterOptionChange
		{
			add { this.optionChange = (AfterOptionChangeEventHandler)System.Delegate.Combine(this.optionChange, value); }
			remove { this.optionChange = (AfterOptionChangeEventHandler)System.Delegate.Remove(this.optionChange, value); }
		}

		public event BeforeSaveEventHandler BeforeSave
		{
			add { this.beforeSave = (BeforeSaveEventHandler)System.Delegate.Combine(this.beforeSave, value); }
			remove { this.beforeSave = (BeforeSaveEventHandler)System.Delegate.Remove(this.beforeSave, value); }
		}

		public event AfterSaveEventHandler AfterSave
		{
			add { this.afterSave = (AfterSaveEventHandler)System.Delegate.Combine(this.afterSave, value); }
			remove { this.afterSave = (AfterSaveEventHandler)System.Delegate.Remove(this.afterSave, value); }
		}

		public event BeforeCommandExecuteEventHandler BeforeCommandExecute
		{
			add { this.beforeCommandExecute = (BeforeCommandExecuteEventHandler)System.Delegate.Combine(this.beforeCommandExecute, value); }
			remove { this.beforeCommandExecute = (BeforeCommandExecuteEventHandler)System.Delegate.Remove(this.beforeCommandExecute, value); }
		}

		public event AfterCommandExecuteEventHandler AfterCommandExecute
		{
			add { this.afterCommandExecute = (AfterCommandExecuteEventHandler)System.Delegate.Combine(this.afterCommandExecute, value); }
			remove { this.afterCommandExecute = (AfterCommandExecuteEventHandler)System.Delegate.Remove(this.afterCommandExecute, value); }
		}

		public event BeforeActionDisplayEventHandler BeforeActionDisplay
		{
			add { this.beforeActionDisplay = (BeforeActionDisplayEventHandler)System.Delegate.Combine(this.beforeActionDisplay, value); }
			remove { this.beforeActionDisplay = (BeforeActionDisplayEventHandler)System.Delegate.Remove(this.beforeActionDisplay, value); }
		}

		public event BeforeActionExecuteEventHandler BeforeActionExecute
		{
			add { this.beforeActionExecute = (BeforeActionExecuteEventHandler)System.Delegate.Combine(this.beforeActionExecute, value); }
			remove { this.beforeActionExecute = (BeforeActionExecuteEventHandler)System.Delegate.Remove(this.beforeActionExecute, value); }
		}

		public event AfterActionExecuteEventHandler AfterActionExecute
		{
			add { this.afterActionExecute = (AfterActionExecuteEventHandler)System.Delegate.Combine(this.afterActionExecute, value); }
			remove { this.afterActionExecute = (AfterActionExecuteEventHandler)System.Delegate.Remove(this.afterActionExecute, value); }
		}

		public event BeforeAppEventProcessEventHandler BeforeAppEventProcess
		{
			add { this.beforeAppEventProcess = (BeforeAppEventProcessEventHandler)System.Delegate.Combine(this.beforeAppEventProcess, value); }
			remove { this.beforeAppEventProcess = (BeforeAppEventProcessEventHandler)System.Delegate.Remove(this.beforeAppEventProcess, value); }
		}

		public event AfterAppEventProcessEventHandler AfterAppEventProcess
		{
			add { this.afterAppEventProcess = (AfterAppEventProcessEventHandler)System.Delegate.Combine(this.afterAppEventProcess, value); }
			remove { this.afterAppEventProcess = (AfterAppEventProcessEventHandler)System.Delegate.Remove(this.afterAppEventProcess, value); }
		}
		#endregion

		#region Public Properties
		public AreaType SelectedAreaType
		{
			get { return this.selectedAreaType; }
		}

		/// <summary>
		/// Returns the live collection, so a reference kept by a caller shows every later selection
		/// change.
		/// </summary>
		public ControllerCollection SelectedItems
		{
			get { return this.selectedItems; }
		}

		public IController OpenItem
		{
			get { return this.openItem; }
		}

		public IViewContainer FocusedArea
		{
			get { return this.focusedArea; }
		}

		public AreaType LastSelectedAreaType
		{
			get { return this.lastSelectedAreaType; }
		}

		public BasePropertyView LastActiveBasePropertyView
		{
			get { return this.lastActiveBasePropertyView; }
		}

		public IView LastActiveCafeListView
		{
			get { return this.lastActiveCafeListView; }
		}
		#endregion

		#region Internal functions
		/// <summary>
		/// Unlike Select, this also records the controller as the open item and raises
		/// SelectOpenChange instead of SelectChange.
		/// </summary>
		internal void SelectOpen(AreaType areaType, IController controller, bool updateAreas)
		{
			// Cleared before the new selection is stored and the event raised, so handlers never
			// see a property view remembered from the previous selection.
			this.lastActiveBasePropertyView = null;

			this.selectedAreaType = areaType;
			this.selectedItems.Clear();
			this.selectedItems.Add(controller);
			this.openItem = controller;
			// For example, SelectOpen(AreaType.List, c, true) leaves SelectedAreaType as List but
			// LastSelectedAreaType as Navigation.
			this.lastSelectedAreaType = AreaType.Navigation;

			if (this.selectOpenChange != null)
			{
				this.selectOpenChange(this, new SelectChangeEventArgs(updateAreas, areaType));
			}
		}

		/// <summary>
		/// Leaves OpenItem unchanged, so the open item can differ from the single selected
		/// controller.
		/// </summary>
		internal void Select(AreaType areaType, IController controller, bool updateAreas)
		{
			this.lastActiveBasePropertyView = null;

			this.selectedAreaType = areaType;
			this.selectedItems.Clear();
			this.selectedItems.Add(controller);
			this.lastSelectedAreaType = AreaType.List;

			if (this.selectChange != null)
			{
				this.selectChange(this, new SelectChangeEventArgs(updateAreas, areaType));
			}
		}

		/// <summary>
		/// Copies the entries into the owned collection instead of keeping the caller's collection.
		/// The argument must not be SelectedItems itself, because Clear empties it first and the
		/// loop then adds nothing.
		/// </summary>
		internal void Select(AreaType areaType, ControllerCollection controllers, bool updateAreas)
		{
			this.lastActiveBasePropertyView = null;

			this.selectedAreaType = areaType;
			this.selectedItems.Clear();

			// A null collection throws here, after the old selection has already been cleared.
			foreach (IController c in controllers)
			{
				this.selectedItems.Add(c);
			}

			this.lastSelectedAreaType = AreaType.List;

			if (this.selectChange != null)
			{
				this.selectChange(this, new SelectChangeEventArgs(updateAreas, areaType));
			}
		}

		/// <summary>
		/// A null area clears FocusedArea but keeps both remembered views, so they still refer to
		/// the last views seen.
		/// </summary>
		internal void Focus(IViewContainer area)
		{
			this.focusedArea = area;

			if (area != null)
			{
				// Checked in this order: a property view wins first, and both list view kinds are
				// stored in the same field.
				if (area.ActiveView is BasePropertyView)
				{
					this.lastActiveBasePropertyView = area.ActiveView as BasePropertyView;
				}
				else if (area.ActiveView is CafeListView)
				{
					this.lastActiveCafeListView = area.ActiveView as CafeListView;
				}
				else if (area.ActiveView is CafeListViewEx)
				{
					this.lastActiveCafeListView = area.ActiveView as CafeListViewEx;
				}
			}
		}
		#endregion

		#region Public functions
		/// <summary>
		/// Handlers get a plain EventArgs with no data.
		/// </summary>
		public void FireAfterApplicationStart()
		{
			if (this.appStart != null)
			{
				EventArgs e = new EventArgs();
				this.appStart(this, e);
			}
		}

		public void FireAfterOptionChange(IOption option, object oldValue)
		{
			if (this.optionChange != null)
			{
				AfterOptionChangeEventArgs e = new AfterOptionChangeEventArgs(option, oldValue);

				this.optionChange(this, e);
			}
		}

		/// <summary>
		/// Returns null when no handler is attached, so callers must check for null before reading
		/// Cancel. All handlers share one argument object, so the last handler to set Cancel
		/// decides the result.
		/// </summary>
		public BeforeSaveEventArgs FireBeforeSave()
		{
			BeforeSaveEventArgs be = null;

			if (this.beforeSave != null)
			{
				be = new BeforeSaveEventArgs();
				this.beforeSave(this, be);
			}

			return be;
		}

		/// <summary>
		/// The exception, which may be null, is passed to handlers unchanged; nothing is returned.
		/// </summary>
		public void FireAfterSave(CafeException exception)
		{
			if (this.afterSave != null)
			{
				AfterSaveEventArgs ase = new AfterSaveEventArgs(exception);
				this.afterSave(this, ase);
			}
		}

		/// <summary>
		/// Handlers may replace Command or CommandEventMode through the setters; the caller reads
		/// the values back from the returned object, which is null when no handler is attached.
		/// </summary>
		public BeforeCommandExecuteEventArgs FireBeforeCommandExecute(ICommand command, CommandEventMode commandEventMode)
		{
			BeforeCommandExecuteEventArgs bce = null;

			if (this.beforeCommandExecute != null)
			{
				bce = new BeforeCommandExecuteEventArgs(command, commandEventMode);
				this.beforeCommandExecute(this, bce);
			}

			return bce;
		}

		/// <summary>
		/// Carries the command, the mode and the exception to handlers after execution.
		/// </summary>
		public void FireAfterCommandExecute(ICommand command, CommandEventMode commandEventMode, CafeException exception)
		{
			if (this.afterCommandExecute != null)
			{
				AfterCommandExecuteEventArgs ace = new AfterCommandExecuteEventArgs(command, commandEventMode, exception);
				this.afterCommandExecute(this, ace);
			}
		}

		/// <summary>
		/// Handlers can cancel display or swap the Action, while ActionType stays read-only; the
		/// result is null without handlers.
		/// </summary>
		public BeforeActionDisplayEventArgs FireBeforeActionDisplay(IAction action, ActionType actionType)
		{
			BeforeActionDisplayEventArgs bade = null;

			if (this.beforeActionDisplay != null)
			{
				bade = new BeforeActionDisplayEventArgs(action, actionType);
				this.beforeActionDisplay(this, bade);
			}

			return bade;
		}

		/// <summary>
		/// Same pattern as the other "before" methods: the caller must check for null, then read
		/// Cancel and the possibly replaced Action.
		/// </summary>
		public BeforeActionExecuteEventArgs FireBeforeActionExecute(IAction action)
		{
			BeforeActionExecuteEventArgs bae = null;

			if (this.beforeActionExecute != null)
			{
				bae = new BeforeActionExecuteEventArgs(action);
				this.beforeActionExecute(this, bae);
			}

			return bae;
		}

		public void FireAfterActionExecute(IAction action, CafeException exception)
		{
			if (this.afterActionExecute != null)
			{
				AfterActionExecuteEventArgs aae = new AfterActionExecuteEventArgs(action, exception);
				this.afterActionExecute(this, aae);
			}
		}

		/// <summary>
		/// Handlers can cancel processing or replace the AppEvent; the result is null when no
		/// handler is attached.
		/// </summary>
		public BeforeAppEventProcessEventArgs FireBeforeAppEventProcess(IAppEvent appEvent)
		{
			BeforeAppEventProcessEventArgs bapee = null;

			if (this.beforeAppEventProcess != null)
			{
				bapee = new BeforeAppEventProcessEventArgs(appEvent);
				this.beforeAppEventProcess(this, bapee);
			}

			return bapee;
		}

		public void FireAfterAppEventProcess(IAppEvent appEvent)
		{
			if (this.afterAppEventProcess != null)
			{
				AfterAppEventProcessEventArgs aapee = new AfterAppEventProcessEventArgs(appEvent);
				this.afterAppEventProcess(this, aapee);
			}
		}
		#endregion
	}

	/// <summary>
	/// Cancel starts false, so display goes ahead unless a handler sets it.
	/// </summary>
	public class BeforeActionDisplayEventArgs
	{
		IAction action;
		ActionType actionType;
		bool cancel;

		public BeforeActionDisplayEventArgs(IAction action, ActionType actionType)
		{
			this.action = action;
			this.actionType = actionType;
		}

		public IAction Action
		{
			get { return this.action; }
			set { this.action = value; }
		}

		public ActionType ActionType
		{
			get { return this.actionType; }
		}

		public bool Cancel
		{
			get { return this.cancel; }
			set { this.cancel = value; }
		}
	}

	/// <summary>
	/// Cancel starts false; Action is writable so a handler can substitute another action.
	/// </summary>
	public class BeforeActionExecuteEventArgs
	{
		IAction action;
		bool cancel;

		public BeforeActionExecuteEventArgs(IAction action)
		{
			this.action = action;
		}

		public IAction Action
		{
			get { return this.action; }
			set { this.action = value; }
		}

		public bool Cancel
		{
			get { return this.cancel; }
			set { this.cancel = value; }
		}
	}

	/// <summary>
	/// Cancel starts false; AppEvent is writable so a handler can substitute another event.
	/// </summary>
	public class BeforeAppEventProcessEventArgs
	{
		IAppEvent appEvent;
		bool cancel;

		public BeforeAppEventProcessEventArgs(IAppEvent appEvent)
		{
			this.appEvent = appEvent;
		}

		public IAppEvent AppEvent
		{
			get { return this.appEvent; }
			set { this.appEvent = value; }
		}

		public bool Cancel
		{
			get { return this.cancel; }
			set { this.cancel = value; }
		}
	}

	/// <summary>
	/// Every field is writable except through the constructor, letting handlers redirect the
	/// command or change its mode.
	/// </summary>
	public class BeforeCommandExecuteEventArgs
	{
		ICommand command;
		CommandEventMode commandEventMode;
		bool cancel;

		public BeforeCommandExecuteEventArgs(ICommand command, CommandEventMode commandEventMode)
		{
			this.command = command;
			this.commandEventMode = commandEventMode;
		}

		public ICommand Command
		{
			get { return this.command; }
			set { this.command = value; }
		}

		public CommandEventMode CommandEventMode
		{
			get { return this.commandEventMode; }
			set { this.commandEventMode = value; }
		}

		public bool Cancel
		{
			get { return this.cancel; }
			set { this.cancel = value; }
		}
	}

	/// <summary>
	/// Holds only the cancel flag, which starts false.
	/// </summary>
	public class BeforeSaveEventArgs
	{
		bool cancel;

		public BeforeSaveEventArgs()
		{
		}

		public bool Cancel
		{
			get { return this.cancel; }
			set { this.cancel = value; }
		}
	}

	// Command events
	public class CommandEvent : AbstractAppEvent
	{
		/// <summary>
		/// Each constructor sets only some fields: the first leaves mode at the enum's zero value
		/// and ignoreGroups false, the second leaves mode at zero, and the third leaves
		/// ignoreGroups false.
		/// </summary>
		ICommand command;
		CommandEventMode mode;
		bool ignoreGroups;

		public CommandEvent(object sender, ICommand command) : base(sender)
		{
			this.command = command;
		}

		/// <summary>
		/// Use this overload to set ignoreGroups; Mode then stays at the enum's zero value.
		/// </summary>
		public CommandEvent(object sender, ICommand command, bool ignoreGroups) : base(sender)
		{
			this.command = command;
			this.ignoreGroups = ignoreGroups;
		}

		/// <summary>
		/// Use this overload to set Mode; IgnoreGroups then stays false.
		/// </summary>
		public CommandEvent(object sender, ICommand command, CommandEventMode mode): base(sender)
		{
			this.command = command;
			this.mode = mode;
		}

		/// <summary>
		/// Writable, unlike Mode and IgnoreGroups, which are fixed by the constructor.
		/// </summary>
		public ICommand Command
		{
			get { return this.command; }
			set { this.command = value; }
		}

		public CommandEventMode Mode
		{
			get { return this.mode; }
		}

		public bool IgnoreGroups
		{
			get { return this.ignoreGroups; }
		}
	}

	/// <summary>
	/// Carries only its sender; the event type itself is the whole message.
	/// </summary>
	public class CommandHistoryBrokenEvent : AbstractAppEvent
	{
		public CommandHistoryBrokenEvent(object sender) : base(sender)
		{}
	}

	// Dialog events
	public class DialogEvent : AbstractAppEvent
	{
		/// <summary>
		/// Wraps a Windows Forms common dialog; the dialog is fixed at construction while the
		/// result can be set later.
		/// </summary>
		CommonDialog commonDialog;
		/// <summary>
		/// Starts as DialogResult.None, the enum's zero value, until someone assigns a result.
		/// </summary>
		DialogResult dialogResult;

		public DialogEvent(object sender, CommonDialog commonDialog) : base(sender)
		{
			this.commonDialog = commonDialog;
		}

		public CommonDialog CommonDialog
		{
			get { return this.commonDialog; }
		}

		/// <summary>
		/// Settable so the code that shows the dialog can record the user's choice on the event for
		/// later readers.
		/// </summary>
		public DialogResult DialogResult
		{
			get { return this.dialogResult; }
			set { this.dialogResult = value; }
		}
	}
}
