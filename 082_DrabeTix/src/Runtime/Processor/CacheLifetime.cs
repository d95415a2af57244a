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
		NonBuffered = 1,

		/// <summary>
		/// Keep is Buffered under the name the runtime's system configuration uses.
		/// </summary>
		Keep = Buffered,

		/// <summary>
		/// Session is NonBuffered under the name the extraction applications use: a request's own
		/// cache folder is deleted whole.
		/// </summary>
		Session = NonBuffered
	}
}
