using System;

namespace DrabeTix.Collections
{
	/// <summary>
	/// List changed arg
	/// </summary>
	[Serializable]
	public class CollectionStateChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Serializable so the arguments can cross AppDomain boundaries; Item must also be
		/// serializable or remotable.
		/// </summary>
		CollectionStateChangedAction action;
		int index;
		object item;

		/// <summary>
		/// Initializes a new instance of the <see cref="CollectionStateChangedEventArgs"/> class.
		/// </summary>
		/// <param name="action">The action.</param>
		/// <param name="index">The index.</param>
		/// <param name="item">The item.</param>
		public CollectionStateChangedEventArgs(CollectionStateChangedAction action, int index, object item)
		{
			this.action = action;
			this.index = index;
			this.item = item;
		}

		/// <summary>
		/// Action
		/// </summary>
		public CollectionStateChangedAction Action { get { return action; } }

		/// <summary>
		/// Index
		/// </summary>
		public int Index { get { return index; } }

		/// <summary>
		/// Item
		/// </summary>
		public object Item { get { return item; } }
	}

	/// <summary>
	/// List change command
	/// </summary>
	[Serializable]
	public class ChangeCommand
	{
		/// <summary>
		/// One history entry; Index is the position at the time of the change, so entries must be
		/// replayed in order.
		/// </summary>
		CollectionStateChangedAction action;
		int index;
		object item;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChangeCommand"/> class.
		/// </summary>
		/// <param name="action">The action.</param>
		/// <param name="index">The index.</param>
		/// <param name="item">The item.</param>
		public ChangeCommand(CollectionStateChangedAction action, int index, object item)
		{
			this.action = action;
			this.index = index;
			this.item = item;
		}

		/// <summary>
		/// Action
		/// </summary>
		public CollectionStateChangedAction Action { get { return action; } }

		/// <summary>
		/// Index
		/// </summary>
		public int Index { get { return index; } }

		/// <summary>
		/// Item
		/// </summary>
		public object Item { get { return item; } }
	}

	/// <summary>
	/// A collection of ChangeCommand
	/// </summary>
	[Serializable]
	public class ChangeCommands
	{
		/// <summary>
		/// Version is the collection version after the last of these commands; pass it to the next
		/// GetChanges call.
		/// </summary>
		long version;
		ChangeCommand[] commands;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChangeCommands"/> class.
		/// </summary>
		/// <param name="version">The version.</param>
		/// <param name="commands">The commands.</param>
		public ChangeCommands(long version, ChangeCommand[] commands)
		{
			this.version = version;
			this.commands = commands;
		}

		/// <summary>
		/// Version
		/// </summary>
		public long Version { get { return version; } }

		/// <summary>
		/// Commands
		/// </summary>
		public ChangeCommand[] Commands { get { return commands; } }
	}

	/// <summary>
	/// All items from the collection
	/// </summary>
	[Serializable]
	public class AllItems
	{
		/// <summary>
		/// A snapshot for a full reload; the version marks where incremental GetChanges should
		/// continue.
		/// </summary>
		long version;
		object[] items;

		/// <summary>
		/// Initializes a new instance of the <see cref="AllItems"/> class.
		/// </summary>
		/// <param name="version">The version.</param>
		/// <param name="items">The items.</param>
		public AllItems(long version, object[] items)
		{
			this.version = version;
			this.items = items;
		}

		/// <summary>
		/// Version
		/// </summary>
		public long Version { get { return version; } }

		/// <summary>
		/// Items
		/// </summary>
		public object[] Items { get { return items; } }
	}
}
