/*
 * Provides the data context for one validation session on a DSP flow: it hands out the data pool,
 * a data schema and extraction results, and it runs the save, cancel and reject steps. Saving
 * happens in a fixed order. It first optionally normalises a copy of the pool with the BOB field
 * rules and checks the SAP export data on that copy. It then writes the pool back to its source
 * file, sends learning feedback for a BCC application, and runs the DSP training export. Every
 * exit path through Save, Cancel or Reject finishes by calling PoolDone on the provider.
 */
namespace Lorvidex.Data
{	
	using System;
	using System.Globalization;
	using System.IO;
	using System.Reflection;
	using System.Windows.Forms;
	using System.Xml;

	using Lorvidex;
	using Lorvidex.Data.Properties;

	using DrabeTix.Data.Xml;
	using DrabeTix.Data.Xml.Schema;
	using DrabeTix.Diagnostics.Tracing;
	using DrabeTix.Runtime;
	using DrabeTix.Runtime.Base;
	using DrabeTix.Runtime.Link;
	using DrabeTix.Runtime.Link.Connectors.SAP;


	using DalmeVia.Common;
	using InvoiceCENTER.Data;
	using static InvoiceCENTER.Data.IcExportHelpers;

	public class DspFlowDataContext : IDataContext
	{
		/// <summary>
		/// Because of the "as" cast in the constructor, this is null when the supplied provider is
		/// not a DspFlowDataProvider, and Save, Cancel and Reject all dereference it.
		/// </summary>
		protected DspFlowDataProvider provider;
		protected DataSchema schema;

		private DataPool pool;

		static protected ITrace Trace;

		static DspFlowDataContext()
		{
			Trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);
		}

		#region Constructor

