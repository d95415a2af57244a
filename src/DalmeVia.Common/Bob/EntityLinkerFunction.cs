using System;
using System.Diagnostics;
using System.Xml;

using ContSelfAdapt;
using DrabeTix.Diagnostics.Tracing;
using IntelligentFiling.KnowledgeService;
using ProjectBaseIEE;
using DalmeVia.Common;

namespace Bob {

  /// <summary>
  /// Links the whole document text to candidate records. Doctypes and candidates arrive per
  /// document through InitDocument.
  /// </summary>
  [Serializable]
  public class EntityLinkerFunction : BobFunction {

    #region private

    private static readonly ITrace trace = TraceManager.GetTracer(typeof(EntityLinkerFunction));

    // ZENRATOR operator handle
    private ZENRATOR_IFKS_EL_Op operatorHandle;

    // from BIS2 passed on to the ZENRATOR_IFKS_EL_Op
    private DoctypeInfo[] doctypes;
    private Candidate[] candidates;
    #endregion private

    /// <summary>
    /// Needed by the Scenario Editor for connecting control information with the operator 
    /// this must not be unique among operator instances - but only among inputs!
    /// </summary>
    public int ApplicationCode;
    #region constructors
    public EntityLinkerFunction() {
    }
    public EntityLinkerFunction(string name) : this(name, new EntityLinkerParams()) {
    }
    public EntityLinkerFunction(string name, EntityLinkerParams parameters) : base(name, parameters) {
      Init();
    }
    public EntityLinkerFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
      : base(nfm, dataSourceField, ap, cp, pp) {
      // bob params must be set here, since the factory is calling this constructor. However the base class constructor is also setting this property up
      if (!(BobFunctionParams is EntityLinkerParams)) {
        BobFunctionParams = new EntityLinkerParams();
      }
      Init();
    }

    /// <summary>
    /// Both constructors with a name call this, so the operator handle exists before any model is
    /// set or read.
    /// </summary>
    private void Init() {
      // create young operators to enable a further read withouth engines/ apps
      operatorHandle = new ZENRATOR_IFKS_EL_Op(Name);
      base.RegisterZENRATORInstance(operatorHandle);
    }
    #endregion
    public override void RegisterEngines(ApplicationData applicationData) {
      applicationData.CreateZENRATOREngine();
      base.RegisterEngines(applicationData);
    }

    protected override void DefineTypes() {
      Parameters = typeof(EntityLinkerParams);
      ResultType = typeof(BobStringResult);
    }
    protected override void DefineUI() {
      DisplayName = "EntityLinker";
    }

    #region operator implementation

    /// <summary>
    /// The model lives on the ZENRATOR operator instance, not on this object.
    /// </summary>
    public override string GetProfileModel() {
      return operatorHandle.GetModel();
    }

    public override void SetProfileModel(XmlNode node) {
      operatorHandle.SetModel(node.InnerXml); // set the sml document at the operator instance
    }

    /// <summary>
    /// Missing parameter nodes are only traced, never thrown. Doctypes or candidates then keep
    /// their previous values, or null on first use, and are passed to Extract as they are.
    /// </summary>
    public override void InitDocument(ApplicationData applicationData, BobRuntimeDocument doc, XmlNode xmlParameters) {

      base.InitDocument(applicationData, doc, xmlParameters);

      // check for valid Params
      if (xmlParameters == null) {
        trace.WriteError("No params object: <ArrayOfDoctypeInfo> and <ArrayOfCandidate> missing");
        return;
      }

      // extract the doctypes
      XmlNode doctypesNode = xmlParameters.SelectSingleNode("ArrayOfDoctypeInfo");
      if (doctypesNode != null) {

        // Doctypes are set only when the node exists, so an absent node leaves the previous array
        // in place.
        doctypes = Serialization.Deserialize<DoctypeInfo[]>(doctypesNode.OuterXml, SerializationFormat.xml);
      }

      // extract the candidates
      XmlNode candidatesNode = xmlParameters.SelectSingleNode("ArrayOfCandidate");
      if (candidatesNode != null) {

        candidates = Serialization.Deserialize<Candidate[]>(candidatesNode.OuterXml, SerializationFormat.xml);
      }

      // check for error conditions
      if (doctypes == null) {
        trace.WriteError("DocTypeInfos not in the params: <ArrayOfDoctypeInfo> missing");
      }
      if (candidates == null) {
        trace.WriteError("Candidates not in the params: <ArrayOfCandidate> missing");
      }
    }

    /// <summary>
    /// The model is deserialized and a new linker configured on every call. Nothing is cached
    /// between documents.
    /// </summary>
    public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPagesForAllFields, string[] cultures, string parentname) {
      
      var watch = Stopwatch.StartNew();

      // init profile
      string modelsml=GetProfileModel();
      // An empty model is fatal here, unlike missing doctypes or candidates in InitDocument.
      if (string.IsNullOrWhiteSpace(modelsml)) {
        string errmsg = "GetProfileModel(): EntityLinker model is empty";
        trace.WriteError(errmsg);
        throw new Exception(errmsg);
      }

      EntityLinkerSetup model;
      try {

        model = Serialization.Deserialize<EntityLinkerSetup>(modelsml, SerializationFormat.xml);

      } catch (Exception ex) {

        string errmsg = "DeSerialize of the EntityLinker model failed";
        trace.WriteError(errmsg, ex);
        throw new Exception(errmsg, ex);
      }

      EntityLinker linker = new EntityLinker();
      linker.Configure(model);
      // The first watch covers model load and configure, and the second covers text fetch and
      // extraction. Both are reported only at fine trace level.
      watch.Stop();

      var watch2 = Stopwatch.StartNew();
      // workDoc on the instance - this is quite simple - get the whole plains text

      // fetch the documents fulltext
      string text = applicationData.GetFulltextEngine().GetPlainDocumentText(null);

      // do the time (and cpu) intensive operation at the end of the overall work
      string doc = Serialization.SerializeAsFragment(linker.Extract(text, doctypes, candidates), SerializationFormat.xml);

      // build the result
      BobStringResult result = new BobStringResult(Name) {
        Value = doc
      };
      watch2.Stop();

      if( trace.IsFineEnabled) {

        // Pads the ApplicationCode to 8 characters so the timing lines align in the log.
        var traceOut = "IFKS " + ApplicationCode.ToString().PadRight(8) + " | TIM EL fct | load+init model: " + watch.Elapsed.TotalMilliseconds.ToString("0.##")
                    + " ms; Work: " + watch2.Elapsed.TotalMilliseconds.ToString("0.##") + " ms";

        Trace.WriteLine(traceOut);
        trace.WriteFine(traceOut);
      }

      return result;
    }
    #endregion operator
  }

  [Serializable]
  public class EntityLinkerParams : BobParams {
    public EntityLinkerParams() {

      Id = typeof(EntityLinkerFunction).FullName;
      Name = "EL";
    }
    #region " Override Methods"

    #endregion
  }
}
