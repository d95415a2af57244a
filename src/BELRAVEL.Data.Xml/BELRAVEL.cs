using System;
using System.Runtime.InteropServices;

namespace BELRAVEL
{
	/// <summary>
	/// provides access to extended functionality to an object like a composite data provider
	/// </summary>
	/// <exclude></exclude>
	[ComVisible(true),
	 Guid("224CCE3D-A74C-4a59-B6D6-32375891116E")]
	public interface IExtensionSite
	{
		/// <summary>
		/// Gets the object requested, or <c>null</c> if not found.
		/// </summary>
		/// <param name="id">Identifier of the object requested.</param>
		/// <returns></returns>
		object GetExtension(string id);
	}

	/// <summary>
	/// extension is self registering
	/// </summary>
	/// <exclude></exclude>
	[ComVisible(true),
	 Guid("ACCF5D92-C991-475f-B747-4386205443FF")]
	public interface IObjectExtension
    {
		/// <summary>
		/// Returns the name of this extension.
		/// </summary>
		string Name { get; }
	}

	/// <summary>
	/// extension live cycle call
	/// </summary>
	/// <exclude></exclude>
	public interface IObjectExtensionInitialize
    {
		/// <summary>
		/// Called when the object is initializes its extension.
		/// </summary>
		/// <param name="site">Interface through which extensions can be obtained.</param>
		void StartUp(IExtensionSite site);
    }

	/// <summary>
	/// extension live cycle call
	/// </summary>
	/// <exclude></exclude>
	public interface IObjectExtensionTerminate
	{
		/// <summary>
		/// Called when the object is giving up its extension.
		/// </summary>
		/// <param name="site"></param>
		void Terminate(IExtensionSite site);
	}
}
