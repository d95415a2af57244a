/*
 * Defines the second order step, which runs two EntityMatcherFunctions, ShipToMatcher and
 * SoldToMatcher, with the shipto and soldto profile categories used by OrderApplication. Configure
 * transfers scenario parameters for both after the base configuration. InitDocument prepares one
 * operator node per matcher with its master_data path before calling the base InitDocument.
 */
using System.Xml;

namespace Bob
{
    /// <summary>
    /// Second step (PartnerMatcher) only for Order application
    /// </summary>
    public class OrderStep2Application : BobApplication
    {
        public OrderStep2Application()
          : this(IXRARIX.Base.MemberParams.formatInterpretationList)
        { }

        public OrderStep2Application(string[] cultures)
          : base(cultures)
        {
            this.BobFunctions = new BobFunction[] {
                new EntityMatcherFunction(
                    "ShipToMatcher",
                    new EntityMatcherParams() { ProfileCategory = "shipto" })
                {
                  // The category is set both on the params object and on the function;
                  // SoldToMatcher below follows the same pattern.
                  ProfileCategory = "shipto"
                },
                new EntityMatcherFunction(
                    "SoldToMatcher",
                    new EntityMatcherParams() { ProfileCategory = "soldto" })
                {
                  ProfileCategory = "soldto"
                }
            };
        }

        public override void Configure(XmlDocument parameters)
        {
            base.Configure(parameters);
            transferScenarioParam(parameters, "ShipToMatcher", "ShipToMatcher");
            transferScenarioParam(parameters, "SoldToMatcher", "SoldToMatcher");
        }

        public override BobRuntimeDocument InitDocument(Repository.IRepo repo, string profileID,
          string requestID, DrabeTix.Data.Xml.DataPool pool, string sitemapBasePath,
          string dseCacheDir, XmlDocument parameters, IXRARIX.Base.Content[] inputContents)
        {
            // With null parameters neither operator node is created, but the base InitDocument
            // still runs.
            if (parameters != null)
            {
                CreateOperatorNode(parameters, "ShipToMatcher", new[] {  
                    "ShipToMatcher/master_data"});

                CreateOperatorNode(parameters, "SoldToMatcher", new[] {  
                    "SoldToMatcher/master_data"});
            }
            return base.InitDocument(repo, profileID, requestID, pool, sitemapBasePath,
              dseCacheDir, parameters, inputContents);
        }
    }
}
