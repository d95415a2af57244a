/*
 * Implements ILapiManager over REST by caching one Rest.RestSessionImpl and reusing it across
 * GetSession calls. A new session replaces the old one, which is freed first, when none exists,
 * its ticket is empty, the connection info differs, or the stored info carries a cookie. If
 * initialization fails, the cache is cleared and the exception rethrown.
 */
using System;

namespace Nordaza.Scan.Extension.Livelink
{
    /// <summary>
    /// REST implementation of ILapiManager
    /// </summary>
    public sealed class RestManagerImpl : ILapiManager
    {
        private Rest.RestSessionImpl m_restSessionImp;
        private LLConnectInfo m_ConnnectInfo;

        /// <summary>
        /// Constructor
        /// </summary>
        public RestManagerImpl()
        {
        }

        public ILapiManager Manager => this;

        public ILapiSession GetSession(LLConnectInfo info)
        {
            try
            {
                // Short-circuiting means m_ConnnectInfo is read only once a session exists, and a
                // session exists only after info has been stored. A non-empty stored cookie forces
                // a fresh session on every call.
                if (m_restSessionImp == null
                    || string.IsNullOrEmpty(m_restSessionImp.Ticket)
                    || !info.IsSame(m_ConnnectInfo)
                    || !string.IsNullOrEmpty( m_ConnnectInfo.cookie))
                {
                    //ensure previous session is cleaned up
                    m_restSessionImp?.SessionFree();

                    //create new
                    m_restSessionImp = new Rest.RestSessionImpl();
                    m_restSessionImp.Initialize(info);

                    // Stored only after Initialize succeeds, so a failed attempt never leaves info
                    // paired with the wrong session.
                    m_ConnnectInfo = info;
                }
            }
            catch (Exception)
            {
                m_restSessionImp = null;
                throw;
            }

            return m_restSessionImp;
        }

        public void SetConnectionTimeOut(int connectionTimeOut)
        {
            // Does nothing until GetSession has created a session.
            m_restSessionImp?.SetConnectionTimeOut(connectionTimeOut);
        }
    }
}
