/*
 * Builds a second-step order confirmation engine whose only function is a plant entity matcher.
 * The matcher uses ProfileCategory "shipto", the same value as the PlantAttributes function in
 * OrderConfirmationApplication. Configure forwards the "PlantMatcher" scenario parameter, and
 * InitDocument adds the matcher's master-data operator node before the base setup.
 */
using System.Xml;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;

using DalmeVia.Common;

using IXRARIX.Base;
using Repository;
using ProjectBaseIEE;

namespace Bob
	{
	public class OrderConfirmationStep2Application : BobApplication
		{
		public OrderConfirmationStep2Application() : this(MemberParams.formatInterpretationList) { }

		public OrderConfirmationStep2Application(string[] cultures) : base(cultures)
			{
			//entity matching
			EntityMatcherFunction PlantMatcher = new EntityMatcherFunction("PlantMatcher", new EntityMatcherParams());
			PlantMatcher.ProfileCategory = "shipto";

			//configure engine
			BobFunctions = new BobFunction[]
				{
				PlantMatcher,
				};
			}

		public override void Configure(System.Xml.XmlDocument parameters)
			{
			base.Configure(parameters);
			this.transferScenarioParam(parameters, "PlantMatcher", "PlantMatcher");
			}

		public override BobRuntimeDocument InitDocument(IRepo repo, string profileID, string requestID, DataPool pool, string sitemapBasePath, string dseCacheDir, XmlDocument parameters, Content[] inputContents)
			{
			if (parameters != null)
				{
				// The node path sits under the matcher's own name; it is only created when
				// parameters is non-null, and always before base.InitDocument receives them.
				this.CreateOperatorNode(parameters, "PlantMatcher", new[] { "PlantMatcher/master_data" });
				}
			BobRuntimeDocument runtimeDoc =
				  base.InitDocument(repo, profileID, requestID, pool, sitemapBasePath, dseCacheDir, parameters, inputContents);
			return runtimeDoc;
			}
		}
	}
