namespace AlraVia.Imaging.LLAPI.Base {
	/// <summary>
	/// Holds one session. A null session is accepted and stored, and only derived types can replace
	/// it.
	/// </summary>
	public class LLSessionHolder {
		/// <summary>
		/// Creates the specified session object.
		/// </summary>
		/// <param name="session">The session.</param>
		public LLSessionHolder(LLSession session) {
			Session = session;
		}
		/// <summary>
		/// Gets or sets the session.
		/// </summary>
		/// <value>The session.</value>
		public LLSession Session { get; protected set; }
	}
}
