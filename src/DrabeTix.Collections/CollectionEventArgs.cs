/*
 * Serializable value holders that describe collection changes. CollectionStateChangedEventArgs
 * carries one change to StateChanged handlers, and ChangeCommand records the same action, index
 * and item in a change log. ChangeCommands returns a run of logged commands together with the
 * version they bring a reader up to, and AllItems pairs a full snapshot with the version it
 * matches. A reader can start from AllItems.Version and later ask for only the commands made since
 * then.
 */
using System;

namespace DrabeTix.Collections
{
	/// <summary>
	/// Stellt Argumente für das CollectionStateChanged-Ereignis bereit
	/// </summary>
	[Serializable]
	public class CollectionStateChangedEventArgs : EventArgs
	{
		private CollectionStateChangedAction action;
		private int index;
		private object item;

		public CollectionStateChangedEventArgs(CollectionStateChangedAction action, int index, object item)
		{
			this.action = action;
			this.index = index;
			this.item = item;
		}

		public CollectionStateChangedAction Action
		{
			get
			{
				return this.action;
			}
		}

		public int Index
		{
			get
			{
				return this.index;
			}
		}

		public object Item
		{
			get
			{
				return this.item;
			}
		}
	}

	[Serializable]
	public class ChangeCommand
	{
		private CollectionStateChangedAction action;
		private int index;
		private object item;

		public ChangeCommand(CollectionStateChangedAction action, int index, object item)
		{
			this.action = action;
			this.index = index;
			this.item = item;
		}

		public CollectionStateChangedAction Action
		{
			get
			{
				return this.action;
			}
		}

		public int Index
		{
			get
			{
				return this.index;
			}
		}

		public object Item
		{
			get
			{
				return this.item;
			}
		}
	}

	[Serializable]
	public class ChangeCommands
	{
		private long version;
		private ChangeCommand[] commands;

		public ChangeCommands(long version, ChangeCommand[] commands)
		{
			this.version = version;
			this.commands = commands;
		}

		/// <summary>
		/// The version reached after the last command in Commands; passing it back to GetChanges
		/// yields only later commands.
		/// </summary>
		public long Version
		{
			get
			{
				return this.version;
			}
		}

		public ChangeCommand[] Commands
		{
			get
			{
				return this.commands;
			}
		}
	}

	[Serializable]
	public class AllItems
	{
		private long version;
		private object[] items;

		public AllItems(long version, object[] items)
		{
			this.version = version;
			this.items = items;
		}

		public long Version
		{
			get
			{
				return this.version;
			}
		}

		public object[] Items
		{
			get
			{
				return this.items;
			}
		}
	}
}
