namespace DrabeTix.Runtime.Processor
{
	/// <summary>
	/// Determines pipeline cache lifetime.
	/// </summary>
	public enum CacheLifetime
	{
		/// <summary>
		/// Buffered makes Clear trim old job folders; NonBuffered makes it delete the whole cache
		/// folder.
		/// </summary>
		Buffered = 0,
		NonBuffered = 1
	}
}
