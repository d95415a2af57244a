using System;

using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Model;

namespace AlraVia.Cafe.Commands
{
	/// <summary>
	/// Base class for Commands.
	/// </summary>
	public abstract class AbstractCommand : ICommand
	{
		/// <summary>
		/// Used by Windows Explorer to display the command name.
		/// </summary>
		protected string text;

		/// <summary>
		/// The state of the command
		/// </summary>
		protected CommandState state = CommandState.Unprocessed;

		/// <summary>
		/// A count of the number of instances of this class for debugging.
		/// </summary>
		public static int InstanceCount = 0;

		/// <summary>
		/// The main business object the command relates to.
		/// When a command is executed, references will be made to this
		/// object, for example to replace it with a modied version.
		/// This is an abitrary object that needs to be submitted at command creation time.
		/// </summary>
		protected IModelItem modelItem;

		/// <summary>
		/// A dynamic path, pointing to the creator of the command.
		/// </summary>
		ControllerPath controllerPath;

		/// <summary>
		/// The controller implements IController and so is used to reference the parent Controller.
		/// Command can find parent Conetxt via this.
		/// </summary>
		IController creator;

		/// <summary>
		/// The timestamp
		/// </summary>
		DateTime creationTime = DateTime.Now;

		/// <summary>
		/// Can be used by Commands to indicate which parts of the application are interested in updates related
		/// to the execution of the command.  E.g. model and view are interested in data updates (column modifications etc.)
		/// </summary>
		protected CommandUpdateHint updateHint = CommandUpdateHint.None;

		/// <summary>
		/// Other interested parties can specify auxiliary data related to commands.
		/// </summary>
		protected object updateHintData = null;

		/// <summary>
		/// By default Commnds execute side actions.  E.g. Property ModifyCommands will set the IsChanged property of the corresponding BO.
		/// This is undesirable when commands are executed as part of a transaction.  In this case inidividual commands are  marked
		/// via this flag.
		/// </summary>
		protected bool executeSideEffects = true;

		/// <summary>
		/// AuditTrailEntries related to this command.  Maintained to facilitate undo/redo entries in AuditTrail.
		/// </summary>
		protected IModelItemCollection<IAuditTrailEntry> auditTrailEntriesLocal = null;

		/// <summary>
		/// AuditTrailEntries related to this command.  Maintained to facilitate undo/redo entries in AuditTrail.
		/// </summary>
		protected IModelItemCollection<IAuditTrailEntry> auditTrailEntriesGlobal = null;

		/// <summary>
		/// Internal use, keep track of local and global AuditTrail capability.
		/// </summary>
		bool auditTrailEnabledLocal = true;


		/// <summary>
		/// Intenal use.  Keep track of global AuditTrail capability.
		/// </summary>
		static bool auditTrailEnabledGlobal = true;

