/*
 * Passes validation and training requests by document type to a custom link that LinkFactory
 * builds from the configuration. These include vendor and lookup searches, activity counts and
 * lists, training documents, returned training data and application versions. The activity calls
 * wrap each custom activity in an Activity. Their failures are traced and rethrown with the
 * document types and the maximum count in the message.
 */
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Base;
using System;
using System.Collections.Generic;
using System.Data;

namespace DrabeTix.Runtime.Link
{
    public class ValidationLink
    {
        private ICustomLink customLink = null;
        private LinkConfiguration config;
        private Tracer trace = new Tracer(typeof(ValidationLink));

        public ValidationLink(LinkConfiguration config)
        {
            if (config == null)
                throw new ArgumentNullException("config");

            // The custom link is built once here, and every member afterwards calls through it.
            this.customLink = LinkFactory.CreateNewLink(config.CustomLinkConfiguration);
            this.config = config;
        }

        public bool SearchVendor(int maxHits, bool caseSensitive, out int count, out bool complete, ref DataTable query, ref DataTable vendors)
        {
            // The query and vendors tables are passed by reference, so the link may replace them
            // as well as fill them.
            return customLink.VendorSearch(maxHits, caseSensitive, out count, out complete, ref query, ref vendors);
        }


        public bool GetLookupTable(
            string lookupId, int maxhits, bool caseSensitive, out int count,
            out bool complete, ref DataTable query, ref DataTable hitparade,
            int regid, string lookupfield, Dictionary<string, string> valfields)
        {
            return customLink.GetLookupTable(lookupId, maxhits, caseSensitive,
            out count, out complete, ref query, ref hitparade, regid, lookupfield, valfields);
        }

        public int GetActivitiesCount(string[] documentTypes)
        {
            return customLink.GetActivitiesCount(documentTypes);
        }

        public IValidationActivity[] GetActivities(string[] documentTypes, int maxCount)
        {
            // This check sits outside the try, so a null argument throws its own message
            // unwrapped, and the joined types in the catch can never be null.
            if (documentTypes == null)
                throw new Exception(Properties.Resources.ArgumentDocumentTypesMustNotBeNull);

            try
            {
                trace.Enter((object)string.Join(";", documentTypes), (object)maxCount);
                IValidationActivity[] array = GetActivitiesImpl(documentTypes, maxCount);
                return trace.Leave<IValidationActivity[]>((IValidationActivity[])array, (object)("CountActivities=" + array.Length.ToString()));
            }
            catch (Exception ex)
            {
                throw trace.Write<Exception>(new Exception(Properties.Resources.UnableToGetDocumentsForValidation + " " + ex.Message + " " + Properties.Resources.DocumentTypes + " = " + string.Join(";", documentTypes) + ". " + Properties.Resources.MaxCount + " = " + maxCount.ToString() + ".", ex));
            }
        }


        private IValidationActivity[] GetActivitiesImpl(string[] documentTypes, int maxCount)
        {
            // Activities are requested under the Validation activity name; the link decides how
            // maxCount limits the result.
            ICustomActivity[] customActivities = customLink.GetActivities(ActivityName.Validation, documentTypes, maxCount);

            List<IValidationActivity> myitemss = new List<IValidationActivity>();
            foreach (var item in customActivities)
            {
                // Each custom activity becomes one Activity in the same order, so the array length
                // equals what the link returned.
                myitemss.Add(new Activity(item));
            }

            return myitemss.ToArray();

        }

        public IValidationActivity[] GetDocumentsForTrain(string[] documentTypes, int maxCount)
        {
            if (documentTypes == null)
                throw new Exception(Properties.Resources.ArgumentDocumentTypesMustNotBeNull);

            try
            {
                trace.Enter((object)string.Join(";", documentTypes), (object)maxCount);
                // Training documents come from GetLActivities rather than GetActivities and are
                // wrapped the same way.
                ICustomActivity[] lActivities = this.customLink.GetLActivities(documentTypes, maxCount);
                List<IValidationActivity> activities = new List<IValidationActivity>();
                foreach (ICustomActivity item in lActivities)
                {
                    activities.Add((IValidationActivity)new Activity(item));
                }
                IValidationActivity[] array = activities.ToArray();
                Tracer tracer = this.trace;
                IValidationActivity[] activityArray = array;
                object[] objArray = new object[1];
                int index = 0;
                // The traced count is taken from the link's array, which has the same length as
                // the returned array.
                int count = lActivities.Length;
                string str = "DocumentsForTrain=" + count.ToString();
                objArray[index] = (object)str;
                return tracer.Leave<IValidationActivity[]>(activityArray, objArray);
            }
            catch (Exception ex)
            {
                // The failure message uses the same resource text as GetActivities, followed by
                // the types and the count.
                throw this.trace.Write<Exception>(new Exception(Properties.Resources.UnableToGetDocumentsForValidation + " " + ex.Message + " " + Properties.Resources.DocumentTypes + " = " + string.Join(";", documentTypes) + ". " + Properties.Resources.MaxCount + " = " + maxCount.ToString() + ".", ex));
            }
        }

        public void ReturnTrainingData(string documentId, ResultField[] resultFields)
        {
            // Passed through without tracing or wrapping, so the link's exceptions reach the
            // caller unchanged.
            customLink.ReturnTrainingData(documentId, resultFields);
         
        }

        public ApplicationInfo[] GetApplicationVersions()
        {
            try
            {
                this.trace.Enter();
                ApplicationInfo[] applicationVersions = this.customLink.GetApplicationVersions();
                // The trace gets the number of versions returned.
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
    }
}
