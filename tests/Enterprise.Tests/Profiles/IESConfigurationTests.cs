using System.Linq;
using System.Xml;
using Bob;
using IXRARIX.Runtime;
using Xunit;

namespace Enterprise.Tests
{
	public class IESConfigurationTests
	{
		static XmlDocument Profile(string firstCulture, string pattern)
		{
			var profile = new XmlDocument();
			profile.LoadXml("<create_profile><scenario_id>pf11_custom</scenario_id><scenario_parameter_set><list name=\"FormatInterpretationList\">"
				+ "<string>" + firstCulture + "</string><string>en-US</string></list></scenario_parameter_set><custom_operator_set>"
				+ "<custom_operator><operator_name>Reference</operator_name><operator_type>regex</operator_type><operator_parameter_set>"
				+ "<string name=\"pattern\">" + pattern + "</string></operator_parameter_set></custom_operator>"
				+ "<custom_operator><operator_name>Due</operator_name><operator_type>date</operator_type></custom_operator></custom_operator_set></create_profile>");
			return profile;
		}

		[Fact]
		public void CustomizeApplicationAddsTheProfilesCustomOperatorsAndTakesTheClassifierFromItsFirstCulture()
		{
			// As the project manager customises the application of a profile: no document parameters.
			var application = new BobApplication();

			new IESConfiguration().CustomizeApplication(Profile("ru-RU", "[A-Z]{2}-\\d{4}"), null, application);

			Assert.Equal(new[] { "Custom_Reference", "Custom_Due" }, application.BobFunctions.Select(f => f.Name));
			Assert.IsType<DateFunction>(application.BobFunctions[1]);
			Assert.Equal("[A-Z]{2}-\\d{4}", ((RegExpParams)application.BobFunctions[0].BobFunctionParams).Pattern);
			Assert.Equal(new[] { "ru-RU", "en-US" }, application.Cultures);
			Assert.Equal(BobOcrClassifierType.cy, application.BobOcrClassifier);
		}

		[Fact]
		public void ProfileChecksReportABadPatternAndAChangeOfTheFirstCulturesCharacterSet()
		{
			Assert.Equal("", IESConfiguration.CheckProfileParams(Profile("en-US", "[A-Z]")));
			Assert.StartsWith("Bad Request incorrect pattern '('", IESConfiguration.CheckProfileParams(Profile("en-US", "(")));
			// en-US to de-DE keeps the Latin set; sr-Cyrl-RS is Cyrillic.
			Assert.Equal("", IESConfiguration.CheckProfileUpdate(Profile("en-US", "[A-Z]"), Profile("de-DE", "[A-Z]")));
			Assert.Equal("first culture en-US can't be changed to sr-Cyrl-RS", IESConfiguration.CheckProfileUpdate(Profile("en-US", "[A-Z]"), Profile("sr-Cyrl-RS", "[A-Z]")));
		}
	}
}
