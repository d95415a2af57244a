using System.Xml;
using DrabeTix.Runtime;

namespace DrabeTix.Modules.Matchers
{
	/// <summary>
	/// The matcher module that the guidance packages put at the head of their pipelines (the sitemap
	/// upgrade puts it in place of the default matcher): it takes a document when each "XPath" entry
	/// of the pipeline's configure element selects a node of it; with none it takes every document.
	/// Written from its callers; no folder holds it.
	/// </summary>
	public class XPathMatcher : IMatcher
	{
		public string Name { get; set; }

		public void setProcessor(DrabeTix.Runtime.Processor.Processor processor)
		{
		}

		public bool match(XmlDocument data, XmlNodeList config)
		{
			foreach (XmlNode node in config)
			{
				if (node.Name == "XPath" && node.InnerText.Length > 0 && data.SelectSingleNode(node.InnerText) == null)
				{
					return false;
				}
			}
			return true;
		}
	}
}

namespace DrabeTix.Modules.Matchers.Design
{
	/// <summary>
	/// The XPath matcher's settings designer, as the guidance packages cast it. The matcher takes its
	/// statements from the pipeline's configuration and has no settings object, so the sitemap
	/// project makes no designer for it.
	/// </summary>
	public class XPathMatcherDesigner
	{
	}
}
