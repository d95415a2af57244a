namespace BELRAVEL.Win32
{
	/// <summary>
	/// Defines the key modifiers that can be attached to the hotkey.
	/// </summary>
	public enum SystemHotKeyModifiers : int
	{
		/// <summary>
		/// No modifier
		/// </summary>
		None = 0x0,
		/// <summary>
		/// Control key
		/// </summary>
		Control = 0x0001,
		/// <summary>
		/// Alt key
		/// </summary>
		Alt = 0x0002,
		/// <summary>
		/// Shift key
		/// </summary>
		Shift = 0x0004
	}
}
