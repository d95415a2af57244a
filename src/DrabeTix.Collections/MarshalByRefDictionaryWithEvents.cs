using System;

namespace DrabeTix.Collections
{
	/// <summary>
	/// Raises StateChanged for inserts, including the indexer on a new key, for removes, and for
	/// a value the indexer replaces (removed, then inserted). It also does so for state changes of
	/// values that implement IDictionaryEntryStateChanged.
	/// </summary>
	public class MarshalByRefDictionaryWithEvents<TKey, TValue> : MarshalByRefDictionary<TKey, TValue>
	{
		#region CollectionWithEvents Members
		private DictionaryStateChangedEventHandler stateChanged;

		public event DictionaryStateChangedEventHandler StateChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.stateChanged += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.stateChanged -= value;
			}
		}

		protected override void OnInsertComplete(object key, object value)
		{
			try
			{
				IDictionaryEntryStateChanged entryState = value as IDictionaryEntryStateChanged;
				if (entryState != null)
				{
					entryState.StateChanged += new EventHandler(this.Entry_StateChanged);
				}
				if (this.stateChanged != null)
				{
					// Handlers are called directly. The first one that throws stops the rest, and
					// its exception is swallowed.
					this.stateChanged(this, new DictionaryStateChangedEventArgs(DictionaryStateChangedAction.Inserted, key, value));
				}
			}
			catch
			{
			}
		}

		protected override void OnRemoveComplete(object key, object value)
		{
			try
			{
				IDictionaryEntryStateChanged entryState = value as IDictionaryEntryStateChanged;
				if (entryState != null)
				{
					entryState.StateChanged -= new EventHandler(this.Entry_StateChanged);
				}
				if (this.stateChanged != null)
				{
					this.stateChanged(this, new DictionaryStateChangedEventArgs(DictionaryStateChangedAction.Removed, key, value));
				}
			}
			catch
			{
			}
		}

		protected override void OnSetComplete(object key, object oldValue, object newValue)
		{
			// A value replaced through the indexer is reported as removed and the new one as
			// inserted; a new key is reported by OnInsertComplete alone.
			if (oldValue != null)
			{
				this.OnRemoveComplete(key, oldValue);
				this.OnInsertComplete(key, newValue);
			}
		}

		public void Entry_StateChanged(object sender, EventArgs e)
		{
			try
			{
				if (this.stateChanged != null)
				{
					// The key is null because only the value that raised the event is known here.
					this.stateChanged(this, new DictionaryStateChangedEventArgs(DictionaryStateChangedAction.ItemStateChanged, null, sender));
				}
			}
			catch
			{
			}
		}
		#endregion
	}
}
