using System;

using AlraVia.Cafe.Actions;
using AlraVia.Cafe.Commands;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Options;
using AlraVia.Cafe.Views;

namespace AlraVia.Cafe.Events
{
	/// <summary>
	/// An application event: sent by a view or controller, processed by the controllers.
	/// </summary>
	public interface IAppEvent
	{
		object Sender { get; }
		AppEventState State { get; set; }
	}

	public enum AppEventState
	{
		Unprocessed,
		ProcessedSucceeded,
		ProcessedFailed
	}

	/// <summary>
	/// Base of all application events; it keeps the sender and the processing state.
	/// </summary>
	public abstract class AbstractAppEvent : IAppEvent
	{
		private object sender;
		private AppEventState state = AppEventState.Unprocessed;

		protected AbstractAppEvent(object sender)
		{
			this.sender = sender;
		}

		public object Sender { get { return sender; } }
		public AppEventState State { get { return state; } set { state = value; } }
	}

	public enum MessageEventType { Information, StatusInfo, UserWarning, UserError, SystemError, SystemErrorDetails, YesNo, YesNoCancel, InputText }
	public enum WaitEventType { WaitBegin, WaitEnd }
	public enum GroupCommandsMode { Begin, End, Reset }
	public enum SelectEventMode { Select, Undo, Redo }
	public enum ShowHideMode { Show, Hide, Toggle }

	public delegate void AfterApplicationStartEventHandler(object sender, EventArgs e);
	public delegate void SelectChangeEventHandler(object sender, SelectChangeEventArgs e);
	public delegate void AfterOptionChangeEventHandler(object sender, AfterOptionChangeEventArgs e);
	public delegate void BeforeSaveEventHandler(object sender, BeforeSaveEventArgs e);
	public delegate void AfterSaveEventHandler(object sender, AfterSaveEventArgs e);
	public delegate void BeforeCommandExecuteEventHandler(object sender, BeforeCommandExecuteEventArgs e);
	public delegate void AfterCommandExecuteEventHandler(object sender, AfterCommandExecuteEventArgs e);
	public delegate void BeforeActionDisplayEventHandler(object sender, BeforeActionDisplayEventArgs e);
	public delegate void BeforeActionExecuteEventHandler(object sender, BeforeActionExecuteEventArgs e);
	public delegate void AfterActionExecuteEventHandler(object sender, AfterActionExecuteEventArgs e);
	public delegate void BeforeAppEventProcessEventHandler(object sender, BeforeAppEventProcessEventArgs e);
	public delegate void AfterAppEventProcessEventHandler(object sender, AfterAppEventProcessEventArgs e);

	public class SelectChangeEventArgs : EventArgs
	{
		private bool updateAreas;
		private AreaType areaType;

		public SelectChangeEventArgs(bool updateAreas, AreaType areaType)
		{
			this.updateAreas = updateAreas;
			this.areaType = areaType;
		}

		public bool UpdateAreas { get { return updateAreas; } }
		public AreaType SelectedAreaType { get { return areaType; } }
	}

	public class AfterOptionChangeEventArgs : EventArgs
	{
		private IOption option;
		private object oldValue;

		public AfterOptionChangeEventArgs(IOption option, object oldValue)
		{
			this.option = option;
			this.oldValue = oldValue;
		}

		public IOption Option { get { return option; } }
		public object OldValue { get { return oldValue; } }
	}

	public class AfterSaveEventArgs : EventArgs
	{
		private CafeException exception;
		public AfterSaveEventArgs(CafeException exception) { this.exception = exception; }
		public CafeException Exception { get { return exception; } }
	}

	public class AfterCommandExecuteEventArgs : EventArgs
	{
		private ICommand command;
		private CommandEventMode commandEventMode;
		private CafeException exception;

		public AfterCommandExecuteEventArgs(ICommand command, CommandEventMode commandEventMode, CafeException exception)
		{
			this.command = command;
			this.commandEventMode = commandEventMode;
			this.exception = exception;
		}

		public ICommand Command { get { return command; } }
		public CommandEventMode CommandEventMode { get { return commandEventMode; } }
		public CafeException Exception { get { return exception; } }
	}

	public class AfterActionExecuteEventArgs : EventArgs
	{
		private IAction action;
		private CafeException exception;

		public AfterActionExecuteEventArgs(IAction action, CafeException exception)
		{
			this.action = action;
			this.exception = exception;
		}

		public IAction Action { get { return action; } }
		public CafeException Exception { get { return exception; } }
	}

	public class AfterAppEventProcessEventArgs : EventArgs
	{
		private IAppEvent appEvent;
		public AfterAppEventProcessEventArgs(IAppEvent appEvent) { this.appEvent = appEvent; }
		public IAppEvent AppEvent { get { return appEvent; } }
	}
}
