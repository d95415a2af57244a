/*
 * Adds to the remotable list a StateChanged event and an optional bounded log of ChangeCommands. A
 * remote reader can either receive events or poll for what changed since a known version. Each
 * completed insert, remove, set and item state change appends a command when the log exists and
 * raises StateChanged, while the list's SyncRoot is held. A reader can take GetAllItems for a
 * snapshot and its version, then call GetChanges with that version.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace DrabeTix.Collections
{
	public class MarshalByRefCollectionWithEvents<T> : MarshalByRefCollection<T>
	{
		/// <summary>
		/// With the default constructor the capacity stays 0 and changeList stays null, so nothing
		/// is logged, changeVersion stays 0 and GetChanges always returns null.
		/// </summary>
		int changeListCapacity = 0;
		long changeVersion = 0L;
		ArrayList changeList = null;

		public MarshalByRefCollectionWithEvents()
		{
		}

		public MarshalByRefCollectionWithEvents(int changeListCapacity)
			: this()
		{
			if (changeListCapacity < 0)
			{
				throw new ArgumentOutOfRangeException("changeListCapacity", "must not be less then 0");
			}
			if (changeListCapacity == 0)
			{
				return;
			}
			this.changeListCapacity = changeListCapacity;
			this.changeList = new ArrayList(changeListCapacity);
		}

		private CollectionStateChangedEventHandler stateChanged;

		public event CollectionStateChangedEventHandler StateChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.stateChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.stateChanged -= value;
			}
		}

		#region CollectionWithEvents Members
		protected override void OnInsertComplete(int index, object value)
		{
			try
			{
				ICollectionItemStateChanged itemState = value as ICollectionItemStateChanged;
				if (itemState != null)
				{
					itemState.StateChanged += new EventHandler(this.Item_StateChanged);
				}
				if (this.changeList != null)
				{
					this.AddCommand(new ChangeCommand(CollectionStateChangedAction.Inserted, index, value));
				}
				if (this.stateChanged != null)
				{
					this.RaiseStateChanged(new CollectionStateChangedEventArgs(CollectionStateChangedAction.Inserted, index, value));
				}
			}
			catch
			{
			}
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			try
			{
				ICollectionItemStateChanged itemState = value as ICollectionItemStateChanged;
				if (itemState != null)
				{
					itemState.StateChanged -= new EventHandler(this.Item_StateChanged);
				}
				if (this.changeList != null)
				{
					this.AddCommand(new ChangeCommand(CollectionStateChangedAction.Removed, index, value));
				}
				if (stateChanged != null)
				{
					this.RaiseStateChanged(new CollectionStateChangedEventArgs(CollectionStateChangedAction.Removed, index, value));
				}
			}
			catch
			{
			}
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			ICollectionItemStateChanged oldState = oldValue as ICollectionItemStateChanged;
			if (oldState != null)
			{
				oldState.StateChanged -= new EventHandler(this.Item_StateChanged);
			}
			ICollectionItemStateChanged newState = newValue as ICollectionItemStateChanged;
			if (newState != null)
			{
				newState.StateChanged += new EventHandler(this.Item_StateChanged);
			}
			this.Item_StateChanged(newValue, null);
		}

		public void Item_StateChanged(object sender, EventArgs e)
		{
			// Item events can arrive from the items on any thread, so this takes the lock the
			// mutators hold before it touches the log.
			lock (this.SyncRoot)
			{
				try
				{
					int index = this.InnerList.IndexOf(sender);
					if (index < 0)
					{
						return;
					}

					if (this.changeList != null)
					{
						this.AddCommand(new ChangeCommand(CollectionStateChangedAction.ItemStateChanged, index, sender));
					}
					if (stateChanged != null)
					{
						this.RaiseStateChanged(new CollectionStateChangedEventArgs(CollectionStateChangedAction.ItemStateChanged, index, sender));
					}
				}
				catch
				{
				}
			}
		}
		#endregion

		public ChangeCommands GetChanges(long version)
		{
			ChangeCommands ret = null;
			lock (this.InnerList.SyncRoot)
			{
				// The log holds the commands numbered from changeVersion - Count + 1 through
				// changeVersion. Take capacity 3 after five changes: changeVersion is 5 and three
				// commands are logged. Version 2 returns all three, and version 5 returns an empty
				// array. Version 1 falls before the log and version 7 lies ahead of it, so both
				// give null, meaning the log cannot serve them.
				if (this.changeList == null || version < (this.changeVersion - this.changeList.Count))
				{
					return ret;
				}

				int commands = (int)(this.changeVersion - version);
				if (commands < 0)
				{
					return ret;
				}

				ChangeCommand[] cmds = new ChangeCommand[commands];
				this.changeList.CopyTo(this.changeList.Count - commands, cmds, 0, commands);

				ret = new ChangeCommands(this.changeVersion, cmds);
			}
			return ret;
		}

		public AllItems GetAllItems()
		{
			AllItems ret;
			lock (this.InnerList.SyncRoot)
			{
				ret = new AllItems(this.changeVersion, this.InnerList.ToArray());
			}
			return ret;
		}

		#region private method
		private void RaiseStateChanged(CollectionStateChangedEventArgs args)
		{
			CollectionStateChangedEventHandler handlers = this.stateChanged;
			if (handlers == null)
			{
				return;
			}
			// SafeDelegate calls every handler even if some throw, and returns only those that did
			// not. Any handler missing from that result is unsubscribed, under the same lock the
			// synchronized event accessors take. If all of them throw, remaining is null and every
			// handler is removed.
			Delegate remaining = (Delegate)SafeDelegate.Invoke(handlers, this, args);
			Delegate[] kept = remaining == null ? new Delegate[0] : remaining.GetInvocationList();
			lock (this)
			{
				foreach (Delegate d in handlers.GetInvocationList())
				{
					if (Array.IndexOf(kept, d) < 0)
					{
						this.stateChanged -= (CollectionStateChangedEventHandler)d;
					}
				}
			}
		}

		private void AddCommand(ChangeCommand command)
		{
			// When the log is full, the oldest command is dropped before the new one is added, so
			// the log keeps the most recent changeListCapacity commands.
			if (this.changeList.Count >= this.changeListCapacity)
			{
				this.changeList.RemoveAt(0);
			}
			this.changeList.Add(command);
			this.changeVersion++;
		}
		#endregion
	}
}
