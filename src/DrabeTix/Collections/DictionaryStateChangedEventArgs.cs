using System;

namespace DrabeTix.Collections
{
	/// <summary>
	/// List changed arg
	/// </summary>
	[Serializable]
	public class DictionaryStateChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Serializable so the arguments can cross AppDomain boundaries with the event.
		/// </summary>
		DictionaryStateChangedAction action;
		object key;
		object value;

		/// <summary>
		/// Initializes a new instance of the <see cref="DictionaryStateChangedEventArgs"/> class.
		/// </summary>
		/// <param name="action">The action.</param>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		public DictionaryStateChangedEventArgs(DictionaryStateChangedAction action, object key, object value)
		{
			this.action = action;
			this.key = key;
			this.value = value;
		}

		/// <summary>
		/// Action
		/// </summary>
		public DictionaryStateChangedAction Action { get { return action; } }

		/// <summary>
		/// Key
		/// </summary>
		public object Key { get { return key; } }

		/// <summary>
		/// Value
		/// </summary>
		public object Value { get { return value; } }
	}
}
