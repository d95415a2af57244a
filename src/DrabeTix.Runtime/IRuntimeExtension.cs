using System;

using System.Xml;

namespace DrabeTix.Runtime
{
	/// <summary>
	/// 
	/// </summary>
	public interface IRuntimeExtension
	{
		/// <summary>
		/// 
		/// </summary>
		String PluginName
		{
			// Together with ExtensionPoint this identifies which plugin extension the
			// configuration node belongs to.
			get;
		}

		/// <summary>
		/// 
		/// </summary>
		String ExtensionPoint
		{
			get;
		}

		/// <summary>
		/// 
		/// </summary>
		XmlNode Configuration
		{
			get;
		}
	}
}
