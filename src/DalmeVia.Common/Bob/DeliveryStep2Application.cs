/*
 * Defines the second delivery step, which runs one EntityMatcherFunction named PlantMatcher under
 * the shipto profile category. Configure transfers its scenario parameters after the base
 * configuration. InitDocument prepares a PlantMatcher operator node with the
 * PlantMatcher/master_data path before calling the base InitDocument.
 */
using System.Xml;

namespace Bob
{
    /// <summary>
    /// Second step (PlantMatcher) only for Delivery application.
    /// </summary>
    public class DeliveryStep2Application : BobApplication
    {
        public DeliveryStep2Application()
          : this(IXRARIX.Base.MemberParams.formatInterpretationList)
        { }

        public DeliveryStep2Application(string[] cultures)
          : base(cultures)
        {
            this.BobFunctions = new BobFunction[] {
                new EntityMatcherFunction(
                    "PlantMatcher",
                    new EntityMatcherParams())
                {
                    // Matches the shipto category given to the PlantAttributes function in
                    // DeliveryApplication.
                    ProfileCategory = "shipto"
                }
            };
        }

        public override void Configure(XmlDocument parameters)
        {
            base.Configure(parameters);
            transferScenarioParam(parameters, "PlantMatcher", "PlantMatcher");
        }

        public override BobRuntimeDocument InitDocument(Repository.IRepo repo, string profileID,
          string requestID, DrabeTix.Data.Xml.DataPool pool, string sitemapBasePath,
          string dseCacheDir, XmlDocument parameters, IXRARIX.Base.Content[] inputContents)
        {
            if (parameters != null)
            {
                // Skipped for null parameters; the base InitDocument runs either way.
                CreateOperatorNode(parameters, "PlantMatcher", new[] {  
                    "PlantMatcher/master_data"});
            }
            return base.InitDocument(repo, profileID, requestID, pool, sitemapBasePath,
              dseCacheDir, parameters, inputContents);
        }

    }
}
