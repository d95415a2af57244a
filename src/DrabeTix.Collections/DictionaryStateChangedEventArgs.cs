/*
 * Carries one dictionary change as action, key and value. MarshalByRefDictionaryWithEvents fills
 * it for inserts, removes and replacements, and passes a null key when it reports an entry's own
 * state change.
 */
using System;

namespace DrabeTix.Collections
{
	[Serializable]
	public class DictionaryStateChangedEventArgs : EventArgs
	{
		private DictionaryStateChangedAction action;
		private object key;
		private object value;

		public DictionaryStateChangedEventArgs(DictionaryStateChangedAction action, object key, object value)
		{
			this.action = action;
			this.key = key;
			this.value = value;
		}

		public DictionaryStateChangedAction Action
		{
			get
			{
				return this.action;
			}
		}

		public object Key
		{
			get
			{
				return this.key;
			}
		}

		public object Value
		{
			get
			{
				return this.value;
			}
		}
	}
}
