/*
 * Adapts a validation-cloud activity and its provider to IDataContext. Save, Cancel and Reject
 * each pass the activity to the provider's SapConnectorValidation, and call PoolDone on the
 * provider only when that call succeeds. The constructor casts the activity to
 * IValidationCloudActivity, so any other activity type throws InvalidCastException. Save, Cancel
 * and Reject also cast the provider to SapCloudDataProvider. Extraction results are read from an
 * XML file that sits beside the source URL.
 */
using System;
using System.Reflection;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using System.Data;
using System.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Link;
using System.IO;


namespace Lorvidex.Data
{
	class SapErrorCode
	{
        internal const string ERR_IMAGE = "003";
		internal const string ERR_LICENSE = "004";
		internal const string ERR_ARCHIVE = "005";
		internal const string ERR_OTHER = "006";
		internal const string ERR_DELETE = "007";
		internal const string ERR_RESCAN = "008";
        internal const string ERR_REJECT = "009";
	}

	public class SapCloudDataContext : IDataContext
	{
		protected IDataProvider provider;
		protected IValidationCloudActivity activity;
        protected DataSchema schema;
        /// <summary>
        /// Captured once at construction; the DataPool getter falls back to the activity's pool
        /// when this is null.
        /// </summary>
        private readonly DataPool pool;

		protected static ITrace Trace;
        static SapCloudDataContext() 
        {
			// The tracer is resolved once, in the static constructor, and is shared by every
			// instance.
			Trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);
		}

		public SapCloudDataContext(IDataProvider provider, IActivity activity)
		{
			this.activity = (IValidationCloudActivity)activity;
            pool = activity.DataPool;
            this.provider = provider;
			Trace.WriteFine("DataContext created");
		}

        #region IDataContext Members

        /// <summary>
        /// Read from the current project on each access, not from the activity.
        /// </summary>
        DrabeTix.Runtime.Base.ApplicationType IDataContext.ApplicationType => DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ApplicationType;

        IDataProvider IDataContext.Provider => provider;

        DataPool IDataContext.DataPool
        {
            get 
			{
				Trace.WriteFine("Get data pool");
				if (pool != null)
				{
					return pool;
				}
                return activity.DataPool;
            }
        }

	    public DataTable CheckResult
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
                // The schema is regenerated from the current project on every get; nothing is
                // cached.
                return DalmeVia.Common.SchemaGenerator.GenerateXsd(DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project);
            }
        }
 
		XmlDocument IDataContext.GetExtractionResult(Source source)
		{
			Trace.WriteFine("Get extraction result2");
			if (source == null) return null;
			try
			{
				string tempfile = source.Url;
				// For example, a URL of "C:\scan\doc.tif" becomes "C:\scan\doc.xml".
				tempfile = Path.ChangeExtension(tempfile, "xml");
				Trace.WriteFine("Filename: " + tempfile);
				XmlDocument result = new XmlDocument();
				result.Load(tempfile);
				return result;
			}
			catch (Exception ex)
			{
				// Any load failure, such as a missing file or malformed XML, is traced and
				// returned as null, as is a null source.
				Trace.WriteError(ex);
				return null;
			}
		}

		public bool Save(int status, DataTable checkresults, int CheckBeforeSubmit)
		{
			Trace.WriteFine("Process 'Save'");
			SapCloudDataProvider prov = (SapCloudDataProvider)provider;
			bool result = prov.SapConnectorValidation.Submit(activity, status, checkresults, CheckBeforeSubmit);
			// With status 4, a successful submit keeps the pool and regid. Any other status
			// releases the pool and clears the static regid, which all instances share.
			if (result && status!=4)
			{
				prov.PoolDone();
				SapConnectorValidation.regid = string.Empty;
			}
			return result;
		}

        bool IDataContext.CanSave => true;

        bool IDataContext.Save()
        {
			Trace.WriteFine("Process 'Save'");
			SapCloudDataProvider prov = (SapCloudDataProvider)provider;
            // Submits status 0 with no check results and leaves regid unchanged.
            bool result = prov.SapConnectorValidation.Submit(activity, 0, null, 0);
            if (result) prov.PoolDone();
            return result;
        }

        bool IDataContext.CanClose => true;

        void IDataContext.Close()
        {
            // Close only traces and releases nothing.
            Trace.WriteFine("Close");
        }

        bool IDataContext.CanSaveAs => false;

        void IDataContext.SaveAs() { }

        bool IDataContext.CanCancel => true;

        bool IDataContext.Cancel()
        {
            Trace.WriteFine("Process 'Cancel'");
			SapCloudDataProvider prov = (SapCloudDataProvider)provider;
			bool result = prov.SapConnectorValidation.Cancel(activity);
			if (result) prov.PoolDone();
			return result;
        }

        bool IDataContext.CanReload => false;

        void IDataContext.Reload() { }

        bool IDataContext.CanReject => true;

        bool IDataContext.Reject(string message, int code)
        {
            Trace.WriteFine("Process 'Reject'");
            SapCloudDataProvider prov = (SapCloudDataProvider)provider;
            bool result = prov.SapConnectorValidation.Reject(activity, message, code);
            // The pool is released only when the reject succeeds.
            if (result) prov.PoolDone();
            return result;
        }

		/// <summary>
		/// Returns the same provider object that IDataContext.Provider returns.
		/// </summary>
		public IDataProvider CloudProvider => provider;

		#endregion
	}
}
