/*
 * Data context for ad hoc validation. It reads its pool from a validation cloud activity and sends
 * finishing actions to the SapConnectorValidation of its SapAdHocDataProvider. Save, Cancel and
 * Reject each submit through that connector and, only when it reports success, release the pool
 * with PoolDone and reset the displayed project name; the status-bearing Save clears the static
 * regid instead of resetting the name. Reload and SaveAs are not offered.
 */
using System;
using System.Xml;
using DrabeTix.Data.Xml;
using Lorvidex.Services;
using DrabeTix.Runtime.Base;
using DrabeTix.Data.Xml.Schema;
using System.Windows.Forms;
using System.Timers;
using DrabeTix.Runtime.Link;
using System.Reflection;
using DrabeTix.Diagnostics.Tracing;
using System.IO;
using DrabeTix.Runtime.Link.Connectors.SAP;
using DalmeVia.Common;

namespace Lorvidex.Data
{
    public class SapAdHocDataContext : IDataContext
    {
        protected IDataProvider provider;
        protected IValidationCloudActivity activity;
        protected DataSchema schema;
        protected static ITrace Trace;

        readonly DataPool pool;


        static SapAdHocDataContext()
        {
            Trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);
        }

        /// <summary>
        /// The activity must implement IValidationCloudActivity or the cast throws; the pool is
        /// read once, here.
        /// </summary>
        public SapAdHocDataContext(IDataProvider provider, IActivity activity)
        {
            this.activity = (IValidationCloudActivity)activity;
            pool = activity.DataPool;
            this.provider = provider;
            Trace.WriteFine("DataContext created");
        }

        ApplicationType IDataContext.ApplicationType
        {
            get { return ApplicationType.adhoc; }
        }

        IDataProvider IDataContext.Provider
        {
            get { return provider; }
        }

        DataPool IDataContext.DataPool
        {
            get
            {
                Trace.WriteFine("Get data pool");
                // Falls back to the activity's current pool when none was available at
                // construction.
                return pool != null ? pool : activity.DataPool;
            }
        }

        public System.Data.DataTable CheckResult
        {
            get
            {
                return activity.CheckResult;
            }
        }

        DataSchema IDataContext.DataSchema
        {
            get
            {
                Trace.WriteFine("Get schema");
                // Builds a schema from the current project on every read instead of loading it
                // from a file.
                return SchemaGenerator.GenerateXsd(ProjectManager.Instance.CurrentProject.Project);
            }
        }

        XmlDocument IDataContext.GetExtractionResult(Source source)
        {
            Trace.WriteFine("Get extraction result1");
            if (source == null)
            {
                return null;
            }
            try
            {
                string fileNamePath = source.Url;
                // Path.ChangeExtension adds the dot, so "a/doc.tif" becomes "a/doc.xml"; a missing
                // file shows up as a load exception, which is traced and turned into null.
                string exportPath = Path.ChangeExtension(fileNamePath, "xml");
                Trace.WriteFine("Filename: " + exportPath);
                XmlDocument doc = new XmlDocument();
                doc.Load(exportPath);
                return doc;
            }
            catch (System.Exception exc)
            {
                Trace.WriteError(exc);
                return null;
            }
        }

        /// <summary>
        /// The as-cast yields null for any other provider type, and the call then throws.
        /// </summary>
        public void PoolDone()
        {
            (provider as SapAdHocDataProvider).PoolDone();
        }

        /// <summary>
        /// Passes a status, check results and a checkBeforeSubmit flag through to the connector. On
        /// success it releases the pool and clears the static regid, but leaves the project name as
        /// it is.
        /// </summary>
        public bool Save(int status, System.Data.DataTable checkresults, int checkBeforeSubmit)
        {
            Trace.WriteFine("Process 'Save'");

            SapAdHocDataProvider prov = (SapAdHocDataProvider)provider;
            bool didSubmit = prov.SapConnectorValidation.Submit(activity, status, checkresults, checkBeforeSubmit);
            if (didSubmit)
            {
                prov.PoolDone();
                SapConnectorValidation.regid = string.Empty;
            }
            return didSubmit;
        }

        bool IDataContext.CanSave
        {
            get { return true; }
        }

        bool IDataContext.Save()
        {
            Trace.WriteFine("Process 'Save'");

            SapAdHocDataProvider prov = (SapAdHocDataProvider)provider;
            // A plain save submits with status 0, no check results and flag 0.
            bool didSubmit = prov.SapConnectorValidation.Submit(activity, 0, null, 0);
            if(didSubmit)
            {
                prov.PoolDone();
                ResetProjectName();
            }
            return didSubmit;
        }

        bool IDataContext.CanClose
        {
            get { return true; }
        }

        void IDataContext.Close()
        {
            Trace.WriteFine("Close");
        }

        bool IDataContext.CanSaveAs
        {
            get { return false; }
        }

        void IDataContext.SaveAs()
        {
        }

        bool IDataContext.CanCancel
        {
            get { return true; }
        }

        bool IDataContext.Cancel()
        {
            Trace.WriteFine("Process 'Cancel'");

            SapAdHocDataProvider prov = (SapAdHocDataProvider)provider;

            bool didSubmit = prov.SapConnectorValidation.Cancel(activity);
            if (didSubmit)
            {
                prov.PoolDone();
                ResetProjectName();
            }
            return didSubmit;
        }

        bool IDataContext.CanReload
        {
            get { return false; }
        }

        void IDataContext.Reload()
        {
        }

        bool IDataContext.CanReject
        {
            get { return true; }
        }

        bool IDataContext.Reject(string message, int code)
        {
            Trace.WriteFine("Process 'Reject'");

            SapAdHocDataProvider prov = (SapAdHocDataProvider)provider;

            bool didSubmit = prov.SapConnectorValidation.Reject(activity, message, code);
            if (didSubmit)
            {
                prov.PoolDone();
                ResetProjectName();
            }
            return didSubmit;
        }

        /// <summary>
        /// Sets the fixed "Workplace Validation" name on the current project and copies it to
        /// metaService when one is set; provider must be a FlowDataProvider or the cast throws.
        /// </summary>
        private void ResetProjectName()
        {
            ProjectManager.Instance.CurrentProject.Name = "Workplace Validation";
            if (((FlowDataProvider)provider).metaService != null)
            {
                ((FlowDataProvider)provider).metaService.ApplicationName = ProjectManager.Instance.CurrentProject.Name;
            }
        }
    }
}
