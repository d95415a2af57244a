using System;
using System.Collections;

namespace DrabeTix.Collections
{
	/// <summary>
	/// Adds change events and an optional bounded change history with a running version number on
	/// top of MarshalByRefCollection.
	/// </summary>
	public class MarshalByRefCollectionWithEvents<T> : MarshalByRefCollection<T>
	{
		#region StateChanged
		/// <summary>
		/// Occurs when the <see cref="MarshalByRefCollectionWithEvents"/> state changes.
		/// </summary>
		public event CollectionStateChangedEventHandler StateChanged;
		#endregion StateChanged

		#region member variables
		/// <summary>
		/// Specifies the capacity of the change list in elements.
		/// </summary>
		private int changeListCapacity;

		/// <summary>
		/// Specifies the current version of the collection.
		/// </summary>
		private long changeVersion;

		/// <summary>
		/// List of recent changes.
		/// </summary>
		private ArrayList changeList;
		#endregion member variables

		#region construction

		/// <summary>
		/// Initializes a new instance of the <see cref="MarshalByRefCollectionWithEvents"/> class.
		/// </summary>
		public MarshalByRefCollectionWithEvents()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MarshalByRefCollectionWithEvents"/> class.
		/// </summary>
		/// <param name="changeListCapacity">Specifies the capacity of the internal change list.</param>
		public MarshalByRefCollectionWithEvents(int changeListCapacity)
			: this()
		{
			// Zero leaves changeList null, which turns history off; GetChanges then always returns
			// null.
			if (changeListCapacity < 0)
				throw new ArgumentOutOfRangeException("changeListCapacity", "must not be less then 0");
			if (changeListCapacity == 0)
				return;

			this.changeListCapacity = changeListCapacity;
			this.changeList = new ArrayList(changeListCapacity);
		}

		#endregion construction

		#region OnInsertComplete, OnRemoveComplete, OnSetComplete
		/// <summary>
		/// Runs inside the base lock. Every error is swallowed, so the base rollback on insert
		/// never triggers from this override.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			try
			{
				#region register with ICollectionItemStateChanged objects
				// Subscribing here lets changes on an item raise ItemStateChanged for this
				// collection until the item is removed.
				ICollectionItemStateChanged icisc = value as ICollectionItemStateChanged;
				if (icisc != null)
					icisc.StateChanged += Item_StateChanged;
				#endregion

				#region changeList update
				// The history is written before handlers are notified, so a handler calling
				// GetChanges already sees this change.
				if (this.changeList != null)
					AddCommand(new ChangeCommand(
						CollectionStateChangedAction.Inserted,
						index,
						value));
				#endregion

				#region raise else notify 'parents'
				// Handlers that throw are dropped from StateChanged for good, including the first
				// time one fails.
				if (StateChanged != null)
					// Remove event handler when all targets have become obsolete (i.e. SafeDelegate.Invoke returns null)
					RaiseStateChanged(new CollectionStateChangedEventArgs(
						CollectionStateChangedAction.Inserted,
						index,
						value));
				#endregion
			}
			catch
			{
			}
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			try
			{
				#region unregister with ICollectionItemStateChanged objects
				// Unsubscribing keeps a removed item from reporting state changes to this
				// collection or holding it alive through the handler.
				ICollectionItemStateChanged icisc = value as ICollectionItemStateChanged;
				if (icisc != null)
					icisc.StateChanged -= Item_StateChanged;
				#endregion

				#region changeList update
				if (this.changeList != null)
					AddCommand(new ChangeCommand(
						CollectionStateChangedAction.Removed,
						index,
						value));
				#endregion

				#region raise else notify 'parents'
				if (StateChanged != null)
					// Remove event handler when all targets have become obsolete (i.e. SafeDelegate.Invoke returns null)
					RaiseStateChanged(new CollectionStateChangedEventArgs(
						CollectionStateChangedAction.Removed,
						index,
						value));
				#endregion
			}
			catch
			{
			}
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			// A replacement is recorded and raised as ItemStateChanged for the new value at its
			// index, not as a remove and insert; the item subscription moves to the new value.
			ICollectionItemStateChanged icisc = oldValue as ICollectionItemStateChanged;
			if (icisc != null)
				icisc.StateChanged -= Item_StateChanged;
			icisc = newValue as ICollectionItemStateChanged;
			if (icisc != null)
				icisc.StateChanged += Item_StateChanged;
			Item_StateChanged(newValue, null);
		}
		#endregion OnInsertComplete, OnRemoveComplete, OnSetComplete


