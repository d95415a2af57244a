using AlraVia.Cafe.Controllers;

namespace AlraVia.Cafe.Commands
{
	/// <summary>
	/// Implements the composite design pattern on commands.
	/// Composite commands are treated as one command.  Clients dont need to know if the passed
	/// commands is a Modefy/Create/Delete command or a Composite version of any of them.
	/// </summary>
	public class CompositeCommand : AbstractCommand
	{
		private bool addCountToText = true;
		private CommandCollection	commands;

		/// <summary>
		/// Constructor
		/// </summary>
		public CompositeCommand(IController creator, CommandCollection commands) : base(creator)
		{
			this.commands = commands;
			// Throws on an empty collection, because the text is taken from the first command.
			this.text = commands[0].Text;
		}

		/// <summary>
		/// Executes the commands in the collection.
		/// </summary>
		public override void Execute()
		{
			// Has no effect: continue only skips an iteration that does nothing. Null entries
			// still reach Execute below.
			foreach (ICommand command in commands)
			{
				if (command == null)
				{
					continue;
				}
			}

			// Update hints are switched off around the batch. If a command throws, the re-enable
			// event is never sent.
			this.Creator.ProcessAppEvent(new Events.AllowUpdateHintsEvent(Creator, false));
			foreach(ICommand command in commands)
			{
				command.Execute();
			}
			this.Creator.ProcessAppEvent(new Events.AllowUpdateHintsEvent(Creator, true));
		}

		/// <summary>
		/// Unexecutes the commands in the collection in reverse order to the order in which they were executed.
		/// See CompositeCommandTest.Unexecute1.
		/// </summary>
		public override void Unexecute()
		{
			foreach (ICommand command in commands)
			{
				if (command == null)
				{
					continue;
				}
			}

			this.Creator.ProcessAppEvent(new Events.AllowUpdateHintsEvent(Creator, false));
			// Undo runs in reverse order, so later commands that depend on earlier ones are
			// reverted first.
			for (int i = commands.Count - 1; 0 <= i; i--)
			{
				ICommand command = commands[i];
				command.Unexecute();
			}
			this.Creator.ProcessAppEvent(new Events.AllowUpdateHintsEvent(Creator, true));
		}

		/// <summary>
		///  Collection is consisdered reversible iof all underlying commands are reversible
		/// </summary>
		public override bool Reversible
		{
			get
			{
				bool ret = true;
				foreach (ICommand command in commands)
				{
					if (command.Reversible == false)
					{
						ret = false;
						break;
					}
				}
				return ret;
			}
		}

		/// <summary>
		/// Get the commands inthe collection
		/// </summary>
		public CommandCollection Commands
		{
			get { return this.commands; }
		}
		
		/// <summary>
		/// The state is set on all underlying commands.
		/// </summary>
		public override CommandState State
		{
			set
			{
				// Delegate future commands.
				state = value;
				// Setting the state here overwrites the state of every child command, including
				// children already set by the static Execute helper.
				foreach (ICommand command in commands)
				{
					command.State = value;
				}
			}
		}

		/// <summary>
		/// Adds command count to text
		/// </summary>
		public override string Text
		{
			get
			{
				string text = base.Text;
				if (AddCountToText)
				{
					// Add count
					text = text + " (" + Commands.Count + "x)";
				}
				return text;
			}

			set { base.Text = value; }
		}

		/// <summary>
		/// Whether or not to embed command count into text.  Setting to false is useful for UI text refinement.
		/// </summary>
		public bool AddCountToText
		{
			get { return this.addCountToText; }
			set { this.addCountToText = value; }
		}
	}
}
