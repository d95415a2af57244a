/*
 * Gets an access ticket for one resource from a Dalmemex server through DalmemexRichClient, after
 * LoginCurrentUser succeeds. It returns an empty string when the URL or resource ID is missing or
 * the login fails. Client exceptions are traced at severity 2 and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Dalmemex.Client.CSharp;

namespace Nordaza.Scan.Extension.Livelink
{
    public class DALMEMEXHelper
    {
        /// <summary>
        /// Get a Ticket for a Livelink Resource
        /// </summary>
        /// <param name="resourceID"></param>
        /// <param name="dalmemexUrl"></param>
        /// <returns></returns>
        public string GetDALMEMEXTicket(string resourceID, string dalmemexUrl)
        {
            try
            {
                if (string.IsNullOrEmpty(dalmemexUrl) || string.IsNullOrEmpty(resourceID))
                {
                    Trace.WriteLine("Unable to RequestDALMEMEXTicket: DALMEMEX URL or RESOURCEID not set");
                    return string.Empty;
                }

                var dalmemexClient = new DalmemexRichClient(dalmemexUrl);

                if (dalmemexClient.LoginCurrentUser())
                {
                    Trace.WriteLine("After DalmemexRichClient.LoginCurrentUser()", "6.LOGSEV");
                    var response = new Dictionary<string, string>();
                    var authenticator = new DalmemexAuthenticator();

                    // The authenticator and the response dictionary are passed by ref, but
                    // whatever the call writes into them is discarded; only the returned ticket
                    // string reaches the caller.
                    return dalmemexClient.RequestTicketForResource(resourceID, ref authenticator, ref response);          
                }
            }
            catch(DalmemexException dalmemexException)
            {
                Trace.WriteLine("DalmemexException " + dalmemexException.Message, "2.LOGSEV");
                throw;
            }
            catch (Exception exc)
            {
                Trace.WriteLine("Failed to get DALMEMEX Ticket: " + exc.Message, "2.LOGSEV");
                throw;
            }
            // Reached only when LoginCurrentUser returns false.
            return string.Empty;                     
        }
    }
}
