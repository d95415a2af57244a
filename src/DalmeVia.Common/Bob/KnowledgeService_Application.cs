using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.USE;
using Repository;
using System.Diagnostics;
using System.Xml;

namespace Bob
{
  /// <summary>
  /// Bob Knowledgeservice application
  /// </summary>
  public class KnowledgeService_Application : BobApplication
  {
    private static readonly ITrace trace = TraceManager.GetTracer(typeof(KnowledgeService_Application));

    /// <summary>
    /// Runs from construction until InitDocument ends, so it covers Bob setup time for the timing
    /// log.
    /// </summary>
    public Stopwatch swPreWork;

    /// <summary>
    /// Default constructor, using all-language capable format interpretator
    /// </summary>
    public KnowledgeService_Application()
      : this(IXRARIX.Base.MemberParams.formatInterpretationList)
    {
      // The chained constructor has already started one stopwatch; this replaces it with a fresh
      // one.
      swPreWork = Stopwatch.StartNew();
    }

    /// <summary>
    /// Constructor using dedicated languages
    /// </summary>
    /// <param name="cultures">list of cultures to be used</param>
    public KnowledgeService_Application(string[] cultures)
      : base(cultures)
    {
      swPreWork = Stopwatch.StartNew();
    }

    /// <summary>
    /// A 2-step function for initializing the bob application.
    /// It must be called in combination with WorkDocument().
    /// It initializes all operators for the current
    /// document
    /// </summary>
    /// <param name="repo">repository interface</param>
    /// <param name="pool">data pool with the following members:
    /// File - Input file containing all Ocr result stages.
    /// </param>
    /// <param name="dseCacheDir"></param>
    /// <param name="parameters">
    /// If parameters is not null, then they are added to the
    /// function and operator nodes of the returned document
    /// </param>
    public override BobRuntimeDocument InitDocument(Repository.IRepo repo, string profileID,
      string requestID, DataPool pool, string engineBaseDir, 
      string dseCacheDir, XmlDocument parameters, IXRARIX.Base.Content[] inputContents = null)
    {
      // A null parameters document or missing node leaves operators null, and every function then
      // gets a null parameter node.
      System.Xml.XmlNode operators = parameters?.SelectSingleNode("extract/custom_operator_set");

      // Only the first document in the pool is used; an empty Documents collection throws.
      runtimeDocument = CreateBobDoc(pool.RootNode.Documents[0], dseCacheDir, repo, engineBaseDir,
          this.BobOcrClassifier);

      // The field normalizer has to be initialised before applicationData takes it.
      InitFieldNormalizer();
      applicationData.InitDocument(runtimeDocument, inputContents, profileID, requestID,
          this.fieldNormalizer);

      foreach (var bobFleur in this.BobFunctions)
      {
        // The function name is put straight into the XPath, so a name containing a single quote
        // breaks the query.
        System.Xml.XmlNode node = operators?.SelectSingleNode(
            "custom_operator[operator_name/text() = '" + bobFleur.Name + "']");
        bobFleur.InitDocument(applicationData, runtimeDocument, node?.SelectSingleNode(
            "operator_parameter_set"));
      }

      // Stopping here ends the "Bob init" time before WorkDocument runs.
      swPreWork?.Stop();
      return runtimeDocument;
    }
  }
}
