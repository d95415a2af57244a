/*
 * Event data carrying an old and a new string value; both stay writable after construction, so a
 * handler can change them.
 */
using System;

namespace DrabeTix.Act.Engine
{
	public class StringRenameEventArgs : EventArgs
	{
		private string oldValue;
		private string newValue;

		public StringRenameEventArgs(string oldValue, string newValue)
		{
			this.oldValue = oldValue;
			this.newValue = newValue;
		}

		public string OldValue
		{
			set { oldValue = value; }
			get { return oldValue; }
		}

		public string NewValue
		{
			set { newValue = value; }
			get { return newValue; }
		}
	}
}
