namespace Alravia.REST
{
    /// <summary>
    /// Holds the session to communicate with server to execute the service. 
    /// This simplifies access to the REST services by keeping track of the current User session.
    /// </summary>
    public class RestSessionHolder
    {
        // The underlying rest session object
        private IRestSession m_Session;

        //====[constructors]================================================
        #region constructors
        /// <summary>
        /// Constructs a RestSessionHolder object with the specified <see cref="IRestSession"/>
        /// </summary>
        /// <param name="session"></param>
        public RestSessionHolder(IRestSession session)
        {
            // The session is stored without a null check, so a null session shows up only when a
            // subclass calls Session.Execute.
            m_Session = session;
        }
        #endregion constructors

        //===[public variables]================================================
        #region public variables
        /// <summary>
        /// The underlying <see cref="IRestSession"/> object
        /// </summary>
        public IRestSession Session
        {
            get { return m_Session; }
            // Only subclasses may replace the session, and every later call they make then goes
            // through the new one.
            protected set { m_Session = value; }
        }
        #endregion public variables
    }
}
