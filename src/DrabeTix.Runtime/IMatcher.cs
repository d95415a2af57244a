using System.Xml;

namespace DrabeTix.Runtime
{
	/// <summary>
	/// the matcher interface for each matcher class
	/// </summary>
	public interface IMatcher : IComponent, IProcessable
	{
		/// <summary>
		/// tests the incoming xml document and returns true if the structure match the matcher condition
		/// </summary>
		/// <param name="data">the data to test</param>
		/// <returns>true if the structures fit to the configuration</returns>
		bool match(XmlDocument data, XmlNodeList config);
	}
}
