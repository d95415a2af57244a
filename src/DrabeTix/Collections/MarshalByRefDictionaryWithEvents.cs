using System;
using System.Collections.Generic;

namespace DrabeTix.Collections
{
	/// <summary>
	/// Dictionary which raises events when its state changes.
	/// </summary>
	public class MarshalByRefDictionaryWithEvents<TKey, TValue> : MarshalByRefDictionary<TKey, TValue>
	{
		#region StateChanged
		/// <summary>
		/// Occurs when the <see cref="MarshalByRefDictionaryWithEvents"/> state changes.
		/// </summary>
		public event DictionaryStateChangedEventHandler StateChanged;
		#endregion StateChanged

		#region OnInsertComplete, OnRemoveComplete
		/// <summary>
		/// All handler errors are swallowed, so the base insert rollback never fires from this
		/// override.
		/// </summary>
		protected override void OnInsertComplete(Object key, Object value)
		{
			try
			{
				#region register with IDictionaryEntryStateChanged objects
				// The subscription lasts until the entry is removed through Remove or Clear, or
				// replaced through the indexer.
				IDictionaryEntryStateChanged icisc = value as IDictionaryEntryStateChanged;
				if (icisc != null)
					icisc.StateChanged += Entry_StateChanged;
				#endregion

				#region raise else notify 'parents'
				// Unlike the list variant, a throwing handler stops the remaining handlers and
				// stays subscribed.
				if (StateChanged != null)
					StateChanged(this, new DictionaryStateChangedEventArgs(
						DictionaryStateChangedAction.Inserted, key, value));
				#endregion
			}
			catch
			{
			}
		}

		protected override void OnRemoveComplete(Object key, Object value)
		{
			try
			{
				#region unregister with IDictionaryEntryStateChanged objects
				IDictionaryEntryStateChanged icisc = value as IDictionaryEntryStateChanged;
				if (icisc != null)
					icisc.StateChanged -= Entry_StateChanged;
				#endregion

				#region raise else notify 'parents'
				if (StateChanged != null)
					StateChanged(this, new DictionaryStateChangedEventArgs(
						DictionaryStateChangedAction.Removed, key, value));
				#endregion
			}
			catch
			{
			}
		}

		protected override void OnSetComplete(Object key, Object oldValue, Object newValue)
		{
			// A value replaced through the indexer is reported as removed and the new one as
			// inserted; a new key is reported by OnInsertComplete alone.
			if (oldValue != null)
			{
				OnRemoveComplete(key, oldValue);
				OnInsertComplete(key, newValue);
			}
		}
		#endregion OnInsertComplete, OnRemoveComplete

		#region Entry_Changed
		/// <summary>
		/// Called when an entry of the this dictionary has changed.
		/// </summary>
		/// <param name="sender">The item which has changed its state.</param>
		public void Entry_StateChanged(object sender, EventArgs e)
		{
			try
			{
				#region raise else notify 'parents'
				// The key is always null here; only the changed value is reported, as Value.
				if (StateChanged != null)
					StateChanged(this, new DictionaryStateChangedEventArgs(
						DictionaryStateChangedAction.ItemStateChanged, null, sender));
				#endregion
			}
			catch
			{
			}
		}
		#endregion Entry_StateChanged
	}
}
