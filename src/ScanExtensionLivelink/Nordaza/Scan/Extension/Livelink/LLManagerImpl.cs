/*
 * Caches one session and hands it back from GetSession for as long as the caller's connection info
 * matches. The old session is freed and a new one is built when the info changes or the stored
 * info carries a cookie.
 */
using System;
using System.Windows.Forms;

using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.Export;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.Extension.Livelink.LAPI;

namespace Nordaza.Scan.Extension.Livelink {
	public sealed class LLManagerImpl:ILapiManager
	{

		public LLManagerImpl()
		{
		}

		private LLSessionImpl m_LLsessionImpl = null;

        private LLConnectInfo m_ConnnectInfo = null;

		public ILapiManager Manager {
			get { 
				return this; 
			}
		}

        public ILapiSession GetSession(LLConnectInfo info)
        {
			try {
				// A new session is built when none exists, the info differs from the stored one,
				// or the stored info has a non-empty cookie. So a cookie-based connection never
				// reuses its session.
				if ((m_LLsessionImpl == null) || (!info.IsSame(m_ConnnectInfo)) || (!string.IsNullOrEmpty(m_ConnnectInfo.cookie))) {
					if (m_LLsessionImpl != null) 
						m_LLsessionImpl.SessionFree();
					m_LLsessionImpl = new LLSessionImpl();
					m_LLsessionImpl.Initialize(info);
					m_ConnnectInfo = info;
				}
			}
			catch (Exception) {
				// Clearing the field makes the next call build a fresh session instead of
				// returning one that failed to initialize.
				m_LLsessionImpl = null;
				throw;
			}
            return m_LLsessionImpl;
        }

        public void SetConnectionTimeOut(int connectionTimeOut) {
            if (m_LLsessionImpl != null) {
                m_LLsessionImpl.SetConnectionTimeOut(connectionTimeOut);
            }
        }
	}
}
