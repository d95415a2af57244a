using System;
using System.Collections.Generic;
using System.Linq;
using SP = Alravia.REST;
using System.Net;
using Nordaza.Scan.Extension;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
	enum DORDANORCharacterEncoding
	{
		ECCSCHARACTERENCODING_SYSDEFAULT = 0,
		ECCSCHARACTERENCODING_UTF8 = 1,
		ECCSCHARACTERENCODING_ISOLATIN1 = 2,
		ECCSCHARACTERENCODING_ZHCN = 3,
		ECCSCHARACTERENCODING_ZHTW = 4,
		ECCSCHARACTERENCODING_JA = 5,
		ECCSCHARACTERENCODING_KO = 6
	};

	partial class RestSessionImpl : ILapiSession, IRMSession
	{
		/// <summary>
		/// Static, so the first successful Initialize on any instance makes every later call on any
		/// instance return early until SessionFree clears it.
		/// </summary>
		private static Alravia.REST.IRestSession m_session = null;
		private Alravia.REST.ICategories m_categories;
		private Alravia.REST.INodes m_nodes;
		private Alravia.REST.IEScan m_escan;
		private Alravia.REST.IMembers m_usrs;
		private Alravia.REST.IBarcodes m_barcodes;
		private Alravia.REST.IDraftProcesses m_draftProcesses;
		private AllowedValuesCache m_AllowedValuesCache = null;

		// character encoding of the OT content server.
		private const int LL_CHARACTER_ENCODING_UTF8 = 1;

		#region ILapiSession Members
		/// <summary>
		/// Adopts an already created session and its service objects instead of building them;
		/// unlike the other overload it skips the character encoding query and the EScan module
		/// check.
		/// </summary>
		public void Initialize(LLConnectInfo info, Alravia.REST.IRestSession session, Alravia.REST.INodes nodes, Alravia.REST.ICategories categories, Alravia.REST.IMembers users, Alravia.REST.IDraftProcesses draftProcesses, Alravia.REST.IBarcodes barCodes, Alravia.REST.IEScan escan)
		{
			// A session already exists, so the connection info passed here is ignored.
			if (m_session != null)
				return;

			Cgi = info.cgi;
			Username = info.user;
			Password = info.password;
			Port = info.port;
			Server = info.host;
			bool https;
			Url = GetLivelinkCGIFromURL(info.cgi, out https);
			Https = https;

			try
			{
				m_session = session;

				Ticket = m_session.Ticket;

				// Session creation requires a two factor authentication and 2FA code verification failed
				if (info.twoFactorAuthentication && string.IsNullOrEmpty(Ticket))
				{
					// Leaves m_session set but the service objects unassigned, so node and
					// category calls on this instance are not usable after a failed 2FA
					// verification.
					return;
				}
			}
			catch (Exception)
			{
				// Clears the shared session so a later Initialize can retry instead of returning
				// early on a half built session.
				m_session = null;
				throw;
			}

			this.m_categories = categories;
			this.m_nodes = nodes;
			this.m_usrs = users;
			this.m_barcodes = barCodes;
			this.m_draftProcesses = draftProcesses;
			this.m_escan = escan;
			m_AllowedValuesCache = new AllowedValuesCache();
		}

		/// <summary>
		/// Initialize the session and connect to Livelink
		/// </summary>
		/// <param name="info">Livelink connection info</param>
		public void Initialize(LLConnectInfo info)
		{
			if (m_session != null)
				return;

			Cgi = info.cgi;
			Username = info.user;
			Password = info.password;
			Port = info.port;
			Server = info.host;
			bool https;
			Url = GetLivelinkCGIFromURL(info.cgi, out https);
			Https = https;

			try
			{
				m_session = new Alravia.REST.RestSession(info.cgi, info.user, info.password);
				m_session.TwoFactorAuthentication = info.twoFactorAuthentication;
				/* Check if DALMEMEX SSO is enabled */
				m_session.UseWindowsCredentials = info.usewincreds;
				IsDalmemexSSOEnabled = info.usewincreds;
				/* Ignore Certificate Errors if 'Ignore untrusted certificates on starup? is true in ScanAdministration */
				m_session.IgnoreSSLCertificateErrors = IgnoreSSLCertificateErrors();

				/* Set OTCS Cookie if OTCS Cookie is returned from DALMEMEX on SSO login */
				if (!string.IsNullOrEmpty(info.cookie))
				{
					// Must run before Ticket is read so the session can use the cookie obtained
					// from SSO.
					m_session.SetOTCSTicket(info.cookie);
				}

				Ticket = m_session.Ticket;

				// Session creation requires a two factor authentication and 2FA code verification failed
				if(info.twoFactorAuthentication && string.IsNullOrEmpty(Ticket))
				{
					return;
				}
			}
			catch (Exception)
			{
				m_session = null;
				throw;
			}

			// Runs only after a ticket exists, since it needs a working session.
			GetCSCharacterEncoding();
			this.m_categories = new Alravia.REST.Categories(m_session);
			this.m_nodes = new Alravia.REST.Nodes(m_session);
			this.m_usrs = new Alravia.REST.Members(m_session);
			this.m_barcodes = new Alravia.REST.Barcodes(m_session);
			this.m_draftProcesses = new Alravia.REST.DraftProcesses(m_session);
			if (IsEScanWebModuleInstalled())
				m_escan = new Alravia.REST.EScan(m_session);
			m_AllowedValuesCache = new AllowedValuesCache();

			// After a 2FA login the signed in account may differ from info.user, so the name is
			// read back from the server.
			if (info.twoFactorAuthentication && !string.IsNullOrEmpty(Ticket))
			{
				Username = GetLoggedInUserName();
			}
		}
		/// <summary>
		/// Unrefrence the RESTSession
		/// </summary>
		public void SessionFree()
		{
			// Only drops the shared reference; the service objects still hold the old session
			// until the next full Initialize replaces them.
			m_session = null;
		}

		/// <summary>
		/// We request an object by its type.
		/// </summary>
		/// <param name="type">The type of the Enterprise, Personal or Category Worspace.</param>
		/// <returns>The object that matches the info.</returns>
		public ILapiObjectInfo AccessWS(EWorkspaceType type)
		{
			dynamic guarantee = null;
			switch (type)
			{
				case EWorkspaceType.Personal:
					guarantee = m_nodes.GetVolumeInfo(142);
					break;
				case EWorkspaceType.Enterprise:
					guarantee = m_nodes.GetVolumeInfo(141);
					break;
				case EWorkspaceType.Category:
					guarantee = m_nodes.GetVolumeInfo(133);
					break;
				default:
					throw new Exception(string.Format("Unsupported Workspace type: {0}", type.ToString()));
			}
			// The volume response is dynamic, so a missing data member fails only at run time.
			return new RestObjectInfoImpl(guarantee.data, this);			
		}


		/// <summary>
		/// volumeId is not used; only nodeId selects the folder.
		/// </summary>
		public ILapiObjectInfo[] ListObjects(long volumeId, long nodeId)
		{
			return GetAllNodeSubnodes(nodeId, string.Empty);
		}

		public ILapiObjectInfo[] ListObjects(long nodeId, string where_name)
		{
			return GetAllNodeSubnodes(nodeId, where_name);
		}
	
		// ******************************************************************************************
		// Rest API returns the subnodes page by page.
		// So we need to request all subnodes per page and put all results into a collection.
		// ******************************************************************************************
		public ILapiObjectInfo[] GetAllNodeSubnodes(long nodeId, string where_name)
		{
			List<ILapiObjectInfo> objList = new List<ILapiObjectInfo>();
			if (string.IsNullOrEmpty(where_name))
			{
				dynamic guarantee = m_nodes.GetNodeSubnodes(nodeId);

				foreach(var retNode in guarantee.results)
				{
					objList.Add(new RestObjectInfoImpl(retNode.data.properties, this));
				}

				// The first request already returned page 1, so the loop starts at page 2; with
				// page_total of 3 it fetches pages 2 and 3.
				int pages = guarantee.collection.paging.page_total;

				if (pages > 1)
				{
					for (int x = 2; x <= pages; x++)
					{
						dynamic temp = m_nodes.GetNodeSubnodesByPage(nodeId, x);

						foreach (var retNode in temp.results)
						{
							objList.Add(new RestObjectInfoImpl(retNode.data.properties, this));
						}
					}
				}
			}
			else
			{
				// Turns a query such as Name = N'Invoice' into the bare value Invoice before
				// passing it to the name filter.
				if(where_name.Contains("Name = N'"))
				{
					where_name = where_name.Replace("Name = N'", "");
					// Only the one trailing quote is removed; any text before the prefix stays in
					// the filter.
					if (where_name.EndsWith("'"))
					{
						where_name = where_name.Substring(0, where_name.Length - 1);
					}
				}

				dynamic guarantee = m_nodes.GetNodeSubnodes(nodeId, where_name);

				// Filtered results are wrapped whole rather than by data.properties as in the
				// unfiltered branch, and only one page is read.
				foreach (var retNode in guarantee.results)
				{
					if(retNode.id != null)
						objList.Add(new RestObjectInfoImpl(retNode, this));
				}
			}

			return objList.ToArray();
		}

		#endregion
		#region IRMSession Members

		/// <summary>
		/// Returns a list of objects which matches a Livelink query string.
		/// </summary>
		/// <param name="volumeId">Not used</param>
		/// <param name="nodeId">The context node</param>
		/// <param name="query">A where query</param>
		public ILapiObjectInfo[] ListObjectsWithQuery(long volumeId, long nodeId, string query)
		{
			return ListObjects(nodeId, query);
		}

		#endregion
	}
}
