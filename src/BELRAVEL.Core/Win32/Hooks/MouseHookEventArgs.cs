using System.Windows.Forms;

namespace BELRAVEL.Win32.Hooks
{
	/// <summary>
	/// A simplified version WIN32_MOUSE_INFO so that it can be passed as a normal structure
	/// instead of the parameter being a bit field/int.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
	public class MouseHookEventArgs
	{
		/// <summary>
		/// Mouse button presses when the event is fired.
		/// </summary>
		public readonly MouseButtons Button;

		/// <summary>
		/// X-coordinate of the mouse when the event is fired.
		/// </summary>
		public readonly int X;

		/// <summary>
		/// Y-coordinate of the mouse when the event is fired.
		/// </summary>
		public readonly int Y;

		/// <summary>
		/// Marks this event as having been Handled by the client.
		/// </summary>
		public bool Handled;

		/// <summary>
		/// Returns true if the mouse is located in the non-client area.
		/// </summary>
		public bool IsNonClientArea
		{
			// IsNonClientArea starts false. Only SetNonClient turns it on, and nothing in this
			// class turns it back off.
			get;
			private set;
		}

		/// <summary>
		/// Control that mouse is located over.
		/// </summary>
		public readonly Control Control;

		/// <summary>
		/// Hit-test code to give detailed description of mouse position over control.
		/// </summary>
		public readonly HitTestCode HitTestCode;

		/// <summary>
		/// The setter is private, so this internal method is the only way to flag the area once the
		/// event exists. Callers outside this assembly can only read the flag.
		/// </summary>
		internal void SetNonClient()
		{
			IsNonClientArea = true;
		}

		/// <summary>
		/// Initialize the event arguments.
		/// </summary>
		/// <param name="button">Mouse buttons currently down.</param>
		/// <param name="x">Current X-coordinate of mouse.</param>
		/// <param name="y">Current Y-coordinate of mouse.</param>
		/// <param name="control">Control that mouse is located over.</param>
		/// <param name="hitTestCode">Hit-test results indicating part of control below mouse.</param>
		public MouseHookEventArgs(MouseButtons button, int x, int y, Control control, HitTestCode hitTestCode)
		{
			// Handled is not set here, so every new event starts unhandled.
			this.Button = button;
			this.X = x;
			this.Y = y;

			this.Control = control;
			this.HitTestCode = hitTestCode;
		}
	}
}
