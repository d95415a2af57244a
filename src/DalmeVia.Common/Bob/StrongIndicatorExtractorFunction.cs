/*
 * Runs a strong-indicator extraction over a document's plain text and returns the extractor output
 * as an XML string. The constructors that take a name or field data call Init, which creates the
 * operator that holds the profile model and registers it with the base. GetProfileModel and
 * SetProfileModel read and write the model through that operator. WorkDocument deserializes the
 * stored model into an extractor setup and turns the DocTypes dictionary into doctype hints. It
 * then runs the extractor on the document text and wraps the serialized output in a
 * BobStringResult. The matching parameter class sits at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeTix.Diagnostics.Tracing;
using ProjectBaseIEE;
using DalmeVia.Common;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;
using ContSelfAdapt;

namespace Bob
{
	[Serializable]
	public class StrongIndicatorExtractorFunction : BobFunction
	{
		private static readonly DrabeTix.Diagnostics.Tracing.ITrace trace = DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer(typeof(StrongIndicatorExtractorFunction));
		/// <summary>
		/// Created by Init and registered with the base; it holds the model that GetProfileModel
		/// returns and SetProfileModel replaces.
		/// </summary>
		private ZENRATOR_IFKS_SE_Op operatorHandle;
		/// <summary>
		/// Rebuilt from docTypes on each WorkDocument call, then passed to the extractor with the
		/// text.
		/// </summary>
		private IntelligentFiling.KnowledgeService.DoctypeInfo[] doctypes;
		public int ApplicationCode;
		[XmlIgnore]
		public Dictionary<string, int> DocTypes
		{
			get { return docTypes; }
			set { docTypes = value; }
		}
		/// <summary>
		/// Maps doctype names to confidence values; it is left out of XML serialization, so after
		/// deserialization it starts empty until DocTypes is set.
		/// </summary>
		[XmlIgnore]
		private Dictionary<string, int> docTypes = new Dictionary<string, int>();
		public StrongIndicatorExtractorFunction() 
        { 
			// default constructor. Needed for Deserialize.
		}
		public StrongIndicatorExtractorFunction(string name)
			: this(name, new StrongIndicatorExtractorParams())
		{
		}

		public StrongIndicatorExtractorFunction(string name, StrongIndicatorExtractorParams parameters)
			: base(name, parameters)
		{
			Init();
		}
		public StrongIndicatorExtractorFunction(NormFieldManager nfm, DataSourceField dataSourceField,
											 AutomationProperties ap, CommonProperties cp,
											 PresentationProperties pp)
			: base(nfm, dataSourceField, ap, cp, pp)
		{
			// If the base constructor left parameters of another type, fresh defaults replace them
			// so they match the type named in DefineTypes.
			if (!(BobFunctionParams is StrongIndicatorExtractorParams))
				BobFunctionParams = new StrongIndicatorExtractorParams();
			Init();
		}
		private void Init()
		{
			// The operator is named after this function, so Name must already be set by the base
			// constructor.
			this.operatorHandle = new ZENRATOR_IFKS_SE_Op(Name);
			RegisterZENRATORInstance(operatorHandle);
		}

		public override void RegisterEngines(ApplicationData applicationData)
		{
			// The ZENRATOR engine is created before base registration.
			applicationData.CreateZENRATOREngine();
			base.RegisterEngines(applicationData);
		}

		protected override void DefineTypes()
		{
			this.Parameters = typeof(StrongIndicatorExtractorParams);
			this.ResultType = typeof(BobStringResult);
		}
		protected override void DefineUI()
		{
			this.DisplayName = "StrongIndicatorExtractor";
		}

		public override string GetProfileModel()
		{
			return this.operatorHandle.GetModel();
		}
		public override void SetProfileModel(XmlNode node)
		{
			// Only the node's inner XML is stored, so the wrapping element itself is dropped.
			this.operatorHandle.SetModel(node.InnerXml);
		}
		private IntelligentFiling.KnowledgeService.DoctypeInfo[] BuildDoctypeInfos()
		{
			List<IntelligentFiling.KnowledgeService.DoctypeInfo> doctypeInfos = new List<IntelligentFiling.KnowledgeService.DoctypeInfo>();
			// Example: {"Invoice": 80} yields one DoctypeInfo with Doctype "Invoice" and
			// Confidence 80; an empty dictionary yields an empty array.
			foreach (var doctype in docTypes)
			{
				IntelligentFiling.KnowledgeService.DoctypeInfo info = new IntelligentFiling.KnowledgeService.DoctypeInfo
				{
					Doctype = doctype.Key,
					Confidence = doctype.Value
				};
				doctypeInfos.Add(info);
			}
			return doctypeInfos.ToArray();
		}
		public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPagesForAllFields, string[] cultures, string parentname)
		{
			// init covers model loading and extractor setup, while sw below covers only fetching
			// the text and extracting.
			Stopwatch init = Stopwatch.StartNew();
			string profile = this.GetProfileModel();
			// An empty or whitespace-only model stops the call with an exception instead of
			// running an unconfigured extractor.
			if (string.IsNullOrWhiteSpace(profile))
			{
				string error = "GetProfileModel(): StrongIndicatorExtractor model is empty";
				trace.WriteError(error);
				throw new Exception(error);
			}
			IntelligentFiling.KnowledgeService.ExtractorSetup extractorSetup;
			try
			{
				extractorSetup = IntelligentFiling.KnowledgeService.Serialization.Deserialize<IntelligentFiling.KnowledgeService.ExtractorSetup>(profile, IntelligentFiling.KnowledgeService.SerializationFormat.xml);
			}
			catch (Exception ex)
			{
				string error = "DeSerialize of the StrongIndicatorExtractor model failed";
				trace.WriteError(error, ex);
				// The original exception is kept as the inner exception, so the cause of the
				// deserialization failure survives.
				throw new Exception(error, ex);
			}
			this.doctypes = BuildDoctypeInfos();
			IntelligentFiling.KnowledgeService.StrongIndicatorExtractor extractor = new IntelligentFiling.KnowledgeService.StrongIndicatorExtractor();
			extractor.Configure(extractorSetup);
			init.Stop();
			Stopwatch sw = Stopwatch.StartNew();
			string input = applicationData.GetFulltextEngine().GetPlainDocumentText(null);
			// The extractor result is serialized as an XML fragment and becomes the string value
			// of the returned result.
			string data = IntelligentFiling.KnowledgeService.Serialization.SerializeAsFragment(extractor.Extract(input, doctypes), IntelligentFiling.KnowledgeService.SerializationFormat.xml);
			BobStringResult srcResult = new BobStringResult(this.Name)
			{
				Value = data
			};
			sw.Stop();
			// The timing report goes to both System.Diagnostics.Trace and the DrabeTix tracer,
			// only when fine tracing is on. Example: code 42 pads to "42      " so columns align.
			if (trace.IsFineEnabled)
			{
				string report = "IFKS " + ApplicationCode.ToString().PadRight(8) + " | TIM SE fct | load+init model: " + init.Elapsed.TotalMilliseconds.ToString("0.##") + " ms; Work: " + sw.Elapsed.TotalMilliseconds.ToString("0.##") + " ms";
				System.Diagnostics.Trace.WriteLine(report);
				trace.WriteFine(report);
			}
			return srcResult;
		}
	}
    [Serializable]
	public class StrongIndicatorExtractorParams : BobParams
	{
		public StrongIndicatorExtractorParams()
		{
			// Links these parameters to StrongIndicatorExtractorFunction through its full type
			// name, with the short name "SE".
			this.Id = typeof(StrongIndicatorExtractorFunction).FullName;
			this.Name = "SE";
		}
	}
}
