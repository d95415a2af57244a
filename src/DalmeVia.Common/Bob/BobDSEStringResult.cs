/*
 * Keeps the XML node that a string result was parsed from, next to the value the base reads out of
 * it.
 */
using System.Xml;

namespace Bob
{

	public class BobDSEStringResult : BobStringResult
	{
		public BobDSEStringResult()
		{ ; }

		/// Constructor
		public BobDSEStringResult(string name) : base(name)
		{
		}

		/// Constructor
		public BobDSEStringResult(XmlNode node, int pageNo) : base(node, pageNo)
		{
			DSEResult = node;
		}
		// DSE Result node
		public XmlNode DSEResult { get; set; }
	}
}
