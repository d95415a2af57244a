/*
 * Builds the second-step remittance advice engine with two entity matchers, one for the payer and
 * one for the receiver. Both use ProfileCategory "none", like the renamed attribute functions in
 * RemittanceAdviceApplication. Configure forwards each matcher's scenario parameter by name, and
 * InitDocument adds a master_data operator node for each matcher before the base setup.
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
	public class RemittanceAdviceStep2Application : BobApplication
		{
		public RemittanceAdviceStep2Application() : this(MemberParams.formatInterpretationList) { }

		public RemittanceAdviceStep2Application(string[] cultures) : base(cultures)
			{
			//entity matching
			EntityMatcherFunction PayerMatcher = new EntityMatcherFunction("PayerMatcher", new EntityMatcherParams());
			PayerMatcher.ProfileCategory = "none";
			EntityMatcherFunction ReceiverMatcher = new EntityMatcherFunction("ReceiverMatcher", new EntityMatcherParams());
			ReceiverMatcher.ProfileCategory = "none";

			//configure engine
			BobFunctions = new BobFunction[]
				{
				PayerMatcher,
				ReceiverMatcher
				};
			}

		public override void Configure(System.Xml.XmlDocument parameters)
			{
			base.Configure(parameters);
			this.transferScenarioParam(parameters, "PayerMatcher", "PayerMatcher");
			this.transferScenarioParam(parameters, "ReceiverMatcher", "ReceiverMatcher");
			}

		public override BobRuntimeDocument InitDocument(IRepo repo, string profileID, string requestID, DataPool pool, string sitemapBasePath, string dseCacheDir, XmlDocument parameters, Content[] inputContents)
			{
			if (parameters != null)
				{
				// Both nodes are added only when parameters is non-null, and ahead of
				// base.InitDocument so it receives them; null parameters go to the base unchanged.
				this.CreateOperatorNode(parameters, "PayerMatcher", new[] { "PayerMatcher/master_data" });
				this.CreateOperatorNode(parameters, "ReceiverMatcher", new[] { "ReceiverMatcher/master_data" });
				}
			BobRuntimeDocument runtimeDoc =
				  base.InitDocument(repo, profileID, requestID, pool, sitemapBasePath, dseCacheDir, parameters, inputContents);
			return runtimeDoc;
			}

		}
	}
