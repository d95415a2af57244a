/*
 * Wraps an ICustomLink, either built by LinkFactory from the configuration or passed in, and
 * forwards calls for application versions, storing and fetching applications, vendor search and
 * lookup tables. The version and application methods trace entry and exit and rewrap any failure
 * in a new Exception whose message starts with a resource text and whose inner exception is the
 * original. Argument checks run before the try block, so their ArgumentNullException reaches the
 * caller unwrapped. The search and lookup methods forward directly with no tracing or wrapping.
 */
using DrabeTix.Runtime.Base;
using DrabeTix.Runtime.Link.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace DrabeTix.Runtime.Link {

    public class ProjectLink {

        private ICustomLink customLink;
        private LinkConfiguration config;
        private Tracer trace = new Tracer(typeof(ProjectLink));

        public ProjectLink(LinkConfiguration config) {
            if (config == null) {
                throw new ArgumentNullException("config");
            }
            customLink = LinkFactory.CreateNewLink(config.CustomLinkConfiguration);
            this.config = config;
        }

        /// <summary>
        /// A non-null link is used as given; a null link falls back to the factory, as in the other
        /// constructor, which is why config is required either way.
        /// </summary>
        public ProjectLink(ICustomLink link, LinkConfiguration config) {
            if (config == null) {
                throw new ArgumentNullException("config");
            }
            if (link == null) {
                customLink = LinkFactory.CreateNewLink(config.CustomLinkConfiguration);
            }
            else {
                customLink = link;
            }
            this.config = config;
        }

        public ApplicationInfo[] GetApplicationVersions() {
            try {
                trace.Enter();
                ApplicationInfo[] appVersions = customLink.GetApplicationVersions();
                // Leave passes the array back as the return value; a null result from the custom
                // link makes Length throw inside the try, so it surfaces as the wrapped exception.
                return trace.Leave(appVersions, appVersions.Length);
            }
            catch (Exception e) {
                throw trace.Write(new Exception(Resources.UnableToGetApplicationVersions + " " + e.Message, e));
            }
        }

        /// <summary>
        /// A name that is null, empty or only whitespace is rejected; the name is trimmed before
        /// forwarding, so " Invoice " is stored as "Invoice". The label and doctypes are passed on
        /// unchecked.
        /// </summary>
        public void StoreApplication(string applicationName, string applicationLabel, string[] doctypes, Stream applicationData) {
            if (applicationName == null || applicationName.Trim().Length <= 0) {
                throw new ArgumentNullException("applicationName", Resources.ArgumentMustNotBeNullOrEmpty);
            }
            if (applicationData == null) {
                throw new ArgumentNullException("applicationData", Resources.ArgumentMustNotBeNullOrEmpty);
            }
            try {
                trace.Enter(applicationName);
                customLink.StoreApplication(applicationName.Trim(), applicationLabel, doctypes, applicationData);
                trace.Leave();
            }
            catch (Exception e) {
                throw trace.Write(new Exception(Resources.UnableToStoreApplication + " " + e.Message, e));
            }
        }

        public Stream FetchApplication(string applicationName, ApplicationType type) {
            if (applicationName == null || applicationName.Trim().Length <= 0) {
                throw new ArgumentNullException("applicationName", Resources.ArgumentMustNotBeNullOrEmpty);
            }
            try {
                trace.Enter(applicationName);
                return trace.Leave(customLink.FetchApplication(applicationName.Trim(), type));
            }
            catch (Exception e) {
                // The message shows the name as the caller gave it, before trimming.
                throw trace.Write(new Exception(Resources.UnableToFetchApplication + " " + e.Message + " " + Resources.ApplicationName + " = " + applicationName + ".", e));
            }
        }

        /// <summary>
        /// Unlike the overload above, the ID is checked for blank input but forwarded untrimmed.
        /// </summary>
        public CloudProfileData FetchApplication(string profileID) {
            if (profileID == null || profileID.Trim().Length <= 0) {
                throw new ArgumentNullException("applicationName", Resources.ArgumentMustNotBeNullOrEmpty);
            }
            try {
                trace.Enter(profileID);
                return trace.Leave(customLink.FetchApplication(profileID));
            }
            catch (Exception e) {
                throw trace.Write(new Exception(Resources.UnableToFetchApplication + " " + e.Message + " " + Resources.ApplicationName + " = " + profileID + ".", e));
            }
        }

        /// <summary>
        /// Query and vendors are passed by ref, so the custom link may replace either table; any
        /// exception it throws reaches the caller unchanged.
        /// </summary>
        public Boolean SearchVendor(Int32 maxHits, bool caseSensitive, out Int32 count, out Boolean complete, ref DataTable query, ref DataTable vendors) {
            return customLink.VendorSearch(maxHits, caseSensitive, out count, out complete, ref query, ref vendors);
        }

        public Boolean GetLookupTable(string lookupId, Int32 maxhits, bool caseSensitive, out Int32 count, out Boolean complete, ref DataTable query, ref DataTable hitparade, int regid, string lookupfield, Dictionary<string, string> valfields) {
            return customLink.GetLookupTable(lookupId, maxhits, caseSensitive, out count, out complete, ref query, ref hitparade, regid, lookupfield, valfields);
        }

        /// <summary>
        /// Gives callers direct access to the underlying link, bypassing the tracing and exception
        /// wrapping above.
        /// </summary>
        public ICustomLink CustomLink {
            get { return customLink; }
        }

    }
}
