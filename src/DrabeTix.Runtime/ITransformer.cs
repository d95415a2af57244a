using System.Xml;

using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Runtime
{
	/// <summary>
	/// 
	/// </summary>
	public interface ITransformer : IComponent
	{
		/// <summary>
		/// 
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		XmlDocument transform(XmlDocument data, IParameters parameters);


	}
}
