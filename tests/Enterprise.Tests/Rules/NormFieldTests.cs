using System.Linq;
using System.Xml;
using DalmeVia.Common;
using Xunit;

namespace Enterprise.Tests
{
	public class NormFieldTests
	{
		// A copied rule is written back with its steps in their order and its status text last.
		[Fact]
		public void CopiedRuleIsWrittenWithItsStepsAndStatusText()
		{
			XmlDocument rules = new XmlDocument();
			rules.LoadXml("<component name='Number'><setting name='Extraction'><NormField name='Check' description='Number check'>" +
				"<Message>Number missing</Message><TransChars from='O' to='0' /><Length min='1' /></NormField></setting></component>");
			NormField copy = new NormField(rules.SelectSingleNode("//NormField")).Clone();

			XmlNode written = copy.ResultNode(new XmlDocument()).SelectSingleNode("setting/NormField");

			Assert.Equal(new[] { "TransChars", "Length", "Message" }, written.ChildNodes.Cast<XmlNode>().Select(step => step.Name).ToArray());
			Assert.Equal("Number missing", written.SelectSingleNode("Message").InnerText);
		}
	}
}