		/// <summary>
		/// Created lazily by the ModelItemUndoStates getter, so it stays null until first read.
		/// </summary>
		ModelItemUndoStates modelItemUndoStates;
		protected CommandType commandType = CommandType.Unknown;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="creator"></param>
		public AbstractCommand(IController creator)
		{
			// Counts live instances for debugging; the finalizer decrements it, so the value lags
			// until garbage collection runs. The increment is not thread-safe.
			InstanceCount++;
			// Default display text is the runtime type name, for example "DeleteModelItemCommand";
			// derived constructors may overwrite it.
			text = this.GetType().Name;
			// Set parent context
			if (creator != null)
			{
				// A null creator is allowed; ControllerPath and Creator then stay null.
				this.controllerPath = new ControllerPath(creator);
				this.creator = creator;
			}
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~AbstractCommand()
		{
			InstanceCount--;
		}

		/// <summary>
		/// Performs the command.
		/// </summary>
		public abstract void Execute();

		/// <summary>
		/// Reverts the command.
		/// </summary>
		public abstract void Unexecute();

		/// <summary>
		/// Executes the command and sets the state on 'Executed'.
		/// </summary>
		/// <param name="command"></param>
		public static void Execute(ICommand command)
		{
			// State is set only after Execute returns, so a command that throws keeps its previous
			// state.
			command.Execute();
			command.State = CommandState.Executed;
		}

		/// <summary>
		/// Un-executes the command and sets the state on 'Unexecuted'.
		/// </summary>
		/// <param name="command"></param>
		public static void Unexecute(ICommand command)
		{
			// As with Execute, the state changes only if Unexecute completes without throwing.
			command.Unexecute();
			command.State = CommandState.Unexecuted;
		}

		/// <summary>
		/// Use OnCreateAuditTrailEntry to provide customer specific details for AuditTrailEntries.
		/// </summary>
		/// <param name="auditTrailEntry"></param>
		/// <param name="modelItem"></param>
		/// <returns></returns>
		protected virtual bool OnCreateAuditTrailEntry(IAuditTrailEntry auditTrailEntry, IModelItem modelItem)
		{
			return true;
		}

		/// <summary>
		/// Returns true if the command can be executed, false if not.
		/// Usually this is trivially true for all commands.
		/// Derived classes need to override this.
		/// </summary>
		public virtual bool Executable
		{
			get { return true; }
		}

		/// <summary>
		/// Returns true if the command can be inverted (unsexecuted), false if not.
		/// Usually this is trivially true for all commands.
		/// Derived classes need to override this.
		/// </summary>
		public virtual bool Reversible
		{
			get { return true; }
		}

		/// <summary>
		/// Used by Windows Explorer to display the command name.
		/// </summary>
		public virtual string Text
		{
			get { return this.text; }
			set { this.text = value; }
		}

		/// <summary>
		/// Used by AuditTrail to display the command description.
		/// This is implemented in derived classes, because customers need to override.
		/// </summary>
		public virtual string Description
		{
			get { return this.Text; }
		}

		/// <summary>
		/// Returns the commands state
		/// </summary>
		public virtual CommandState State
		{
			get { return this.state; }
			set { state = value; }
		}

		/// <summary>
		/// Get the command creator path
		/// </summary>
		public ControllerPath ControllerPath
		{
			get { return this.controllerPath; }
		}

		/// <summary>
		/// Get the object the writes to
		/// </summary>
		public IModelItem ModelItem
		{
			get { return this.modelItem; }
		}

		/// <summary>
		/// Usually an undo/redo is done to the object the user is editing i.e. the SovereignInstrument.
		/// However, some commands are done to a parent i.e. CreateSourceVolume (SV), where the user is editing
		/// the CarrierItem (CI).  Controller.RefreshAsUndoRedo should refesh the UI per the edited object (such as a wizard)
		/// and not the underlying model.  For example, CreatRequirementCommmands on GenericParties create a Requirement
		/// per the passed GenericParty, but the UI should refresh the Requirement not the GenericParty context.
		/// To the above extent, the arbitrary is CreateSVCommand overrides ControllerModelItem to return the CI, whereas
		/// the ICommand interface returns model.  This is new in V7.
		/// </summary>
		public virtual IModelItem ControllerModelItem
		{
			get { return this.ModelItem; }
		}

		/// <summary>
		/// Used to discriminate the type of action executed by a command.
		/// </summary>
		public CommandType CommandType
		{
			get { return this.commandType; }
		}

		/// <summary>
		/// Can be used to pass how clients can respond.
		/// </summary>
		public CommandUpdateHint UpdateHint
		{
			get { return this.updateHint; }
			set { this.updateHint = value; }
		}

		/// <summary>
		/// Can be used to pass auxiliary data about the command referenced by UpdateHint.
		/// Depending on update hint, data could for example be a ModelItemIdentifier.
		/// </summary>
		public object UpdateHintData
		{
			get { return this.updateHintData; }
			set { this.updateHintData = value; }
		}

		/// <summary>
		/// ICommand interface.  The command creator in context (i.e. EditContext).
		/// Overridden in commands as required.
		/// </summary>
		/// <returns></returns>
		public IController Creator
		{
			get
			{
				IController creator = null;
				if (this.creator != null)
				{
					// An EditContextController creator is returned directly; any other creator is
					// resolved again through the stored path.
					if (this.creator is AlraVia.Cafe.Forms.EditContextController)
						return this.creator;
				}
				if (controllerPath != null)
				{
					// The controller is looked up on each call through the path rather than taken
					// from the stored reference.
					creator = controllerPath.Controller;
				}
				return creator;
			}
		}

		/// <summary>
		/// Is used to suppress command side effects, such as property dirty flagging, during list or other batch operations.
		/// </summary>
		protected bool ExecuteSideEffects
		{
			get { return this.executeSideEffects; }
			set { this.executeSideEffects = value; }
		}

		/// <summary>
		/// Functionality paged to ModelItemUndoStates
		/// </summary>
		public ModelItemUndoStates ModelItemUndoStates
		{
			get
			{
				// The getter never returns null; the setter may still store null, and the next
				// read then creates a fresh instance.
				if (this.modelItemUndoStates == null)
					this.modelItemUndoStates = new ModelItemUndoStates();
				return this.modelItemUndoStates;
			}
			set { this.modelItemUndoStates = value; }
		}

		/// <summary>
		/// Maintain a list of AuditTrailEntries that relate to this command.  Required for AuditTrail View to provide editing functionality.
		/// </summary>
		public virtual IModelItemCollection<IAuditTrailEntry> AuditTrailEntries
		{
			set
			{
				if (value != null)
				{
					// Entries in the new local list are copied into the global list only if a
					// global list already exists.
					this.auditTrailEntriesLocal = value;
					if (this.auditTrailEntriesGlobal != null)
					{
						foreach (IAuditTrailEntry add in this.auditTrailEntriesLocal)
						{
							auditTrailEntriesGlobal.Add(add);
						}
					}
				}
				else
				{
					// Assigning null first removes this command's local entries from the global
					// list, then clears the local list.
					if (this.auditTrailEntriesGlobal != null && this.auditTrailEntriesLocal != null)
					{
						foreach (IAuditTrailEntry remove in this.auditTrailEntriesLocal)
						{
							auditTrailEntriesGlobal.Remove(remove);
						}
					}
					// Always null in this branch, because value is null.
					this.auditTrailEntriesLocal = value;
				}
			}
			get
			{
				return this.auditTrailEntriesLocal;
			}
		}

		/// <summary>
		/// Enables or disables global AuditTrail capability.
		/// All existing commands obey global setting, unless they are locally override
		/// by AuditTrailEnabledLocal.
		/// </summary>
		public static bool AuditTrailEnabledGlobal
		{
			get { return auditTrailEnabledGlobal; }
			set { auditTrailEnabledGlobal = value; }
		}

		/// <summary>
		/// Enables of disables  AuditTrail capability for this command only.
		/// </summary>
		public bool AuditTrailEnabledLocal
		{
			get { return auditTrailEnabledLocal; }
			set { auditTrailEnabledLocal = value; }
		}

		/// <summary>
		/// Return the current timestamp
		/// </summary>
		public virtual DateTime CreationTime
		{
			get { return this.creationTime; }
		}
	};
}
