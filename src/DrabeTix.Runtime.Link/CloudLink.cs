/*
 * Passes profile-based activity, lookup, image and full-text, keep-alive and version requests to a
 * custom link that LinkFactory builds from the configuration. Traced calls record their entry and
 * their result. Most failures are rethrown as a new exception that starts with a localized text
 * and keeps the original as the inner exception. The keep-alive calls only write their failures to
 * the trace.
 */
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Base;
using System;
using System.Collections.Generic;
using System.Data;

namespace DrabeTix.Runtime.Link
{
    public class CloudLink
    {
        private ICustomLink customLink = null;
        private LinkConfiguration config;
        private Tracer trace = new Tracer(typeof(CloudLink));

        public CloudLink(LinkConfiguration config)
        {
            if (config == null)
                throw new ArgumentNullException("config");

            // The custom link is built once here from the nested custom configuration, and every
            // member afterwards calls through it.
            this.customLink = LinkFactory.CreateNewLink(config.CustomLinkConfiguration);
            this.config = config;
        }

        public bool GetLookupTable(
            string lookupId, int maxhits, bool caseSensitive, out int count,
            out bool complete, ref DataTable query, ref DataTable hitparade,
            int regid, string lookupfield, Dictionary<string, string> valfields)
        {
            return customLink.GetLookupTable(lookupId, maxhits, caseSensitive,
            out count, out complete, ref query, ref hitparade, regid, lookupfield, valfields);
        }

        public int GetActivitiesCount(string profileId)
        {
            return customLink.GetActivitiesCount(profileId);
        }

        public IValidationCloudActivity[] GetActivities(string profileId)
        {
            
            try
            {
                // Leave hands back the array it is given and adds the activity count to the trace.
                trace.Enter((object)profileId);
                IValidationCloudActivity[] array = GetActivitiesImpl(profileId);
                return this.trace.Leave<IValidationCloudActivity[]>(array, (object)("CountActivities=" + array.Length.ToString()));
            }
            catch (SAPReturnException ex)
            {
                // This catch comes before the general one so that this exception type keeps its
                // type when it is rewrapped; the profile ID goes on its own line of the message.
                throw this.trace.Write<SAPReturnException>(new SAPReturnException(Properties.Resources.UnableToGetDocumentsForValidation + " " + ((Exception)ex).Message + "\n Profile ID = " + profileId, (Exception)ex));
            }
            catch (Exception ex)
            {
                throw this.trace.Write<Exception>(new Exception(Properties.Resources.UnableToGetDocumentsForValidation + " " + ex.Message + "\n Profile ID = " + profileId, ex));
            }
        }


        private IValidationCloudActivity[] GetActivitiesImpl(string profileId)
        {
            // A result that is not an ICloudLinkActivity throws InvalidCastException here, and
            // GetActivities wraps it.
            ICloudLinkActivity myactivities = (ICloudLinkActivity)customLink.GetActivities(profileId);

            List<IValidationCloudActivity> myitemss = new List<IValidationCloudActivity>();
            // An empty result table gives an empty array. Otherwise the whole result becomes one
            // Activity, so a result with 5 rows still gives an array of length 1.
            if (myactivities.Result.Rows.Count > 0)
            {
                myitemss.Add(new Activity(myactivities as ICustomActivity));
                myitemss[0].regid = myactivities.regid;
                myitemss[0].CheckAvailable = myactivities.CheckAvailable;
            }
            return myitemss.ToArray();

        }

        public ApplicationInfo[] GetApplicationVersions()
        {
            try
            {
                this.trace.Enter();
                ApplicationInfo[] applicationVersions = this.customLink.GetApplicationVersions();
                return this.trace.Leave<ApplicationInfo[]>(applicationVersions, (object)(applicationVersions.Length));
            }
            catch (Exception ex)
            {
                throw this.trace.Write<Exception>(new Exception(Properties.Resources.UnableToGetApplicationVersions + " " + ex.Message, ex));
            }
        }

        public LinkConfiguration LinkConfiguration
        {
            get
            {
                return this.config;
            }
        }

        public bool AdHocInstalled
        {
            get
            {
                return this.customLink.AdHocInstalled;
            }
        }
        public System.Data.DataSet GetImagesOrFullText(string regId, bool getImage, bool getFulltext, int piPage
            , int piOffset)
        {
            try
            {
                return this.customLink.GetImagesOrFullText(regId, getImage, getFulltext, piPage, piOffset);
            }
            catch (Exception ex)
            {
                // The CustomActivity resource text is put in front of the original message.
                throw trace.Write(new Exception(Properties.Resources.CustomActivity + " " + ex.Message, ex));
            }
        }

        public void SetDocumentAlive(string regId , string timeout)
        {
            try
            {
                customLink.KeepDocumetAlive(regId, timeout);
            }
            catch (Exception ex)
            {
                // The failure is traced and then dropped, so callers never see a keep-alive error.
                trace.Write(new Exception(Properties.Resources.CustomActivity + " " + ex.Message, ex));
            }
        }
        public bool CheckDocumentAliveApi()
        {
            try
            {
                return customLink.CheckDocumentAliveApi();
            }
            catch (Exception ex)
            {
                trace.Write(new Exception(Properties.Resources.CustomActivity + " " + ex.Message, ex));
                // If the check itself throws, the method reports true, the same answer a
                // successful positive check gives.
                return true;
            }
        }
    }
}
