/*
 * DalmemexInfo discovers and uses single sign-on for a server URL. The constructor at once asks
 * the server for a resource ID, and a non-empty ID alone turns IsSSOEnabled on.
 * GetLLCookieFromDALMEMEXTicket then gets a ticket through a helper type loaded by reflection,
 * passing the resource ID and the lazily fetched DalmemexUrl. It sends that ticket as a header to
 * the resource URL and reads the LLCookie from the response cookies. The static GetLLCookie does
 * the same cookie read using only the default Windows credentials. Most failures are written to
 * Trace and end as an empty string rather than an exception.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Reflection;
using System.Text;

namespace AlraVia.Imaging.LLAPI
{
	using Trace = System.Diagnostics.Trace;

	public class DalmemexInfo
	{
		/// <summary>
		/// Cache for DalmemexUrl. An empty result is not kept, so each later read while SSO is
		/// enabled sends a new request.
		/// </summary>
		private string m_dalmemexUrl = null;
        private string m_ResourceUrl = null;

        public DalmemexInfo(string resourceUrl)
		{
            // Must be set before the resource ID lookup, which builds its query URL from this
            // field.
            m_ResourceUrl = resourceUrl;
            // Get the DALMEMEX ResourceID
            ResourceID = GetDALMEMEXResourceId();
            // SSO is on only when the server returned a non-empty ResourceID header; any failure
            // in that lookup leaves it off for this instance's lifetime.
            IsSSOEnabled = !string.IsNullOrEmpty(ResourceID);
		}

        public string DalmemexUrl
        {
            // Fetches on first read only when SSO is enabled; otherwise returns null, not an empty
            // string.
            get
            {
                // Retrieve the DALMEMEX Url if the ResourceID is valid
                if (IsSSOEnabled && string.IsNullOrEmpty(m_dalmemexUrl))
                {
                    m_dalmemexUrl = GetDALMEMEXUrl();
                }
                return m_dalmemexUrl;
            }
        }

        public string ResourceID { get; private set; }

        public bool IsSSOEnabled { get; private set; }

        /// <summary>
        /// Get the LLCookie from the DALMEMEXTicket.
        /// </summary>
        public string GetLLCookieFromDALMEMEXTicket()
        {
            if (!IsSSOEnabled)
            {
                // If DALMEMEX integration is not enabled, no need to carry out the remaining codes.
                return string.Empty;
            }

            // The ticket lookup reads DalmemexUrl, so this step may make two network calls.
            string ticket = GetDALMEMEXTicket();
            if (string.IsNullOrEmpty(ticket))
            {
                Trace.WriteLine("Failed to get DALMEMEXTicket..", "6.LOGSEV");
                return string.Empty;
            }

            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(m_ResourceUrl);
            request.AuthenticationLevel = System.Net.Security.AuthenticationLevel.MutualAuthRequested;
            request.Credentials = CredentialCache.DefaultCredentials;
            request.UserAgent = "LAPI Client";
            // Headers.Add(string) takes a "name:value" line, so the ticket must not contain line
            // breaks.
            request.Headers.Add("DALMEMEXTicket:" + ticket);
            // HttpWebRequest fills res.Cookies only when a CookieContainer is set; without it the
            // LLCookie search below would always come up empty.
            request.CookieContainer = new CookieContainer();
            // Bypasses any cache so each call gets a fresh cookie from the server.
            request.CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
            request.KeepAlive = true;
            request.ServicePoint.Expect100Continue = false;
            // This changes the process-wide default, affecting every later ServicePoint, not just
            // this request.
            ServicePointManager.Expect100Continue = false;
            HttpWebResponse res = null;

            try
            {
                // GetResponse throws for non-success HTTP statuses such as 401, so those end with
                // res null and an empty result.
                res = (HttpWebResponse)request.GetResponse();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "2.LOGSEV");
                Trace.WriteLine(ex.StackTrace, "2.LOGSEV");
            }

            if (res == null)
            {
                return string.Empty;
            }

            string cookie = string.Empty;
            // The name match ignores case and the first match wins.
            foreach (Cookie c in res.Cookies)
            {
                if (c.Name.Equals("LLCookie", StringComparison.InvariantCultureIgnoreCase))
                {
                    cookie = c.Value;
                    break;
                }
            }

            if (string.IsNullOrEmpty(cookie))
            {
                Trace.WriteLine("Unable to get LLCookie", "6.LOGSEV");
                // The response body is written to the trace to help diagnose why no cookie came
                // back.
                Stream resStream = res.GetResponseStream();
                Encoding enc = Encoding.GetEncoding("utf-8");
                using (var sr = new StreamReader(resStream, enc))
                {
                    Trace.WriteLine(sr.ReadToEnd(), "6.LOGSEV");
                }
            }

            res.Close();
            return cookie;
        }

        /// <summary>
        /// Using reflection to retrieve DALMEMEX Ticket.
        /// </summary>
        private string GetDALMEMEXTicket()
        {
            string ticket = string.Empty;
            try
            {
                Trace.WriteLine("Getting DALMEMEXTicket..");
                // A missing assembly or type throws and is caught below. If GetDALMEMEXTicket is
                // not found, method is null and Invoke throws, also caught. A non-string return
                // becomes null through "as".
                Assembly asm = Assembly.Load("ScanExtensionLivelink");
                Type dalmeMexHelperType = asm.GetType("Nordaza.Scan.Extension.Livelink.DALMEMEXHelper", throwOnError: true, ignoreCase: true);
                MethodInfo method = dalmeMexHelperType.GetMethod("GetDALMEMEXTicket");
                // Reading DalmemexUrl here may start its own network request to fetch the URL.
                object[] methodArgs = { ResourceID, DalmemexUrl };
                object dalmeMexHelper = Activator.CreateInstance(dalmeMexHelperType);
                ticket = method.Invoke(dalmeMexHelper, methodArgs) as string;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in getting DALMEMEXTicket: " + ex.Message);
            }

            return ticket;
        }

        private string GetDALMEMEXResourceId()
        {
            try
            {
                Trace.WriteLine("Retrieving DALMEMEX ResourceID..");
                string resourceId = string.Empty;
                // The query is appended directly, so the resource URL must not already carry one:
                // "…/livelink.exe" becomes "…/livelink.exe?func=otdsintegration.getresourceid".
                string url = m_ResourceUrl + "?func=otdsintegration.getresourceid";
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
                request.AuthenticationLevel = System.Net.Security.AuthenticationLevel.MutualAuthRequested;
                request.Credentials = CredentialCache.DefaultCredentials;
                // Any exception here, including a non-success status, is caught and yields an
                // empty ID.
                HttpWebResponse resp = (HttpWebResponse)request.GetResponse();
                // GetValues returns null when the header is absent, and the resource ID then stays
                // empty.
                var values = resp.Headers.GetValues("ResourceID");
                if (values != null && values.Length > 0)
                {
                    // Only the first value is used if the header repeats.
                    resourceId = values[0];
                    Trace.WriteLine("DALMEMEX ResourceID: " + resourceId);
                }

                resp.Close();
                return resourceId;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in getting DALMEMEX ResourceID: " + ex.Message);
            }

            return string.Empty;
        }

        private string GetDALMEMEXUrl()
        {
            // Guards against a network call when the resource ID lookup already failed.
            if (!IsSSOEnabled)
            {
                // If DALMEMEX integration is not enabled, no need to carry out the remaining codes.
                return string.Empty;
            }

            try
            {
                Trace.WriteLine("Retrieving DALMEMEX Url..");
                string url = string.Empty;
                string funcUrl = m_ResourceUrl + "?func=otdsintegration.getserverurl";
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(funcUrl);
                request.AuthenticationLevel = System.Net.Security.AuthenticationLevel.MutualAuthRequested;
                request.Credentials = CredentialCache.DefaultCredentials;
                HttpWebResponse resp = (HttpWebResponse)request.GetResponse();
                // As with the resource ID, a missing OTDSURL header leaves the URL empty.
                var values = resp.Headers.GetValues("OTDSURL");
                if (values != null && values.Length > 0)
                {
                    url = values[0];
                    Trace.WriteLine("DALMEMEX Url: " + url);
                }

                resp.Close();
                return url;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in getting DALMEMEX URL: " + ex.Message);
            }

            return string.Empty;
        }

        /// <summary>
        /// Works without an instance or resource ID, so it can be tried before SSO discovery. It
        /// sends no ticket, cache policy or keep-alive settings.
        /// </summary>
        public static string GetLLCookie(string serverUrl)
        {
            if (string.IsNullOrEmpty(serverUrl))
            {
                return string.Empty;
            }

            // Create sits outside the try, so a malformed serverUrl throws to the caller instead
            // of returning empty.
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(serverUrl);
            request.AuthenticationLevel = System.Net.Security.AuthenticationLevel.MutualAuthRequested;
            request.Credentials = CredentialCache.DefaultCredentials;
            request.CookieContainer = new CookieContainer();
            HttpWebResponse res = null;

            try
            {
                res = (HttpWebResponse)request.GetResponse();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "2.LOGSEV");
                Trace.WriteLine(ex.StackTrace, "2.LOGSEV");
            }

            if (res == null)
            {
                return string.Empty;
            }

            string cookie = string.Empty;
            foreach (Cookie c in res.Cookies)
            {
                if (c.Name.Equals("LLCookie", StringComparison.InvariantCultureIgnoreCase))
                {
                    cookie = c.Value;
                    break;
                }
            }

            // As in the ticket path, the body is traced when no LLCookie cookie was set.
            if (string.IsNullOrEmpty(cookie))
            {
                Trace.WriteLine("Unable to get LLCookie", "6.LOGSEV");
                Stream resStream = res.GetResponseStream();
                Encoding enc = Encoding.GetEncoding("utf-8");
                using (var sr = new StreamReader(resStream, enc))
                {
                    Trace.WriteLine(sr.ReadToEnd(), "6.LOGSEV");
                }
            }

            // Closing returns the connection. The using block above has already disposed the
            // stream when the body was logged.
            res.Close();
            return cookie;
        }
	}
}