		public DspFlowDataContext(IDataProvider provider, DataPool pool)
		{
			this.pool = pool;
			this.provider = provider as DspFlowDataProvider;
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


		/// <summary>
		/// A new schema is built and loaded from the project's data input file on every read,
		/// replacing the one kept in the field.
		/// </summary>
		DataSchema IDataContext.DataSchema
		{
			get
			{
				schema = new DataSchema();
				schema.Load(ProjectManager.Instance.CurrentProject.DataInputFile);
				return schema;
			}
		}

		DataPool IDataContext.DataPool
		{
			get 
			{
				if (this.pool != null)
				{
					return pool;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// When the image source has a full-text variant, the XML is read from that instance's
		/// bytes. Otherwise it comes from a file next to the image with the same name, so
		/// "scan.tif" becomes "scan.xml". Any failure, including a source that is not an
		/// ImageSource, returns null.
		/// </summary>
		XmlDocument IDataContext.GetExtractionResult(Source source)
		{
			if (source == null)
			{
				return null;
			}

			try
			{
				XmlDocument doc = new XmlDocument();
				SourceInstance instance =((ImageSource)source).SelectInstance(SourceInstance.DefaultVariantName_FullText);
				if (instance == null)
				{
					string fileName = source.Url;
					fileName = Path.ChangeExtension(fileName, "xml");

					doc.Load(fileName);
				}
				else
				{
					MemoryStream stream = new MemoryStream(instance.ReadBytes());
					doc.Load(stream);
				}

				return doc;
			}
			catch (Exception)
			{
				// no full text ouput found, but we don't need to care - this behaviour is wanted
				return null;
			}
		}

		bool IDataContext.CanSave
		{
			get { return true; }
		}
		
		bool IDataContext.Save()
		{
			DataPool resultPool = this.pool;

			// Records whether the BOB strategy is active, so the SAP connector can be told the
			// application type after the export.
			bool isBOB = false;
			if (ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy is DalmeVia.Common.BobApplicationBase)
			{
				isBOB = true;
				DalmeVia.Common.NormFieldManager normFieldManager = new DalmeVia.Common.NormFieldManager();

				// Only the first output channel supplies the norm field components and the data
				// source fields.
				var outputChannel = ProjectManager.Instance.CurrentProject.Project.OutputChannels[0];
				normFieldManager.Init(outputChannel.NormFieldComponents);

				// Registers norm components from every top-level field and from each template
				// field inside groups, so the transformer can resolve rules at either level.
				foreach (DataSourceField input in outputChannel.DataSource.GetFields())
				{
					normFieldManager.Init(input.NormFieldComponents);
					var g = input as DataSourceGroup;
					if (g != null)
					{
						foreach (DataSourceField template_field in g.Fields)
							normFieldManager.Init(template_field.NormFieldComponents);
					}
				}

				DalmeVia.Common.BobFieldRuleTransform fieldRuleTransformer =
					new DalmeVia.Common.BobFieldRuleTransform(normFieldManager, outputChannel.Strategy.Cultures, (CultureInfo)null);

				// The transform runs on a clone of the pool's XML, so the normalised values feed
				// only the SAP check below while the original pool is saved unchanged.
				resultPool = new DataPool((XmlDocument)pool.XmlDocument.Clone());
				fieldRuleTransformer.Transform(resultPool.RootNode.Documents[0], DalmeVia.Common.NormActionPoint.PreInvoiceNorm);
			}

			// The SAP field result starts as SES_None with empty texts, and createSAPFieldResult
			// fills it from the pool it is given.
			var sapFieldsResult = new IcExportHelpersSAPObject(SAPExportStatus.SES_None, "", "");

			{
				Trace.WriteInfo("No export, because we are in DesignMode, but checking export data.");
				var icExportHelpers = new IcExportHelpers(Path.GetDirectoryName(ProjectManager.Instance.CurrentProject.Project.Descriptor.RecognitionSitemapFileName));
				icExportHelpers.createSAPFieldResult(resultPool, string.Empty, true, sapFieldsResult);
				Trace.WriteFine("End processing: transform");
			}

			// FileMode.Create truncates the existing file. The write happens only when the
			// SourceFile annotation names a file that already exists.
			Annotation sourcefile = pool.RootNode.Annotations["SourceFile"];
			if (sourcefile != null && File.Exists(sourcefile.Value))
			{
				using (var stream = new FileStream(sourcefile.Value, FileMode.Create))
				{
					pool.Save(stream);
				}
			}

			var application = ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy as DalmeVia.Common.BCCApplication;
			if (application != null)
			{
				var connectionString = ProjectManager.Instance.DatabaseConnection.SqlConnection;
				// Derives the slot from the descriptor id by removing every "JobClass" substring,
				// so "JobClass12" becomes "12".
				var slotNumber = ProjectManager.Instance.CurrentProject.Project.Descriptor.Id.Replace("JobClass", "");
				application.InitializeFromProject(ProjectManager.Instance.CurrentProject.Project);

				this.SendFeedback(application, slotNumber, pool);
			}

			// Runs after the source file and the feedback are written, so DSP training sees the
			// saved pool.
			this.DspExport();

			if (provider.SapConnectorValidation != null)
			{
				provider.SapConnectorValidation.SetApplicationType(isBOB);
			}

			// Releases the pool as the last step, after which Save always reports success.
			provider.PoolDone();

			return true;
		}

		/// <summary>
		/// Learning feedback depends on the first document's "__FBID" field, and documents without
		/// it are skipped. The validated results are serialised, learned into a local repository
		/// for this slot and id, and the temporary entries for that id are then deleted.
		/// </summary>
		private void SendFeedback(BCCApplication application, string slotNumber, DataPool data)
		{
			var document = data.RootNode.Documents[0];
			if (document.Fields["__FBID"] == null)
			{
				return;
			}

			var fbid = document.Fields["__FBID"].Value;

			var bobResults = new Bob.BobCloudResult(application.ConvertToBobResults(document), "ValidationResult");
			var xmlString = IXRARIX.Base.BaseHelper.Serialize(bobResults, true).InnerXml;

			var dre_sys = new ContSelfAdapt.ZENRATOR_ExportData_CSV();
			dre_sys.Load(document, xmlString);

			var reader = new ContSelfAdapt.ZENRATOR_ExportData_CSV_Reader(dre_sys.ExportDataCSV);

			var repository = Repository.RepoFactory.CreateLocalRepo(ProjectManager.Instance.DatabaseConnection.SqlConnection);
			application.Learn(repository, slotNumber, fbid, null, bobResults);
			repository.DeleteTemp(fbid, slotNumber, null);
		}

		private Guid getGuidProperty(object appl, string propertyName)
		{
			return (Guid)appl.GetType().GetProperty(propertyName).GetValue(appl, null);
		}

		/// <summary>
		/// The training markers must be set on the pool before the DSP is called for training.
		/// </summary>
		private void DspExport()
		{
			var provider = (DspFlowDataProvider)this.provider;

			provider.SetTrainingMarkers(this.pool);
            provider.CallDspForTraining(this.pool);
		}

		bool IDataContext.CanClose
		{
			get { return true; }
		}

		void IDataContext.Close()
		{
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

		/// <summary>
		/// Cancel and Reject only release the pool and return true, and Reject does this even
		/// though CanReject reports false.
		/// </summary>
		bool IDataContext.Cancel()
		{
			provider.PoolDone();
			return true;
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
			get { return false; }
		}

		bool IDataContext.Reject(string message, int code)
		{
			provider.PoolDone();
			return true;
		}
		#endregion
	}
}
