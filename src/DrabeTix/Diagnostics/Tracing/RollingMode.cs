namespace DrabeTix.Diagnostics.Tracing
{
    /// <summary>
	/// Defines the different roll modes available for the
    /// <see cref="DrabeTix.Diagnostics.Tracing.Listener.FileListener"/>.
	/// </summary>
	public enum RollingMode
	{
		/// <summary>
		/// Roll files once per day only.
		/// </summary>
		Date,

		/// <summary>
		/// Roll files based only on the size.
		/// </summary>
		Size,

		/// <summary>
		/// Roll files once per day or on file size - whichever comes first.
		/// </summary>
		DateAndSize
	}
}
