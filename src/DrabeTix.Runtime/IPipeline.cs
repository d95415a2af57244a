/*
 * Contract for a named pipeline that tests whether an XML document matches it, runs it, and
 * exposes its descriptor.
 */
using System.Xml;
using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Runtime
{
	/// <summary>
	/// 
	/// </summary>
	public interface IPipeline : IComponent, IProcessable
	{
		/// <summary>
		/// 
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		bool match(XmlDocument data);
		XmlDocument run(XmlDocument data);

		IPipelineDescriptor PipelineDescriptor
		{
			get;
		}
	}
}
