/*
 * Adapts a validation activity on a SAP flow to the data context contract. The pool comes from the
 * activity, and the schema comes from the project's stored files, with the data input file on disk
 * as a fallback. Save, Cancel and Reject pass the activity to the provider's SAP connector
 * validation and call PoolDone only when that call succeeds. These three methods cast the provider
 * to SapFlowDataProvider and throw if it is another type.
 */
namespace Lorvidex.Data
{
	using System;
	using System.Globalization;
	using System.IO;
	using System.Linq.Expressions;
	using System.Reflection;
	using System.Windows.Forms;
	using System.Xml;

	using Lorvidex;
	using Lorvidex.Data.Properties;
	using DrabeTix.Data.Xml;
	using DrabeTix.Data.Xml.Schema;
	using DrabeTix.Diagnostics.Tracing;
	using DrabeTix.Runtime.Base;
	using DrabeTix.Runtime.Link;
	using DrabeTix.Runtime.Link.Connectors;
	using DrabeTix.Runtime.Link.Connectors.SAP;
	using DalmeVia.Common;

	public class SapFlowDataContext : IDataContext
	{
		protected IDataProvider provider;
		protected IValidationActivity activity;
		protected DataSchema schema;

		private readonly DataPool pool;

		static protected ITrace Trace;

		static SapFlowDataContext()
		{
			Trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);
		}

		#region Constructor

		public SapFlowDataContext(IDataProvider provider, IValidationActivity activity)
		{
			this.activity = activity;
			this.pool = activity.DataPool;
			this.provider = provider;
			Trace.WriteFine("DataContext created");
		}

		#endregion

		#region IDataContext members

		ApplicationType IDataContext.ApplicationType
		{
			get
			{
				return ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ApplicationType;
			}
		}

		IDataProvider IDataContext.Provider
		{
			get
			{
				return provider;
			}
		}

		DataPool IDataContext.DataPool
		{
			get 
			{
				Trace.WriteFine("Get data pool");
				// The field is captured from the activity at construction, and the activity's
				// current pool is used if that was null.
				if(this.pool != null)
				{
					return pool;
				}
				else
				{
					return activity.DataPool;
				}
			}
		}

		DataSchema IDataContext.DataSchema
		{
			get
			{
				Trace.WriteFine("Get schema");
				schema = new DataSchema();

				// The project file table is keyed by the lower-cased file name, so
				// "C:\Proj\Input.XSD" is looked up as "input.xsd", with casing fixed by the en-US
				// culture.
				string file = Path.GetFileName(ProjectManager.Instance.CurrentProject.DataInputFile.ToLower(CultureInfo.GetCultureInfo("en-US")));
				if (ProjectManager.Instance.CurrentProject.Project.Descriptor.ProjectFiles.ContainsKey(file))
				{
					MemoryStream stream = new MemoryStream();
					StreamWriter writer = new StreamWriter(stream);
					writer.Write(ProjectManager.Instance.CurrentProject.Project.Descriptor.ProjectFiles[file]);
					// The writer is flushed and the stream rewound to position 0 so that the
					// schema loader reads the content from its start.
					writer.Flush();
					stream.Position = 0;

					schema.Load(stream);
				}
				else
				{
					schema.Load(ProjectManager.Instance.CurrentProject.DataInputFile);
				}
				
				return schema;
			}
		}

		/// <summary>
		/// Unlike the DSP context, the XML is always loaded from the file next to the source, and
		/// any load error is traced before null is returned.
		/// </summary>
		XmlDocument IDataContext.GetExtractionResult(Source source)
		{
			Trace.WriteFine("Get extraction result3");
			if (source == null)
			{
				return null;
			}

			try
			{
				string fileName = source.Url;

				fileName = Path.ChangeExtension(fileName, "xml");
				Trace.WriteFine("Filename: " + fileName);
				XmlDocument doc = new XmlDocument();
				doc.Load(fileName);

				return doc;
			}
			catch(Exception ex)
			{
				Trace.WriteError(ex);
				return null;
			}
		}

		bool IDataContext.CanSave
		{
			get { return true; }
		}
		
		bool IDataContext.Save()
		{
			Trace.WriteFine("Process 'Save'");

			SapFlowDataProvider prov = (SapFlowDataProvider)provider;
            // Training markers are set before the submit, but DSP training and the application
            // type update run only after a successful submit.
            prov.SetTrainingMarkers(activity.DataPool);
			bool result = prov.SapConnectorValidation.Submit(activity);
			if (result)
			{
                prov.CallDspForTraining(activity.DataPool);
				((SapFlowDataProvider)provider).SapConnectorValidation.SetApplicationType(
				ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy is DalmeVia.Common.BobApplicationBase);
				prov.PoolDone();
			}
			return result;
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

			SapFlowDataProvider prov = (SapFlowDataProvider)provider;
			bool result = prov.SapConnectorValidation.Cancel(activity);
			if (result)
			{
				prov.PoolDone();
			}
			return result;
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

			SapFlowDataProvider prov = (SapFlowDataProvider)provider;
			bool result = prov.SapConnectorValidation.Reject(activity, message, code);
			if (result)
			{
				prov.PoolDone();
			}
			return result;
		}
		#endregion
	}
}
