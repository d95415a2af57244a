using System;
using System.Windows.Forms;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// Sets the cursor to animated hourglass.
	/// </summary>
	internal class WaitCursor : IDisposable
	{
		#region Constructors and Destructors

		/// <summary>
		/// Reasserts the wait cursor on every Application.Idle of the creating thread, since
		/// Cursor.Current reverts once messages are processed. Dispose must run on that same thread
		/// to detach.
		/// </summary>
		public WaitCursor()
		{
			Application.Idle += new EventHandler(Application_Idle);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Makes Cursor animated, not static.
		/// </summary>
		/// <param name="sender">Sender of the Event</param>
		/// <param name="e">Event's Arguments.</param>
		private void Application_Idle(object sender, EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
		}

		#endregion

		#region IDisposable Members

		void IDisposable.Dispose()
		{
			Application.Idle -= new EventHandler(Application_Idle);
			Cursor.Current = Cursors.Default;
		}

		#endregion
	}
}