		#region Item_StateChanged
		/// <summary>
		/// Called when an item of this collection has changed.
		/// </summary>
		/// <param name="sender">The item which has changed its state.</param>
		public void Item_StateChanged(object sender, EventArgs e)
		{
			// Re-entrant when called from OnSetComplete, since that path already holds the same
			// lock.
			lock (SyncRoot)
			{
				try
				{
					int index = InnerList.IndexOf(sender);

					// Events from items no longer in the list are ignored.
					if (index < 0)
						return;

					#region changeList update
					if (this.changeList != null)
						AddCommand(new ChangeCommand(
							CollectionStateChangedAction.ItemStateChanged,
							index,
							sender));
					#endregion

					#region raise else notify 'parents'
					if (StateChanged != null)
						// Remove event handler when all targets have become obsolete (i.e. SafeDelegate.Invoke returns null)
						RaiseStateChanged(new CollectionStateChangedEventArgs(
							CollectionStateChangedAction.ItemStateChanged,
							index,
							sender));
					#endregion
				}
				catch
				{
				}
			}
		}
		#endregion Item_StateChanged

		#region GetChanges

		/// <summary>
		/// Gets all changes from the collection since the specified change version.
		/// </summary>
		/// <param name="version">The version beginning from which the changes must be recorded.</param>
		/// <returns>An array of all changes since the specified version
		/// or null if the version has not been recorded (yet).</returns>
		public ChangeCommands GetChanges(long version)
		{
			lock (InnerList.SyncRoot)
			{
				// Rejects versions older than the retained window. Example: version 10 with 4
				// entries kept covers versions 6 to 10, so 5 returns null.
				if (changeList == null || version < changeVersion - changeList.Count)
					return null;

				// The number of changes after the given version; with version 10, asking for 8
				// copies the last 2 entries.
				int length = (int)(changeVersion - version);

				// A version newer than the current one returns null; asking for the current
				// version returns an empty array.
				if (length < 0)
					return null;

				ChangeCommand[] commands = new ChangeCommand[length];

				// The newest changes sit at the end of changeList, so the copy takes its last
				// length entries.
				changeList.CopyTo(changeList.Count - length, commands, 0, length);

				return new ChangeCommands(changeVersion, commands);
			}
		}
		#endregion

		#region GetAllItems
		/// <summary>
		/// Gets all items of the collection.
		/// </summary>
		/// <returns>All items of the collection and the collection version.</returns>
		public AllItems GetAllItems()
		{
			// Taken under the lock so that the items and the version match; a client can then use
			// the version with GetChanges.
			lock (InnerList.SyncRoot)
				return new AllItems(changeVersion, InnerList.ToArray());
		}
		#endregion

		#region RaiseStateChanged
		private void RaiseStateChanged(CollectionStateChangedEventArgs args)
		{
			// Only the handlers that threw are removed, through the event itself, so a handler
			// added meanwhile on another thread is kept.
			CollectionStateChangedEventHandler handlers = StateChanged;
			if (handlers == null)
				return;
			Delegate kept = SafeDelegate.Invoke(handlers, this, args);
			Delegate[] keptList = kept == null ? new Delegate[0] : kept.GetInvocationList();
			foreach (Delegate d in handlers.GetInvocationList())
				if (Array.IndexOf(keptList, d) < 0)
					StateChanged -= (CollectionStateChangedEventHandler)d;
		}
		#endregion

		#region AddCommand
		private void AddCommand(ChangeCommand command)
		{
			// Drops the oldest entry once full, so at most changeListCapacity changes are kept
			// while the version keeps counting.
			if (changeList.Count >= changeListCapacity)
				changeList.RemoveAt(0);

			changeList.Add(command);

			// Every recorded change adds one, so the version equals the total number of changes
			// recorded.
			changeVersion++;
		}
		#endregion
	}
}
